using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The scene's settings menu and quality helpers.
/// </summary>
public class qualitySettings : MonoBehaviour {
	/// <summary>
	/// The instance whose Awake ran last.
	/// </summary>
	public static qualitySettings qualityScript;
	public static bool isSouthpaw;
	
	public List<qualitySetup> qualityScripts = new List<qualitySetup>();
	
	public GameObject buttonSettings;
	public GameObject settingsMenu;
	
	void Awake () {
		qualityScript = this;
		// Only a stored 1 means southpaw; a missing key reads 0.
		isSouthpaw = (PlayerPrefs.GetInt("setting_isSouthpaw") == 1);
	}
	
	void Start () {
		UIEventListener.Get(buttonSettings).onClick += toggleSettings;
		// The hero survives level loads; its flag follows this level's menu.
		if (AI.playerAI) {
			AI.playerAI.settingsOpen = settingsMenu.activeSelf;
		}
	}
	
	void OnDestroy () {
		if (buttonSettings) {
			// The button may already be destroyed when the scene unloads, hence the check.
			UIEventListener.Get(buttonSettings).onClick -= toggleSettings;
		}
	}
	
	void toggleSettings (GameObject go) {
		bool isOpen = !settingsMenu.activeSelf;
		UISettings.SetActiveRecursively(settingsMenu, isOpen);
		// The enemies pause while the hero's settings are open.
		if (AI.playerAI) {
			AI.playerAI.settingsOpen = isOpen;
		}
	}
	
	public static void qualityUpdate (GameObject obj, bool isTerrain) {
		int level = QualitySettings.GetQualityLevel();
		// Inactive children are included too.
		foreach (Renderer rend in obj.GetComponentsInChildren<Renderer>(true)) {
			// Any level above 1 counts as high.
			if (level == 0) { //Low Quality
				rend.castShadows = false;
				rend.receiveShadows = false;
			} else if (level == 1) { //Medium Quality: terrain receives only, the rest casts only
				rend.castShadows = !isTerrain;
				rend.receiveShadows = isTerrain;
			} else { //High
				rend.castShadows = true;
				rend.receiveShadows = true;
			}
		}
	}
}
