using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds or loads height curves in Awake, spawns one prefab block per cell, and merges the blocks
/// into chunk meshes. It then merges the placed objects and destroys itself. Other scripts poll the
/// static flags to wait for it.
/// </summary>
public class generateTerrain : MonoBehaviour {
	//Important! Use pyramid formula to determine where mobs spawn and belong
	public terrainCurves depthCurves = new terrainCurves(); //Store the curve data to save later
	public int levelCurvesDepth = 10;
	public int levelCurvesWidth = 8;
	
	//Specify Level To Print
	public int levelDepth = 64;
	public float levelWidth = 64;
	public float maxLevelHeight = 5;
	public float minLevelHeight = -5;
	public List<GameObject> heightPrefabSpawn = new List<GameObject>();
	List<Transform> childrenFromBlocks = new List<Transform>();
	public int terrainChunkSize = 16;
	public int objectsChunkSize = 8;
	
	//Level Gen Start
	void generateRandomCurves(List<AnimationCurve> addToList){
		List<AnimationCurve> allCurves = new List<AnimationCurve>();
		
		//Generate Exact Keyframes For X and Y
		//Y Curves
		if(generatorLabel){
			generatorLabel.text = levelGenStr;
		}
		for(int i=0; i<levelCurvesDepth; i++){ //Intended To be Same Amount As Curves
			AnimationCurve aC = new AnimationCurve();
			// Gives levelCurvesWidth+1 keys at x = 0..levelCurvesWidth, with flat tangents.
			for(int n=0; n<=levelCurvesWidth; n++){ //Intended To be Same Amount As Curves
				float animValue = Random.Range(minLevelHeight, maxLevelHeight);
				aC.AddKey(new Keyframe(n, animValue, 0, 0));
			}
			levelGenStr = "Generating Depth Curves: " + i.ToString() + "/" + levelCurvesDepth.ToString();
			if(generatorLabel){
				generatorLabel.text = levelGenStr;
			}
			allCurves.Add(aC);
		}
		
		//X Curves Generation
		for(float n=0; n<levelWidth; n++){
			AnimationCurve aC = new AnimationCurve();
			for(int i=0; i<levelCurvesDepth; i++){
				// Maps column n onto the first-pass curves. With levelWidth 64 and
				// levelCurvesWidth 8, n=32 gives x=4. n/levelWidth stays below 1.
				float adjustX = n/levelWidth * levelCurvesWidth;
				float animValue = allCurves[i].Evaluate(adjustX);
				aC.AddKey(new Keyframe(i, animValue, 0, 0));
			}
			levelGenStr = "Generating Width Curves: " + n.ToString() + "/" + ((int)levelWidth).ToString();
			if(generatorLabel){
				generatorLabel.text = levelGenStr;
			}
			addToList.Add(aC);
		}
		hasGeneratedCurves = true;
	}
	
