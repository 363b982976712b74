/*
 * Switches this object's light and particle system off or on to match Unity's quality level. It
 * can also register itself so qualitySettings can apply it again later.
 */
using UnityEngine;

public class qualitySetup : MonoBehaviour {
	public bool removeLights = true;
	public bool removeParticles = true;
	public bool removeParticlesAtMediumLevelToo = false;
	public bool addToGlobalList = false;

	// Use this for initialization
	Light myLight;
	ParticleSystem myParticleSys;
	void Start () {
		myParticleSys = gameObject.particleSystem;
		myLight = gameObject.light;
		SetQualityData();
		if(addToGlobalList){
			if(qualitySettings.qualityScript){
				qualitySettings.qualityScript.qualityScripts.Add(this);
			}
		}
	}
	
	/// <summary>
	/// Each call first resets to the particles playing and the light on. Level 0 then turns both
	/// off; level 1 turns off the light, and the particles only when
	/// removeParticlesAtMediumLevelToo is set. Higher levels keep the reset state.
	/// </summary>
	public void SetQualityData () {
		if(removeParticles){
			myParticleSys.Play(true);
		}
		if(removeLights){
			myLight.enabled = true;
		}
		if(QualitySettings.GetQualityLevel() == 0){ //Low Quality
			if(removeLights){
				myLight.enabled = false;
			}
			if(removeParticles){
				myParticleSys.Pause();
				myParticleSys.Clear();
			}
		} else if (QualitySettings.GetQualityLevel() == 1){ //Medium Quality
			if(removeLights){
				myLight.enabled = false;
			}
			if(removeParticlesAtMediumLevelToo && removeParticles){
				myParticleSys.Pause();
				myParticleSys.Clear();
			}
		}
	}
}
