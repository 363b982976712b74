// Stand-in for Android Native's Google Play Games services: GooglePlayConnection (sign-in) and
// GooglePlayManager (achievements, player), with GPAchievement and GooglePlayResult. In memory: the
// player signs in at once and achievements are kept as reported, nothing leaves the process; the log
// says what the player would see (signed in, an achievement unlocked, its steps).
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public enum GPAchievementState
{
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN
}

public class GPAchievement
{
	public string id;
	public GPAchievementState state = GPAchievementState.STATE_HIDDEN;
	public int currentSteps;

	public GPAchievement(string id)
	{
		this.id = id;
	}
}

public class GooglePlayResult
{
	public bool isSuccess;

	public GooglePlayResult(bool isSuccess)
	{
		this.isSuccess = isSuccess;
	}
}

public class GooglePlayConnection : EventDispatcher
{
	// The connection whose state is current; when it is gone (e.g. a fresh engine) nobody is signed in.
	static GooglePlayConnection current;

	[System.NonSerialized] GPConnectionState mState = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state
	{
		get
		{
			if (current == null) return GPConnectionState.STATE_DISCONNECTED;
			return current.mState;
		}
	}

	/// <summary>The Google Play clients to use (a bit mask in the plug-in); all are in memory here.</summary>
	public void start(int clientsToUse)
	{
	}

	/// <summary>Signs the player in at once and dispatches "player_connected".</summary>
	public void connect()
	{
		if (current == this && mState == GPConnectionState.STATE_CONNECTED) return;
		current = this;
		mState = GPConnectionState.STATE_CONNECTED;
		Debug.Log("Google Play Games: signed in");
		dispatch("player_connected");
	}
}

public class GooglePlayManager : EventDispatcher
{
	// Achievements reported or incremented so far, by id.
	[System.NonSerialized] public Dictionary<string, GPAchievement> achievements = new Dictionary<string, GPAchievement>();

	GPAchievement Get(string id)
	{
		if (achievements == null) achievements = new Dictionary<string, GPAchievement>();
		GPAchievement ach;
		if (!achievements.TryGetValue(id, out ach))
		{
			ach = new GPAchievement(id);
			achievements[id] = ach;
		}
		return ach;
	}

	public void reportAchievement(string id)
	{
		GPAchievement ach = Get(id);
		if (ach.state != GPAchievementState.STATE_UNLOCKED) Debug.Log("Google Play Games: achievement unlocked: " + id);
		ach.state = GPAchievementState.STATE_UNLOCKED;
	}

	public void incrementAchievement(string id, int numsteps)
	{
		GPAchievement ach = Get(id);
		ach.currentSteps += numsteps;
		Debug.Log("Google Play Games: achievement " + id + " at " + ach.currentSteps + " steps");
		if (ach.state == GPAchievementState.STATE_HIDDEN) ach.state = GPAchievementState.STATE_REVEALED;
	}

	/// <summary>Dispatches "achievements_loaded" with a successful GooglePlayResult.</summary>
	public void loadAchivments()
	{
		dispatch("achievements_loaded", new GooglePlayResult(true));
	}

	/// <summary>The player is the signed-in one; there is nothing to fetch.</summary>
	public void loadPlayer()
	{
	}
}
