// Starting a campaign from the main menu: the tutorial question, the hero, the kept PlayerPrefs, the dungeon.
using UnityEngine;
using Xunit;

public class CampaignTests : GameTest
{
	/// <summary>
	/// The test expects "Yes" to leave skipTutorial false and "No" to set it true. Either answer
	/// still ends in the Dungeon level.
	/// </summary>
	[Theory]
	[InlineData("Yes", false)]
	[InlineData("No", true)]
	public void StartAsksTheTutorialThenSpawnsTheHeroKeepsTheKeptPrefsAndLoadsTheDungeon(string answer, bool skip)
	{
		PlayerPrefs.SetInt("Knight_quests", 2);
		PlayerPrefs.SetInt("Wizard_completes", 4);
		PlayerPrefs.SetInt("setting_isSouthpaw", 1);
		PlayerPrefs.SetFloat("settings_sensitivity", 0.7f);
		PlayerPrefs.SetString("AdsRemoved", "HasBeenBought");
		PlayerPrefs.SetInt("total_kills", 9);
		// The Left click comes before Start, and the name check below expects a Knight as the
		// player afterwards.
		Assert.Contains("[TutorialText] Play the tutorial?", Do("click Left", "click Start"));
		Assert.Contains("== level Dungeon", Do("click " + answer, "wait 0.2"));
		Assert.StartsWith("Knight", AI.player.name);
		Assert.Equal(skip, DialogTrigger.skipTutorial);
		// Knight_quests goes from 2 to 3 for the Knight that was started, and total_kills goes
		// from 9 to 0. Wizard_completes, setting_isSouthpaw, settings_sensitivity and AdsRemoved
		// are expected to keep their values.
		Assert.Equal(3, PlayerPrefs.GetInt("Knight_quests"));
		Assert.Equal(4, PlayerPrefs.GetInt("Wizard_completes"));
		Assert.Equal(1, PlayerPrefs.GetInt("setting_isSouthpaw"));
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("settings_sensitivity"));
		Assert.Equal("HasBeenBought", PlayerPrefs.GetString("AdsRemoved"));
		Assert.Equal(0, PlayerPrefs.GetInt("total_kills"));
	}
}
