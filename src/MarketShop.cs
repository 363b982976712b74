/*
 * Fills a market screen and runs its buy and sell actions. Start spawns a random stock of shop
 * items sized by the player's level, lists that stock in the shop grid, lists the player's current
 * items in the inventory grid and flags those entries as the player's. Update waits until both
 * buttons are found. On a press it moves the selected entry's item between the grids and adjusts
 * the player's money, inventory list and equipment bonuses. UIMarket.UIMarketScript and
 * AI.playerAI must already exist when Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarketShop : MonoBehaviour {
	
	public inventory ShopInventory;
	/// <summary>
	/// Prefabs the stock is drawn from. Each shop slot picks one uniformly, so a prefab can appear
	/// several times, and an empty list throws as soon as any item is requested.
	/// </summary>
	public List<GameObject> shopkeeperItems = new List<GameObject>();
	
	private VCButtonBase buyBtn;
	private VCButtonBase sellBtn;
	
	/// <summary>
	/// Items per stock tier; the number of tiers is one plus the player's level divided by five,
	/// rounded up.
	/// </summary>
	public int shopItemCountMultiplier = 3;

	// Use this for initialization
	void Start () {
		// Level 12 gives 3 × (1 + 3) = 12 items.
		int totalItemCount = shopItemCountMultiplier * (1 + (Mathf.CeilToInt(AI.playerAI.settings.Level/5f)));
		for (int i=0;i<totalItemCount;i++) {
			GameObject newItm = (GameObject)Instantiate(shopkeeperItems[Random.Range(0, shopkeeperItems.Count)]);
			Item newItem = newItm.GetComponent<Item>();
			ShopInventory.myInventory.Add(newItem);
			// The final true argument is passed only for shop-side entries; the player's entries
			// below leave it out.
			ShopInventory.generateShopItem(newItem, UIMarket.UIMarketScript.shopUIGrid.transform, UIMarket.UIMarketScript.shopUIview, true);
		}
		
		foreach (Item newItem in AI.playerAI.thisInventory.myInventory) {
			// Null slots in the player's inventory list get no UI entry.
			if (newItem == null) {
				continue;
			}
			//need to also add the players inventory to the market->player inventory!
			ShopInventory.generateShopItem(newItem, UIMarket.UIMarketScript.inventoryUIGrid.transform, UIMarket.UIMarketScript.inventoryUIview);
		}
		
		// Flags every child present in the inventory grid, so the sell handler can tell player
		// entries apart from shop entries.
		for (int i=0;i<UIMarket.UIMarketScript.inventoryUIGrid.transform.childCount;i++) {
			Transform itemGo = UIMarket.UIMarketScript.inventoryUIGrid.transform.GetChild(i);
			itemGo.GetComponent<shopUISettings>().isPlayerInventory = true;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The buttons are looked up by name, one per frame, until both are found. The early
		// returns mean no press is read before both exist.
		if (buyBtn == null) {
			buyBtn = VCButtonBase.GetInstance("BuyItem");
			return;
		}
		
		if (sellBtn == null) {
			sellBtn = VCButtonBase.GetInstance("SellItem");
			return;
		}
		
		
		// Buying acts on the active toggle of group 4, which is looked up again below to reach its
		// shopUISettings.
		if (buyBtn.PressBeganThisFrame && UIToggle.GetActiveToggle(4)) {
			UIToggle curUiToggle = UIToggle.GetActiveToggle(4);
			shopUISettings sellItem = curUiToggle.GetComponent<shopUISettings>();
			
			//and he have enough money
			if (AI.playerAI.money >= (int)sellItem.linkedInvItm.itemCostBuy) {
				AI.playerAI.money -= (int)sellItem.linkedInvItm.itemCostBuy;
				// The [00FF00]...[-] markup colours the money text green.
				UIMarket.UIMarketScript.totalMoney.text = "[00FF00]"+AI.playerAI.money.ToString()+"[-]";
				
				AI.playerAI.thisInventory.myInventory.Add(sellItem.linkedInvItm);
				//add the item to the grid like in shopkeeper update - and make it a playerInv!
				
				ShopInventory.generateShopItem(sellItem.linkedInvItm, UIMarket.UIMarketScript.inventoryUIGrid.transform, UIMarket.UIMarketScript.inventoryUIview);
				
				// Takes the grid's last child as the entry generateShopItem just created, so that
				// call must append its entry at the end.
				Transform lastlyAddedPlayerItem = UIMarket.UIMarketScript.inventoryUIGrid.transform.GetChild(UIMarket.UIMarketScript.inventoryUIGrid.transform.childCount-1);
				lastlyAddedPlayerItem.GetComponent<shopUISettings>().isPlayerInventory = true;
				
				sellItem.linkedInvItm.transform.parent = AI.playerAI.thisInventory.transform;
				
				// Removing the shop entry's object takes the item off the shop list on screen.
				// Destroy only takes effect at the end of the frame, so repositionNow makes the
				// grids lay out again on their next update.
				Destroy(curUiToggle.gameObject);
				UIMarket.UIMarketScript.inventoryUIGrid.Reposition();
				UIMarket.UIMarketScript.inventoryUIGrid.repositionNow = true;
				UIMarket.UIMarketScript.shopUIGrid.Reposition();
				UIMarket.UIMarketScript.shopUIGrid.repositionNow = true;
			}
		}
		
		
		// Selling acts on the active toggle of group 6 and always pays, with no check on money or
		// stock.
		if (sellBtn.PressBeganThisFrame && UIToggle.GetActiveToggle(6)) {
			UIToggle curUiToggle = UIToggle.GetActiveToggle(6);
			shopUISettings sellItem = curUiToggle.GetComponent<shopUISettings>();
			
			//add money
			AI.playerAI.money += (int)sellItem.linkedInvItm.itemCostSell;
			UIMarket.UIMarketScript.totalMoney.text = "[00FF00]"+AI.playerAI.money.ToString()+"[-]";
			
			// A stack loses one unit and keeps its entry: an amount of 3 becomes 2 and shows
			// "(2x)", while 2 becomes 1 and shows the bare name.
			if (sellItem.linkedInvItm.amount > 1) {
				sellItem.linkedInvItm.amount--;
				if (sellItem.linkedInvItm.amount > 1) { //show total number left of this type if more than one
					sellItem.inventoryItemName.text = sellItem.linkedInvItm.itemName+" ("+sellItem.linkedInvItm.amount.ToString()+"x)";
				} else { //show name only
					sellItem.inventoryItemName.text = sellItem.linkedInvItm.itemName;
				}
			} else {
				// The last unit clears the shown cost and strips any equip slot and bonus the item
				// supplied. It then drops the item from the player's list and destroys both the
				// item and its entry.
				UIMarket.UIMarketScript.inventoryCost.text = "[FFFF00]0[-]";
				
				//un-equip the player if the item was equipped
				if (sellItem.linkedInvItm.equipped) {
					// Each slot is cleared only for a stat the item grants, so an item with both
					// strength and defense empties both slots.
					if (sellItem.linkedInvItm.equipStrength != 0) {
						inventory.eq_Attack = null;
						AI.playerAI.settings.AttackBonus = 0;
					}
					if (sellItem.linkedInvItm.equipMagic != 0) {
						inventory.eq_Magic = null;
						AI.playerAI.settings.MagicBonus = 0;
					}
					if (sellItem.linkedInvItm.equipDefense != 0) {
						inventory.eq_Defense = null;
						AI.playerAI.settings.DefenseBonus = 0;
					}
				}
				
				AI.playerAI.thisInventory.myInventory.Remove(sellItem.linkedInvItm);
				Destroy(sellItem.linkedInvItm.gameObject);
				Destroy(sellItem.gameObject);
			}
			
			UIMarket.UIMarketScript.inventoryUIGrid.Reposition();
			UIMarket.UIMarketScript.inventoryUIGrid.repositionNow = true;
			UIMarket.UIMarketScript.shopUIGrid.Reposition();
			UIMarket.UIMarketScript.shopUIGrid.repositionNow = true;
		}
	}
	
}
