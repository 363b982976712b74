/*
 * Spawns one copy of each chest prefab at a random whole-number x and z within generateTerrain's
 * level size, at maximum level height, with a random yaw.
 */
using UnityEngine;
using System.Collections.Generic;

public class placeChests : MonoBehaviour {
	public List<GameObject> chestList = new List<GameObject>();
	
	void Start(){
		foreach(GameObject go in chestList){
			Vector3 pos = new Vector3(Mathf.RoundToInt(Random.Range(0, generateTerrain.terrainScript.levelWidth)), generateTerrain.terrainScript.maxLevelHeight, Mathf.RoundToInt(Random.Range(0f, generateTerrain.terrainScript.levelDepth)));
			Instantiate(go, pos, Quaternion.Euler(0, Random.value*360, 0));
		}
	}
}
