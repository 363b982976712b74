/*
 * Runs a day and night cycle on one persistent object. Update advances worldTime, turns the object
 * toward an angle that rises and falls with that time, and steps through Dawn, Day, Dusk and
 * Night. Each frame it blends the light, skybox tint and fog toward the current phase's entry in
 * the parallel arrays. A second instance destroys itself, and the sun is recentred over the
 * terrain after each level generates. The blended values are published in static fields, and
 * overrideSunForIndoor blacks the light out instead.
 */
using UnityEngine;
using System.Collections;

public class dayNightCycle : MonoBehaviour {
	public static bool overrideSunForIndoor = false;
	public DayPhase dayPhases=DayPhase.Dawn;
	/// <summary>
	/// Indexed by phase: 0 Dawn, 1 Day, 2 Dusk, 3 Night. sunColor and fogDistances use the same
	/// indexing, and each array needs at least four entries.
	/// </summary>
	public float[] sunIntensity = {0.3f, 0.6f, 0.4f, 0.1f};
	public Color[] sunColor = {Color.yellow, Color.blue, Color.red, Color.black};
	public float[] fogDistances = { 60.0f, 80.0f, 40.0f, 20.0f };
	public float daySpeed = 5.0f;
	public float dayTransition = 1.0f;
	public static dayNightCycle dayNightScript;
	private float worldTime;
	public float sunSmooth = 5.0f;
	public static float currentIntensity = 0.0f;
	public static Color currentColor = Color.clear;
	public static float currentFog = 0.0f;
	
	private Transform sunTF;
	public Light sunLight;
	
	private bool dayTimeTransition;
	
	public Material SkyboxUpdate;
	
	public Flare  useFlareDay;
	public Flare  useFlareNight;
	
	public float lastPosSun_y;
	public bool startCheckSun;

