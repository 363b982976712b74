/*
 * Hooks the yes and no buttons to restartGame and quitGame, which pass null to UISettings' yes and
 * no handlers.
 */
using UnityEngine;

public class finalUISelect : MonoBehaviour {
	public GameObject buttonYes;
	public GameObject buttonNo;
	
	// Use this for initialization
	void Start () {
		UIEventListener.Get(buttonYes).onClick += restartGame;
		UIEventListener.Get(buttonNo).onClick += quitGame;
	}
	
	void quitGame(GameObject go) {
			UISettings.setButtonGONo(null);
	}
	
	void restartGame(GameObject go) {
			UISettings.setButtonGOYes(null);
	}
}
