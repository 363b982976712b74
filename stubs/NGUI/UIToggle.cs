// Stand-in for NGUI's UIToggle: a checkbox, or a radio button when its group is non-zero (turning
// one on turns the others of its group off). Changes run the onChange callbacks.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	// Toggles that have woken up (Awake) and are not destroyed yet.
	static List<UIToggle> live = new List<UIToggle>();

	public int group = 0;

	// Serialized so that Instantiate copies the state.
	[SerializeField] bool mIsActive = false;

	// Not serialized: a clone gets its own list (its scripts add their callbacks again).
	[System.NonSerialized] List<EventDelegate> mOnChange;

	public List<EventDelegate> onChange
	{
		get
		{
			if (mOnChange == null) mOnChange = new List<EventDelegate>();
			return mOnChange;
		}
		set { mOnChange = value; }
	}

	public bool value
	{
		get { return mIsActive; }
		set
		{
			if (mIsActive == value) return;
			if (value && group != 0)
			{
				foreach (UIToggle other in live.ToArray())
				{
					if (other != null && other != this && other.group == group && other.enabled && other.mIsActive)
						other.value = false;
				}
			}
			mIsActive = value;
			EventDelegate.Execute(mOnChange);
		}
	}

	/// <summary>The live toggle of group that is on, or null.</summary>
	public static UIToggle GetActiveToggle(int group)
	{
		live.RemoveAll(t => t == null);
		for (int i = 0; i < live.Count; i++)
		{
			UIToggle t = live[i];
			if (t.group == group && t.mIsActive) return t;
		}
		return null;
	}

	void Awake()
	{
		if (!live.Contains(this)) live.Add(this);
	}

	void OnDestroy()
	{
		live.Remove(this);
	}
}
