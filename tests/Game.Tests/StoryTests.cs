// The tutorial dialog, the exit's event trigger, the boss and the ending, and the day-night cycle.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoryTests : GameTest
{
	/// <summary>
	/// Starts a campaign with the given tutorial answer and returns what the first six seconds
	/// printed.
	/// </summary>
	string Enter(string tutorial = "No") { return Do("click Start", "click " + tutorial, "wait 6"); }

	[Fact]
	public void TheTutorialShowsALineATapAndHoldsTheHeroUntilTheLast()
	{
		Assert.Contains("[DialogText] Welcome, hero! Tap to go on.", Enter("Yes"));
		// Each tap advances the dialog by one line.
		Assert.Contains("[DialogText] Move with the left stick. / In combat, A strikes and S casts.", Do("tap"));
		Vector3 at = AI.player.transform.position;
		// Stick input during the dialog must not move the hero, as movement stays overridden until
		// the last line.
		Assert.Contains("[DialogText] Defeat every foe to face the boss.", Do("stick 0 1 1", "tap"));
		Assert.True(AI.overrideMovement);
		Assert.Equal(at, AI.player.transform.position);
		// The last tap closes the dialog and frees movement.
		Do("tap");
		Assert.False(AI.overrideMovement);
		Assert.False(UISettings.UIScript.dialogUI.activeSelf);
		Do("stick 0 1 1");
		Assert.NotEqual(at, AI.player.transform.position);
	}

	[Fact]
	public void WithoutTheTutorialNoDialogShowsAndTheHeroIsFree()
	{
		Assert.DoesNotContain("[DialogText]", Enter());
		Assert.False(AI.overrideMovement);
		Assert.False(DialogTrigger.pendingDialog);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void EnteringTheExitSpawnsItsEventNotRightAfterGenerationAndOnceIfSoSet(bool once)
	{
		Enter();
		EventTrigger exit = GameObject.Find("Exit").GetComponent<EventTrigger>();
		exit.triggerOnce = once;
		Vector3 start = AI.player.transform.position;
		float generated = generateTerrain.timeWhenGenerated;
		// Pretending generation just happened makes the exit ignore the hero, so no shop question
		// appears.
		generateTerrain.timeWhenGenerated = Time.timeSinceLevelLoad;	// as if the level had just been made
		AI.player.transform.position = Levels.ExitPos + Vector3.up;
		Assert.DoesNotContain("[ShopText]", Do("wait 0.5"));

		// With the real time back, the hero leaves and re-enters; the spawned prompt is destroyed
		// so the third entry can be checked on its own.
		generateTerrain.timeWhenGenerated = generated;
		AI.player.transform.position = start;
		Do("wait 0.1");
		AI.player.transform.position = Levels.ExitPos + Vector3.up;
		Assert.Contains("[ShopText] Visit the market before going on?", Do("wait 0.5"));
		Object.Destroy(GameObject.Find("LevelLoadNext(Clone)"));

		AI.player.transform.position = start;
		Do("wait 0.1");
		AI.player.transform.position = Levels.ExitPos + Vector3.up;
		Do("wait 0.5");
		// A trigger set to fire once spawns no new LevelLoadNext on a later entry.
		Assert.Equal(!once, GameObject.Find("LevelLoadNext(Clone)") != null);
	}

	[Theory]
	[InlineData("Yes", "Dungeon", 2)]
	[InlineData("No", "MainMenu", 0)]	// at quality 0 the dead leave tombstones, no ragdoll to follow
	public void WithTheFoesGoneTheBossComesAndItsDeathEndsTheCampaign(string answer, string next, int quality)
	{
		Host.qualityLevel = quality;
		Enter();
		// Removing every foe brings the boss: the only non-player AI left must be an Ogre near
		// (32, 32).
		foreach (AI foe in combatManager.enemies) Object.Destroy(foe.gameObject);
		combatManager.enemies.Clear();
		Do("wait 0.1");
		AI boss = Host.sceneObjects.Select(g => g.GetComponent<AI>()).Single(a => a != null && !a.isPlayer);
		Assert.Equal("Ogre(Clone)", boss.name);
		Assert.InRange(boss.transform.position.x, 31.5f, 32.5f);
		Assert.InRange(boss.transform.position.z, 31.5f, 32.5f);

		// Two units in front of the boss, so combat starts before its health is zeroed.
		AI.player.transform.position = boss.transform.position + boss.transform.forward * 2;
		Do("wait 0.5");
		Assert.Contains(boss, combatManager.combatEnemies);
		boss.settings.Health = 0;
		// 6.5 s covers the death and the load of FinalLevel but not the end text, which appears
		// within two more seconds.
		string fall = Do("wait 6.5");
		Assert.Contains("== level FinalLevel", fall);
		Assert.DoesNotContain("[EndText]", fall);
		string end = Do("wait 2");
		Assert.Contains("Restart?", end);

		var ach = Singletone<GooglePlayManager>.instance.achievements;
		// The ending text decides which of TheGood or TheBad must be present; exactly one of them
		// is expected.
		bool good = end.Contains("happily ever after");
		Assert.Equal(GPAchievementState.STATE_UNLOCKED, ach["achievement_Fresh"].state);
		Assert.Equal(1, ach["achievement_Persistent"].currentSteps);
		Assert.Equal(1, ach["achievement_Mental"].currentSteps);
		Assert.Equal(good, ach.ContainsKey("achievement_TheGood"));
		Assert.Equal(!good, ach.ContainsKey("achievement_TheBad"));
		Assert.Equal(1, PlayerPrefs.GetInt("Barbarian_completes"));

		string after = Do("click " + answer, "wait 0.5");
		// Yes restarts through the dungeon, whose shop question is then answered No.
		if (answer == "Yes") after += Do("click ShopNo", "wait 0.5");
		Assert.Contains("== level " + next, after);
	}

	[Fact]
	public void TheDayTurnsDawnDayDuskNightDawnWithTheSunAndFogFollowing()
	{
		Enter();
		dayNightCycle day = dayNightCycle.dayNightScript;
		day.daySpeed = 90;	// a phase (90) a second
		day.dayTransition = 15;	// halfway to the phase's light each frame
		Light sun = day.sunLight;
		var phases = new List<DayPhase> { day.dayPhases };
		var frames = new List<int>();
		// Steps frame by frame until five phases have been seen, for at most 199 frames.
		for (int f = 1; f < 200 && phases.Count < 5; f++)
		{
			DayPhase was = day.dayPhases;
			float intensity = sun.intensity, fog = RenderSettings.fogEndDistance;
			Color color = sun.color;
			Host.Step();
			float t = day.dayTransition * Time.deltaTime;
			// The phase's enum value divided by 90, minus one, indexes the per-phase arrays; a
			// value of 90 gives index 0.
			int i = (int)was / 90 - 1;
			if (day.dayPhases != was)
			{
				phases.Add(day.dayPhases);
				frames.Add(f);
				// On the frame a phase changes, the intensity stays as it was.
				Assert.Equal(intensity, sun.intensity);
				continue;
			}
			// Otherwise each value moves toward the current phase's target by dayTransition ×
			// deltaTime.
			Assert.Equal(Mathf.Lerp(intensity, day.sunIntensity[i], t), sun.intensity);
			Assert.Equal(Color.Lerp(color, day.sunColor[i], t), sun.color);
			Assert.Equal(Mathf.Lerp(fog, day.fogDistances[i], t), RenderSettings.fogEndDistance);
		}
		Assert.Equal(new[] { DayPhase.Dawn, DayPhase.Day, DayPhase.Dusk, DayPhase.Night, DayPhase.Dawn }, phases);
		for (int k = 1; k < 4; k++) Assert.InRange(frames[k] - frames[k - 1], 29, 31);	// 90 at 3 a frame
	}
}
