/*
 * Drives one inventory entry in the journal: it labels the item, and using the item spawns a clone
 * of the entry that carries out the use. The clone hides the journal and menu, uses the item
 * through the player's inventory, and plays the item action for itemDelay seconds. It then
 * restores the menu and destroys itself. The original entry is removed once its last non-equipment
 * item is used.
 */
using UnityEngine;
using System.Collections;

public class inventoryUISettings : MonoBehaviour 
{
	public UILabel	inventoryItemName;
	public UILabel	inventoryItemStats;
	public UISprite inventorySpriteIcon;
	public UIDragScrollView UIsv;

	//sprite
	UIToggle thisToggle;
	
	//item
	public Item 	linkedInvItm;
	
	//for cloning only
	[HideInInspector]
	public bool 	useClonedInventoryItem;


	void OnEnable()
	{
		StartCoroutine(setupDelayed());
	}

	IEnumerator setupDelayed()
	{
		// Waits one frame because OnEnable runs during Instantiate, before cloneAndUseItem sets
		// useClonedInventoryItem on the copy.
		yield return 0;
		if (!linkedInvItm)
			yield break;
		
		if (useClonedInventoryItem)
		{
			StartCoroutine(useItemDelayed());
			yield break;
		}
		
		if (linkedInvItm.equipped)
		{
			// An equipped item named Sword with amount 2 reads "[equipped] Sword (2x)", while
			// amount 1 shows no count.
			inventoryItemName.text 		= "[equipped] "+linkedInvItm.itemName;
		}
		else
		{
			inventoryItemName.text 		= linkedInvItm.itemName;
		}
		
		if ( linkedInvItm.amount > 1)
		{
			inventoryItemName.text  +=	" (" + linkedInvItm.amount.ToString() + "x)";
		}
	}
	
	public void cloneAndUseItem()
	{
		//create a clone that uses the item
		GameObject obj = Instantiate(gameObject) as GameObject;
		obj.GetComponent<inventoryUISettings>().useClonedInventoryItem = true;
		// The clone's children are destroyed so that it shows nothing while it runs.
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			Transform child = obj.transform.GetChild(i);
			Destroy(child.gameObject);
		}
		
		//destroy this entry when its last item is used
		if (linkedInvItm.amount == 1 && !(linkedInvItm.isEquipment) )
		{
			Destroy(gameObject);
		}
	}
	
	IEnumerator useItemDelayed()
	{
		AI.playerAI.journalOpen = false;
		iAPbillingAds.adScript.showHideQualityAds(null);
		// Detaching first moves the clone out of the journal, so hiding the journal below does not
		// deactivate the clone and stop this coroutine.
		transform.parent = null;
		UISettings.SetActiveRecursively(UISettings.UIScript.journalUI,false);

		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			Destroy(child.gameObject);
		}
	
		AI.playerAI.thisInventory.UseItem(linkedInvItm, AI.playerAI);
		
		UISettings.SetActiveRecursively(UISettings.UIScript.menuUI,false);
		
		AI.playerAI.settings.attackType = 3;	
		
		StartCoroutine(AI.playerAI.doAttackPlayer(null,AI.playerAI.settings.itemDelay, "Item", AI.playerAI.isInCombat));
		yield return new WaitForSeconds(AI.playerAI.settings.itemDelay);
		UISettings.SetActiveRecursively(UISettings.UIScript.menuUI,true);
		// The settings panel comes back only outside combat.
		if (!AI.playerAI.isInCombat)
		{
			UISettings.SetActiveRecursively(UISettings.UIScript.settingsUI,true);
		}
		Destroy(gameObject);
	}

	void Start()
	{
		thisToggle =  gameObject.GetComponent<UIToggle>();
		EventDelegate.Add (thisToggle.onChange, updateInventoryValue);
	}

	void updateInventoryValue()
	{
		// Only the toggle turning on is handled; turning it off does nothing.
		if (thisToggle.value)
		{
			UIsv.scrollView.Press(true);	
			UIsv.scrollView.Press(false);
		}
	}
}