	IEnumerator generateTerrainOnCurves(){ //Worked, do not alter unless you have to. Do Not Touch When working!
		// For example, with -5 and 5 this gives 10.
		float terrainHeight = Mathf.Abs(minLevelHeight - maxLevelHeight);
		GameObject tempLevel = new GameObject("TempLevel");
		int chunkID = 1;
		// Used only for the label. The cast applies to levelWidth alone: 64*64/(16*16) = 16.
		int maxChunk = (int)levelWidth*levelDepth/(terrainChunkSize*terrainChunkSize);
		levelGenStr = "Generating Terrain Chunk " + chunkID.ToString() + "/" + maxChunk.ToString();
		if(generatorLabel){
			generatorLabel.text = levelGenStr;
		}
		for(int col=0; col<levelWidth; col++){
			for(float row=0; row<levelDepth; row++){
				//Animate Depth / Lateral Height
				float posY = depthCurves.animCurvesDepth[col].Evaluate(row/levelDepth * (levelCurvesDepth-1));
				// Normalised height: with -5..5, posY -5 gives 0, 0 gives 0.5, and 5 gives 1.
				float prefabID = (posY+Mathf.Abs(minLevelHeight))/terrainHeight;
				//Change However Many Prefabs We Need
				prefabID = Mathf.Clamp((1-prefabID) * heightPrefabSpawn.Count, 0.1f, heightPrefabSpawn.Count-1); //Go to prefab number or stay at max
				
				//Do not remove the Edge Unblock
				//This is necessary for the ground edges to continue without any heights as it will cause errors with the camera
				if(doEdgeUnblock){
					//Fix First Row / Column And Last Row / Column
					if(col == 0 || col == levelWidth-1 || row == 0 || row == levelDepth-1){ //On first or last
						//Brute force the skip as prefabs are sorted by height
						if(Mathf.FloorToInt(prefabID) == heightPrefabSpawn.Count-1){ //Prefab is the highest. Unblock!
							// Moves the floor from Count-1 to Count-2. This needs at least two
							// prefabs.
							prefabID--; //Change it to a lower prefab that isn't the max height prefab
						}
					}
				}
				
				//Spawn Object
				GameObject Obj = (GameObject)Instantiate(heightPrefabSpawn[Mathf.FloorToInt(prefabID)], new Vector3(col,posY,row), Quaternion.Euler(-90, Mathf.Floor(Random.Range(0f, 4f)) * 90, 0));
				//Set Mat To None Bug Fix
				lastMat = Obj.renderer.sharedMaterial;
				//Combine Meshes
				mfs.Add(Obj.GetComponent<MeshFilter>());				
				//Detatch All The Children From Block
				int childCount = Obj.transform.childCount;
				for(int k=0; k<childCount; k++){
					Transform child = Obj.transform.GetChild(k);
					// Collected so newTerrainChunk can reparent them under the combined chunk
					// before the source blocks are destroyed.
					childrenFromBlocks.Add(child);
					child.parent = null; //Move Up
					child.gameObject.isStatic = true;
				}
				// All source blocks share one parent, so a single Destroy removes them after
				// combining.
				Obj.transform.parent = tempLevel.transform;
				// combineChunkMeshes empties mfs, so this fires every terrainChunkSize² blocks
				// (256 with 16).
				if(mfs.Count == (terrainChunkSize*terrainChunkSize)){
					//Load The Partial Level
					combineChunkMeshes(terrainChunkSize, "Terrain", mfs, lastMat, true);
					levelGenStr = "Generating Terrain Chunk " + chunkID.ToString() + "/" + maxChunk.ToString();
					if(generatorLabel){
						generatorLabel.text = levelGenStr;
					}
					chunkID++;
					// Yields a frame so the label redraws and the work is spread over frames.
					yield return 0;
					Destroy(tempLevel);
					tempLevel = new GameObject("TempLevel");
				}
			}
		}
		// Handles the leftover blocks when the total is not a multiple of the chunk size.
		if(mfs.Count > 0){
			//Finally Combine Whatever Ones Have Not Been Done
			combineChunkMeshes(terrainChunkSize, "Terrain", mfs, lastMat, true);
		}
		Destroy(tempLevel);
		yield return 0;
		
		//Load RandomObjectBlockPlacement.Randomobjects into Chunks
		//Generate Results From RandomBlocks
		int randomBlocksCount = randomObjectBlockPlacement.randomObjects.Count;
		// Used only for the label. Integer division.
		int maxObjectChunk = randomBlocksCount/(objectsChunkSize*objectsChunkSize);
		List<MeshFilter> newObjectChunk = new List<MeshFilter>();
		chunkID = 0;
		GameObject tempObject = new GameObject("TempObjects");
		for(int i=0; i<randomBlocksCount; i++){
			GameObject obj = randomObjectBlockPlacement.randomObjects[i];
			// Skips entries that were destroyed or are null.
			if(!obj){ continue; }
			//Is this a Mesh block?
			MeshFilter checkMF = obj.GetComponent<MeshFilter>();
			if (checkMF) {
				newObjectChunk.Add(checkMF);
			} else { //Is just an object, move to main controller
				// Objects without a mesh are not merged. They are gathered under one "Object"
				// container.
				GameObject objContainer = GameObject.Find("Object");
				if (!objContainer) {
					objContainer = new GameObject("Object");
				}
				obj.transform.parent = objContainer.transform;
				continue;
			}
			obj.transform.parent = tempObject.transform;
			lastMat = obj.renderer.sharedMaterial;
			//Detatch All The Children From Block
			int childCount = obj.transform.childCount;
			for(int k=0; k<childCount; k++){
				Transform child = obj.transform.GetChild(k);
				childrenFromBlocks.Add(child);
				child.parent = null; //Move Up
			}
			//Combine Meshes
			if(newObjectChunk.Count == (objectsChunkSize*objectsChunkSize)){
				//Load The Partial Level
				combineChunkMeshes(objectsChunkSize, "Object", newObjectChunk, lastMat, false);
				levelGenStr = "Generating Object Chunk " + chunkID.ToString() + "/" + maxObjectChunk.ToString();
				if(generatorLabel){
					generatorLabel.text = levelGenStr;
				}
				chunkID++;
				yield return 0;
				Destroy(tempObject);
				tempObject = new GameObject("TempObjects");
			}
		}
		// The list is static, so it is cleared for the next level.
		randomObjectBlockPlacement.randomObjects.Clear();
		if(newObjectChunk.Count > 0){
			//Finally Combine Whatever Ones Have Not Been Done
			combineChunkMeshes(objectsChunkSize, "Object", newObjectChunk, lastMat, false);
		}
		Destroy(tempObject);
		
		
		//Generate Complete
		levelGenStr = "Terrain Generated!";
		// The fade and menu steps run only when a label exists. Without one, generation ends with
		// no waiting.
		if(generatorLabel){
			generatorLabel.text = levelGenStr;
			//Fade Out The UI
			yield return new WaitForSeconds(1);
			if(UILoadInfo){
				UILoadInfo.GetComponentInChildren<TweenPosition>().enabled = true; //Start Slide Animation
			}
			yield return new WaitForSeconds(1);
			//Hide The Canvas
			UISettings.SetActiveRecursively(UILoadInfo, false);
			if(UIMenuIcons && !DialogTrigger.pendingDialog){
				UISettings.SetActiveRecursively(UIMenuIcons, true);
			}
			//Show Settings
			if(!DialogTrigger.pendingDialog && UISettings.UIScript){
				UISettings.SetActiveRecursively(UISettings.UIScript.settingsUI, true);
			}
		}
		
		//Delete Self, Its Job Is Done
		Destroy(GameObject.Find("Foliage")); //Remove Foliage Containers
		// Destroy takes effect at the end of the frame, so the lines below still run.
		Destroy(gameObject);
		
		//Activate Controls UI
		if(UISettings.UIScript != null){
			UISettings.SetActiveRecursively(UISettings.UIScript.ControlsUI, true);
		}
		// Set last, because levelLoadScript waits on this flag.
		hasGeneratedLevel = true; //Generation Complete!
		timeWhenGenerated = Time.timeSinceLevelLoad;
	}
	
