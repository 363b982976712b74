// Stand-in for NGUI's UIGrid: lays its active children out in one column, in child order.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 50f;

	/// <summary>Set to have the grid lay itself out on its next Update.</summary>
	public bool repositionNow = false;

	/// <summary>Places each active child i (counting active children only) at (0, -i * cellHeight, 0).</summary>
	public void Reposition()
	{
		Transform t = transform;
		int row = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0f, -row * cellHeight, 0f);
			row++;
		}
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}
}
