/*
 * Runs the character selection screen. The left and right buttons turn this object by 90 degrees,
 * step through four slots, and refresh the name label and the avatar stats read from PlayerPrefs.
 * Start copies inspector references into static fields so static code elsewhere can reach the
 * level loaders and the character names. Pressing start unhooks the selection buttons, hides the
 * selection and settings panels and shows a tutorial prompt. Either answer spawns the chosen
 * character, sets DialogTrigger.skipTutorial, wipes PlayerPrefs while keeping a few values, and
 * instantiates a level loader.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenuSelection : MonoBehaviour 
{
	public GameObject[] characterList;
	/// <summary>
	/// Set by spawnPlayer and read by UISettings to respawn the same prefab after a game over.
	/// </summary>
	public static GameObject lastSelectedCharacter;
	public string[] characterNames;
	/// <summary>
	/// Static copy filled in Start. backupPlayerPrefsAndRemoveTerrainData reads it, so that method
	/// needs a Start to have run first.
	/// </summary>
	public static string[] _sCharacterNames;
	public GameObject[] characterAvatars;
	public GameObject avatarUI;
	public UILabel avatarStats;
	public GameObject characterLabel;
	private UILabel characterNameLabel;
	private bool hasSelected;
	public int currentSelection;
	public GameObject levelLoad;
	public GameObject levelLoadNonTutorial;
	public static GameObject 	_slevelLoad;
	public static GameObject 	_slevelLoadNonTutorial;
	public GameObject selectionUI;
	public GameObject tutorialUI;
	public GameObject buttonTutorialYes;
	public GameObject buttonTutorialNo;
	public GameObject buttonLeft;
	public GameObject buttonRight;
	public GameObject buttonStart;

	public static MainMenuSelection mm_selectionScript;

	void setButtonLeft(GameObject go)
	{
		// Left turns +90 degrees and moves one slot forward. With four slots, four presses make a
		// full turn and return to the same character.
		updateSelection(90,1);
	}

	void setButtonRight(GameObject go)
	{
		updateSelection(-90,-1);
	}

	void Awake()
	{
		mm_selectionScript = this;
	}

	void Start()
	{
		characterNameLabel = characterLabel.GetComponent<UILabel>();
		_slevelLoad = levelLoad;
		_slevelLoadNonTutorial = levelLoadNonTutorial;
		_sCharacterNames = characterNames;
		UIEventListener.Get(buttonRight).onClick += setButtonRight; 
		UIEventListener.Get(buttonLeft).onClick += setButtonLeft; 
		UIEventListener.Get(buttonStart).onClick += updateAskTutorial; 

		setNewAvatarData();
	}

	void updateAskTutorial(GameObject go)
	{
		AchievementsTracker.A_CharactersCampaignCheck(characterNames[currentSelection]);
		// The selection listeners are removed first, so the turntable and start button cannot
		// change currentSelection while the tutorial prompt is open.
		UIEventListener.Get(buttonRight).onClick -= setButtonRight; 
		UIEventListener.Get(buttonLeft).onClick -= setButtonLeft; 
		UIEventListener.Get(buttonStart).onClick -= updateAskTutorial; 

		UISettings.SetActiveRecursively(avatarUI, false);
		UISettings.SetActiveRecursively(qualitySettings.qualityScript.buttonSettings.transform.parent.gameObject, false);
		UISettings.SetActiveRecursively(qualitySettings.qualityScript.settingsMenu, false);
		UISettings.SetActiveRecursively(iAPbillingAds.adScript.removeAdsPanel, false);
		UISettings.SetActiveRecursively(selectionUI, false);
		UISettings.SetActiveRecursively(tutorialUI, true);
		UIEventListener.Get(buttonTutorialYes).onClick += updateStartGameTutorial; 
		UIEventListener.Get(buttonTutorialNo).onClick += updateStartGameNormal; 
	}

	void spawnPlayer()
	{
		lastSelectedCharacter = characterList[currentSelection];
		// Slot 3 skips qualityUpdate. Setting hasSelected afterwards blocks a second spawn from
		// either tutorial button.
		GameObject obj = Instantiate(lastSelectedCharacter, new Vector3(8,-50,8), Quaternion.identity) as GameObject;              
		if (currentSelection != 3) 
		{
			qualitySettings.qualityUpdate(obj,false);
		}
		hasSelected = true;
	}
		
	public static void backupPlayerPrefsAndRemoveTerrainData()
	{
		// Every kept value is read before DeleteAll and written back afterwards; anything else
		// stored in PlayerPrefs is lost. Only the first three character names are kept, so
		// _sCharacterNames needs at least three entries.
		List<int> m_Quests 			= new List<int>();
		List<int> m_Completes 		= new List<int>();
		string 	  availableAds 		= PlayerPrefs.GetString("AdsRemoved");
		int 	  invertXAxis 		= PlayerPrefs.GetInt("setting_invertXAxis");
		int 	  invertYAxis 		= PlayerPrefs.GetInt("setting_invertYAxis");
		int 	  isSouthpaw 		= PlayerPrefs.GetInt("setting_isSouthpaw");
		float     touchSensitivity 	= PlayerPrefs.GetFloat ("settings_sensitivity");
		for (int i = 0; i < 3; i++)
		{
			string charac 	= _sCharacterNames[i];
			m_Quests	.Add(PlayerPrefs.GetInt(charac+"_quests"));
			m_Completes	.Add(PlayerPrefs.GetInt(charac+"_completes"));
		}
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetString("AdsRemoved", availableAds);

		for (int i = 0; i < 3; i++)
		{
			string charac 	= _sCharacterNames[i];
			PlayerPrefs.SetInt(charac+"_quests",m_Quests[i]);
			PlayerPrefs.SetInt(charac+"_completes",m_Completes[i]);
		}
		PlayerPrefs.SetInt		("setting_invertXAxis", 	invertXAxis);
		PlayerPrefs.SetInt		("setting_invertYAxis", 	invertYAxis);
		PlayerPrefs.SetInt		("setting_isSouthpaw", 	isSouthpaw);
		PlayerPrefs.SetFloat	("settings_sensitivity", 	touchSensitivity);
	}

	void updateStartGameTutorial(GameObject go)
	{
		// hasSelected is set by spawnPlayer, so a second click after the game has started is
		// ignored.
		if (hasSelected) return;

		UIEventListener.Get(buttonTutorialYes).onClick -= updateStartGameTutorial; 
		UIEventListener.Get(buttonTutorialNo).onClick -= updateStartGameNormal; 

		// The first banner is hidden only when the stored flag is not exactly "HasBeenBought" and
		// at least one banner exists.
		if (PlayerPrefs.GetString("AdsRemoved") != "HasBeenBought")
			if (Singletone<AndroidAdMobController>.instance.banners.Count > 0)
				Singletone<AndroidAdMobController>.instance.banners[0].Hide();

		spawnPlayer();
		// The tutorial path leaves skipTutorial false. UISettings reads this flag later to pick
		// the same loader on a retry.
		DialogTrigger.skipTutorial = false;

		backupPlayerPrefsAndRemoveTerrainData();
		Instantiate(levelLoad);
	}

	void updateStartGameNormal(GameObject go)
	{
		if (hasSelected) return;

		UIEventListener.Get(buttonTutorialYes).onClick -= updateStartGameTutorial; 
		UIEventListener.Get(buttonTutorialNo).onClick -= updateStartGameNormal; 

		if (PlayerPrefs.GetString("AdsRemoved") != "HasBeenBought")
			if (Singletone<AndroidAdMobController>.instance.banners.Count > 0)
				Singletone<AndroidAdMobController>.instance.banners[0].Hide();

		spawnPlayer();
		DialogTrigger.skipTutorial = true;

		backupPlayerPrefsAndRemoveTerrainData();
		Instantiate(levelLoadNonTutorial);
	}

	void updateSelection(float addRot,int addSelect)
	{
		transform.rotation = transform.rotation * Quaternion.Euler(new Vector3(0,addRot,0));

		// Mathf.Repeat wraps the value into 0..3. From 0 with addSelect -1, Repeat(-1, 4) gives 3;
		// from 3 with +1, Repeat(4, 4) gives 0.
		currentSelection = (int) Mathf.Repeat((currentSelection + addSelect), 4);

		characterNameLabel.text = characterNames[currentSelection];
		setNewAvatarData();
	}

	public void setNewAvatarData()
	{
		// Slots 0 to 2 have an avatar and stats, while slot 3 hides the avatar panel. The stats
		// lines are quests, completes and their difference: 5 quests and 3 completes show 5, 3 and
		// 2.
		if (currentSelection <= 2)
		{
			UISettings.SetActiveRecursively(avatarUI, true);
			foreach (GameObject go in characterAvatars) go.SetActive(false);
			characterAvatars[currentSelection].SetActive(true);

			int _quests 	= PlayerPrefs.GetInt(characterNames[currentSelection]+"_quests");
			int _completes 	= PlayerPrefs.GetInt(characterNames[currentSelection]+"_completes");
			avatarStats.text = _quests.ToString()+"\n"+_completes.ToString()+ "\n" + (_quests - _completes).ToString();
		}
		else
		{
			UISettings.SetActiveRecursively(avatarUI, false);
		}
	}

}
