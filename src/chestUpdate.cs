/*
 * Drives the label and open button for one chest. While the player is near and no journal or
 * settings screen is open, Update fades the label in and enables a collider. openChest acts only
 * while Update has marked the player in range: it adds random loot, reports the result in the loot
 * panel, starts the chest animation and then tears the HUD down.
 */
using UnityEngine;

public class chestUpdate : MonoBehaviour {
	public UILabel thisLabel;
	public GameObject ChestOpenButton;
	
	private Color fromColor;
	private Color toColor;
	
	[HideInInspector]public chest curChest;
	[HideInInspector]public Transform connChest;
	[HideInInspector]public GameObject connHUDchest;
	
	public float fadeDist = 8.0f;
	public float nameFadeSpeed = 8.0f;
	private bool isInRange;
	
    private bool isRemoved = false;
	
	public Collider currentCol;
	
	void Start () { 
		fromColor = thisLabel.color;
		// The in-range colour keeps the label's RGB but is fully opaque; fading out returns to the
		// label's starting alpha.
		toColor = new Color(fromColor.r ,fromColor.g ,fromColor.b ,1.0f);
		UIEventListener.Get(ChestOpenButton).onClick += openChest;
	}
	
	void openChest(GameObject go) {
		if (!isInRange) { //only works within range!
			return;
		}
		
		
		int beforeLootCount = AI.playerAI.thisInventory.myInventory.Count;
		
		// Random.Range with ints excludes the maximum, so with amountDroppedMax 3 this yields 1, 2
		// or 3.
		int amountDropped = (Random.Range(0, curChest.amountDroppedMax)+1);
		//drop between 1 and the chest's maximum number of items
		for (int i=0;i<amountDropped;i++) {
			if (curChest.randomLootDrop.Length > 0) {
				int randLoottbl = Random.Range(0, curChest.randomLootDrop.Length);
				GameObject curLoot = curChest.randomLootDrop[randLoottbl];
					
				AI.playerAI.thisInventory.AddItem(curLoot);
			}
		}
		
		// Loot is judged by how much the inventory list grew, not by amountDropped. A pick that
		// adds no list entry goes uncounted, and an empty loot table always shows "Empty!".
		if (AI.playerAI.thisInventory.myInventory.Count > beforeLootCount) {
			UISettings.UIScript.lootLabel.text = "Loot Found!";
			if (amountDropped > 1) {
				UISettings.UIScript.lootLabel.text += " ("+(AI.playerAI.thisInventory.myInventory.Count-beforeLootCount).ToString()+"x)";
			}
			if (UISettings.UIScript && (!UISettings.UIScript.lootUI.activeSelf)) {
				StartCoroutine(UISettings.UIScript.showPanel(UISettings.UIScript.lootUI, 4.0f));
			}
		} else {
			UISettings.UIScript.lootLabel.text = "Empty!";
			if (UISettings.UIScript && (!UISettings.UIScript.lootUI.activeSelf)) {
				StartCoroutine(UISettings.UIScript.showPanel(UISettings.UIScript.lootUI, 4.0f));
			}
		}
		curChest.anim.enabled = true;
		UIEventListener.Get(ChestOpenButton).onClick -= openChest;
		// isRemoved stops Update from touching the label, which is destroyed next; the HUD object
		// goes five seconds later.
		isRemoved = true;
		Destroy(thisLabel);
		Destroy(connHUDchest, 5);
	}
	
	// Update is called once per frame
	void Update () {
		if (isRemoved) {
			return;
		}
		
		if (!AI.playerAI) {
			// Without a player the label fades back. A Lerp factor of deltaTime times
			// nameFadeSpeed closes about 13% of the gap per frame at 60 fps.
			thisLabel.color = Color.Lerp(thisLabel.color, fromColor, (Time.deltaTime * nameFadeSpeed));
			return;
		}
		if (Vector3.Distance(AI.playerAI.movementTransform.position, connChest.position) < fadeDist 
		&& !AI.playerAI.journalOpen && !AI.playerAI.settingsOpen) {
			isInRange = true;
			thisLabel.color = Color.Lerp(thisLabel.color, toColor, (Time.deltaTime * nameFadeSpeed));
			if (!currentCol.enabled) {
				currentCol.enabled = true;
			}
		} else {
			isInRange = false;
			thisLabel.color = Color.Lerp(thisLabel.color, fromColor, (Time.deltaTime * nameFadeSpeed));
			if (currentCol.enabled) {
				currentCol.enabled = false;
			}
		}
		
	}
}