	Material lastMat;
	List<MeshFilter> mfs = new List<MeshFilter>();
	/// <summary>
	/// Copies the list and empties the caller's list, so mfs and newObjectChunk restart. Slots past
	/// the list's count keep a null mesh, and newTerrainChunk drops them.
	/// </summary>
	void combineChunkMeshes(int chunkSize, string chunkName, List<MeshFilter> combMesh, Material mat, bool physics = false){
		//Defaults
		int combMeshLength = chunkSize*chunkSize;
		CombineInstance[] combine = new CombineInstance[combMeshLength];
		//Add To Discard List
		List<MeshFilter> tMFLst = new List<MeshFilter>(combMesh);
		combMesh.Clear();
		combMesh.Capacity = 0;
		//Find Container
		GameObject chunkContainer = GameObject.Find(chunkName);
		if(!chunkContainer){
			chunkContainer = new GameObject(chunkName);
		}
		//Combine Chunks
		int amount = tMFLst.Count;
		for (int i = 0; i < amount; i++ ) {
			// Taking index 0 and removing it visits the copied list in its original order.
			MeshFilter tMF = tMFLst[0];
			combine[i].mesh = tMF.sharedMesh;
			combine[i].transform = tMF.transform.localToWorldMatrix;
			tMFLst.RemoveAt(0);
		}
		newTerrainChunk(combine, chunkContainer, chunkName+"Chunk", mat, physics);
	}
	
