using UnityEngine;

/// <summary>
/// One item on an item prefab: its name, stack size, prices and the stats it gives when equipped.
/// </summary>
public class Item : MonoBehaviour {
	public string itemName;
	public int amount = 1;
	public bool isEquipment;
	[HideInInspector]
	public bool equipped;
	
	public float itemCostBuy;
	public float itemCostSell;
	
	public float equipStrength;
	public float equipMagic;
	public float equipDefense;
}
