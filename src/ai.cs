/*
 * Drives one character, either the joystick-controlled player or an enemy, through roaming,
 * alerting, turn-gated combat and damage. Start caches components and builds the floating HUD
 * name. For the player it also publishes the static player and playerAI references that every
 * enemy reads, and Update does nothing until waitForPlayer sees a generated level and a player.
 * The player path reads virtual buttons each frame to move, open the journal or start a melee or
 * spell coroutine. Enemies step through an Idle, Alert and Combat state machine chosen by distance
 * and view angle. Both sides use settings.attackType as a lock: a nonzero value blocks a new
 * attack until the attack coroutine resets it to 0 after its delay, and damage lands only if
 * combatTurn is still set at that point.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

[AddComponentMenu("NGUI/Examples/Collider - Display Text")]
[RequireComponent(typeof(combatSettings))]
[RequireComponent(typeof(characterMovement))]

public class AI : MonoBehaviour
{
	private RaycastHit hit;
	/// <summary>
	/// Enemy state read by Update's switch; it changes only in the behaviour methods and
	/// setCombatModeAI.
	/// </summary>
	private AIMode mode;
	
	/// <summary>
	/// Time.timeSinceLevelLoad when an alert enemy last had the player inside viewAngle;
	/// AlertBehaviour gives up once returnIdleTime seconds have passed since then.
	/// </summary>
	private float lastSpottedPlayerTime;
	/// <summary>
	/// Attack coroutines check this after their delay, so an attack whose turn ended during the
	/// wait deals no damage.
	/// </summary>
	[HideInInspector] public bool combatTurn;
	public bool isInCombat;
	/// <summary>
	/// Holds the player's isInCombat from the previous frame, so the "!" and "..." HUD messages
	/// fire only on the frame combat starts or ends.
	/// </summary>
	private bool wasInCombatAlready;
	/// <summary>
	/// World point the character walks toward; only its x and z steer movement, and the moving
	/// transform keeps its own height.
	/// </summary>
	private Vector3 MoveToPos; 
	/// <summary>
	/// Refreshed every frame while walking, so IdleBehaviour measures waitDelay from the moment of
	/// arrival.
	/// </summary>
	private float lastWaitedDelayTime;
	[HideInInspector] public characterMovement charMove;
	private Quaternion targetRotation; 
	public bool isPlayer;
	[HideInInspector] public float startCombatTimer;
	public AI myScript;
	/// <summary>
	/// Set by the player's Start and kept across scene loads; enemies wait for it and fall back to
	/// Idle whenever it is missing.
	/// </summary>
	public static GameObject player;
	public Transform cameraLookAt;
	/// <summary>
	/// The player's own AI component, used by enemies to apply damage and to check whether the
	/// journal or settings are open.
	/// </summary>
	[HideInInspector] public static AI playerAI = null;
	[HideInInspector] public combatSettings settings;
	public bool preferMagic;
	private CharacterController controller;
	public Transform movementTransform;
	public GameObject aiGameObject;
	[HideInInspector] public Transform cameraTransform;
	private float movementCameraRotation;
	private Vector3 relativeRight;
	private Vector3 relativeForward;
	private Vector3 LookToRotation;
	
	private Vector2 rotationHeading;
	[HideInInspector] public bool journalOpen, settingsOpen;
	public inventory thisInventory;
	public int money;
	/// <summary>
	/// When set, every AI instance stops its movement animation and skips all behaviour in Update.
	/// </summary>
	public static bool overrideMovement;
	public GameObject[] randomLootDrop;
	private bool hasPlayerInitialized;
	private Animator anim;
	public static VCAnalogJoystickBase joyMove;
	private VCButtonBase journalBtn, ABtn, SBtn;
	private VCButtonBase inventoryItemBtn;

	public GameObject indicatorCombat;
	GameObject enemyInd;
	
	private GameObject HUDchild;
	public GameObject HUDNameprefab;
	[HideInInspector] public HUDText mText;
	
	public bool forceRagdoll;
	public GameObject deathTombstone, deathRagdoll;
	
	public GameObject shield, weapon;
	[HideInInspector] public string characterStringID;
	public GameObject soundFX_GO;
	[HideInInspector] public soundFX_combat soundFX_sounds;
	
	/// <summary>
	/// Distances from the moving transform. Inside audioRadius an idle enemy enters combat even
	/// unseen, alertRadius limits sight in Idle, combatRadius turns Alert into Combat, and beyond
	/// fleeRadius Alert or Combat drops back to Idle.
	/// </summary>
	public float audioRadius = 3f;
	public float alertRadius = 25f;
	public float combatRadius = 15f;
	public float fleeRadius = 40f;
	
	/// <summary>
	/// Half-angle in degrees, compared with the flat angle between facing and the player; 45 gives
	/// a 90 degree cone.
	/// </summary>
	public float viewAngle = 45f;
	public float returnIdleTime = 3f;
	public float idleArriveDist = 1f;
	
	public float randomMoveRadius = 5f;
	public float waitDelay = 2f;
	
	public float combatTimer = 5f; 
	public int amountDroppedMax = 1;
	
	/// <summary>
	/// Increments a per-character counter in PlayerPrefs; a missing key reads as 0, so the first
	/// call stores 1.
	/// </summary>
	public void setCharacterStatsStarted (string character) {
		PlayerPrefs.SetInt(character + "_quests",PlayerPrefs.GetInt(character + "_quests") + 1);
	}
	
	public void setCharacterStatsWon (string character) {
		PlayerPrefs.SetInt(character + "_completes",PlayerPrefs.GetInt(character + "_completes") + 1);
	}
	
	/// <summary>
	/// Order matters here. MoveToPos must be seeded from movementTransform before any behaviour
	/// runs, and myScript must be set before the player references or the enemy indicator copy it.
	/// </summary>
	void Start () {
		controller = gameObject.GetComponent<CharacterController>();
		cameraTransform = Camera.main.transform;
		
		if (soundFX_GO) {
			GameObject soundFXInstance = (GameObject)Instantiate(soundFX_GO);
			soundFXInstance.transform.parent = transform;
			soundFXInstance.transform.localPosition = Vector3.zero;
			soundFX_sounds = soundFXInstance.GetComponent<soundFX_combat>();
		}
			
		anim = gameObject.GetComponent<Animator>();
		if (!thisInventory && isPlayer)	{
			Debug.LogError("No Inventory was set!");
		}
		MoveToPos = movementTransform.position;
		
		charMove = gameObject.GetComponent<characterMovement>();
		settings = gameObject.GetComponent<combatSettings>();

		myScript = this;
		
		addHUDTextName();
		
		// Each name check is separate. A name containing several of the words ends with the last
		// match as characterStringID and increments every matching counter.
		if (isPlayer) {
			playerAI = myScript;
			player = gameObject;
			DontDestroyOnLoad(player);
			if (player.name.ToLower().Contains("barbarian")) {
				characterStringID = "Barbarian";
				setCharacterStatsStarted("Barbarian");
			}
			if (player.name.ToLower().Contains("knight")) {
				characterStringID = "Knight";
				setCharacterStatsStarted("Knight");
			}
			if (player.name.ToLower().Contains("wizard")) {
				characterStringID = "Wizard";
				setCharacterStatsStarted("Wizard");
			}
			
			MouseOrbit mo = Camera.main.GetComponent<MouseOrbit>();
			
			if (mo) {
				mo.target = movementTransform;
			}
		} else	{
			// Each enemy gets its own combat indicator, kept hidden until setCombatModeAI shows
			// it.
			enemyInd = (GameObject)Instantiate(indicatorCombat);
			enemyInd.GetComponent<enemyIndicator>().connectedAI = myScript;
			enemyInd.SetActive(false);
			
			if (shield) {
				// Random.value lies in [0,1], so scaling by 100 and testing below 50 removes the
				// shield about half the time; the weapon roll is independent.
				float chanceToDestroy = UnityEngine.Random.value * 100f;
				
				if (chanceToDestroy < 50) {
					Destroy(shield);
				}
			}
			
			if (weapon) {
				float chanceToDestroy = UnityEngine.Random.value * 100f;
				
				if (chanceToDestroy < 50) {
					Destroy (weapon);
				}
			}
		}
		StartCoroutine(waitForPlayer());
	}
	
	/// <summary>
	/// Places the name prefab under the shared HUD root and makes it follow cameraLookAt; the
	/// HUDText found here receives state symbols and damage numbers.
	/// </summary>
	void addHUDTextName () {
		HUDchild = NGUITools.AddChild(HUDRoot.go, HUDNameprefab);
		mText = HUDchild.GetComponentInChildren<HUDText>();
		nameUpdate nu = HUDchild.GetComponentInChildren<nameUpdate>();
		
		nu.connectedAI = this;
		
		HUDchild.AddComponent<UIFollowTarget>().target = cameraLookAt;
	}
	
	/// <summary>
	/// Only the player survives a load through DontDestroyOnLoad, so it alone needs a new HUD name
	/// in the new scene.
	/// </summary>
	void OnLevelWasLoaded (int level) {
		if (isPlayer) {
			addHUDTextName();
		}
	}
	
	/// <summary>
	/// Yielding 0 waits one frame per check; Update stays gated on hasPlayerInitialized until both
	/// conditions hold.
	/// </summary>
	IEnumerator waitForPlayer() {
		while (!generateTerrain.hasGeneratedLevel) {
			yield return 0;
		}
		while (!player) {
			yield return 0;
		}
		hasPlayerInitialized = true;
	}
	
	void setNewAIState (string state) {
		setNewAIState(state, Color.white, 2f);
	}
	
	void setNewAIState (string state, Color col) {
		setNewAIState(state, col, 2f);
	}
	
	/// <summary>
	/// All overloads end here; the shorter ones default to white text shown for 2 seconds.
	/// </summary>
	void setNewAIState (string state, Color col, float time) {
		mText.Add(state, col, time);
	}
	
	void Update () {
		if (!hasPlayerInitialized) {
			return;
		}
		
		if (overrideMovement) {
			if (anim) {
				anim.SetBool("Movement", false);
				
			}
			return;
		}
		
		if (isPlayer) {
			
			if (isInCombat && !wasInCombatAlready) {
				wasInCombatAlready = true;
				setNewAIState("!", Color.red);
			}
			
			if (!isInCombat && wasInCombatAlready) {
				wasInCombatAlready = false;
				setNewAIState("...", Color.green);
			}
			
			CombatBehaviourPlayer();
		} else  {
			
			// Enemies freeze while the player has the journal or settings open.
			if (playerAI.journalOpen || playerAI.settingsOpen) {
				if (anim) {
				anim.SetBool("Movement", false);
				}
				return;
			}
			
			switch (mode) {
				case AIMode.Combat:
					CombatBehaviour();
					break;
				case AIMode.Alert:
					AlertBehaviour();
					break;
				case AIMode.Idle:
					IdleBehaviour();
					break;
			}
		}
	}

	/// <summary>
	/// Collects combat enemies in the front half of the player's facing, with the angle measured on
	/// the ground plane, that are also within range of the player. For example, an enemy 3 units
	/// directly behind fails the 90 degree test even when range is 5.
	/// </summary>
	List<AI> returnAIInPlayerView (float range) {
		List<AI> ai = new List<AI>();
		foreach (AI AIForLoop in combatManager.combatEnemies) {
			if (Vector3.Angle(movementTransform.forward, new Vector3(AIForLoop.gameObject.transform.position.x, 0, AIForLoop.gameObject.transform.position.z) - new Vector3(movementTransform.position.x, 0, movementTransform.position.z)) < 90 && Vector3.Distance(player.transform.position,AIForLoop.gameObject.transform.position) < range) {
				ai.Add(AIForLoop);
			}
		}
		return ai;
	}
	
	void doPlayerMovement () {
		if (!cameraTransform) {
			return;
		}
		if (journalOpen || playerAI.settingsOpen) {
			if (anim) {
				anim.SetBool("Movement", false);
			}
			return;
		}
		if (settings.attackType == 3) {
			return;
		}

		// The stick is looked up lazily, and the lookup frame moves nothing; southpaw players
		// steer with the stick named CamStick instead.
		if (joyMove == null) {
			if (!qualitySettings.isSouthpaw) {
				joyMove = VCAnalogJoystickBase.GetInstance("MoveStick");
			} else {
				joyMove = VCAnalogJoystickBase.GetInstance("CamStick");
			}
			rotationHeading = Vector2.zero;
			return;
		} else {
			rotationHeading = new Vector2(joyMove.AxisX, joyMove.AxisY);
		}
		
    	// Dead zone on the sum of both axes: (0.1, 0.1) sums to 0.2 and is ignored, while (0.2,
    	// 0.1) sums to 0.3 and moves.
    	if ((Mathf.Abs(rotationHeading.x) + Mathf.Abs(rotationHeading.y)) > .25f) {
	        relativeRight = cameraTransform.TransformDirection(Vector3.right);
	        relativeForward = cameraTransform.TransformDirection(Vector3.forward);
	        // Zeroing y keeps a tilted camera from pushing the character into or off the ground;
	        // the normalize below restores full speed.
	        relativeForward.y = 0;
	
	        movementCameraRotation = cameraTransform.eulerAngles.y;
	        controller.Move(relativeForward.normalized * (settings.characterSpeed * rotationHeading.y) * Time.deltaTime);
	        controller.Move(relativeRight.normalized * (settings.characterSpeed * rotationHeading.x) * Time.deltaTime);
	        
			if (isInCombat) {
				// VecToAngle turns the stick into a heading relative to camera yaw; Slerp at 4
				// times deltaTime eases toward it rather than snapping.
				movementTransform.rotation = Quaternion.Slerp(movementTransform.rotation, Quaternion.Euler(Vector3.up * (VecToAngle(rotationHeading) + movementCameraRotation)),4 * Time.deltaTime);
			}
	                               
	        if (anim) {
				anim.SetBool("Movement", true);
			}
			
			if (!isInCombat) {
				movementTransform.rotation = Quaternion.Slerp(movementTransform.rotation, Quaternion.Euler(Vector3.up * (VecToAngle(rotationHeading) + movementCameraRotation)),4 * Time.deltaTime);
			}
		} else {
			if (anim) {
				anim.SetBool("Movement", false);
			}
		}
	}
	
	/// <summary>
	/// Scales base damage by the strength to defense ratio, floors that ratio at 0.01 and rounds
	/// up. Level 3 with strength 10 against defense 4 gives 3 * 2.5 = 7.5, returned as 8. Strength
	/// 1 against defense 200 at level 5 gives 5 * 0.01 = 0.05, returned as 1.
	/// </summary>
	int attackDamage (float baseDmg, float str, float def) {
		return Mathf.CeilToInt(baseDmg * Mathf.Clamp(str/def,0.01f,float.MaxValue));
	}
	
	/// <summary>
	/// Plays the attack animation for delay seconds and then releases the attackType lock. If it is
	/// still the player's turn and an effect was given, it damages every enemy returned by
	/// returnAIInPlayerView for melee or spell range.
	/// </summary>
	public IEnumerator doAttackPlayer(GameObject attack, float delay, string animType, bool isSpell) {
		if (anim) {
			anim.SetBool("Movement", false);
		}
		
		if (anim) {
			anim.SetBool(animType, true);
		}
		
		if (soundFX_sounds && attack != null) {
			soundFX_sounds.playRandomSoundFX(soundFX_sounds.soundFX_hit);
		}
		
		yield return new WaitForSeconds(delay);
		
		if (anim) {
			anim.SetBool(animType, false);
		}
		
		// The reset comes before the turn check, so the player can act again even when the turn
		// ended during the wait.
		settings.attackType = 0;
		
		if (!combatTurn) {
			yield break;
		}
		
		if (!attack) {
			yield break;
		}
		
		List<AI> rangedAI;
		if (!isSpell) {
			rangedAI = returnAIInPlayerView(settings.meleeRange);
		} else {
			rangedAI = returnAIInPlayerView(settings.spellRange);
		}
	
		foreach (AI AIForLoop in rangedAI) {
			// An effect copy spawns on each target and is destroyed once its particle system's
			// duration plus start lifetime has passed.
			GameObject partInst = (GameObject)Instantiate(attack, AIForLoop.gameObject.transform.position, Quaternion.identity);
			ParticleSystem partSys = partInst.GetComponentInChildren<ParticleSystem>();
			Destroy(partInst, partSys.duration + partSys.startLifetime);
			
			int calculateHealth;
			
			if (isSpell) {
				// Spell damage multiplies Level by the effect's spellDamageFX value when there is
				// one; otherwise the multiplier stays 1 and base damage equals Level.
				float MagicDamage = 1;
				
				if (partInst) {
					spellDamageFX sdf = partInst.GetComponent<spellDamageFX>();
					if (sdf) {
						MagicDamage = sdf.MagicAttackDamage;
					}
				}
				calculateHealth = attackDamage(settings.Level * MagicDamage,settings.Magic + settings.MagicBonus,AIForLoop.settings.Defense + AIForLoop.settings.DefenseBonus);
					
				AIForLoop.settings.Health -= calculateHealth;
				// The hit enemy's HUDText shows the negative amount in red.
				AIForLoop.mText.Add((float)-calculateHealth, Color.red, 0f);
			} else {
				calculateHealth = attackDamage(settings.Level,settings.Attack + settings.AttackBonus,AIForLoop.settings.Defense + AIForLoop.settings.DefenseBonus);

				AIForLoop.settings.Health -= calculateHealth;
				AIForLoop.mText.Add((float)-calculateHealth, Color.red, 0f);
			}
			
			if (AIForLoop.soundFX_sounds) {
				AIForLoop.soundFX_sounds.playRandomSoundFX(AIForLoop.soundFX_sounds.soundFX_damage);
			}
		}
	}
	
	/// <summary>
	/// Atan2(x, y) measures from the forward axis toward the right: (0,1) gives 0, (1,0) gives 90
	/// and (0,-1) gives 180 degrees.
	/// </summary>
	public float VecToAngle (Vector2 inputVec) {
		return Mathf.Atan2(inputVec.x,inputVec.y) * Mathf.Rad2Deg;
	}
	
	/// <summary>
	/// The button is fetched on the first call and read from the next; toggling is refused during
	/// combat unless it is the player's turn.
	/// </summary>
	void playerUseJournal () {
		if (journalBtn == null) {
			journalBtn = VCButtonBase.GetInstance("journalButton");
		} else {
			if (journalBtn.PressEndedThisFrame) {
				if (isInCombat) {
					if (!combatTurn) {
						return;
					}
				}
				
				journalOpen = !journalOpen;
				UISettings.SetActiveRecursively(UISettings.UIScript.journalUI, journalOpen);
				if (!isInCombat) {
					// Outside combat the settings panel is shown whenever the journal is closed
					// and hidden while it is open.
					UISettings.SetActiveRecursively(UISettings.UIScript.settingsUI, !journalOpen);
				}
				
				if (journalOpen) {
					UISettings.UIScript.inventoryGrid.repositionNow = true;
				}
			}

			if (journalOpen) {
				playerShowStats();
				
				if (inventoryItemBtn == null) {
					inventoryItemBtn = VCButtonBase.GetInstance("UseItem");
					return;
				}
				
				// Uses whichever toggle in group 2 is active and clones and uses that item through
				// its inventoryUISettings.
				if (inventoryItemBtn.PressEndedThisFrame) {
					UIToggle activeItem = UIToggle.GetActiveToggle(2);
					if (activeItem) {
						activeItem.gameObject.GetComponent<inventoryUISettings>().cloneAndUseItem();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the stats label on every frame the journal is open. Attack, defense and magic each
	/// get a line, with a green NGUI colour tag for any nonzero bonus, followed by health over
	/// current maximum and then level.
	/// </summary>
	void playerShowStats () {
		UISettings.UIScript.statsLabel.text = playerAI.settings.Attack.ToString(".##");
		if (playerAI.settings.AttackBonus != 0) {
			UISettings.UIScript.statsLabel.text += " [00FF00](+" + playerAI.settings.AttackBonus.ToString(".##") + ")[-]";
		}
		UISettings.UIScript.statsLabel.text += "\n" + playerAI.settings.Defense.ToString(".##");
		if (playerAI.settings.DefenseBonus != 0) {
			UISettings.UIScript.statsLabel.text += " [00FF00](+" + playerAI.settings.DefenseBonus.ToString(".##") + ")[-]";
		}
		UISettings.UIScript.statsLabel.text += "\n" + playerAI.settings.Magic.ToString(".##");
		if (playerAI.settings.MagicBonus != 0) {
			UISettings.UIScript.statsLabel.text += " [00FF00](+" + playerAI.settings.MagicBonus.ToString(".##") + ")[-]";
		}
		UISettings.UIScript.statsLabel.text += "\n" + playerAI.settings.Health.ToString("#.") + "/" + playerAI.settings.curMaxHealth.ToString("#.");
		UISettings.UIScript.statsLabel.text += "\n" + playerAI.settings.Level.ToString("#.");
	}
	
	/// <summary>
	/// Runs every player frame. It refreshes the combat health label and handles the journal, and
	/// in combat it moves or attacks only during the player's turn, while no attack is running and
	/// the journal is closed.
	/// </summary>
	void CombatBehaviourPlayer () {
		UISettings.UIScript.combatHealth.text = "Hero's Health: " +  playerAI.settings.Health.ToString("#.") + "/" + playerAI.settings.curMaxHealth.ToString("#.");
		
		playerUseJournal();
		
		if (isInCombat && combatTurn) {
			MusicManager.setSongVolume(2,1f);
			if (settings.attackType != 0) {
				return;
			}
			if (journalOpen) {
				return;
			}
			doPlayerMovement();
			
			if (ABtn == null) {
				ABtn = VCButtonBase.GetInstance("A");
				return;
			}
			if (ABtn.PressBeganThisFrame) {
				// Setting attackType before starting the coroutine keeps later frames out of this
				// branch until doAttackPlayer resets it; melee uses the first combatFX entry.
				settings.attackType = 1;
				StartCoroutine(doAttackPlayer(settings.combatFX[settings.attackType-1],settings.meleeDelay,"Attack", false));
				return;
			}
			
			if (SBtn == null) {
				SBtn = VCButtonBase.GetInstance("S");
				return;
			}
			if (SBtn.PressBeganThisFrame) {
				settings.attackType = 2;
				// The spell effect index is the floor of selectedSpell plus one, so selectedSpell
				// must already hold a value that indexes combatFX.
				StartCoroutine(doAttackPlayer(settings.combatFX[Mathf.FloorToInt(settings.selectedSpell+1)],settings.spellDelay,"Spell", true));
				return;
			}
		} else {
			// Out of combat the level's music track plays and movement is free; in combat but
			// off-turn, the player stands still.
			if (!isInCombat) {
				MusicManager.setSongVolume(levelLoadScript.levelTypeMusic,1f);
				doPlayerMovement();
			} else {
				MusicManager.setSongVolume(2,1f);
				anim.SetBool("Movement", false);
			}
		}
	}
	
	/// <summary>
	/// Enemy counterpart of doAttackPlayer: after delay it hits only the player, treating attack 1
	/// as melee and any other value as a spell whose effect is combatFX[attack - 1].
	/// </summary>
	IEnumerator doAttack (int attack, float delay, string animType) {
		if (anim) {
			anim.SetBool("Movement", false);
		}
		
		if (anim) {
			anim.SetBool(animType, true);
		}
		
		if (soundFX_sounds) {
			soundFX_sounds.playRandomSoundFX(soundFX_sounds.soundFX_hit);
		}
		
		yield return new WaitForSeconds(delay);
		
		if (anim) {
			anim.SetBool(animType, false);
		}
		
		settings.attackType = 0;
		
		if (!combatTurn) {
			yield break;
		}
		if (!player) {
			yield break;
		}
		GameObject partInst = (GameObject)Instantiate(settings.combatFX[attack-1], player.transform.position, Quaternion.identity);
		ParticleSystem partSys = partInst.GetComponentInChildren<ParticleSystem>();
		Destroy(partInst, partSys.duration + partSys.startLifetime);
		
		int calculateHealth;
		
		if (attack == 1) {
			// Melee calls addShake with 1 and 1.5, while spells below use 2 and 3.
			cameraShake.addShake(1f, 1.5f);
			
			calculateHealth = attackDamage(settings.Level,settings.Attack + settings.AttackBonus,playerAI.settings.Defense + playerAI.settings.DefenseBonus);

			playerAI.settings.Health -= calculateHealth;
			playerAI.mText.Add((float)-calculateHealth, Color.red, 0f);
		} else {
			float MagicDamage = 1;
			if (partInst) {
				spellDamageFX sdf = partInst.GetComponent<spellDamageFX>();
				if (sdf) {
					MagicDamage = sdf.MagicAttackDamage;
				}
			}

			cameraShake.addShake(2f, 3f);
				
			calculateHealth = attackDamage(settings.Level * MagicDamage,settings.Magic + settings.MagicBonus,playerAI.settings.Defense + playerAI.settings.DefenseBonus);
			playerAI.settings.Health -= calculateHealth;
			playerAI.mText.Add((float)-calculateHealth, Color.red, 0f);
		}
		
		if (playerAI.soundFX_sounds) {
			playerAI.soundFX_sounds.playRandomSoundFX(playerAI.soundFX_sounds.soundFX_damage);
		}
	}
	
	/// <summary>
	/// Acts only on this enemy's turn: turns toward the player, chooses an attack type if none is
	/// set, closes in or keeps its distance, then starts the attack.
	/// </summary>
	void CombatBehaviour () {
		if (!player) {
			mode = AIMode.Idle;
			return;
		}


		if (combatTurn) {
			MoveToPos = player.transform.position;
				
			LookToRotation = new Vector3(MoveToPos.x, 0, MoveToPos.z)
					- new Vector3(movementTransform.position.x, 0, movementTransform.position.z);

			if (LookToRotation != Vector3.zero) {
				targetRotation = Quaternion.LookRotation(LookToRotation);
				movementTransform.rotation = Quaternion.Slerp(movementTransform.rotation,targetRotation,3*Time.deltaTime);
			}
			
			// 0 means no choice yet. With a single combatFX entry only melee is possible,
			// preferMagic forces spells, and otherwise the integer Random.Range(1,3) returns 1 or
			// 2.
			if (settings.attackType == 0) {
				if (settings.combatFX.Length == 1) {
					settings.attackType = 1;
				} else  {
					if (preferMagic) {
						settings.attackType = 2;
					} else {
						settings.attackType = UnityEngine.Random.Range(1,3);
					}
				}
			}
			
			if (settings.attackType == 1) {
				if (Vector3.Distance(player.transform.position,movementTransform.position) > settings.meleeRange) {
					if (anim) {
						anim.SetBool("Movement", true);
					}
					
					controller.Move((new Vector3(MoveToPos.x, movementTransform.position.y, MoveToPos.z) - movementTransform.position).normalized * settings.characterSpeed * Time.deltaTime);
				} else {
					StartCoroutine(doAttack(settings.attackType,settings.meleeDelay,"Attack"));
					// -1 marks an attack in progress, so no branch matches until doAttack resets
					// the value to 0.
					settings.attackType = -1;
				}
			} else if (settings.attackType == 2) {
				// Casters hold a band between spellRange - 1 and spellRange. With spellRange 8, at
				// 6 units the negative speed backs them away, at 9 they approach, and from 7 to 8
				// they cast.
				if (Vector3.Distance(player.transform.position,movementTransform.position) < settings.spellRange-1) {
					if (anim) {
						anim.SetBool("Movement", true);
					}
					
					controller.Move((new Vector3(MoveToPos.x, movementTransform.position.y, MoveToPos.z) - movementTransform.position).normalized * -settings.characterSpeed * Time.deltaTime);
				} else if (Vector3.Distance(player.transform.position,movementTransform.position) > settings.spellRange) {
					if (anim) {
						anim.SetBool("Movement", true);
					}
					
					controller.Move((new Vector3(MoveToPos.x, movementTransform.position.y, MoveToPos.z) - movementTransform.position).normalized * settings.characterSpeed * Time.deltaTime);
				} else {
					// With three entries, Random.Range(1, 3) plus 1 might give 2.7, which floors
					// to attack 2; doAttack then uses combatFX[1].
					settings.selectedSpell = UnityEngine.Random.Range(1f,settings.combatFX.Length) + 1f;
					StartCoroutine(doAttack(Mathf.FloorToInt(settings.selectedSpell), settings.spellDelay,"Spell"));
					settings.attackType = -1;
				}
			}
		} else {
			if (anim) {
				anim.SetBool("Movement", false);
			}
		}
		
		// Checked on every combat frame, whether or not it is this enemy's turn; past fleeRadius
		// the enemy returns to Idle and leaves the combat list.
		if (Vector3.Distance(player.transform.position,movementTransform.position) > fleeRadius) {
			mode = AIMode.Idle;
			setNewAIState("...", Color.green);
			isInCombat = false;
			combatManager.RemoveFromAIList(myScript);
		}
	}
	
	/// <summary>
	/// Adds this enemy to the shared combat list at most once before asking combatManager to start
	/// combat, so repeated triggers do not duplicate it.
	/// </summary>
	void setCombatModeAI () {
		mode = AIMode.Combat;
		setNewAIState("!", Color.red);
		enemyInd.SetActive(true);
		if (!combatManager.combatEnemies.Contains(myScript)) {
			combatManager.combatEnemies.Add(myScript);
		}
		
		combatManager.InstigateCombat();
	}
	
	/// <summary>
	/// While the player stays in the view cone, the enemy chases at full speed and refreshes the
	/// last-seen time; inside combatRadius it escalates to combat.
	/// </summary>
	void AlertBehaviour () {
		if (!player) {
			mode = AIMode.Idle;
			return;
		}
		
		if (Vector3.Angle(movementTransform.forward, new Vector3(player.transform.position.x, 0, player.transform.position.z) - new Vector3(movementTransform.position.x, 0, movementTransform.position.z)) < viewAngle) {
			if (anim) {
				anim.SetBool("Movement", true);
			}
			lastSpottedPlayerTime = Time.timeSinceLevelLoad;

				MoveToPos = player.transform.position; 
				controller.Move((new Vector3(MoveToPos.x, movementTransform.position.y, MoveToPos.z) - movementTransform.position).normalized * settings.characterSpeed * Time.deltaTime);
				
				if (Vector3.Distance(player.transform.position, movementTransform.position) < combatRadius) {
					setCombatModeAI();
				}
		}

		// After returnIdleTime seconds unseen, or past fleeRadius, the enemy goes Idle with a new
		// roam point within randomMoveRadius. That point is clamped to 0 through width-1 on x and
		// 0 through depth-1 on z.
		if (Mathf.Abs(lastSpottedPlayerTime - Time.timeSinceLevelLoad) > returnIdleTime || Vector3.Distance(player.transform.position,movementTransform.position) > fleeRadius) {
			if (anim) {
				anim.SetBool("Movement", false);
			}
			lastWaitedDelayTime = Time.timeSinceLevelLoad;
			mode = AIMode.Idle;
			setNewAIState("...", Color.green);
			MoveToPos = movementTransform.position + UnityEngine.Random.insideUnitSphere * randomMoveRadius;
			MoveToPos = new Vector3(Mathf.Clamp(MoveToPos.x,0,generateTerrain.terrainScript.levelWidth-1),MoveToPos.y,Mathf.Clamp(MoveToPos.z,0,generateTerrain.terrainScript.levelDepth-1));
		}
	
		// Faces MoveToPos slowly at 1 times deltaTime; on the frame it switches to Idle, this
		// turns it toward the new roam point.
		targetRotation = Quaternion.LookRotation(new Vector3(MoveToPos.x, 0, MoveToPos.z)
					- new Vector3(movementTransform.position.x, 0, movementTransform.position.z));

		movementTransform.rotation = Quaternion.Slerp(movementTransform.rotation,targetRotation,1 * Time.deltaTime);
	}
	
	/// <summary>
	/// Roams between random points, pausing waitDelay seconds at each, and watches for the player
	/// by sight or by proximity.
	/// </summary>
	void IdleBehaviour () {
		// Casts a line one unit toward the target at half a unit of height, ignoring layers 8 and
		// 9. On a hit the target becomes the current spot, so the arrival check passes and a new
		// point is picked after the wait.
		if (Physics.Linecast(movementTransform.position + new Vector3(0,0.5f,0), movementTransform.position + (new Vector3(MoveToPos.x, movementTransform.position.y, MoveToPos.z) - movementTransform.position).normalized + new Vector3(0,0.5f,0), ~((1 << 8) | (1 << 9)))) {
			MoveToPos = movementTransform.position;
		}
		
		// Arrival compares ground positions only, within idleArriveDist.
		if (Vector3.Distance(new Vector3(MoveToPos.x, 0, MoveToPos.z), new Vector3(transform.position.x, 0, transform.position.z)) < idleArriveDist) {
			if (anim) {
				anim.SetBool("Movement", false);
			}
			if (Mathf.Abs(lastWaitedDelayTime - Time.timeSinceLevelLoad) > waitDelay) {
				MoveToPos = transform.position + UnityEngine.Random.insideUnitSphere * randomMoveRadius;
				MoveToPos = new Vector3(Mathf.Clamp(MoveToPos.x,0,generateTerrain.terrainScript.levelWidth-1),MoveToPos.y,Mathf.Clamp(MoveToPos.z,0,generateTerrain.terrainScript.levelDepth-1));
			}
		} else {
			if (anim) {
				anim.SetBool("Movement", true);
			}
			controller.Move((new Vector3(MoveToPos.x, movementTransform.position.y, MoveToPos.z) - movementTransform.position).normalized * (settings.characterSpeed) * Time.deltaTime); 
			
			targetRotation = Quaternion.LookRotation(new Vector3(MoveToPos.x, 0, MoveToPos.z)
					- new Vector3(movementTransform.position.x, 0, movementTransform.position.z));

			movementTransform.rotation = Quaternion.Slerp(movementTransform.rotation,targetRotation,3*Time.deltaTime);
			// Refreshed while walking so the wait is counted from arrival, not from the last pick.
			lastWaitedDelayTime = Time.timeSinceLevelLoad;
		}
		
		if (!player) {
			mode = AIMode.Idle;
			return;
		}
		
		if (Vector3.Angle(movementTransform.forward, new Vector3(player.transform.position.x, 0, player.transform.position.z) - new Vector3(movementTransform.position.x, 0, movementTransform.position.z)) < viewAngle && Vector3.Distance(player.transform.position,movementTransform.position) < alertRadius) {
				mode = AIMode.Alert;
				setNewAIState("?", Color.yellow);
		}
		
		// Being inside audioRadius starts combat regardless of facing; this check runs after the
		// alert check, so combat wins on the same frame.
		if (Vector3.Distance(player.transform.position, movementTransform.position) < audioRadius) {
			setCombatModeAI();
		}
	}
	
	/// <summary>
	/// The HUD name lives under the HUD root rather than under this object, so it is removed
	/// explicitly.
	/// </summary>
	void OnDestroy () {
		if (HUDchild) {
			Destroy(HUDchild);
		}
	}

	/// <summary>
	/// Editor view per mode: Idle shows the alert range and a line to the target, Alert shows the
	/// combat and flee ranges, and Combat shows the flee range.
	/// </summary>
	void OnDrawGizmos () {
		if (isPlayer) {
			return;
		}
		
		if (mode == AIMode.Idle) {
			Gizmos.color = new Color(0f,1f,0f,0.25f);
			Gizmos.DrawSphere(movementTransform.position,alertRadius);

			Gizmos.color = new Color(0f,1f,0f,1f);
			Gizmos.DrawLine(movementTransform.position, new Vector3(MoveToPos.x, movementTransform.position.y, MoveToPos.z));
			
			Gizmos.color = new Color(1f,1f,1f,1f);
			// Debug.DrawLine sketches the short forward probe toward MoveToPos; the Gizmos colour
			// set above does not apply to it.
			Debug.DrawLine(movementTransform.position + new Vector3(0,0.5f,0), movementTransform.position + (new Vector3(MoveToPos.x, movementTransform.position.y + 0.5f, MoveToPos.z) - movementTransform.position).normalized);
		}
		
		if (mode == AIMode.Alert) {
			Gizmos.color = new Color(1f,0f,0f,0.5f);
			Gizmos.DrawSphere(movementTransform.position,combatRadius);
			
			Gizmos.color = new Color(1f,1f,0f,0.25f);
			Gizmos.DrawSphere(movementTransform.position,fleeRadius);
		}
		
		if (mode == AIMode.Combat) {
			Gizmos.color = new Color(0f,0f,1f,0.25f);
			Gizmos.DrawSphere(movementTransform.position,fleeRadius);
		}
	}
}
