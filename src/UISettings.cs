/*
 * Holds the gameplay UI panel references behind a static UIScript, shows panels for a set time,
 * and handles the game-over yes and no buttons. Yes respawns the last selected character and
 * reloads through the same prefs wipe and loader choice as the main menu; no returns to the
 * MainMenu scene. SetActiveRecursively is the shared helper that other scripts use to show or hide
 * whole panel trees.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UISettings : MonoBehaviour
{
	public static UISettings UIScript;

	public GameObject combatUI;
	public GameObject combatButtonsUI;
	public GameObject dialogUI;
	public GameObject journalUI;
	public GameObject gameOverUI;
	public GameObject lootUI;
	public GameObject levelUI;
	public GameObject ControlsUI;
	public GameObject menuUI;
	public GameObject settingsUI;
	public GameObject shopUI;

	public UILabel timerLabel;
	public UILabel dialogLabel;
	public UILabel statsLabel;
	public UILabel combatHealth;
	public UILabel lootLabel;

	public UIGrid skillsGrid;
	public UIGrid inventoryGrid;
	public UIScrollView inventoryScrollView;

	public GameObject gameOverYes;
	public GameObject gameOverNo;

	public GameObject shopYes;
	public GameObject shopNo;

	public IEnumerator showPanel (GameObject ui,float t) 
	{
		// A panel that is already visible is left alone, so overlapping calls do not cut each
		// other's timer short.
		if (ui.activeSelf)
			yield break;

		SetActiveRecursively(ui,true);
		yield return new WaitForSeconds(t);
		// The panel may be destroyed during the wait. Unity's null check on a destroyed object
		// then stops the hide.
		if (ui == null) yield break;
		SetActiveRecursively (ui, false);
	}

	public static void setButtonGOYes(GameObject go)
	{
		if (AI.player != null)
			Destroy(AI.player);
		
		// The character respawns at the origin. This relies on MainMenuSelection having set
		// lastSelectedCharacter and the static loaders earlier.
		GameObject obj = Instantiate( MainMenuSelection.lastSelectedCharacter, Vector3.zero, Quaternion.identity ) as GameObject;             
		qualitySettings.qualityUpdate(obj,false);

		if (DialogTrigger.skipTutorial)
		{
			MainMenuSelection.backupPlayerPrefsAndRemoveTerrainData();
			Instantiate(MainMenuSelection._slevelLoadNonTutorial);
		}
		else
		{
			MainMenuSelection.backupPlayerPrefsAndRemoveTerrainData();
			Instantiate (MainMenuSelection._slevelLoad);
		}
	}

	public static void setButtonGONo(GameObject go)
	{
		if (AI.player != null)
			Destroy(AI.player);

		// Load MainMenu
		Application.LoadLevel("MainMenu");
	}

	void Awake()
	{
		UIScript = this;
		// The handlers are static, so the same delegates can be removed again in OnDestroy.
		UIEventListener.Get(gameOverYes).onClick += setButtonGOYes; 
		UIEventListener.Get(gameOverNo).onClick += setButtonGONo; 
	}

	public static void SetActiveRecursively(GameObject obj, bool isTrue)
	{
		// Passing true includes inactive descendants and the object's own Transform, so hidden
		// children are switched as well.
		Transform[] componentsInChildren = obj.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in componentsInChildren)
		{
			transform.gameObject.SetActive(isTrue);
		}
		obj.SetActive(isTrue);
	}
		
	void OnDestroy()
	{
		UIEventListener.Get(gameOverYes).onClick -= setButtonGOYes; 
		UIEventListener.Get(gameOverNo).onClick -= setButtonGONo; 
	}

}