	public bool doFogUpdate = true;
	public static bool updateFog = true;
	void Awake() {
		// Copies the instance setting into the static flag that LerpLight reads.
		updateFog = doFogUpdate;
	}
    void Update() {
		GetWorldTime();
		// PingPong keeps the pitch within 0 to 180 degrees. worldTime 315 and its reset value -45
		// both give 45, so the wrap causes no jump.
		this.transform.rotation = Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(Mathf.PingPong(worldTime, 180), 45, 0), sunSmooth * Time.deltaTime);
    		switch (dayPhases) {
    		case DayPhase.Dawn:
    			// A pending transition moves to the next phase and skips this frame's blend; the
    			// order runs Dawn, Day, Dusk, Night, then back to Dawn.
    			if (dayTimeTransition) {
    				dayTimeTransition = false;
    				dayPhases = DayPhase.Day;
    				break;
    			}
    			LerpLight(sunLight, sunIntensity[0], sunColor[0], fogDistances[0], dayTransition * Time.deltaTime);
    			break;
    
    		case DayPhase.Day:
    			if (dayTimeTransition) {
    				dayTimeTransition = false;
    				dayPhases = DayPhase.Dusk;
    				break;
    			}
    			LerpLight(sunLight, sunIntensity[1], sunColor[1], fogDistances[1], dayTransition * Time.deltaTime);
    			break;
    
    		case DayPhase.Dusk:
    			if (dayTimeTransition) {
    				dayTimeTransition = false;
    				dayPhases = DayPhase.Night;
    				break;
    			}
    			LerpLight(sunLight, sunIntensity[2], sunColor[2], fogDistances[2], dayTransition * Time.deltaTime);
    			break;
    
    		case DayPhase.Night:
    			if (dayTimeTransition) {
    				dayTimeTransition = false;
    				dayPhases = DayPhase.Dawn;
    				break;
    			}
    			LerpLight(sunLight, sunIntensity[3], sunColor[3], fogDistances[3], dayTransition * Time.deltaTime);
    			break;
    		}
    }
    
	void Start() {
		// Any instance created after the first removes itself, so only the persistent one runs.
		if (dayNightScript) {
			enabled = false;
			Destroy(this.gameObject);
			return;
		}
		
		dayNightScript = this.gameObject.GetComponent<dayNightCycle>();
		if (SkyboxUpdate) {
			sunLight.color = sunColor[0];
			sunLight.intensity = sunIntensity[0];
		}
		
		DontDestroyOnLoad(this.gameObject);
		if (!sunLight.flare) { //so we dont reset it when changing levels..
			sunLight.flare = useFlareDay;
		}
		
		StartCoroutine(doPlacementSunlight());
		
        sunTF = sunLight.transform;
        
        
    }
    void OnLevelWasLoaded(int level) {
		StartCoroutine(doPlacementSunlight());
		
    }
    
    IEnumerator doPlacementSunlight() {
		while (!generateTerrain.hasGeneratedLevel) {
			yield return 0;
		}
		// Runs after terrain generation. It centres the rig on the level and sets the light back
		// along its local Z by the average of width and depth: a 200 by 100 level puts the rig at
		// (100, 0, 50) and the light 150 away.
		this.transform.position = new Vector3(generateTerrain.terrainScript.levelWidth/2.0f, 0.0f, generateTerrain.terrainScript.levelDepth/2.0f);
		float sunDist = ((generateTerrain.terrainScript.levelDepth+generateTerrain.terrainScript.levelWidth)/2.0f);
		sunLight.transform.localPosition = new Vector3(0, 0, -sunDist); //local!
    }
    
	void GetWorldTime() {
    		worldTime += Time.deltaTime * daySpeed;
    		// Compares worldTime with the current phase's enum value minus 45. Once worldTime is
    		// past it, this raises the transition flag that Update consumes.
    		if ((int)worldTime > ((int)dayPhases-45) ) {
    			dayTimeTransition = true;
    			if (worldTime >= 315) { //IMPORTANT - if at the end, reset!
    				worldTime = -45;
    			}
    		}
    	
    	//flare change!
    		float curPosSun_y = sunTF.TransformPoint(sunTF.localPosition).y;
    		// A falling sun height arms the check, and the first rise after that swaps the flare
    		// between day and night, so the flare changes once at each lowest point.
    		if (curPosSun_y < lastPosSun_y) {
    			startCheckSun = true;
    		}
    		if (startCheckSun) {
    			if (curPosSun_y > lastPosSun_y) {
    				if (sunLight.flare == useFlareNight) {
    					sunLight.flare = useFlareDay;
    				} else {
    					sunLight.flare = useFlareNight;
    				}
    				startCheckSun = false;
    			}
    		}    	
    		lastPosSun_y = curPosSun_y;
    }
    
    /// <summary>
    /// t is dayTransition times deltaTime, so each call closes that fraction of the gap from the
    /// light's current values.
    /// </summary>
    void LerpLight(Light sourceLight, float toInt, Color toCol, float toFog, float t) {
        	currentColor = Color.Lerp(sourceLight.color, toCol, t);
        	currentIntensity = Mathf.Lerp(sourceLight.intensity, toInt, t);
        	if (!overrideSunForIndoor) {
        		sourceLight.color = currentColor;
        		sourceLight.intensity = currentIntensity;
        	} else {
        		sourceLight.color = Color.clear;
        		sourceLight.intensity = 0.0f;	
        		return;
        	}
        	
        	if (SkyboxUpdate) {
        		SkyboxUpdate.SetColor("_Tint", sourceLight.color);
        	}
        	if (!overrideSunForIndoor) {
        		RenderSettings.fogColor = sourceLight.color;
        	}
        	
        	if (updateFog && RenderSettings.fog) {
        		// A fog end of 1 or less is first snapped to the target. Otherwise, with t 0.05 a
        		// fog end of 60 moving toward 80 becomes 61 this frame.
        		if (RenderSettings.fogEndDistance <= 1.0f) {
        			RenderSettings.fogEndDistance = toFog; //set to init position incase it was sky..
        		}
            	currentFog = Mathf.Lerp(RenderSettings.fogEndDistance, toFog, t);
        		RenderSettings.fogEndDistance = currentFog;
        	}
    }
}
