/*
 * Runs turn-based combat. Start spawns random enemies, and a coroutine adds the player to the
 * static participant list once found. Each frame Update checks for player death, removes at most
 * one dead participant with loot, experience and ragdoll or tombstone, and switches UI panels.
 * Combat counts as active while combatEnemies holds more than one entry, and timed turns then
 * cycle through that list. thisManager gives static callers such as InstigateCombat the scene
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class combatManager : MonoBehaviour
{
    AI currentAI;
	AI playerAI;
	
    int currentAICounter;
    public static combatManager thisManager;
    inventory playerInventory;
	Camera cam;

    [HideInInspector]
    public List<GameObject> ragdollList = new List<GameObject>();
    /// <summary>
    /// Static, and read by bossSpawnEvent to see when every spawned enemy is gone; checkDeadAI
    /// removes entries on death.
    /// </summary>
    public static List<AI> enemies = new List<AI>();
    public List<GameObject> enemySpawnTypes = new List<GameObject>();
    public Vector2 randomEnemyAmountMinMax = new Vector2(5, 10);
    /// <summary>
    /// Everything but layer 8, used by the tombstone ground raycast.
    /// </summary>
    LayerMask mask = ~(1 << 8);

    /// <summary>
    /// Turn order is this list's order; the player is appended by getPlayer, and combat is active
    /// while more than one entry is present.
    /// </summary>
    public static List<AI> combatEnemies = new List<AI>();
    public static void RemoveFromAIList(AI checkScript)
    {
        if (combatEnemies.Contains(checkScript))
            combatEnemies.Remove(checkScript);
    }

    /// <summary>
    /// Waits for the level and the player, then enters the player into the turn list.
    /// </summary>
    IEnumerator getPlayer()
	{
        while (!generateTerrain.hasGeneratedLevel)
            yield return 0;

        while (!AI.player)
            yield return 0;

        playerAI = AI.playerAI;
        playerInventory = playerAI.thisInventory;
        combatEnemies.Add(playerAI);
	}

    void Start()
    {
        ragdollList.Clear();

        thisManager = gameObject.GetComponent<combatManager>();
        
        StartCoroutine(getPlayer());
        // Runs at once in Start rather than after generation, reading level sizes from
        // generateTerrain.terrainScript, which must already be set.
        spawnEnemiesRandom();

        cam = Camera.main;
    }

    void spawnEnemiesRandom()
    {
        GameObject enemiesContainer = new GameObject("enemies");
        // The integer Random.Range excludes its maximum, so (5, 10) yields 5 to 9 enemies.
        int enemyCount = Random.Range((int)randomEnemyAmountMinMax.x, (int) randomEnemyAmountMinMax.y);

        for (int i = 0; i < enemyCount; i++)
        {
            GameObject spawnType = enemySpawnTypes[Random.Range(0, enemySpawnTypes.Count)];
            // Spawned on a rounded grid cell at maxLevelHeight + 1, above the terrain.
            GameObject enemy = (GameObject)Instantiate(spawnType, new Vector3(Mathf.RoundToInt(Random.Range(0, generateTerrain.terrainScript.levelWidth - 1)), generateTerrain.terrainScript.maxLevelHeight + 1, Mathf.RoundToInt(Random.Range(0, generateTerrain.terrainScript.levelDepth - 1))), Quaternion.identity);
            enemies.Add(enemy.GetComponent<AI>());

            enemy.transform.parent = enemiesContainer.transform;
        }
    }

    void setGameOverState()
    {
        UISettings.SetActiveRecursively(UISettings.UIScript.combatUI, false);
        UISettings.SetActiveRecursively(UISettings.UIScript.combatButtonsUI, false);
        UISettings.SetActiveRecursively(UISettings.UIScript.settingsUI, false);
        UISettings.SetActiveRecursively(UISettings.UIScript.dialogUI, false); 
        UISettings.SetActiveRecursively(UISettings.UIScript.ControlsUI, false);
        UISettings.SetActiveRecursively(UISettings.UIScript.menuUI, false);

        UISettings.SetActiveRecursively(UISettings.UIScript.gameOverUI, true);
    }

    void checkGameOverState()
    {
        if (Input.GetKeyDown(KeyCode.Y))
            UISettings.setButtonGOYes(null);
        if (Input.GetKeyDown(KeyCode.N))
            UISettings.setButtonGONo(null);
    }

    void Update()
    {
        // With the player gone, only the Y and N game-over keys are handled.
        if (!playerAI)
        {
            checkGameOverState();
            return;
        }

        // checkDeadAI may remove the player in this same frame and null playerAI, which is why
        // playerAI is checked again below.
        if (playerAI.settings.Health <= 0)
            setGameOverState();

        checkDeadAI();

        if (playerAI == null)
            return;

        // The activeSelf checks switch panels only on the frame the state changes, not on every
        // frame.
        if (checkForCombat())
        {
            checkAITurn();

            if (!UISettings.UIScript.combatUI.activeSelf)
            {
                UISettings.SetActiveRecursively(UISettings.UIScript.combatUI, true);
                UISettings.SetActiveRecursively(UISettings.UIScript.combatButtonsUI, true);
                UISettings.SetActiveRecursively(UISettings.UIScript.settingsUI, false);
            }
		}
		else
		{
            ResetCombat();

            if (UISettings.UIScript.combatUI.activeSelf)
            {
                UISettings.SetActiveRecursively(UISettings.UIScript.combatUI, false);
                UISettings.SetActiveRecursively(UISettings.UIScript.combatButtonsUI, false);
                UISettings.SetActiveRecursively(UISettings.UIScript.settingsUI, true);
            }
		}
    }

    /// <summary>
    /// Does nothing while a turn is running; otherwise the player gets the first turn with the
    /// counter reset to 0.
    /// </summary>
    public void setPlayerCombat()
    {
        if (currentAI) 
			return;
	
		currentAICounter = 0;
        currentAI = playerAI;
		
		currentAI.startCombatTimer = Time.timeSinceLevelLoad;
		currentAI.combatTurn = true;	
	}

	/// <summary>
	/// Marks every participant as in combat and starts the player's turn; thisManager must already
	/// be set by Start.
	/// </summary>
	public static void InstigateCombat()
	{
        foreach (AI ai in combatEnemies)
        {
            ai.isInCombat = true;
        }

        thisManager.setPlayerCombat();
	}

	/// <summary>
	/// Clearing currentAI lets the next setPlayerCombat start a fresh turn cycle.
	/// </summary>
	void ResetCombat()
	{
		if (playerAI.isInCombat == false)
			return;
		
		playerAI.isInCombat = false;
        currentAI = null;
	}

	/// <summary>
	/// More than one entry means the player plus at least one other participant.
	/// </summary>
	bool checkForCombat()
	{
		//zit er een enemy te deinen?

        if (combatEnemies.Count > 1)
            return true;    

		return false;
	}

    void checkDeadAI()
    {
        // Returning right after removal handles at most one death per frame and leaves the foreach
        // before it sees the changed list, which would throw.
        foreach (AI ai in combatEnemies)
        {
            if (ai.settings.Health <= 0)
            {
                if (ai.soundFX_sounds)
                    ai.soundFX_sounds.playRandomSoundFX(ai.soundFX_sounds.soundFX_death, true);

                if (!ai.isPlayer) {
                    AchievementsTracker.A_MobsDefeatedCheck();

                    if (AI.playerAI)
                        AI.playerAI.settings.AddExperience(ai);

                    // The count taken before drops is compared afterwards, so the loot label
                    // appears only if the inventory actually grew.
                    int prevItems = AI.playerAI.thisInventory.myInventory.Count;
                    // Range(0, max) + 1 gives 1 to max rolls, so a max of 1 always gives one roll.
                    int amountItems = Random.Range(0, ai.amountDroppedMax) + 1;

                    for (int i = 0; i < amountItems; i++)
                    {
                        if (ai.randomLootDrop.Length > 0)
                        {
                            int randInt = Random.Range(0, ai.randomLootDrop.Length);
                            GameObject randomItem = ai.randomLootDrop[randInt];

                            playerInventory.AddItem(randomItem);
                        }
                    }

                    if (AI.playerAI.thisInventory.myInventory.Count > prevItems)
                    {
                        UISettings.UIScript.lootLabel.text = "Loot Found!";

                        // For example, three rolls that add two items show "Loot Found! (2x)".
                        if (amountItems > 1)
                            UISettings.UIScript.lootLabel.text += " (" + (AI.playerAI.thisInventory.myInventory.Count - prevItems) + "x)";

                        if (UISettings.UIScript && !UISettings.UIScript.lootUI.activeSelf)
                            StartCoroutine(UISettings.UIScript.showPanel(UISettings.UIScript.lootUI, 4));
                    }
                }

                if (ai.deathRagdoll) 
				{
                    // At quality level 0 without forceRagdoll, a tombstone replaces the ragdoll.
                    if (ai.forceRagdoll || QualitySettings.GetQualityLevel() != 0) { 
						GameObject ragdoll = (GameObject)Instantiate(ai.deathRagdoll, ai.transform.position, ai.transform.rotation);
						ragdollList.Add(ragdoll);

						ragdollWeapons sword = ragdoll.GetComponent<ragdollWeapons>();

						if (sword)
						{
							if (!ai.shield)
								Destroy(sword.shield);
							if (!ai.weapon)
								Destroy(sword.weapon);
						}

						//ApplyForce
						Vector3 relative = (ragdoll.transform.forward - playerAI.gameObject.transform.forward).normalized;
						// The push direction is the ragdoll's forward minus the player's forward,
						// with y mirrored, and each body gets an impulse of 6 against it.
						relative.y = -relative.y;

						Rigidbody[] ragdollBodies = ragdoll.GetComponentsInChildren<Rigidbody>();

						foreach (Rigidbody rb in ragdollBodies)
							rb.AddForce(-relative * 6f, ForceMode.Impulse);

					    // At quality level 1, once five or more ragdolls exist, the oldest is
					    // swapped for a tombstone, using the tombstone prefab of the AI that just
					    // died.
					    if (QualitySettings.GetQualityLevel() == 1)
					    {
						    if (ragdollList.Count >= 5) {
							    GameObject removeRagdoll = ragdollList[0];
							    placeTombStone(removeRagdoll, removeRagdoll.transform, ai.deathTombstone);
						    }
					    }
                        }
						else
						{
							placeTombStone(null, ai.transform, ai.deathTombstone);
					}
				}
				
                // Nulling playerAI switches Update into game-over key handling on later frames.
                if (ai.isPlayer)
                    playerAI = null;
							
                enemies.Remove(ai);

				RemoveFromAIList(ai);
				Destroy(ai.gameObject);
                return;
            }
        }
    }
	
    void placeTombStone(GameObject prevRagdoll, Transform TFpos, GameObject instance)
    {
		if (prevRagdoll != null)
		{
			ragdollList.Remove(prevRagdoll);
			Destroy(prevRagdoll);
		}
		
		RaycastHit hit;
		
        // Casts down from 50 units above over 500 units; a hit uses the ground point and the
        // object's rotation, a miss uses its position with no rotation.
        if (Physics.Raycast(TFpos.position + new Vector3(0, 50, 0), -Vector3.up, out hit, 500, mask))
        {
            Instantiate(instance, hit.point, TFpos.rotation);
        }
        else
        {
            Instantiate(instance, TFpos.position, Quaternion.identity);
        }
    }
	
    void checkAITurn()
    {
        // No turn runs until setPlayerCombat picks the player.
        if (!currentAI)
            return;

		//adjust turn if player is a loser
		if (AI.playerAI.journalOpen || AI.playerAI.settingsOpen)
			currentAI.startCombatTimer += Time.deltaTime;
		
        // While the journal or settings is open, the start time moves forward by each frame's
        // time, pausing the clock. The remaining time is, for example, timer 10, start 100 and now
        // 103.4, giving 6.6; "#.#" shows 0.4 as ".4".
        float showTimer = currentAI.combatTimer - Mathf.Abs(currentAI.startCombatTimer - Time.timeSinceLevelLoad);
        UISettings.UIScript.timerLabel.text = showTimer.ToString("#.#");

        if (Mathf.Abs(currentAI.startCombatTimer - Time.timeSinceLevelLoad) > currentAI.combatTimer)
		{
			//turn has ended so find next AI
			currentAI.combatTurn = false;

			currentAICounter++;
            // Repeat wraps the index, so with three participants index 3 becomes 0, and it stays
            // in range if the list has shrunk.
            currentAICounter = (int)Mathf.Repeat(currentAICounter, combatEnemies.Count);
			currentAI = combatEnemies[currentAICounter];

			currentAI.startCombatTimer = Time.timeSinceLevelLoad;
			currentAI.combatTurn = true;

            // The menu and combat buttons are shown only during the player's turn.
            if (currentAI == playerAI)
            {
                UISettings.SetActiveRecursively(UISettings.UIScript.menuUI, true);
                UISettings.SetActiveRecursively(UISettings.UIScript.combatButtonsUI, true);
            }
            else
            {
                UISettings.SetActiveRecursively(UISettings.UIScript.menuUI, false);
                UISettings.SetActiveRecursively(UISettings.UIScript.combatButtonsUI, false);
            }

            // The orbit camera follows the new turn holder, at its cameraLookAt point when one is
            // set.
            if (currentAI.cameraLookAt != null)
                cam.GetComponent<MouseOrbit>().target = currentAI.cameraLookAt;
            else
				cam.GetComponent<MouseOrbit>().target = currentAI.gameObject.transform;
        }
	}
}
