// The host's part: the scenes and prefabs that Unity's editor would hold, built in code from the real
// classes of src/ with blank placeholder art (a unit cube mesh, empty audio clips, plain materials).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds every scene in code when Host loads it. Register ties each level name to a builder. Kit
/// fills the shared prefab fields, and Character reads them, so a level that builds characters must
/// call Kit first.
/// </summary>
public static class Levels
{
	/// <summary>
	/// Registered with the tutorial dialog. NextDungeon uses the same builder without it.
	/// </summary>
	public const string Dungeon = "Dungeon";
	public const string NextDungeon = "Dungeon2";	// the floors after the first: no tutorial, and its own saved terrain
	// The menu's four characters (AI.Start counts campaigns by the first three names).
	public static readonly string[] Heroes = { "Barbarian", "Knight", "Wizard", "Rogue" };
	// The heroes' combatSettings.namesFX (combatFX[i] is spell i; 0 is the melee strike); the dungeon
	// also has a skill button for Lightning, which no hero has.
	public static readonly string[] Spells = { "Slash", "Fireball", "Frost" };
	/// <summary>
	/// GameUI gives it a skill button, but Character copies only entries of Spells into
	/// combatSettings.
	/// </summary>
	public const string MissingSpell = "Lightning";
	public static readonly Vector3 PlayerStart = new Vector3(6, 2, 6);	// the levelLoad prefabs' playerPos
	/// <summary>
	/// The exit's trigger box is 2 wide and 40 tall around this point, so standing within about a
	/// unit of x 14, z 6 reaches it at any terrain height from -20 to 20.
	/// </summary>
	public static readonly Vector3 ExitPos = new Vector3(14, 0, 6);	// the dungeon's EventTrigger

	// The prefabs characters share, made again by each level builder that needs them.
	static GameObject hud, sfx, indicator, ragdoll, tomb, invEntry, shopEntry;
	/// <summary>
	/// fx follows the order of Spells: SlashFX with no spell damage, FireballFX with 2 and FrostFX
	/// with 1.5. loot holds the four item prefabs.
	/// </summary>
	static GameObject[] fx, loot;

	/// <summary>Registers the five levels.</summary>
	public static void Register()
	{
		Host.RegisterLevel("MainMenu", MainMenu);
		Host.RegisterLevel(Dungeon, () => BuildDungeon(true));
		Host.RegisterLevel(NextDungeon, () => BuildDungeon(false));
		Host.RegisterLevel("MarketPlace", MarketPlace);
		Host.RegisterLevel("FinalLevel", FinalLevel);
	}

