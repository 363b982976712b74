/*
 * Matches a skill button to the player's spell list once the player exists, and lets a tap choose
 * the active spell. Each instance registers in static lists in Start and removes itself in
 * OnDestroy. A button whose name matches no spell destroys itself. The chosen button is drawn
 * white and the others grey.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class inventorySkillSettings : MonoBehaviour 
{
	private string					thisButtonName;
	private int 					skillID =-1;
	[HideInInspector]
	public  UISprite upState;
	private bool 					playerInitialized;
	private bool 					hasSkill;

	private VCButtonBase			skillItemBtn;

	public static List<VCButtonNgui> skillButtons   = new List<VCButtonNgui>();
	public static List<inventorySkillSettings> skillSettings   = new List<inventorySkillSettings>();
	public VCButtonNgui				useButton;
	public inventorySkillSettings	useSettings;

	private IEnumerator waitForPlayer()
	{
		// Polls each frame until the player object exists, because SetSkillButton reads the
		// player's settings.
		while (!AI.player)
		{
			yield return 0;
		}
		playerInitialized = true;
		SetSkillButton();
	}

	private void updateUI()
	{
		UISettings.UIScript.skillsGrid.repositionNow = true;
	}

	private void SetSkillButton()
	{
		//are we a skill button
		for (int i = 0; i < AI.playerAI.settings.namesFX.Length; i++)
		{
			if (AI.playerAI.settings.namesFX[i] == thisButtonName)
			{
				// selectedSpell holds the index minus one, so namesFX index 2 corresponds to
				// selectedSpell 1.
				skillID = i;
				hasSkill = true;
				break;
			}
		}
		if (!hasSkill)
		{
			// Destroy takes effect at the end of the frame, so updateUI below still runs and
			// requests a grid reposition.
			Destroy(gameObject);
		}
		//got one, remember the scripts
		else 
		{
			upState = useButton.upStateObject.GetComponent<UISprite>();

			//add for chekcing selected state
			if (AI.playerAI.settings.selectedSpell !=  skillID -1)
			{
				upState.color = new Color(0.5f,0.5f,0.5f,1f);
			}
		}
		updateUI();
	}

	void OnDestroy()
	{
		skillButtons.Remove(useButton);
		skillSettings.Remove(useSettings);
	}

	void Start()
	{
		thisButtonName =  useButton.vcName;
		
		skillButtons.Add(useButton);
		skillSettings.Add(useSettings);	
		StartCoroutine(waitForPlayer());
	}

	void Update()
	{
		if (!playerInitialized)
			return;

		if (skillItemBtn == null)
		{
			// The button instance is looked up by name each frame until it is found.
			skillItemBtn = VCButtonBase.GetInstance(thisButtonName);
		}
		else
		{
			if(skillItemBtn.PressBeganThisFrame)
			{
				AI.playerAI.settings.selectedSpell = skillID - 1;

				// Every registered button is greyed first, and then this one is set white.
				foreach (inventorySkillSettings settingsA in skillSettings) settingsA.upState.color = new Color(0.5f,0.5f,0.5f,1f); 
				upState.color = new Color(1f,1f,1f,1f);
			}
		}
	}
}
