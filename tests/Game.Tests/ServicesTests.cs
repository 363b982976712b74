// Quality levels and the settings menu, the Google Play achievements, ads and their removal, and Game Center.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServicesTests : GameTest
{
	/// <summary>
	/// The achievement map of the GooglePlayManager singleton, keyed by id; the tests treat a
	/// missing key as an achievement never reported.
	/// </summary>
	static Dictionary<string, GPAchievement> Achievements
	{
		get { return Singletone<GooglePlayManager>.instance.achievements; }
	}

	/// <summary>
	/// Each row gives the quality level, whether particles also stop at medium, and the expected
	/// light and particle states: level 0 turns both off, level 1 only the light unless the medium
	/// flag also stops the particles, level 2 keeps both.
	/// </summary>
	[Theory]
	[InlineData(0, false, false, false)]
	[InlineData(1, false, false, true)]
	[InlineData(1, true, false, false)]
	[InlineData(2, true, true, true)]
	public void QualitySetupTurnsLightsAndParticlesOffByLevel(int level, bool atMediumToo, bool light, bool particles)
	{
		Host.qualityLevel = level;
		var torch = new GameObject("Torch");
		torch.AddComponent<Light>();
		torch.AddComponent<ParticleSystem>();
		var q = torch.AddComponent<qualitySetup>();
		q.removeParticlesAtMediumLevelToo = atMediumToo;
		q.addToGlobalList = true;
		// One step lets the new qualitySetup run its startup and join the global list.
		Host.Step();
		Assert.Equal(light, torch.light.enabled);
		Assert.Equal(particles, torch.particleSystem.isPlaying);
		Assert.Contains(q, qualitySettings.qualityScript.qualityScripts);

		// Raising the level and applying again must turn both back on, so the component also
		// re-enables and does not only switch things off.
		Host.qualityLevel = 2;
		q.SetQualityData();
		Assert.True(torch.light.enabled && torch.particleSystem.isPlaying);
	}

	[Fact]
	public void TheSettingsButtonOpensTheMenuAndTheFoesHoldStillMeanwhile()
	{
		GameObject menu = qualitySettings.qualityScript.settingsMenu;
		Do("click Settings");
		Assert.True(menu.activeSelf);
		Do("click Settings", "click Start", "click No", "wait 6");
		// The dungeon has its own settings menu, so the reference is taken again after the level
		// load.
		menu = qualitySettings.qualityScript.settingsMenu;
		Do("click Settings");
		Assert.True(menu.activeSelf && AI.playerAI.settingsOpen);
		// Every foe's position is saved: three seconds with the menu open must leave all of them
		// unchanged, and three more after closing it must move at least one.
		var at = combatManager.enemies.Select(e => e.transform.position).ToList();
		Do("wait 3");
		Assert.Equal(at, combatManager.enemies.Select(e => e.transform.position));
		Do("click Settings", "wait 3");
		Assert.False(menu.activeSelf || AI.playerAI.settingsOpen);
		Assert.NotEqual(at, combatManager.enemies.Select(e => e.transform.position));
	}

	[Theory]
	[InlineData("", "achievement_Barbarian")]
	[InlineData("click Right", null)]	// the Rogue has none of its own
	public void StartingACampaignReportsStarterAndTheCharactersOwn(string pick, string own)
	{
		// With no pick the default character is kept, whose own achievement is Barbarian's; "click
		// Right" selects the Rogue.
		Do(pick, "click Start");
		Assert.Equal(GPAchievementState.STATE_UNLOCKED, Achievements["achievement_Starter"].state);
		Assert.Equal(1, Achievements["achievement_Determined"].currentSteps);
		Assert.Equal(1, Achievements["achievement_Hardcore"].currentSteps);
		// Only the chosen character's own achievement may be present; for the Rogue, own is null,
		// so none of the three keys may exist.
		foreach (string id in new[] { "achievement_Barbarian", "achievement_Knight", "achievement_Wizard" })
			Assert.Equal(id == own, Achievements.ContainsKey(id));
	}

	[Fact]
	public void EveryKillCountsTowardFighterAndTheFirstReportsAccident()
	{
		Do("click Start", "click No", "wait 6");
		Assert.False(Achievements.ContainsKey("achievement_Accident"));
		// Each pass kills the current first foe by adding it to the combat list and zeroing its
		// health; the counters must read 1, then 2, while Accident is unlocked from the first kill
		// on.
		for (int kill = 1; kill <= 2; kill++)
		{
			AI foe = combatManager.enemies[0];
			combatManager.combatEnemies.Add(foe);
			foe.settings.Health = 0;
			Do("wait 0.1");
			Assert.Equal(GPAchievementState.STATE_UNLOCKED, Achievements["achievement_Accident"].state);
			Assert.Equal(kill, Achievements["achievement_Fighter"].currentSteps);
			Assert.Equal(kill, Achievements["achievement_OneManArmy"].currentSteps);
			Assert.Equal(kill, PlayerPrefs.GetInt("total_kills"));
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void InsaneIsReportedOnlyOnceEveryOtherAchievementIsUnlocked(bool all)
	{
		// Reflection collects the value of every public const field of AchievementsTracker ending
		// in _android, except the Insane one.
		var ids = typeof(AchievementsTracker).GetFields().Where(f => f.IsLiteral && f.Name.EndsWith("_android") && f.Name != "A_INSANE_android")
			.Select(f => (string)f.GetValue(null)).ToList();
		var gp = Singletone<GooglePlayManager>.instance;
		// With all false the first id is not reported and only gets one increment, which the test
		// expects to fall short; with all true only the placeholder id is incremented.
		foreach (string id in ids.Skip(all ? 0 : 1)) gp.reportAchievement(id);
		gp.incrementAchievement(all ? "ACHIEVEMENT_ID_PLACEHOLDER" : ids[0], 1);
		AchievementsTracker.A_FinalAchievementCheck();
		Assert.Equal(all, Achievements.ContainsKey("achievement_Insane"));
	}

	void ReloadMenu()
	{
		// Reloads the main menu scene and waits briefly, so its store and connection checks run
		// again.
		Application.LoadLevel("MainMenu");
		Do("wait 0.1");
	}

	[Fact]
	public void TheMenuShowsABannerWhileNotBoughtAndAPurchaseAnswersUnpaid()
	{
		// The first banner of the ad controller; an unpaid purchase must leave it visible.
		var banner = Singletone<AndroidAdMobController>.instance.banners[0];
		Assert.True(banner.visible);
		Do("click RemoveAds");
		Assert.True(iAPbillingAds.adScript.removeAdsPanel.activeInHierarchy);
		// Same PlayerPrefs key that LevelTests sets to HasBeenBought to skip interstitials.
		Assert.Equal("HasNOTBeenBoughtPleaseBuy...", PlayerPrefs.GetString("AdsRemoved"));
		Assert.True(banner.visible);
	}

	[Fact]
	public void AnAdRemovalBoughtBeforeTheStoreCheckHidesThePanelAndIsRemembered()
	{
		// The product is marked owned in the purchase manager's inventory before the menu loads,
		// so the store check finds it.
		Singletone<AndroidInAppPurchaseManager>.instance.inventory.MarkPurchased(iAPbillingAds.AD_REMOVAL_PRODUCT_android);
		ReloadMenu();
		Assert.False(iAPbillingAds.adScript.removeAdsPanel.activeSelf);
		Assert.Equal("HasBeenBought", PlayerPrefs.GetString("AdsRemoved"));
		// remembered: the next start needs neither the store nor a connection
		Host.internetReachability = NetworkReachability.NotReachable;
		ReloadMenu();
		Assert.False(iAPbillingAds.adScript.removeAdsPanel.activeSelf);
		// The offline test below, with the same reachability and no purchase, expects this prompt.
		Assert.DoesNotContain(Host.log, l => l.Contains("Network connection is required"));
		Assert.False(Host.quitRequested);
	}

	[Fact]
	public void OfflineTheMenuAsksForAConnectionAndQuitsOnceItIsClosed()
	{
		Host.internetReachability = NetworkReachability.NotReachable;
		ReloadMenu();
		Assert.Contains(Host.log, l => l.Contains("Network connection is required"));
		Assert.False(Host.quitRequested);
		// The quit is requested only after the prompt's OK is clicked and a short wait passes.
		Do("click OK", "wait 0.1");
		Assert.True(Host.quitRequested);
	}

	[Fact]
	public void GameCenterRegistersTheSixteenAchievementsAndItsListenersThenSignsIn()
	{
		GameCenterExample.Init();
		// Expects ids "001" to "016", registered in that order.
		Assert.Equal(Enumerable.Range(1, 16).Select(i => i.ToString("000")), GameCenterManager.registeredAchievements);
		Assert.True(IOSNative.instance.IsInited);
		Assert.True(GameCenterManager.IsPlayerAuthenticated);
		// Reads the dispatcher's private listener maps by reflection and keeps, sorted, each event
		// name with at least one listener, to compare with the five Game Center events.
		var events = new[] { "mListeners", "mDataListeners" }
			.Select(f => (IDictionary)typeof(EventDispatcher).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameCenterManager.dispatcher))
			.SelectMany(d => d.Keys.Cast<string>().Where(e => ((ICollection)d[e]).Count > 0)).OrderBy(e => e);
		Assert.Equal(new[] { "game_center_achievement_progress", "game_center_achievements_loaded", "game_center_achievements_reset",
			"game_center_player_authenticated", "game_center_player_authentification_failed" }, events);
	}
}
