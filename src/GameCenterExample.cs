/*
 * Sets up Game Center for the game: it starts the native iOS layer, registers sixteen achievement
 * ids from AchievementsTracker with GameCenterManager, and subscribes static handlers to five
 * dispatcher events before calling GameCenterManager.init(). Every handler body is empty, so the
 * events are received but nothing happens in response.
 */
using UnityEngine;

public class GameCenterExample : MonoBehaviour {
	
	/// <summary>
	/// The steps run in a fixed order: native init, then registrations and listeners, and the
	/// manager's init call last, so ids and handlers are already in place when init runs.
	/// </summary>
	public static void Init() {
		
		//initing Native
		IOSNative.instance.Init();
		
		//Registering each achievement id in the game
		GameCenterManager.registerAchievement(AchievementsTracker.A_BARBARIAN_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_KNIGHT_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_WIZARD_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_ACCIDENT_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_FIGHTER_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_ONEMANARMY_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_GOOD_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_BAD_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_UGLY_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_STARTER_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_DETERMINED_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_HARDCORE_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_FRESH_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_PERSISTENT_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_MENTAL_ios);
		GameCenterManager.registerAchievement(AchievementsTracker.A_INSANE_ios);
		
		//Listen for any Game Center events
		GameCenterManager.dispatcher.addEventListener("game_center_achievements_loaded", new EventHandlerFunction(OnAchievementsLoaded));
		// This is the only event bound with DataEventHandlerFunction, because its handler takes a
		// CEvent argument; the other four handlers take no parameters.
		GameCenterManager.dispatcher.addEventListener("game_center_achievement_progress", new DataEventHandlerFunction(OnAchievementProgress));
		GameCenterManager.dispatcher.addEventListener("game_center_achievements_reset", new EventHandlerFunction(OnAchievementsReset));
		GameCenterManager.dispatcher.addEventListener("game_center_player_authenticated", new EventHandlerFunction(OnAuth));
		// Event names are passed as plain strings, so each must equal the name the dispatcher
		// raises, spelling included.
		GameCenterManager.dispatcher.addEventListener("game_center_player_authentification_failed", new EventHandlerFunction(OnAuthFailed));
		
		//initing the manager
		GameCenterManager.init();
	}
	
	public static void OnAchievementsLoaded() 
	{
	}
	
	public static void OnAchievementsReset() 
	{
	}
	
	/// <summary>
	/// The event data in e is not read.
	/// </summary>
	public static void OnAchievementProgress(CEvent e) 
	{
		//this is event will be called once user reported a new acheavemnt
	}
	
	//--------------------------------------
	//  LOCAL PLAYER EVENTS
	//--------------------------------------
	
	public static void OnAuth()     {}
	/// <summary>
	/// A failed authentication is received here but not acted on.
	/// </summary>
	public static void OnAuthFailed() {}
}
