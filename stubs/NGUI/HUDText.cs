// Stand-in for the HUD Text add-on of NGUI: HUDText (floating text such as damage numbers above a
// character), UIFollowTarget (keeps a HUD element over a world object) and HUDRoot (the HUD's root).
// HUDText keeps what it shows in entries, for the host to read.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public Color color;
		public float until;
	}

	// Not serialized: each HUDText (clones included) has its own entries.
	[System.NonSerialized] List<Entry> mEntries;

	public List<Entry> entries
	{
		get
		{
			if (mEntries == null) mEntries = new List<Entry>();
			return mEntries;
		}
	}

	/// <summary>
	/// Shows obj for stayDuration seconds plus the one-second fade-out HUD Text plays afterwards.
	/// A number (int or float) is shown rounded with its sign ("-3", "+2"); zero is not shown, as in
	/// HUD Text. Anything else is shown with ToString().
	/// </summary>
	public void Add(object obj, Color c, float stayDuration)
	{
		if (!enabled || obj == null) return;
		string shown;
		if (obj is float || obj is int || obj is double)
		{
			float val = System.Convert.ToSingle(obj);
			if (val == 0f) return;
			int rounded = Mathf.RoundToInt(val);
			shown = val < 0f ? rounded.ToString() : "+" + rounded.ToString();
		}
		else
		{
			shown = obj.ToString();
		}
		Entry e = new Entry();
		e.text = shown;
		e.color = c;
		e.until = Time.time + Mathf.Max(0f, stayDuration) + 1f;
		entries.Add(e);
	}

	void Update()
	{
		if (mEntries == null) return;
		float now = Time.time;
		mEntries.RemoveAll(e => now > e.until);
	}
}

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
}

public class HUDRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake()
	{
		go = gameObject;
	}
}
