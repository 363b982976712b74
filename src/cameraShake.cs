using UnityEngine;

/// <summary>
/// Shakes the main camera: a random offset that falls linearly to none over the shake's duration.
/// </summary>
public class cameraShake : MonoBehaviour {
	static cameraShake shakeScript;
	
	float shakeAmount;
	float shakeDuration;
	float shakeTimer;
	
	bool isShaken;
	Vector3 lastOffset;
	Vector3 lastShakenPos;
	
	void Awake () {
		shakeScript = this;
	}
	
	public static void addShake (float amount, float duration) {
		// Nothing to do while no camera shake is loaded.
		if (shakeScript == null) {
			return;
		}
		shakeScript.shakeAmount = amount;
		shakeScript.shakeDuration = duration;
		shakeScript.shakeTimer = duration;
	}
	
	void Update () {
		// Takes last frame's offset off again before the camera scripts (MouseOrbit) place the
		// camera, unless something else has moved it since.
		if (isShaken) {
			if (transform.position == lastShakenPos) {
				transform.position -= lastOffset;
			}
			isShaken = false;
		}
	}
	
	void LateUpdate () {
		if (shakeTimer <= 0) {
			return;
		}
		
		shakeTimer -= Time.deltaTime;
		// The offset falls linearly to none as the time runs out.
		float curAmount = shakeAmount * Mathf.Max(shakeTimer, 0f) / shakeDuration;
		lastOffset = Random.insideUnitSphere * curAmount;
		
		transform.position += lastOffset;
		lastShakenPos = transform.position;
		isShaken = true;
	}
}
