/*
 * Reports game events to Google Play achievements: campaign starts, enemy kills and campaign
 * finishes. Each public check first calls connectToGPServices, which asks for sign-in at most once
 * per run. Unlocks and increments are sent only if GooglePlayConnection already reports a
 * connected state at that moment. The campaign checks then load the player's achievements, and the
 * callback unlocks Insane once every loaded achievement is unlocked. The kill total is also kept
 * locally in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementsTracker : MonoBehaviour {
	// Android Achievemnt IDs
	public const string A_BARBARIAN_android =	"achievement_Barbarian";  	
	public const string A_KNIGHT_android =		"achievement_Knight";   	
	public const string A_WIZARD_android = 		"achievement_Wizard";   	
	public const string A_ACCIDENT_android =	"achievement_Accident";   
	public const string A_FIGHTER_android =		"achievement_Fighter";   	
	public const string A_ONEMANARMY_android =	"achievement_OneManArmy";   
	public const string A_GOOD_android =		"achievement_TheGood";   	
	public const string A_BAD_android =			"achievement_TheBad";   	
	public const string A_UGLY_android =		"achievement_TheUgly";		
	public const string A_STARTER_android =		"achievement_Starter";   	
	public const string A_DETERMINED_android =	"achievement_Determined";   
	public const string A_HARDCORE_android =	"achievement_Hardcore";   	
	public const string A_FRESH_android =		"achievement_Fresh";   		
	public const string A_PERSISTENT_android =	"achievement_Persistent";   
	public const string A_MENTAL_android =		"achievement_Mental";   	
	public const string A_INSANE_android =		"achievement_Insane"; 
	
	//iOS Services Giving Them Numbers
	
	public const string A_BARBARIAN_ios = 		"001";   	
	public const string A_KNIGHT_ios = 			"002";   	
	public const string A_WIZARD_ios = 			"003";  
	public const string A_ACCIDENT_ios = 		"004";   
	public const string A_FIGHTER_ios = 		"005";   	
	public const string A_ONEMANARMY_ios = 		"006";   
	public const string A_GOOD_ios = 			"007";   	
	public const string A_BAD_ios = 			"008";   	
	public const string A_UGLY_ios = 			"009";		
	public const string A_STARTER_ios = 		"010";   	
	public const string A_DETERMINED_ios =		"011";   
	public const string A_HARDCORE_ios = 		"012";   	
	public const string A_FRESH_ios = 			"013";   		
	public const string A_PERSISTENT_ios = 		"014";   
	public const string A_MENTAL_ios = 			"015";   	
	public const string A_INSANE_ios = 			"016"; 
	/// <summary>
	/// Set by the first connectToGPServices call, so sign-in is requested at most once per run.
	/// Being static, it survives scene loads.
	/// </summary>
	public static bool requestedLoginThisGame = false;
	
	
	
	public static string playerName;
    private static Dictionary<string, int> bp = null;
	
	/// <summary>
	/// Sums the three per-character quest counters from PlayerPrefs; a key that was never written
	/// reads as 0.
	/// </summary>
	public static float getTotalCampaignStarts(){
		return PlayerPrefs.GetInt("Barbarian_quests") + PlayerPrefs.GetInt("Knight_quests") + PlayerPrefs.GetInt("Wizard_quests");
	}
	
	/// <summary>
	/// Same sum for the per-character completion counters.
	/// </summary>
	public static float getTotalCampaignFinished(){
		return PlayerPrefs.GetInt("Barbarian_completes") + PlayerPrefs.GetInt("Knight_completes") + PlayerPrefs.GetInt("Wizard_completes");
	}
	
	/// <summary>
	/// Checks for achievements possible from started campaigns, which are: Average Twins - Starter, Determined, Hardcore.
	/// Also checks for character specific achievements too: Barbarian - BAF, Wizard - Cybernetic Killer, Knight - Nice Legs
	/// </summary>
	/// <param name="character">string character name, like: Barbarian, Wizard, Knight</param>
	public static void A_CharactersCampaignCheck(string character){ 
		// connectToGPServices starts a connection but does not wait for it. If the state is not
		// yet connected when it returns, this call sends nothing.
		connectToGPServices();
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			// Every campaign start unlocks Starter and adds one step to Determined and Hardcore,
			// whatever the character.
			Singletone<GooglePlayManager>.instance.reportAchievement( A_STARTER_android );
			Singletone<GooglePlayManager>.instance.incrementAchievement( A_DETERMINED_android, 1 );
			Singletone<GooglePlayManager>.instance.incrementAchievement( A_HARDCORE_android, 1 );
		}
			
		// A name outside these three cases matches nothing and gets only the shared achievements
		// above.
		switch (character) {
		case "Barbarian":
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				Singletone<GooglePlayManager>.instance.reportAchievement( A_BARBARIAN_android);
			}
			break;
		case "Wizard":
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				Singletone<GooglePlayManager>.instance.reportAchievement(A_WIZARD_android);
			}
			break;
			
		case "Knight":
			if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				Singletone<GooglePlayManager>.instance.reportAchievement(A_KNIGHT_android);
			}
			break;
		}
		
		A_FinalAchievementCheck();
	}
	
	/// <summary>
	/// Checks for achievement connected to killin':  Accident, Fighter, OneManArmy
	/// </summary>
	public static void A_MobsDefeatedCheck(){ 
        // The local counter is incremented before the connection check, so it still grows when
        // Google Play is unavailable.
        int mobs = PlayerPrefs.GetInt("total_kills");
		mobs += 1;
		PlayerPrefs.SetInt("total_kills", mobs);
		connectToGPServices();
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				// Accident unlocks on the first reported kill; Fighter and OneManArmy advance by
				// one per kill.
				Singletone<GooglePlayManager>.instance.reportAchievement(A_ACCIDENT_android);
				Singletone<GooglePlayManager>.instance.incrementAchievement(A_FIGHTER_android, 1);
				Singletone<GooglePlayManager>.instance.incrementAchievement(A_ONEMANARMY_android, 1);
		}
	}
		
		/// <summary>
		/// Checks for achievement having finished a campaign:  TheGood, TheBad, Fresh, Persistent, Mental
		/// </summary>
		
	public static void A_CampaignsFinishedCheck(bool goodEnd){
		connectToGPServices();
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				Singletone<GooglePlayManager>.instance.reportAchievement(A_FRESH_android);
				Singletone<GooglePlayManager>.instance.incrementAchievement(A_PERSISTENT_android, 1);
				Singletone<GooglePlayManager>.instance.incrementAchievement(A_MENTAL_android, 1); // Technically is not summ of 2 previous achiev
				// goodEnd picks exactly one of TheGood or TheBad for each finish.
				if(goodEnd){
					Singletone<GooglePlayManager>.instance.reportAchievement(A_GOOD_android);
				} else {
					Singletone<GooglePlayManager>.instance.reportAchievement(A_BAD_android);
				}
			}
		A_FinalAchievementCheck();
	}
		
	/// <summary>
	/// One Check to Rule Them All:  Insane
	/// </summary>
	public static void A_FinalAchievementCheck(){
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			// The listener is added before loading, so it is in place when the load finishes.
			// OnAchievementsLoaded removes it again, so each load is handled once.
			Singletone<GooglePlayManager>.instance.addEventListener("achievements_loaded", OnAchievementsLoaded);
			Singletone<GooglePlayManager>.instance.loadAchivments();
		}
	}
	
	static void OnAchievementsLoaded(CEvent e) {
		Singletone<GooglePlayManager>.instance.removeEventListener("achievements_loaded", OnAchievementsLoaded);
		// A failed load unlocks nothing.
		GooglePlayResult result = e.data as GooglePlayResult;
		
		if (result.isSuccess) {
			foreach(GPAchievement ach in Singletone<GooglePlayManager>.instance.achievements.Values) {
				// Returns at the first locked achievement, ignoring the one with id
				// ACHIEVEMENT_ID_PLACEHOLDER. Insane is reported only when none is left locked.
				if (ach.state != GPAchievementState.STATE_UNLOCKED&&ach.id!="ACHIEVEMENT_ID_PLACEHOLDER"){
					return; //not all unlocked - returning
				}
			}
			Singletone<GooglePlayManager>.instance.reportAchievement(A_INSANE_android); //all are unlocked
		}
	}
	
	public static void connectToGPServices(){
		if (requestedLoginThisGame) {
			return;
		}
		requestedLoginThisGame = true;
		// Once sign-in succeeds, the listener loads the player. If already connected, the handler
		// is called at once rather than waiting for the event.
		Singletone<GooglePlayConnection>.instance.addEventListener ("player_connected", OnPlayerConnected);
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			OnPlayerConnected();
		}
		Singletone<GooglePlayConnection>.instance.start(5);
		Singletone<GooglePlayConnection>.instance.connect();
	}
	private static void OnPlayerConnected() {
		Singletone<GooglePlayManager>.instance.loadPlayer();
	}
}