	/// <summary>
	/// Drops slots with no mesh and merges the rest into one mesh on layer 9. It optionally adds a
	/// collider built from that mesh, then takes ownership of every child detached since the last
	/// merge.
	/// </summary>
	void newTerrainChunk(CombineInstance[] newMesh, GameObject container, string chunkName, Material mat, bool physics = false){
		//Stop When It Finds No Meshes
		if(newMesh.Length == 0){ return; }
		//Combine Child Meshes
		int calcLength = 0;
		foreach(CombineInstance t in newMesh){
			if(t.mesh != null){
				calcLength++;	
			}
		}
		//Force Limit Set To Workaround LOD Tool Issues
		GameObject newLevel = new GameObject (chunkName);
		newLevel.layer = 9;
		newLevel.isStatic = true;
		CombineInstance[] newMesh2 = new CombineInstance[calcLength];
		int j=0;
		foreach(CombineInstance t in newMesh){
			if(t.mesh == null){ continue; }
			newMesh2[j].mesh = t.mesh;
			newMesh2[j].transform = t.transform;
			j++;
		}
		newLevel.AddComponent<MeshRenderer>();
		MeshFilter newLevelMesh = newLevel.AddComponent<MeshFilter>();
		MeshCollider column3DCollider = null;
		if(physics){
			column3DCollider = newLevel.AddComponent<MeshCollider>();
		}
		newLevel.renderer.sharedMaterial = mat;
		newLevelMesh.mesh = new Mesh();
		// true merges everything into one submesh, which is why a single material is enough.
		newLevelMesh.mesh.CombineMeshes(newMesh2, true);
		if(physics){
			column3DCollider.sharedMesh = newLevelMesh.mesh;
		}
		//Restore All The Children
		foreach(Transform child in childrenFromBlocks){
			child.parent = newLevel.transform;
		}
		childrenFromBlocks.Clear();
		
		//Parent The Prefab
		newLevel.transform.parent = container.transform;
		
		//QUALITY CODE FOR THE LEVEL ASSETS
		if(QualitySettings.GetQualityLevel() == 0){ //Low Quality
			newLevel.renderer.castShadows = false;
			newLevel.renderer.receiveShadows = false;
		} else if(QualitySettings.GetQualityLevel() == 1){ //Medium Quality
			if(chunkName.Contains("Terrain")){ //Object Doesn't Need To Cast Shadow
				newLevel.renderer.castShadows = false;
				newLevel.renderer.receiveShadows = true;
			}else{
				newLevel.renderer.castShadows = true;
				newLevel.renderer.receiveShadows = false;
			}
		} else { //High
			newLevel.renderer.castShadows = true;
			newLevel.renderer.receiveShadows = true;
		}
	}
	
	public static generateTerrain terrainScript = null;
	
	public bool alwaysRandom = false; //Make this false to debug through a level
	public bool doEdgeUnblock = false;
	public bool overrideDayNightCycle = false;
	public GameObject UIGeneratorData;
	public GameObject UILoadInfo;
	public GameObject UIMenuIcons;
	UILabel generatorLabel;
	public static bool hasGeneratedLevel = false;
	public static bool hasGeneratedCurves = false;
	public static float timeWhenGenerated = 0;
	string levelGenStr = "Generating Curves";
	/// <summary>
	/// Regenerates when the "&lt;level&gt;_generated" pref is 0 or alwaysRandom is set. Otherwise
	/// it loads the saved curves, and regenerates if none were loaded.
	/// </summary>
	void Awake(){
		dayNightCycle.overrideSunForIndoor = overrideDayNightCycle;
		dayNightCycle.updateFog = !overrideDayNightCycle;
		if (dayNightCycle.dayNightScript) {
			dayNightCycle.dayNightScript.sunLight.gameObject.SetActive(!overrideDayNightCycle);
		}
		if(UIGeneratorData){
			generatorLabel = UIGeneratorData.GetComponent<UILabel>();
		}
		// These statics outlive a level load, so they are reset for the new level.
		hasGeneratedLevel = false;
		hasGeneratedCurves = false;
		// placeChests reads level bounds through this.
		terrainScript = gameObject.GetComponent<generateTerrain>();
		if(PlayerPrefs.GetInt(Application.loadedLevelName + "_generated") == 0 || alwaysRandom){ //Generate To Pref
			//Generate Curves For Depth And Width
			generateRandomCurves(depthCurves.animCurvesDepth); //Y
			//Save This Curve In XML
			depthCurves.Save();
		} else { //Load Curve
			depthCurves = depthCurves.Load();
			hasGeneratedCurves = true;
			if(depthCurves.animCurvesDepth.Count == 0){
				generateRandomCurves(depthCurves.animCurvesDepth); //Y
			}
		}
		// Started last because the coroutine needs the curves.
		StartCoroutine(generateTerrainOnCurves());
	}
}
