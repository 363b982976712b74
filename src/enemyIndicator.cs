/*
 * Arrow that sits just above the player and turns toward its connected AI during combat. It
 * destroys itself when the player or the AI is gone, and hides itself when the AI leaves combat.
 */
using UnityEngine;

public class enemyIndicator : MonoBehaviour
{
    public AI connectedAI;
    public Transform lookatTF;
    Transform playerTF;
    Transform myTF;

	void Start()
	{
        playerTF = AI.player.transform;
		myTF = transform;
	}
	
	void Update()
	{
        if (AI.player == null)
        {
            Destroy(gameObject);
            return;
        }

        if (connectedAI == null)
        {
            Destroy(gameObject);
            return;
        }

        if (!connectedAI.isInCombat)
        {
            // Once the object is inactive its Update no longer runs, so it cannot re-show itself.
            gameObject.SetActive(false);
            return;
        }

        myTF.position = playerTF.position + new Vector3(0, 0.25f, 0);
        lookatTF.LookAt(connectedAI.movementTransform);

        // Pitch 90 lays the arrow flat; the yaw is copied from the helper that looks at the AI.
        myTF.rotation = Quaternion.Euler(new Vector3(90, lookatTF.eulerAngles.y, 0));
	}
}
