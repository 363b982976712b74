/*
 * Persistent loader that carries the player into the scene named by levelName. In gameplay scenes
 * Start shows the shop prompt: Yes retargets to MarketPlace, No keeps levelName. In MainMenu and
 * MarketPlace it loads straight away. The loadNewLevel coroutine clears shared combat and
 * placement lists, loads the scene and may show an interstitial ad. It then places the player,
 * waits for generateTerrain to finish, restores camera, controls and fog, and destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class levelLoadScript : MonoBehaviour {
	public string levelName;
	public Vector3 playerPos;
	public int mainMusicID = 1;
	public static int levelTypeMusic = 1;
	public static bool hasShownFirstTimeAd = false;
	string prevLevel;
	
	bool loadShop = false;
	
	void Start(){
		// Keeps this object alive through Application.LoadLevel, so loadNewLevel can keep running
		// in the new scene.
		DontDestroyOnLoad(gameObject);
		AI.overrideMovement = true;
		if(Application.loadedLevelName != "MainMenu" && Application.loadedLevelName != "MarketPlace"){
			AI.playerAI.journalOpen = true;
			UIEventListener.Get(UISettings.UIScript.shopYes).onClick += shopPressYes;
			UIEventListener.Get(UISettings.UIScript.shopNo).onClick += shopPressNo;
			UISettings.SetActiveRecursively(UISettings.UIScript.shopUI, true);
		} else {
			StartCoroutine(loadNewLevel());
		}
	}
	
	void shopPressNo(GameObject go) {
		StartCoroutine(loadNewLevel());
	}
	
	void shopPressYes(GameObject go) {
		loadShop = true;
		levelName = "MarketPlace";
		StartCoroutine(loadNewLevel());
	}
	
	public IEnumerator loadNewLevel(){
		combatManager.enemies.Clear();
		combatManager.combatEnemies.Clear();
		// Cleared so the next scene's generateTerrain only combines objects placed in that scene.
		randomObjectBlockPlacement.randomObjects.Clear();
		AI.overrideMovement = true;
		//Remove MouseOrbit Target To Keep Player Characters Fine
		while (!AI.playerAI) {
			yield return 0;
		}
		MouseOrbit mo = Camera.main.GetComponent<MouseOrbit>();
		if(mo){
			// The camera target is cleared before the scene changes and set again only after the
			// terrain exists.
			mo.target = null;
		}
		AI.playerAI.journalOpen = false;
		//Start Loading The Level
		prevLevel = Application.loadedLevelName;
		Application.LoadLevel(levelName);
		while(Application.isLoadingLevel){
			yield return 0;
		}
		if (!loadShop) {
			if(PlayerPrefs.GetString("AdsRemoved")!="HasBeenBought"){
				// No ad is shown on the first non-shop load of a run, or once the purchase flag is
				// stored. Later loads show an interstitial if AdMob is initialised.
				if(!hasShownFirstTimeAd){ //First Time Show Ad
					hasShownFirstTimeAd = true;
				} else {
					if(Singletone<AndroidAdMobController>.instance.IsInited){
						Singletone<AndroidAdMobController>.instance.ChangeInterstisialsUnitID("ca-app-pub-0000000000000000/0000000000");
						Singletone<AndroidAdMobController>.instance.LoadInterstitialAd();
						Singletone<AndroidAdMobController>.instance.StartInterstitialAd();
						Singletone<AndroidAdMobController>.instance.ShowInterstitialAd();
					}
				}
			}
		}
		while(!AI.playerAI){
			yield return 0;
		}
		// Inventory UI entries are rebuilt unless arriving from the main menu or going to the
		// shop.
		if(prevLevel != "MainMenu" && Application.loadedLevelName != "MarketPlace"){
			foreach(Item invItm in AI.playerAI.thisInventory.myInventory){ //Fix UI
				AI.playerAI.thisInventory.generateInventoryItem(invItm);	
			}
		}
		if (loadShop) {
			// In the shop, x and z are fixed and only playerPos.y is used. Movement stays
			// overridden and the camera target is left unset.
			AI.player.transform.position = new Vector3(6,playerPos.y,14.25f);
			AI.player.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
			MusicManager.setSongVolume(3, 1);
		} else {
			AI.player.transform.position = playerPos;
			levelTypeMusic = mainMusicID;
		}
		AI.playerAI.cameraTransform = Camera.main.transform;
		// Waits for terrain generation, so moveFromCollision runs against the finished ground.
		while(!generateTerrain.hasGeneratedLevel){
			yield return 0;
		}
		AI.playerAI.charMove.hasNewLocation = false;
		AI.playerAI.charMove.moveFromCollision();
		if (!loadShop) {
			if (AI.playerAI.cameraLookAt != null) {
				Camera.main.GetComponent<MouseOrbit>().target = AI.playerAI.cameraLookAt;
			} else {
				Camera.main.GetComponent<MouseOrbit>().target = AI.player.transform;
			}
			// Movement stays locked while a dialog is pending.
			if(!DialogTrigger.pendingDialog){
				AI.overrideMovement = false;
			}
		}
		if(dayNightCycle.updateFog){
			RenderSettings.fogMode = FogMode.Linear;
			RenderSettings.fogStartDistance = 5;
			RenderSettings.fogEndDistance = dayNightCycle.currentFog;
			RenderSettings.fog = true;
		}
		Destroy(gameObject);
	}
}
