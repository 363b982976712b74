/*
 * Two seconds after start, records the win and picks one of two endings with equal odds. It sets
 * the end text and reports the result to AchievementsTracker; the losing ending also spawns a
 * ragdoll with an effect and throws it.
 */
using UnityEngine;

public class finalRandomChance : MonoBehaviour {

	public GameObject femaleRagdoll;
	public GameObject deathFX;
	public UILabel textLabelEnd;
	public Transform femalePos;
	
	// Use this for initialization
	void Start () {
		Invoke("startFinalScene", 2.0f);
	}
	
	void startFinalScene() {
		AI.playerAI.setCharacterStatsWon(AI.playerAI.characterStringID);
		// Random.Range(0, 2) returns 0 or 1, so 1 selects the losing ending.
		if (Random.Range(0, 2) > 0) {
				textLabelEnd.text = "...You werent in time...\nLuckily you can embark on a new quest!\nRestart?";
			AchievementsTracker.A_CampaignsFinishedCheck(false);
           GameObject ragdoll = (GameObject)Instantiate(femaleRagdoll, femalePos.position, Quaternion.identity);
           Instantiate(deathFX, femalePos.position, Quaternion.identity);
           // Destroy is deferred to the end of the frame, so the rest of this method still runs.
           Destroy(this.gameObject);
           Vector3 throwDirForward = transform.forward.normalized * (2.0f + Random.value*6.0f);
           Vector3 throwDirUp = transform.up.normalized * (2.0f + Random.value*4.0f);
           // The sideways force ranges from -2 to 6 as Random.value goes from 0 to 1. The same
           // summed vector is applied to every rigidbody.
           Vector3 throwDirRight = transform.right.normalized * (2.0f + (Random.value - 0.5f)*2*4.0f);
           Rigidbody[] myRbs = ragdoll.GetComponentsInChildren<Rigidbody>();
           foreach (Rigidbody rb in myRbs) {
               rb.AddForce(throwDirForward + throwDirRight + throwDirUp, ForceMode.Impulse);
           }
		} else {
				textLabelEnd.text = "...And they lived happily ever after\nYou were in time, this time...\nRestart?";
			AchievementsTracker.A_CampaignsFinishedCheck(true);
		}
	}
}
