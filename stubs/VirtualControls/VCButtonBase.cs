// Stand-in for Virtual Controls Suite's buttons: VCButtonBase (an on-screen button found by its
// vcName) and VCButtonNgui (the NGUI-drawn button). The host presses a button with Press().
using System.Collections.Generic;
using UnityEngine;

public class VCButtonBase : MonoBehaviour
{
	// Buttons that have woken up (Awake) and are not destroyed yet.
	static List<VCButtonBase> instances = new List<VCButtonBase>();

	public string vcName;

	// The frame the last press began on; it ends on the frame after.
	[System.NonSerialized] int pressFrame;
	[System.NonSerialized] bool pressed;

	/// <summary>The enabled, active button named name, or null.</summary>
	public static VCButtonBase GetInstance(string name)
	{
		instances.RemoveAll(b => b == null);
		for (int i = 0; i < instances.Count; i++)
		{
			VCButtonBase b = instances[i];
			if (b.vcName == name && b.isActiveAndEnabled) return b;
		}
		return null;
	}

	public bool PressBeganThisFrame
	{
		get { return pressed && Time.frameCount == pressFrame; }
	}

	public bool PressEndedThisFrame
	{
		get { return pressed && Time.frameCount == pressFrame + 1; }
	}

	/// <summary>Host entry: a tap. It begins on the next frame stepped and ends on the one after.</summary>
	public void Press()
	{
		pressed = true;
		pressFrame = Time.frameCount + 1;
	}

	void Awake()
	{
		if (!instances.Contains(this)) instances.Add(this);
	}

	void OnDestroy()
	{
		instances.Remove(this);
	}
}

public class VCButtonNgui : VCButtonBase
{
	public GameObject upStateObject;
}
