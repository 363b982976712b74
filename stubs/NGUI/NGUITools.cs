// Stand-in for NGUI's NGUITools helpers: AddChild only.
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates prefab as a child of parent, at its origin and on parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			go.layer = parent.layer;
		}
		return go;
	}
}
