// Stand-in for Virtual Controls Suite's VCAnalogJoystickBase: an on-screen stick found by its
// vcName. The host moves it by setting AxisX and AxisY (-1..1).
using System.Collections.Generic;
using UnityEngine;

public class VCAnalogJoystickBase : MonoBehaviour
{
	// Sticks that have woken up (Awake) and are not destroyed yet.
	static List<VCAnalogJoystickBase> instances = new List<VCAnalogJoystickBase>();

	public string vcName;
	public float AxisX;
	public float AxisY;

	/// <summary>The enabled, active stick named name, or null.</summary>
	public static VCAnalogJoystickBase GetInstance(string name)
	{
		instances.RemoveAll(j => j == null);
		for (int i = 0; i < instances.Count; i++)
		{
			VCAnalogJoystickBase j = instances[i];
			if (j.vcName == name && j.isActiveAndEnabled) return j;
		}
		return null;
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
