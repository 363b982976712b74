// Between levels (the shop question, the ad, the hero's place), the terrain's generation and reload, and placement on it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	// Enters the dungeon (no tutorial) and runs until the terrain is done; the enemies go to a far corner.
	void Enter(bool away = true)
	{
		Do("click Start", "click No");
		for (int i = 0; i < 300 && !generateTerrain.hasGeneratedLevel; i++) Host.Step();
		Do("wait 0.1");
		if (away) foreach (AI e in combatManager.enemies) e.transform.position = new Vector3(35, 0, 35);
	}

	// Walks into the exit (a second after the terrain, as it ignores the hero before) for the shop question.
	void Exit()
	{
		Do("wait 1");
		AI.player.transform.position = Levels.ExitPos;
		Assert.Contains("[ShopText] Visit the market before going on?", Do("wait 0.2"));
	}

	static AndroidAdMobController Ad() { return Singletone<AndroidAdMobController>.instance; }

	static Vector2 Flat(Vector3 v) { return new Vector2(v.x, v.z); }

	[Theory]
	[InlineData("", 1)]
	[InlineData("HasBeenBought", 0)]
	public void ShopNoLoadsTheNextLevelWithTheHeroPlacedAndFollowedAndTheAdAfterTheFirstLevel(string adsRemoved, int ads)
	{
		PlayerPrefs.SetString("AdsRemoved", adsRemoved);
		Enter();
		int shown = Ad().interstitialsShown;
		Assert.Equal(ads == 1, levelLoadScript.hasShownFirstTimeAd);
		Exit();
		Do("click Settings");	// left open: the next level's menu is closed, and so the hero's
		string next = Do("click ShopNo", "wait 3");
		Assert.Contains("== level " + Levels.NextDungeon, next);
		Assert.Contains("[LoadingText] Generating", next);
		Assert.DoesNotContain("Exception", next);
		Assert.Equal(shown + ads, Ad().interstitialsShown);
		Vector3 at = AI.player.transform.position;
		Assert.InRange((Flat(Levels.PlayerStart) - Flat(at)).magnitude, 0, 1.5f);	// or the nearest free cell
		Assert.Equal(AI.playerAI.cameraLookAt, Camera.main.GetComponent<MouseOrbit>().target);
		Do("stick 0 1 0.5");
		Assert.NotEqual(at, AI.player.transform.position);
	}

	[Fact]
	public void ShopYesLoadsTheMarketWithTheHeroAtItsDoorAndNoAd()
	{
		Enter();
		Exit();
		int shown = Ad().interstitialsShown;
		Assert.Contains("== level MarketPlace", Do("click ShopYes", "wait 3"));
		Assert.Equal(new Vector2(6, 14.25f), Flat(AI.player.transform.position));
		Assert.Equal(180, AI.player.transform.eulerAngles.y, 2);
		Assert.Equal(shown, Ad().interstitialsShown);
	}

	static string Curves()
	{
		return string.Join(";", generateTerrain.terrainScript.depthCurves.animCurvesDepth.Select(c => string.Join(",", c.keys.Select(k => k.time + ":" + k.value))));
	}

	[Fact]
	public void TheTerrainSavesItsCurvesInThePersistentDataPathCombinesChunksAndLoadsTheSameCurvesNextVisit()
	{
		Enter();
		Assert.True(File.Exists(Path.Combine(dataPath, Levels.Dungeon)));
		Assert.Equal(1, PlayerPrefs.GetInt("Dungeon_generated"));
		var chunks = Host.sceneObjects.Where(g => g.name == "TerrainChunk").ToList();
		Assert.Equal(9, chunks.Count);	// 36 x 36 blocks in 12 x 12 chunks
		Assert.All(chunks, g => Assert.True(g.layer == 9 && g.GetComponent<MeshCollider>().sharedMesh != null));
		Assert.Contains(Host.sceneObjects, g => g.name == "ObjectChunk");
		Assert.DoesNotContain(Host.sceneObjects, g => g.name == "Foliage" || g.name == "TempLevel");
		Assert.False(Host.sceneObjects.First(g => g.name == "Loading").activeSelf);
		string curves = Curves();
		generateTerrain first = generateTerrain.terrainScript;
		UnityEngine.Object.Instantiate(MainMenuSelection._slevelLoadNonTutorial);
		Do("wait 0.1", "click ShopNo", "wait 3");
		Assert.True(generateTerrain.hasGeneratedLevel);
		Assert.NotSame(first, generateTerrain.terrainScript);
		Assert.Equal(curves, Curves());
	}

	// The terrain's height at (x, z), as its curves place the blocks of column x.
	static float Curve(Vector3 at)
	{
		generateTerrain t = generateTerrain.terrainScript;
		return t.depthCurves.animCurvesDepth[Mathf.RoundToInt(at.x)].Evaluate(at.z / t.levelDepth * (t.levelCurvesDepth - 1));
	}

	// Whether a ray down the cell, as characterMovement casts it, meets the terrain first.
	static bool Free(Vector3 at)
	{
		RaycastHit hit;
		return Physics.Linecast(new Vector3(at.x, 10, at.z), new Vector3(at.x, -10, at.z), out hit, ~((1 << 8) | (1 << 11))) && hit.collider.gameObject.layer == 9;
	}

	[Fact]
	public void CharactersAndChestsLandOnTheTerrainAndOneInAnObstacleMovesToTheNearestFreeCell()
	{
		Enter(false);
		var chests = Host.sceneObjects.Where(g => g.GetComponent<chest>() != null).ToList();
		Assert.NotEmpty(chests);
		Assert.All(chests, c => Assert.Equal(Curve(c.transform.position) + 0.5f, c.transform.position.y, 3));	// characterHeight 0.5
		Assert.Equal(Curve(AI.player.transform.position) + 1, AI.player.transform.position.y, 3);
		Assert.All(combatManager.enemies, e => Assert.InRange(e.transform.position.y - Curve(e.transform.position), 0.9f, 1.1f));	// near a cell's middle
		Vector3 cell = AI.player.transform.position;
		new GameObject("Obstacle").AddComponent<BoxCollider>().transform.position = cell + Vector3.up;	// on layer 0
		Assert.False(Free(cell));
		AI.playerAI.charMove.hasNewLocation = false;	// as a level load places the hero
		AI.playerAI.charMove.moveFromCollision();
		Do("wait 0.1");
		Vector3 at = AI.player.transform.position;
		Assert.Equal(1, Math.Max(Math.Abs(at.x - cell.x), Math.Abs(at.z - cell.z)), 3);
		Assert.Equal(Curve(at) + 1, at.y, 3);
		Assert.True(Free(at));
	}
}
