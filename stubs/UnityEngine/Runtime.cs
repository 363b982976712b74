// Stand-in for the Unity engine: Time, Input, Application, PlayerPrefs, quality and render settings, Debug, Gizmos.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return Host.deltaTime; } }
		public static float time { get { return (float)Host.time; } }
		public static float timeSinceLevelLoad { get { return (float)(Host.time - Host.levelLoadTime); } }
		public static int frameCount { get { return Host.frameCount; } }
		public static float timeScale { get { return Host.timeScale; } set { Host.timeScale = value; } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains(key); }
		public static int touchCount { get { return Host.touchCount; } }
	}

	public static class QualitySettings
	{
		/// <summary>0 low, 1 medium, 2 high.</summary>
		public static int GetQualityLevel() { return Host.qualityLevel; }
	}

	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public static class RenderSettings
	{
		public static bool fog;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static bool isLoadingLevel { get { return Host.pendingLevel != null; } }
		public static string persistentDataPath { get { return Host.dataPath; } }
		public static NetworkReachability internetReachability { get { return Host.internetReachability; } }

		/// <summary>The level loads at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			if (!Host.levels.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Host.pendingLevel = name;
		}

		public static void Quit()
		{
			Host.quitRequested = true;
			Debug.Log("Application.Quit");
		}
	}

	/// <summary>Kept in a file under persistentDataPath, so that they last between runs.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string File { get { return Path.Combine(Host.dataPath, "PlayerPrefs.json"); } }

		internal static void Reload() { store = null; }

		static Store S
		{
			get
			{
				if (store == null)
				{
					store = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) : new Store();
				}
				return store;
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Host.dataPath);
			System.IO.File.WriteAllText(File, JsonSerializer.Serialize(S));
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return S.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return S.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return S.strings.TryGetValue(key, out string v) ? v : defaultValue; }

		/// <summary>
		/// Each setter writes the file at once. Unity keeps changes in memory until Save is called
		/// or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); S.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); S.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); S.strings[key] = value; Save(); }

		public static void DeleteAll()
		{
			store = new Store();
			Save();
		}

		static void Remove(string key)
		{
			S.ints.Remove(key);
			S.floats.Remove(key);
			S.strings.Remove(key);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Host.log.Add(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Host.log.Add("Error: " + message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}

	/// <summary>Editor drawing: nothing happens.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
