/*
 * Drives the floating name label of an AI. Non-player AIs get a random first and last name from
 * two text assets, shown in red with their level. The label fades in while the player is near and
 * no journal or settings screen is open. During combat it gains a health line, which is removed
 * once combat ends.
 */
using UnityEngine;

public class nameUpdate : MonoBehaviour {
	
	public UILabel thisLabel;
	private string myName;
	
	public TextAsset firstNames;
	public TextAsset lastNames;
	
	[HideInInspector]public AI connectedAI;
	
	private Color fromColor;
	private Color toColor;
	
	public float fadeDist = 8.0f;
	public float nameFadeSpeed = 8.0f;
	
	private float lastHealth = -1;
	private bool wasInCombat = false;
	
	// Use this for initialization
	void Start () {
		if (!connectedAI.isPlayer) {
			myName = "[FF0000]"+getTextFileName(firstNames)+" "+getTextFileName(lastNames)+"[-] (lvl "+connectedAI.settings.Level.ToString()+")";
			thisLabel.text = myName;
			fromColor = thisLabel.color;
			toColor = new Color(fromColor.r ,fromColor.g ,fromColor.b , 1.0f);
		}
	}
	
	string getTextFileName(TextAsset txt) {
		string[] lines = txt.text.Split(new char[]{'\n'});
    		// Floors a random float between 0 and the line count minus one: with 10 lines, a roll
    		// of 4.7 picks the fifth line.
    		return lines[Mathf.FloorToInt(Random.Range(0f, lines.Length-1))];
	}
	
	// Update is called once per frame
	void Update () {
		if (!connectedAI) {
			return;
		}
		if (!AI.playerAI) {
			thisLabel.color = Color.Lerp(thisLabel.color, fromColor, (Time.deltaTime * nameFadeSpeed));
			return;
		}
		if (Vector3.Distance(AI.playerAI.movementTransform.position, connectedAI.movementTransform.position) < fadeDist 
		&& !AI.playerAI.journalOpen && !AI.playerAI.settingsOpen) {
			thisLabel.color = Color.Lerp(thisLabel.color, toColor, (Time.deltaTime * nameFadeSpeed));
		} else {
			thisLabel.color = Color.Lerp(thisLabel.color, fromColor, (Time.deltaTime * nameFadeSpeed));
		}
		
		if (connectedAI.isInCombat) { //during combat show hp!
			wasInCombat = true;
			// The label is rebuilt only when health changes. Health and max are rounded up, so
			// 37.2 of 80 shows 38/80.
			if (lastHealth != connectedAI.settings.Health) {
				lastHealth = connectedAI.settings.Health;
				thisLabel.text = myName+"\n[00FF00]"+Mathf.CeilToInt(connectedAI.settings.Health).ToString("#.")+"/"+Mathf.CeilToInt(connectedAI.settings.curMaxHealth).ToString("#.")+"[-]";
			}
		} else if (!connectedAI.isInCombat && wasInCombat) { //after combat, remove!
			wasInCombat = false;
			// Resetting to -1 makes the next combat rebuild the health line at once.
			lastHealth = -1;
			thisLabel.text = myName;
		}
		
	}
}
