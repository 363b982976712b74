/*
 * On Awake, each placer spawns one randomly chosen prefab half a unit above itself with a random
 * quarter-turn yaw. It records the spawn in a shared static list under a shared Foliage container.
 */
using UnityEngine;
using System.Collections.Generic;

public class randomObjectBlockPlacement : MonoBehaviour {
	public GameObject[] randomObjectPlacement;
	/// <summary>
	/// generateTerrain merges these objects into chunks and then clears the list; levelLoadScript
	/// also clears it before a scene change.
	/// </summary>
	public static List<GameObject> randomObjects = new List<GameObject>();
	public static GameObject container;
	void Awake () {
		//Generate
		GameObject rObj = randomObjectPlacement[Random.Range(0, randomObjectPlacement.Length)];
		// A null array entry leaves this spot empty.
		if(rObj){
			GameObject newObj = (GameObject)Instantiate(rObj, new Vector3(transform.position.x,
																		  transform.position.y+0.5f,
																		  transform.position.z), 
						 												 Quaternion.Euler(new Vector3(0, Random.Range(0, 4)*90, 0)));
			randomObjects.Add(newObj);
			if(!container){
				container = new GameObject("Foliage");
			}
			newObj.transform.parent = container.transform;
		}
	}
}
