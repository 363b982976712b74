/*
 * Spawns a boss once the enemies list is empty, then ends the game when that boss is destroyed.
 * initCheck holds Update back until terrain generation finishes. endGame slows time, points the
 * orbit camera at the newest ragdoll and loads the final level.
 */
using UnityEngine;
using System.Collections;

public class bossSpawnEvent : MonoBehaviour
{
    public GameObject boss;
    private GameObject bossMan;

    bool startCheck, bossSpawned;

    void Start()
    {
        StartCoroutine(initCheck());
    }

    public IEnumerator initCheck() 
    {
        while (!generateTerrain.hasGeneratedLevel)
            yield return 0;

        startCheck = true;
    }

    public IEnumerator endGame()
    {
        Time.timeScale = 0.5f;
        // Follows the newest ragdoll, if any (at the lowest quality the dead leave tombstones).
        if (combatManager.thisManager.ragdollList.Count > 0)
            Camera.main.GetComponent<MouseOrbit>().target = combatManager.thisManager.ragdollList[combatManager.thisManager.ragdollList.Count - 1].transform;

        // WaitForSeconds runs on scaled time, so at a time scale of 0.5 this lasts about six real
        // seconds.
        yield return new WaitForSeconds(3);

        Time.timeScale = 1;
        Application.LoadLevel("FinalLevel");

        yield break;
    }

    void Update ()
    {
        if (!startCheck)
            return;

	    if (combatManager.enemies.Count == 0)
        {
	        if (!bossSpawned)
            {
	            // Spawns at a fixed world point, and only once because bossSpawned is set right
	            // after.
	            bossMan = (GameObject)Instantiate(boss, new Vector3(32, 1f, 32), Quaternion.identity);
	            bossSpawned = true;
	        }
            else if (bossMan == null)
            {
	            // Cleared so that Update stops checking and endGame is started only once.
	            startCheck = false;
	            StartCoroutine(endGame());
	        }
	    }
	}
}
