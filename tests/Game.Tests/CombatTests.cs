// The dungeon's fights: the hero's movement, the enemies' senses, turns, strikes and spells, deaths and game over.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
	/// <summary>
	/// Read on each use, so after a restart it names the new hero rather than one that is gone.
	/// </summary>
	static AI Hero { get { return AI.playerAI; } }

	// Enters the dungeon (no tutorial) once the terrain is done: the hero facing +z, the enemies in a far corner.
	void Enter()
	{
		Do("click Start", "click No");
		// The result is not checked here, so a terrain that never finishes shows up only in the
		// asserts that follow.
		Until(() => generateTerrain.hasGeneratedLevel, 10);
		Do("wait 0.1");
		AI.player.transform.rotation = Quaternion.identity;
		foreach (AI e in combatManager.enemies) e.transform.position = new Vector3(35, 0, 35);
	}

	// Puts enemy i at (x, z) from the hero, facing it.
	static AI Foe(int i, float x, float z)
	{
		AI e = combatManager.enemies[i];
		e.transform.position = AI.player.transform.position + new Vector3(x, 0, z);
		e.transform.rotation = Quaternion.LookRotation(new Vector3(-x, 0, -z));
		return e;
	}

	/// <summary>
	/// Steps at most seconds * 30 frames, testing done before each one, then tests it once more so
	/// a condition met on the last step still counts; 6 seconds allows up to 180 steps.
	/// </summary>
	static bool Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 30 && !done(); i++) Host.Step();
		return done();
	}

	/// <summary>
	/// Drops the height, so moves are compared on the ground plane whatever height the terrain
	/// gives the hero.
	/// </summary>
	static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

	[Fact]
	public void MoveStickMovesTheHeroRelativeToTheCameraBeyondItsDeadZoneAndNotWithTheJournalOpen()
	{
		Enter();
		Vector3 at = Flat(AI.player.transform.position);
		Do("stick 0.125 0.125 1");	// |x| + |y| = 0.25: inside the dead zone
		Assert.Equal(at, Flat(AI.player.transform.position));
		Camera.main.transform.position = at + new Vector3(-6, 2, 0);	// the camera looks along +x
		Do("stick 0.125 0.25 1");
		Vector3 moved = Flat(AI.player.transform.position) - at;
		Assert.InRange(moved.x, 0.55f, 0.65f);	// 2.5 a second: 0.25 of it forward (+x), 0.125 right (-z)
		Assert.InRange(moved.z, -0.35f, -0.25f);
		at = Flat(AI.player.transform.position);
		Do("press journalButton", "stick 0 1 1");
		Assert.Equal(at, Flat(AI.player.transform.position));
	}

	[Fact]
	public void AnEnemyWandersIsAlertedOnSightFightsWithinRangeOrOnHearingAndLeavesBeyondFleeRadius()
	{
		Enter();
		AI e = combatManager.enemies[0];
		// Both are found by scanning the scene for the component bound to this enemy; First throws
		// if there is none.
		UILabel name = Host.sceneObjects.Select(g => g.GetComponent<nameUpdate>()).First(n => n != null && n.connectedAI == e).thisLabel;
		GameObject indicator = Host.sceneObjects.First(g => g.GetComponent<enemyIndicator>() != null && g.GetComponent<enemyIndicator>().connectedAI == e);
		Vector3 at = e.transform.position;
		// In these lines '?' marks the alert, '!' the fight and '...' the leaving, as the asserts
		// below show.
		Assert.DoesNotContain("Goblin shows", Do("wait 1"));
		Assert.NotEqual(Flat(at), Flat(e.transform.position));	// wandering
		at = e.transform.position;	// on ground above 0: a low fence at its waist, all round, holds it
		foreach (Vector3 side in new[] { Vector3.forward, -Vector3.forward, Vector3.right, -Vector3.right })
		{
			var fence = new GameObject("Fence");
			fence.transform.position = at + side * 0.6f + new Vector3(0, 0.5f, 0);
			// Each wall is 1.4 long and 0.2 thick, 0.6 from the enemy's centre, so the four close
			// a box round it.
			fence.AddComponent<BoxCollider>().size = side.x != 0 ? new Vector3(0.2f, 0.4f, 1.4f) : new Vector3(1.4f, 0.4f, 0.2f);
		}
		Assert.True(at.y > 1);
		Do("wait 3");
		// Three seconds inside the fence leave its ground position unchanged.
		Assert.Equal(Flat(at), Flat(e.transform.position));
		Foe(0, 0, 20);	// in sight, out of combatRadius (15): alert, and it comes
		Assert.Contains("Goblin shows ?", Do("wait 0.5"));
		Assert.False(e.isInCombat);
		// By now it has walked within combatRadius and the fight starts.
		Assert.Contains("Goblin shows !", Do("wait 2.5"));
		Assert.True(e.isInCombat && indicator.activeSelf);
		// In combat the label is a red name with its level over its green health, 8 of 8.
		Assert.Matches(@"^\[FF0000\]\w+ \w+\[-\] \(lvl 1\)\n\[00FF00\]8/8\[-\]$", name.text);
		e.transform.position = new Vector3(35, 0, 35);	// beyond fleeRadius (40)
		Assert.Contains("Goblin shows ...", Do("wait 0.2"));
		Assert.False(e.isInCombat || indicator.activeSelf || Hero.isInCombat);
		Assert.DoesNotContain("\n", name.text);
		e.transform.position = AI.player.transform.position + new Vector3(0, 0, 2);
		e.transform.rotation = Quaternion.identity;	// its back to the hero, within audioRadius (3)
		string heard = Do("wait 0.2");
		Assert.Contains("Goblin shows !", heard);
		// Heard rather than seen, it goes straight to the fight with no alert.
		Assert.DoesNotContain("?", heard);
	}

	[Fact]
	public void EnemiesAreLevelledFromTheHeroWithASecondMoreATurnEveryTenLevels()
	{
		Do("click Start", "click No");	// the hero is made; the dungeon's enemies come in the next frame
		Hero.settings.Level = 10;
		Until(() => generateTerrain.hasGeneratedLevel, 10);
		Assert.NotEmpty(combatManager.enemies);
		foreach (AI e in combatManager.enemies)
		{
			// From a level 10 hero each enemy is levelled 10 to 14, and its timer is the base 5
			// plus one for the tenth level.
			Assert.InRange(e.settings.Level, 10, 14);
			Assert.Equal(5 + 1, e.combatTimer);
		}
	}

	[Fact]
	public void TheHeroActsFirstHittingTheEnemiesInFrontWithinRangeThenTheNextCombatantAfterCombatTimer()
	{
		Enter();
		combatSettings s = Hero.settings;
		s.Level = 2; s.Attack = 5; s.AttackBonus = 2; s.Magic = 1; s.MagicBonus = 0.5f;
		AI near = Foe(0, 0, 0.8f), far = Foe(1, 0, 2.5f);
		foreach (AI e in new[] { near, far }) { e.settings.Health = 100; e.settings.Defense = 3; }
		// A tenth of a second in, the hero's 5 second turn shows 4.9 left.
		Assert.Contains("[Timer] 4.9", Do("wait 0.1"));
		Assert.True(Hero.combatTurn);
		Do("press A", "wait 1");
		Assert.Equal(100 - 5, near.settings.Health);	// ceil(Level 2 * (Attack 5 + 2) / Defense 3), not from Magic
		Assert.Equal(100, far.settings.Health);	// beyond meleeRange
		near.transform.position = AI.player.transform.position + new Vector3(0, 0, -0.8f);	// behind the hero
		Do("press S", "wait 3");
		Assert.Equal(100 - 2, far.settings.Health);	// Fireball: ceil(Level 2 * 2 * (Magic 1 + 0.5) / 3)
		Assert.Equal(95, near.settings.Health);
		Do("wait 1");	// 5 s from the start
		Assert.False(Hero.combatTurn);
		Assert.True(near.combatTurn);
		// The orbit camera follows whichever combatant has the turn.
		Assert.Equal(near.cameraLookAt, Camera.main.GetComponent<MouseOrbit>().target);
	}

	[Fact]
	public void AnEnemysStrikeAndSpellHitTheHeroAndShakeTheCamera()
	{
		Enter();
		Hero.settings.Defense = 2;
		AI e = Foe(0, 0, 0.8f);
		e.settings.Attack = 3; e.settings.Magic = 3;
		e.settings.attackType = 1;	// its first move a strike, then spells
		e.preferMagic = true;
		Transform cam = Camera.main.transform;
		// Shaken means the camera is more than 0.01 away from a distance of 6 to the enemy's
		// look-at point.
		Func<bool> shaken = () => Math.Abs(Vector3.Distance(cam.position, e.cameraLookAt.position) - 6) > 0.01f;
		// The hero's 5 second turn must run out first, hence 6 seconds.
		Assert.True(Until(() => e.combatTurn, 6));
		Assert.False(shaken());
		// The hero starts at 50 health, so the first hit takes it below 50.
		Assert.True(Until(() => Hero.settings.Health < 50, 2));
		Assert.Equal(50 - 2, Hero.settings.Health);	// ceil(Level 1 * Attack 3 / Defense 2)
		Assert.True(shaken());
		Assert.True(Until(() => Hero.settings.Health < 48, 4));
		Assert.Equal(48 - 3, Hero.settings.Health);	// Fireball: ceil(1 * 2 * Magic 3 / 2)
		Assert.True(shaken());
	}

	[Theory]
	[InlineData(2, "Ragdoll(Clone)", "Tombstone(Clone)")]
	[InlineData(0, "Tombstone(Clone)", "Ragdoll(Clone)")]
	public void AKilledEnemyDropsLootGivesExperienceLeavesItsRemainsAndCountsAKill(int quality, string remains, string not)
	{
		// The quality level picks the remains: 2 leaves a ragdoll, 0 a tombstone.
		Host.qualityLevel = quality;
		Enter();
		AI e = Foe(0, 0, 0.8f);
		e.settings.Health = 1;
		Hero.settings.Health = 25;
		// The wait lets the fight begin; one strike kills an enemy at 1 health.
		string shown = Do("wait 0.1", "press A", "wait 1.1");
		Assert.Contains("[LootText] Loot Found!", shown);
		Assert.Single(Hero.thisInventory.myInventory);
		Assert.Contains("[LevelUpText] Level up!", shown);
		Assert.Equal(2, Hero.settings.Level);
		Assert.True(Hero.settings.curMaxHealth > 50);
		// 25 of 50 before the level up stays half of the new maximum.
		Assert.Equal(Hero.settings.curMaxHealth / 2, Hero.settings.Health, 3);	// still half
		// A destroyed Unity object tests false.
		Assert.False(e);
		Assert.DoesNotContain(e, combatManager.enemies);
		// With its only foe in range dead, the hero leaves combat.
		Assert.False(Hero.isInCombat);	// the last foe
		Assert.Contains(Host.sceneObjects, g => g.name == remains);
		Assert.DoesNotContain(Host.sceneObjects, g => g.name == not);
		Assert.Equal(1, PlayerPrefs.GetInt("total_kills"));
	}

	[Theory]
	[InlineData("click GameOverYes")]
	[InlineData("key Y")]
	public void AtNoHealthGameOverYesRestartsWithTheSameHero(string answer)
	{
		Enter();
		Hero.settings.Health = 0;
		Assert.Contains("[GameOverText] You have fallen. Try again?", Do("wait 0.1"));
		// At 0 health the hero object is destroyed before the question.
		Assert.False(AI.player);
		// Yes leads through the shop question; No there reloads the dungeon.
		Assert.Contains("[ShopText]", Do(answer, "wait 0.1"));
		Assert.Contains("[LoadingText] Generating", Do("click ShopNo", "wait 0.1"));	// the dungeon again
		Assert.StartsWith("Barbarian", AI.player.name);
		Assert.Equal(50, Hero.settings.Health);
		Assert.Equal(2, PlayerPrefs.GetInt("Barbarian_quests"));
	}

	[Theory]
	[InlineData("click GameOverNo")]
	[InlineData("key N")]
	public void AtNoHealthGameOverNoGoesToTheMainMenu(string answer)
	{
		Enter();
		Hero.settings.Health = 0;
		Assert.Contains("[GameOverText] You have fallen. Try again?", Do("wait 0.1"));
		// No goes straight back to MainMenu, with no hero made again.
		Assert.Contains("== level MainMenu", Do(answer, "wait 0.1"));
		Assert.False(AI.player);
	}
}