	// The unit cube; a taller block reaches higher along its own z, which the terrain's -90 degree tilt turns up.
	public static Mesh Cube(float height = 1)
	{
		var m = new Mesh();
		var v = new Vector3[8];
		// Bits 0, 1 and 2 of i pick the x, y and z corner. z is scaled by height and then shifted
		// by -0.5, so height 2 puts vertex 4 at (-0.5, -0.5, 1.5) and the block grows only toward
		// +z.
		for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) * height - 0.5f);
		m.vertices = v;
		// Twelve triangles, two for each of the six faces.
		m.triangles = new[] { 0,2,1, 1,2,3, 4,5,6, 5,7,6, 0,1,4, 1,5,4, 2,6,3, 3,6,7, 0,4,2, 2,4,6, 1,3,5, 3,7,5 };
		return m;
	}

	// A root of the screen's UI: its buttons' and entries' colliders stand far above the world's rays.
	static GameObject Screen(string name) { return Go(name, null, 0, 1000, 0); }

	static GameObject Go(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		// A child takes its parent's layer, and the position is local to the parent, or world when
		// there is none.
		if (parent != null) { g.transform.parent = parent.transform; g.layer = parent.layer; }
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static GameObject Solid(GameObject g, float height = 1)
	{
		// Each call makes its own mesh and plain material, and returns g so calls can be chained.
		g.AddComponent<MeshFilter>().sharedMesh = Cube(height);
		g.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		return g;
	}

	static UILabel Label(GameObject parent, string name, string text = "")
	{
		var l = Go(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	// An NGUI button: a collider to be hit and a click listener.
	static GameObject Button(GameObject parent, string name)
	{
		var b = Go(name, parent);
		b.AddComponent<BoxCollider>();
		b.AddComponent<UIEventListener>();
		return b;
	}

	// A Virtual Controls button drawn by NGUI.
	static VCButtonNgui VC(GameObject parent, string name)
	{
		var b = Go(name, parent);
		var up = Go("Up", b);
		up.AddComponent<UISprite>();
		// The vcName is the object's name, which is what Look's press list shows.
		var vc = b.AddComponent<VCButtonNgui>();
		vc.vcName = name;
		vc.upStateObject = up;
		return vc;
	}

	static void Stick(GameObject parent, string name)
	{
		// The stick command finds the stick named "MoveStick".
		Go(name, parent).AddComponent<VCAnalogJoystickBase>().vcName = name;
	}

	static GameObject Hidden(GameObject g) { g.SetActive(false); return g; }

	static AudioSource Sound(GameObject parent, string name)
	{
		var a = Go(name, parent).AddComponent<AudioSource>();
		// An empty clip as placeholder sound.
		a.clip = new AudioClip();
		return a;
	}

	static Camera MainCamera()
	{
		var g = Go("Main Camera", null, 6, 6, -4);
		// The MainCamera tag lets Camera.main find it, which Look reads for the camera yaw.
		g.tag = "MainCamera";
		var cam = g.AddComponent<Camera>();
		g.AddComponent<MouseOrbit>().distance = 6;
		g.AddComponent<cameraShake>();
		return cam;
	}

	/// <summary>
	/// The HUD root stands under a UI root at height 1000, like the other screens.
	/// </summary>
	static void Hud() { Screen("HUDRoot").AddComponent<HUDRoot>(); }

	// Ground on the terrain's layer 9, where a level without terrain puts a character (characterMovement
	// searches for layer 9 ground without end).
	static void Ground(float x, float z)
	{
		// The box is centred 1 below y 0, so its top surface lies at y -0.5 across a 30 by 30
		// area.
		var g = Go("Ground", null, x, -1, z);
		g.layer = 9;
		g.AddComponent<BoxCollider>().size = new Vector3(30, 1, 30);
	}

	static GameObject LevelLoad(string name, string level)
	{
		var g = Go(name);
		var l = g.AddComponent<levelLoadScript>();
		l.levelName = level;
		// Every level load puts the hero at PlayerStart.
		l.playerPos = PlayerStart;
		return Host.Prefab(g);
	}

	static GameObject Particles(string name, float spellDamage)
	{
		var g = Go(name);
		g.AddComponent<ParticleSystem>();
		// The damage component is added only for a positive damage, so SlashFX has none.
		if (spellDamage > 0) g.AddComponent<spellDamageFX>().MagicAttackDamage = spellDamage;
		return Host.Prefab(g);
	}

	static GameObject Ragdoll(string name)
	{
		var g = Go(name);
		// Two rigid bodies, with the head 0.8 above the body. Callers decide whether to pass the
		// result to Host.Prefab.
		Solid(Go("Body", g)).AddComponent<Rigidbody>();
		Go("Head", g, 0, 0.8f, 0).AddComponent<Rigidbody>();
		return g;
	}

	static GameObject ItemPrefab(string name, bool equipment, float buy, float str, float mag, float def)
	{
		var g = Go(name);
		var i = g.AddComponent<Item>();
		i.itemName = name;
		i.isEquipment = equipment;
		i.itemCostBuy = buy;
		// The sell price is half the buy price: the Iron Sword buys for 30 and sells for 15.
		i.itemCostSell = buy / 2;
		i.equipStrength = str;
		i.equipMagic = mag;
		i.equipDefense = def;
		return Host.Prefab(g);
	}

	/// <summary>
	/// The name lists are newline-separated texts.
	/// </summary>
	static TextAsset Names(string text) { return new TextAsset(text); }

	// The prefabs every character refers to: HUD name, sounds, combat effects, indicator, ragdoll,
	// tombstone, loot, and the journal and market entries of the hero's inventory.
	static void Kit()
	{
		hud = Go("HUDName");
		hud.AddComponent<HUDText>();
		var nameLabel = Label(hud, "Name");
		var nu = nameLabel.gameObject.AddComponent<nameUpdate>();
		nu.thisLabel = nameLabel;
		nu.firstNames = Names("Grak\nMorg\nUlfar\nBrakka\nSnag\n");
		nu.lastNames = Names("Stonefist\nBonebreaker\nAshborn\nMudfoot\n");
		Host.Prefab(hud);

		sfx = Go("SoundFX");
		var s = sfx.AddComponent<soundFX_combat>();
		s.soundFX_hit = new[] { Sound(sfx, "Hit1"), Sound(sfx, "Hit2") };
		s.soundFX_damage = new[] { Sound(sfx, "Damage") };
		s.soundFX_death = new[] { Sound(sfx, "Death") };
		Host.Prefab(sfx);

		// Built before any Character call, which copies from this array.
		fx = new[] { Particles("SlashFX", 0), Particles("FireballFX", 2), Particles("FrostFX", 1.5f) };

		indicator = Go("CombatIndicator");
		Solid(Go("Arrow", indicator));
		indicator.AddComponent<enemyIndicator>().lookatTF = Go("LookAt", indicator).transform;
		Host.Prefab(indicator);

		ragdoll = Ragdoll("Ragdoll");
		var rw = ragdoll.AddComponent<ragdollWeapons>();
		rw.shield = Go("Shield", ragdoll);
		rw.weapon = Go("Weapon", ragdoll);
		Host.Prefab(ragdoll);
		tomb = Host.Prefab(Solid(Go("Tombstone")));

		// The same four items serve as enemy drops, chest drops and the market's stock.
		loot = new[] {
			ItemPrefab("Health Potion", false, 10, 0, 0, 0),
			ItemPrefab("Iron Sword", true, 30, 2, 0, 0),
			ItemPrefab("Oak Staff", true, 30, 0, 2, 0),
			ItemPrefab("Wooden Shield", true, 25, 0, 0, 2) };

		invEntry = Go("InventoryEntry");
		var ius = invEntry.AddComponent<inventoryUISettings>();
		ius.inventoryItemName = Label(invEntry, "ItemName");
		ius.inventoryItemStats = Label(invEntry, "ItemStats");
		ius.inventorySpriteIcon = Go("Icon", invEntry).AddComponent<UISprite>();
		// A collider plus a UIToggle makes each inventory entry count as clickable in Commands,
		// and its ItemName label gives the caption that a click can match.
		invEntry.AddComponent<BoxCollider>();
		invEntry.AddComponent<UIToggle>();
		ius.UIsv = invEntry.AddComponent<UIDragScrollView>();
		Host.Prefab(invEntry);

		shopEntry = Go("ShopEntry");
		var sus = shopEntry.AddComponent<shopUISettings>();
		sus.inventoryItemName = Label(shopEntry, "ItemName");
		shopEntry.AddComponent<BoxCollider>();
		shopEntry.AddComponent<UIToggle>();
		shopEntry.AddComponent<UIDragScrollView>();
		Host.Prefab(shopEntry);
	}

	// A character prefab on layer 8: AI, combatSettings, characterMovement, CharacterController, Animator.
	static GameObject Character(string name, bool hero, float health, float attack, float defense, float magic, int spells)
	{
		var g = Go(name);
		// Characters are on layer 8, apart from the terrain's layer 9 and the chests and exit on
		// layer 11.
		g.layer = 8;
		if (hero) g.tag = "Player";
		Solid(Go("Body", g, 0, 0, 0));
		var look = Go("LookAt", g, 0, 1.5f, 0);
		var cs = g.AddComponent<combatSettings>();
		// A character takes the first `spells` effects and names. Array.Copy throws for more than
		// three. Heroes take all three, and the Goblin and Ogre take Slash and Fireball.
		cs.combatFX = new GameObject[spells];
		cs.namesFX = new string[spells];
		Array.Copy(fx, cs.combatFX, spells);
		Array.Copy(Spells, cs.namesFX, spells);
		cs.Health = health; cs.Attack = attack; cs.Defense = defense; cs.Magic = magic;
		g.AddComponent<characterMovement>();
		g.AddComponent<CharacterController>();
		g.AddComponent<Animator>();
		var ai = g.AddComponent<AI>();
		ai.isPlayer = hero;
		// The root transform carries position, which Look reports as the hero's place and heading.
		ai.movementTransform = g.transform;
		ai.cameraLookAt = look.transform;
		ai.soundFX_GO = sfx;
		ai.HUDNameprefab = hud;
		ai.indicatorCombat = indicator;
		ai.deathRagdoll = ragdoll;
		ai.deathTombstone = tomb;
		ai.randomLootDrop = loot;
		if (hero)
		{
			var inv = Go("Inventory", g).AddComponent<inventory>();
			inv.inventoryItemPrefab = invEntry;
			inv.shopItemPrefab = shopEntry;
			ai.thisInventory = inv;
			ai.money = 50;
		}
		else
		{
			ai.shield = Go("Shield", g);
			ai.weapon = Go("Weapon", g);
			// Non-heroes get a shield, a weapon and experience instead of an inventory and money.
			cs.randomLevelRange = new Vector2(0, 1);	// as strong as the hero
			cs.experienceGain = 5;
		}
		return Host.Prefab(g);
	}

	static GameObject Hero(int i)
	{
		// Indices 0 to 2 pick fixed heroes, and any other index gives the Rogue.
		switch (i)
		{
			case 0: return Character("Barbarian", true, 50, 4, 3, 2, 3);
			case 1: return Character("Knight", true, 45, 3, 4, 2, 3);
			case 2: return Character("Wizard", true, 35, 1, 2, 4, 3);
			default: return Character("Rogue", true, 40, 3, 2, 3, 3);
		}
	}

	// The levels' terrain: block prefabs in order of rising height (placeholder art: stretched cubes).
	static generateTerrain Terrain(int width, int depth, int chunk, bool foliage)
	{
		var blocks = new List<GameObject>();
		for (int i = 0; i < 3; i++)
		{
			// Block heights grow by half a unit: 1, 1.5 and 2.
			var b = Solid(Go("Block" + i), 1 + i * 0.5f);
			// Only the middle block gets foliage: a bush, a rock, and six empty slots in the same
			// array.
			if (foliage && i == 1)
			{
				var bush = Solid(Go("Bush"));
				var rock = Go("Rock");
				rock.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);	// layer 0: an obstacle
				var r = Go("RandomObject", b).AddComponent<randomObjectBlockPlacement>();
				r.randomObjectPlacement = new[] { Host.Prefab(bush), Host.Prefab(rock), null, null, null, null, null, null };
			}
			blocks.Add(Host.Prefab(b));
		}
		// Curves and height limits are fixed. Size and chunk come from the caller: 36 by 36 in
		// chunks of 12 for the dungeon, 16 by 16 in chunks of 8 for the market.
		var t = Go("Terrain Generator").AddComponent<generateTerrain>();
		t.levelWidth = width;
		t.levelDepth = depth;
		t.levelCurvesWidth = 3;
		t.levelCurvesDepth = 4;
		t.maxLevelHeight = 2;
		t.minLevelHeight = -2;
		t.terrainChunkSize = chunk;
		t.heightPrefabSpawn = blocks;
		return t;
	}

	// UISettings with every panel it names, hidden as in the scene, and the Virtual Controls.
	static UISettings GameUI(out GameObject settingsButton, out GameObject journalButton)
	{
		var root = Screen("UI Root");
		var s = Go("UISettings", root).AddComponent<UISettings>();
		s.combatUI = Go("CombatUI", root);
		s.timerLabel = Label(s.combatUI, "Timer");
		s.combatHealth = Label(s.combatUI, "CombatHealth");
		s.combatButtonsUI = Go("CombatButtons", root);
		// A and S are the combat buttons named in the tutorial text.
		VC(s.combatButtonsUI, "A");
		VC(s.combatButtonsUI, "S");
		s.dialogUI = Go("DialogUI", root);
		s.dialogLabel = Label(s.dialogUI, "DialogText");
		s.journalUI = Go("Journal", root);
		s.statsLabel = Label(s.journalUI, "Stats");
		var view = Go("InventoryView", s.journalUI);
		s.inventoryScrollView = view.AddComponent<UIScrollView>();
		s.inventoryGrid = Go("InventoryGrid", view).AddComponent<UIGrid>();
		VC(s.journalUI, "UseItem");
		s.skillsGrid = Go("SkillsGrid", s.journalUI).AddComponent<UIGrid>();
		// Four skill buttons: the three spells plus Lightning.
		foreach (string spell in new[] { Spells[0], Spells[1], Spells[2], MissingSpell })
		{
			var vc = VC(s.skillsGrid.gameObject, spell);
			var iss = vc.gameObject.AddComponent<inventorySkillSettings>();
			iss.useButton = vc;
			iss.useSettings = iss;
		}
		s.gameOverUI = Go("GameOver", root);
		Label(s.gameOverUI, "GameOverText", "You have fallen. Try again?");
		s.gameOverYes = Button(s.gameOverUI, "GameOverYes");
		s.gameOverNo = Button(s.gameOverUI, "GameOverNo");
		s.lootUI = Go("Loot", root);
		s.lootLabel = Label(s.lootUI, "LootText");
		s.levelUI = Go("LevelUp", root);
		Label(s.levelUI, "LevelUpText", "Level up!");
		s.ControlsUI = Go("Controls", root);
		Stick(s.ControlsUI, "MoveStick");
		Stick(s.ControlsUI, "CamStick");
		s.menuUI = Go("Menu", root);
		// The journal button is both a Virtual Controls button and a click target, so the press
		// command also sends it a click.
		journalButton = VC(s.menuUI, "journalButton").gameObject;
		journalButton.AddComponent<BoxCollider>();
		journalButton.AddComponent<UIEventListener>();
		s.settingsUI = Go("SettingsUI", root);
		settingsButton = Button(s.settingsUI, "Settings");
		s.shopUI = Go("ShopQuestion", root);
		Label(s.shopUI, "ShopText", "Visit the market before going on?");
		s.shopYes = Button(s.shopUI, "ShopYes");
		s.shopNo = Button(s.shopUI, "ShopNo");
		// All eleven panels start inactive, as in the scene.
		foreach (var p in new[] { s.combatUI, s.combatButtonsUI, s.dialogUI, s.journalUI, s.gameOverUI, s.lootUI, s.levelUI, s.ControlsUI, s.menuUI, s.settingsUI, s.shopUI })
			p.SetActive(false);
		return s;
	}

	static void Quality(GameObject settingsButton)
	{
		// The settings menu starts hidden. qualitySettings gets both it and the button that shows
		// it.
		var menu = Hidden(Go("SettingsMenu"));
		Label(menu, "SettingsText", "Settings");
		var q = Go("QualitySettings").AddComponent<qualitySettings>();
		q.buttonSettings = settingsButton;
		q.settingsMenu = menu;
	}

	static void Ads(bool mainMenu, GameObject settingsButton, GameObject journalButton)
	{
		var g = Screen("AdsBilling");
		var remove = Go("RemoveAdsPanel", g);
		var restore = Go("RestoreAdsPanel", g);
		var ads = g.AddComponent<iAPbillingAds>();
		ads.removeAdsPanel = remove;
		ads.removeAdsButton = Button(remove, "RemoveAds");
		ads.restoreAdsPanel = restore;
		ads.restoreAdsButton = Button(restore, "RestoreAds");
		ads.buttonSettings = settingsButton;
		ads.buttonJournal = journalButton;
		// The same billing object is built for the menu and the levels, told apart by this flag.
		ads.isMainMenu = mainMenu;
	}

	// ---- the levels ----

	static void MainMenu()
	{
		Kit();
		MainCamera();
		Hud();
		Ground(8, 8);	// under the chosen hero at (8, -50, 8)
		var root = Screen("UI Root");
		var icons = Go("MenuIcons", root);
		var settingsButton = Button(icons, "Settings");
		var journalButton = Hidden(Button(icons, "Journal"));	// the journal has nothing to show here
		Quality(settingsButton);
		Ads(true, settingsButton, journalButton);

		var sel = Go("CharacterSelect");
		var avatar = Go("Avatar", root);
		// Only the first three heroes get avatars, although four are selectable.
		var avatars = new GameObject[3];
		for (int i = 0; i < 3; i++) { avatars[i] = Go(Heroes[i] + "Avatar", avatar); avatars[i].AddComponent<UISprite>(); }
		var stats = Label(avatar, "AvatarStats");
		var selection = Go("Selection", root);
		var nameLabel = Label(selection, "CharacterName", Heroes[0]);
		var tutorial = Go("Tutorial", root);
		Label(tutorial, "TutorialText", "Play the tutorial?");
		var heroes = new GameObject[4];
		// Built after Kit, so each hero refers to this level's kit.
		for (int i = 0; i < 4; i++) heroes[i] = Hero(i);
		var m = sel.AddComponent<MainMenuSelection>();
		m.characterList = heroes;
		m.characterNames = (string[])Heroes.Clone();
		m.characterAvatars = avatars;
		m.avatarUI = avatar;
		m.avatarStats = stats;
		m.characterLabel = nameLabel.gameObject;
		// Both loaders go to Dungeon, the level with the tutorial. Neither goes to NextDungeon.
		m.levelLoad = LevelLoad("LevelLoad", Dungeon);
		m.levelLoadNonTutorial = LevelLoad("LevelLoadNonTutorial", Dungeon);
		m.selectionUI = selection;
		m.tutorialUI = tutorial;
		m.buttonLeft = Button(selection, "Left");
		m.buttonRight = Button(selection, "Right");
		m.buttonStart = Button(selection, "Start");
		m.buttonTutorialYes = Button(tutorial, "Yes");
		m.buttonTutorialNo = Button(tutorial, "No");
		tutorial.SetActive(false);
	}

	static void BuildDungeon(bool tutorial)
	{
		// Kit comes first because the Goblin and Ogre characters below copy its effects and
		// prefabs.
		Kit();
		MainCamera();
		Hud();
		GameObject settingsButton, journalButton;
		var ui = GameUI(out settingsButton, out journalButton);
		Quality(settingsButton);
		Ads(false, settingsButton, journalButton);

		// The loading panel goes under the same UI root as UISettings.
		var loading = Go("Loading", ui.transform.parent.gameObject);
		var loadingLabel = Label(loading, "LoadingText", "Generating Curves");
		Go("Slide", loading).AddComponent<TweenPosition>().enabled = false;
		var t = Terrain(36, 36, 12, true);
		t.UIGeneratorData = loadingLabel.gameObject;
		t.UILoadInfo = loading;
		t.UIMenuIcons = ui.menuUI;

		var sun = Go("DayNight");
		var light = Go("Sun", sun).AddComponent<Light>();
		var day = sun.AddComponent<dayNightCycle>();
		day.sunLight = light;
		day.SkyboxUpdate = new Material();
		day.useFlareDay = new Flare();
		day.useFlareNight = new Flare();

		// The torch stands at (8, 1, 8), two units from the start on each axis. Its qualitySetup
		// makes Look list it as a light.
		var torch = Go("Torch", null, PlayerStart.x + 2, 1, PlayerStart.z + 2);
		torch.AddComponent<Light>();
		torch.AddComponent<ParticleSystem>();
		torch.AddComponent<qualitySetup>().addToGlobalList = true;

		Music();

		var cm = Go("CombatManager").AddComponent<combatManager>();
		cm.enemySpawnTypes = new List<GameObject> { Character("Goblin", false, 8, 2, 1, 1, 2) };
		// Each fight draws between 2 and 4 Goblins, with 8 health each.
		cm.randomEnemyAmountMinMax = new Vector2(2, 4);

		var chestPrefab = Go("Chest");
		chestPrefab.layer = 11;
		Solid(Go("Lid", chestPrefab));
		var anim = chestPrefab.AddComponent<Animator>();
		anim.enabled = false;
		chestPrefab.AddComponent<BoxCollider>();
		var place = chestPrefab.AddComponent<characterMovement>();
		place.doOnce = true;
		place.characterHeight = 0.5f;
		var label = Go("ChestLabel");
		var cu = label.AddComponent<chestUpdate>();
		cu.thisLabel = label.AddComponent<UILabel>();
		cu.thisLabel.text = "Chest";
		cu.thisLabel.color = new Color(1, 1, 1, 0.3f);
		cu.ChestOpenButton = Button(label, "ChestOpenButton");
		cu.currentCol = cu.ChestOpenButton.GetComponent<BoxCollider>();
		var c = chestPrefab.AddComponent<chest>();
		c.HUDtextPrefab = Host.Prefab(label);
		c.displayTextLookAt = Go("LabelAt", chestPrefab, 0, 1, 0).transform;
		c.randomLootDrop = loot;
		c.anim = anim;
		c.amountDroppedMax = 2;
		Host.Prefab(chestPrefab);
		// The list holds the same prefab twice, so two chests come from one prefab.
		Go("Chests").AddComponent<placeChests>().chestList = new List<GameObject> { chestPrefab, chestPrefab };

		var exit = Go("Exit", null, ExitPos.x, ExitPos.y, ExitPos.z);
		exit.layer = 11;
		var box = exit.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(2, 40, 2);
		var et = exit.AddComponent<EventTrigger>();
		et.triggerEvent = LevelLoad("LevelLoadNext", NextDungeon);
		// The trigger fires once, with a one-unit level delay, and loads NextDungeon.
		et.triggerOnce = true;
		et.levelDelayTrigger = 1;

		if (tutorial)
			Go("Tutorial").AddComponent<DialogTrigger>().dialogStrings = new[] {
				"Welcome, hero! Tap to go on.",
				"Move with the left stick.\\nIn combat, A strikes and S casts.",
				"Defeat every foe to face the boss." };

		// The boss is an Ogre with 20 health.
		Go("BossEvent").AddComponent<bossSpawnEvent>().boss = Character("Ogre", false, 20, 3, 2, 2, 2);
	}

	// MusicManager's songs: 1 the level's, 2 combat, 3 the shop.
	static void Music()
	{
		var music = Go("Music");
		var mm = music.AddComponent<MusicManager>();
		mm.songs = new[] { Sound(music, "MenuSong"), Sound(music, "DungeonSong"), Sound(music, "CombatSong"), Sound(music, "ShopSong") };
		// Index 0 holds MenuSong, ahead of the three songs named above. Every song loops.
		foreach (var a in mm.songs) a.loop = true;
	}

	static void MarketPlace()
	{
		// Kit is needed for the item prefabs and entries that the market's inventory and stock
		// use.
		Kit();
		Music();
		var cam = MainCamera();
		Hud();
		GameObject settingsButton, journalButton;
		GameUI(out settingsButton, out journalButton);
		// The market's terrain has no foliage.
		Terrain(16, 16, 8, false);

		var root = Screen("Market UI");
		var m = Go("UIMarket", root).AddComponent<UIMarket>();
		m.exitUI = Go("ExitUI", root);
		m.exitButton = Button(m.exitUI, "Exit");
		m.shopUI = Go("ShopUI", root);
		m.PanelUIShop = m.shopUI.AddComponent<UIPanel>();
		var invView = Go("InventoryView", m.shopUI);
		m.inventoryUIview = invView.AddComponent<UIScrollView>();
		m.inventoryUIGrid = Go("InventoryGrid", invView).AddComponent<UIGrid>();
		var shopView = Go("ShopView", m.shopUI);
		m.shopUIview = shopView.AddComponent<UIScrollView>();
		m.shopUIGrid = Go("ShopGrid", shopView).AddComponent<UIGrid>();
		m.inventoryCost = Label(m.shopUI, "SellPrice");
		m.shopCost = Label(m.shopUI, "BuyPrice");
		m.totalMoney = Label(m.shopUI, "Money");
		m.ShopBuyBtn = VC(m.shopUI, "BuyItem");
		m.ShopSellBtn = VC(m.shopUI, "SellItem");
		m.exitUI.SetActive(false);
		m.shopUI.SetActive(false);

		var shop = Go("MarketShop");
		var inv = Go("ShopInventory", shop).AddComponent<inventory>();
		inv.inventoryItemPrefab = invEntry;
		inv.shopItemPrefab = shopEntry;
		var ms = shop.AddComponent<MarketShop>();
		ms.ShopInventory = inv;
		// The shopkeeper stocks copies of the four loot items.
		ms.shopkeeperItems = new List<GameObject>(loot);

		var mc = Go("MarketCam").AddComponent<marketCam>();
		mc.cam = cam;
		mc.camEndPos = Go("CamEndPos", null, 6, 3, 10).transform;

		var keeper = Go("ShopKeeper", null, 6, 1, 16);
		var sk = keeper.AddComponent<marketShopKeeper>();
		sk.myFilter = keeper.AddComponent<SkinnedMeshRenderer>();
		// Two cube meshes stand in for the merchants' looks.
		sk.merchants = new List<Mesh> { Cube(), Cube() };
	}

	static void FinalLevel()
	{
		// No Kit call here, and nothing in this builder reads the kit fields.
		MainCamera();
		Hud();
		Ground(0, 0);	// under a restarted hero at (0, 0, 0)
		// The hero lives on into this level and reads UISettings every frame; a restart asks the
		// shop question: so this level has the game's UI too.
		GameObject settingsButton, journalButton;
		GameUI(out settingsButton, out journalButton);
		var root = Screen("End UI");
		var end = Label(root, "EndText");
		var f = Go("FinalScene").AddComponent<finalRandomChance>();
		// Ragdoll does not register its object, so it is passed to Host.Prefab here.
		f.femaleRagdoll = Host.Prefab(Ragdoll("Princess"));
		f.deathFX = Particles("DeathFX", 0);
		f.textLabelEnd = end;
		f.femalePos = Go("PrincessPos", null, 0, 1, 4).transform;
		var sel = Go("FinalSelect").AddComponent<finalUISelect>();
		sel.buttonYes = Button(root, "Yes");
		sel.buttonNo = Button(root, "No");
	}
}
