using UnityEngine;

/// <summary>
/// A market entry: shows the linked item's price when its toggle is selected.
/// </summary>
public class shopUISettings : MonoBehaviour 
{
	public UILabel	inventoryItemName;
	
	//item
	public Item 	linkedInvItm;
	
	[HideInInspector]
	public bool 	isPlayerInventory;
	
	UIToggle thisToggle;
	
	void Start()
	{
		thisToggle = gameObject.GetComponent<UIToggle>();
		EventDelegate.Add(thisToggle.onChange, updateShopValue);
	}
	
	void updateShopValue()
	{
		if (!thisToggle.value || !linkedInvItm)
			return;
		
		// The hero's entries show what a sale earns, the shop's what a purchase costs.
		if (isPlayerInventory)
		{
			UIMarket.UIMarketScript.inventoryCost.text = "[FFFF00]"+((int)linkedInvItm.itemCostSell).ToString()+"[-]";
		}
		else
		{
			UIMarket.UIMarketScript.shopCost.text = "[FFFF00]"+((int)linkedInvItm.itemCostBuy).ToString()+"[-]";
		}
	}
}
