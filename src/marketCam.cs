/*
 * Once the level has generated, moves the camera to camEndPos and activates the exit and shop UI.
 * It then re-lays out both grids, resets their scroll views and shows the player's money if a
 * player exists.
 */
using UnityEngine;
using System.Collections;

public class marketCam : MonoBehaviour {
    
	public Camera cam;
	public Transform camEndPos;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(waitLevelLoad());
	}
	
	IEnumerator waitLevelLoad() {
		while (!generateTerrain.hasGeneratedLevel) {
			// Polls once per frame until generation finishes.
			yield return 0;
		}
		cam.transform.position = camEndPos.position;
		cam.transform.rotation = camEndPos.rotation;
		
		UISettings.SetActiveRecursively(UIMarket.UIMarketScript.exitUI, true);
		UISettings.SetActiveRecursively(UIMarket.UIMarketScript.shopUI, true);
		
		UIMarket.UIMarketScript.shopUIGrid.Reposition();
		UIMarket.UIMarketScript.shopUIview.ResetPosition();
		UIMarket.UIMarketScript.inventoryUIGrid.Reposition();
		UIMarket.UIMarketScript.inventoryUIview.ResetPosition();
		
		
		if (AI.playerAI) {
			UIMarket.UIMarketScript.totalMoney.text = "[00FF00]"+AI.playerAI.money.ToString()+"[-]";
		}
	}
}
