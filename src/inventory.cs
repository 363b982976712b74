using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds items as children of this object, makes their journal and market entries, and uses them.
/// </summary>
public class inventory : MonoBehaviour {
	public List<Item> myInventory = new List<Item>();
	
	// The equipped item of each slot.
	public static Item eq_Attack;
	public static Item eq_Magic;
	public static Item eq_Defense;
	
	// Journal entry: inventoryUISettings, UIToggle, UIDragScrollView.
	public GameObject inventoryItemPrefab;
	// Market entry: shopUISettings, UIToggle, UIDragScrollView.
	public GameObject shopItemPrefab;
	
	public void AddItem (GameObject itemPrefab) {
		GameObject newObj = (GameObject)Instantiate(itemPrefab);
		newObj.transform.parent = transform;
		Item newItem = newObj.GetComponent<Item>();
		
		// Non-equipment stacks onto a held item of the same name, so the list does not grow.
		if (!newItem.isEquipment) {
			foreach (Item heldItem in myInventory) {
				if (heldItem && !heldItem.isEquipment && heldItem.itemName == newItem.itemName) {
					heldItem.amount += newItem.amount;
					Destroy(newObj);
					return;
				}
			}
		}
		
		myInventory.Add(newItem);
		generateInventoryItem(newItem);
	}
	
	public void generateInventoryItem (Item invItem) {
		GameObject entry = NGUITools.AddChild(UISettings.UIScript.inventoryGrid.gameObject, inventoryItemPrefab);
		inventoryUISettings entrySettings = entry.GetComponent<inventoryUISettings>();
		entrySettings.linkedInvItm = invItem;
		
		// Group 2 is read by the hero's "UseItem" button.
		entry.GetComponent<UIToggle>().group = 2;
		
		entrySettings.UIsv = entry.GetComponent<UIDragScrollView>();
		entrySettings.UIsv.scrollView = UISettings.UIScript.inventoryScrollView;
		
		UISettings.UIScript.inventoryGrid.repositionNow = true;
	}
	
	public void generateShopItem (Item invItem, Transform grid, UIScrollView view, bool shopItem = false) {
		GameObject entry = NGUITools.AddChild(grid.gameObject, shopItemPrefab);
		shopUISettings entrySettings = entry.GetComponent<shopUISettings>();
		entrySettings.linkedInvItm = invItem;
		entrySettings.isPlayerInventory = !shopItem;
		
		entrySettings.inventoryItemName.text = invItem.itemName;
		if (invItem.amount > 1) {
			entrySettings.inventoryItemName.text += " ("+invItem.amount.ToString()+"x)";
		}
		
		entry.GetComponent<UIDragScrollView>().scrollView = view;
		
		// MarketShop buys from group 4 (the shop's list) and sells from group 6 (the hero's).
		if (shopItem) {
			entry.GetComponent<UIToggle>().group = 4;
		} else {
			entry.GetComponent<UIToggle>().group = 6;
		}
		
		UIGrid uiGrid = grid.GetComponent<UIGrid>();
		if (uiGrid) {
			uiGrid.repositionNow = true;
		}
	}
	
	public void UseItem (Item useItem, AI user) {
		if (useItem.isEquipment) {
			// Each stat the item gives takes its slot from the item that held it.
			if (useItem.equipStrength != 0) {
				if (eq_Attack) {
					eq_Attack.equipped = false;
				}
				eq_Attack = useItem;
				user.settings.AttackBonus = useItem.equipStrength;
			}
			if (useItem.equipMagic != 0) {
				if (eq_Magic) {
					eq_Magic.equipped = false;
				}
				eq_Magic = useItem;
				user.settings.MagicBonus = useItem.equipMagic;
			}
			if (useItem.equipDefense != 0) {
				if (eq_Defense) {
					eq_Defense.equipped = false;
				}
				eq_Defense = useItem;
				user.settings.DefenseBonus = useItem.equipDefense;
			}
			useItem.equipped = true;
		} else {
			// A potion: full health, and one of it is used up.
			user.settings.Health = user.settings.curMaxHealth;
			useItem.amount--;
			if (useItem.amount <= 0) {
				myInventory.Remove(useItem);
				Destroy(useItem.gameObject);
			}
		}
	}
}
