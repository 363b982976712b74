// Stand-in for the iOS Native plug-in: IOSNative (the plug-in's entry object), GameCenterManager
// (Game Center sign-in and achievements) and InAppPurchaseManager (the App Store). In memory: the
// player signs in at once and there is nothing to restore; the log says both.
using System.Collections.Generic;
using UnityEngine;

public class IOSNative : MonoBehaviour
{
	[System.NonSerialized] bool mInited;

	public static IOSNative instance
	{
		get { return Singletone<IOSNative>.instance; }
	}

	public bool IsInited
	{
		get { return mInited; }
	}

	public void Init()
	{
		mInited = true;
	}
}

public static class GameCenterManager
{
	public static List<string> registeredAchievements = new List<string>();

	static EventDispatcher mDispatcher;
	// The dispatcher the player signed in on; when it is gone (e.g. a fresh engine) nobody is signed in.
	static EventDispatcher authenticatedOn;

	public static EventDispatcher dispatcher
	{
		get
		{
			if (mDispatcher == null)
			{
				GameObject go = new GameObject("GameCenterManager");
				mDispatcher = go.AddComponent<EventDispatcher>();
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
			return mDispatcher;
		}
	}

	public static bool IsPlayerAuthenticated
	{
		get { return authenticatedOn != null; }
	}

	public static void registerAchievement(string id)
	{
		if (!registeredAchievements.Contains(id)) registeredAchievements.Add(id);
	}

	/// <summary>Signs the player in at once, then dispatches "game_center_player_authenticated" and "game_center_achievements_loaded".</summary>
	public static void init()
	{
		authenticatedOn = dispatcher;
		Debug.Log("Game Center: signed in, " + registeredAchievements.Count + " achievements registered");
		dispatcher.dispatch("game_center_player_authenticated");
		dispatcher.dispatch("game_center_achievements_loaded");
	}
}

public class InAppPurchaseManager : EventDispatcher
{
	public static InAppPurchaseManager instance
	{
		get { return Singletone<InAppPurchaseManager>.instance; }
	}

	/// <summary>Nothing was bought, so nothing is restored.</summary>
	public void restorePurchases()
	{
		Debug.Log("iOS Native: restore purchases asked for: nothing found");
	}
}
