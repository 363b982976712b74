// Stand-in for the Unity engine: the player's side. The host (the start, and the tests) registers levels, steps
// frames, delivers input and reads the log; this class runs the messages, coroutines, triggers and level loads.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal struct Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public double at;
		}

		public const float frameTime = 1f / 30f;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Collider> colliders = new List<Collider>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		internal static List<string> levelOrder = new List<string>();
		internal static HashSet<KeyValuePair<CharacterController, BoxCollider>> touching = new HashSet<KeyValuePair<CharacterController, BoxCollider>>();
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();
		internal static string pendingLevel;
		internal static bool holding;
		internal static int frameCount;
		internal static double time, levelLoadTime;
		internal static float deltaTime, timeScale = 1f;
		internal static string dataPath;

		/// <summary>Debug.Log and LogError lines, and exceptions, in order.</summary>
		public static List<string> log = new List<string>();
		public static int touchCount;
		/// <summary>QualitySettings.GetQualityLevel(): 0 low, 1 medium, 2 high.</summary>
		public static int qualityLevel = 2;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool quitRequested;

		/// <summary>A fresh engine: every object gone, no levels, time at 0, persistentDataPath at the folder given
		/// (by default one under the user's local application data).</summary>
		public static void Reset(int seed = 0, string persistentDataPath = null)
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects = new List<GameObject>();
			colliders = new List<Collider>();
			coroutines = new List<Coroutine>();
			invokes = new List<Invocation>();
			destroyQueue = new List<KeyValuePair<Object, double>>();
			levels = new Dictionary<string, Action>();
			levelOrder = new List<string>();
			touching.Clear();
			keysDown.Clear();
			pendingKeys.Clear();
			pendingLevel = null;
			holding = false;
			frameCount = 0;
			time = levelLoadTime = 0;
			deltaTime = 0;
			timeScale = 1f;
			log = new List<string>();
			touchCount = 0;
			qualityLevel = 2;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			quitRequested = false;
			Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			RenderSettings.fog = false;
			RenderSettings.fogMode = FogMode.ExponentialSquared;
			RenderSettings.fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			RenderSettings.fogStartDistance = 0;
			RenderSettings.fogEndDistance = 300f;
			Random.rng = new System.Random(seed);
			dataPath = persistentDataPath ?? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "DungeonGame");
			System.IO.Directory.CreateDirectory(dataPath);
			PlayerPrefs.Reload();
		}

		static Host()
		{
			Reset();
		}

		/// <summary>Registers a level by name with the code that builds its scene.</summary>
		public static void RegisterLevel(string name, Action build)
		{
			if (!levels.ContainsKey(name)) levelOrder.Add(name);
			levels[name] = build;
		}

		/// <summary>Takes a root GameObject out of the scene: it gets no messages, survives level loads, and
		/// Instantiate copies it into the scene.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go.isPrefab = true;
			return go;
		}

		/// <summary>Input.GetKeyDown(key) is true during the next frame.</summary>
		public static void PressKey(KeyCode key) { pendingKeys.Add(key); }

		/// <summary>Every live scene GameObject, active or not, in creation order.</summary>
		public static IEnumerable<GameObject> sceneObjects { get { return objects.Where(go => go.inScene).ToList(); } }

		/// <summary>Steps frames for that many seconds.</summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>One frame of 1/30 s, times Time.timeScale.</summary>
		public static void Step()
		{
			frameCount++;
			// Every frame has the same length in this stub, while Unity's deltaTime follows the
			// real time each frame took.
			deltaTime = frameTime * timeScale;
			time += deltaTime;
			keysDown = pendingKeys;
			pendingKeys = new HashSet<KeyCode>();

			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour mb in live)
			{
				if (mb.started || !Runs(mb)) continue;
				mb.started = true;
				Send(mb, "Start");
			}
			foreach (MonoBehaviour mb in live)
				if (mb.started && Runs(mb)) Send(mb, "Update");

			Triggers();

			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || !co.owner.gameObject.inScene) co.done = true;
				else if (co.Ready) co.Advance();
			}
			coroutines.RemoveAll(co => co.done);
			foreach (Invocation inv in invokes.ToList())
			{
				if (inv.at > time + 1e-6) continue;
				invokes.Remove(inv);
				if (!inv.owner.destroyed && inv.owner.gameObject.activeInHierarchy) Send(inv.owner, inv.method);
			}

			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && Runs(mb)) Send(mb, "LateUpdate");

			EndOfFrame();
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.m_Enabled && mb.gameObject.inScene && mb.gameObject.activeInHierarchy;
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				if (!go.inScene || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
			}
			return list;
		}

		/// <summary>A CharacterController overlapping a trigger BoxCollider: OnTriggerEnter once, then OnTriggerStay; as in
		/// Unity, disabled behaviours get them too.</summary>
		static void Triggers()
		{
			// This stub only checks CharacterController against trigger BoxCollider pairs and
			// tells only the trigger's object. It sends no OnTriggerExit when a pair stops
			// overlapping and runs after Update. Unity handles other collider shapes, sends the
			// messages to both objects, sends OnTriggerExit, and delivers them from the physics
			// step before Update.
			var controllers = colliders.OfType<CharacterController>().Where(Live).ToList();
			var triggers = colliders.OfType<BoxCollider>().Where(b => b.isTrigger && Live(b)).ToList();
			var now = new HashSet<KeyValuePair<CharacterController, BoxCollider>>();
			foreach (CharacterController cc in controllers)
			{
				foreach (BoxCollider box in triggers)
				{
					if (!cc.Overlaps(box)) continue;
					var pair = new KeyValuePair<CharacterController, BoxCollider>(cc, box);
					now.Add(pair);
					string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
					foreach (Component c in box.gameObject.components.ToList())
						if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) Send(mb, message, cc);
				}
			}
			touching = now;
		}

		static bool Live(Collider c)
		{
			return !c.destroyed && c.m_Enabled && c.gameObject.inScene && c.gameObject.activeInHierarchy;
		}

		static void EndOfFrame()
		{
			DestroyDue();
			objects.RemoveAll(go => go.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			if (pendingLevel != null) LoadNow(pendingLevel);
		}

		static void DestroyDue()
		{
			while (true)
			{
				int i = destroyQueue.FindIndex(e => e.Value <= time + 1e-6);
				if (i < 0) return;
				Object obj = destroyQueue[i].Key;
				destroyQueue.RemoveAt(i);
				DestroyNow(obj);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (GameObject g in go.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList())
				{
					foreach (Component c in g.components.ToList()) DestroyComponent(c);
					g.destroyed = true;
				}
				go.transform.Attach(null);
			}
			else if (obj is Component c)
			{
				// Destroying a Transform silently does nothing in this stub, while Unity refuses
				// it and logs an error.
				if (c is Transform) return;
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && mb.awoken && !mb.gameObject.destroyed && mb.gameObject.inScene)
			{
				if (mb.m_Enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
				Send(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		static void LoadNow(string name)
		{
			foreach (GameObject go in objects.ToList())
			{
				if (go.inScene && go.transform.parentRaw == null && !go.dontDestroyOnLoad) DestroyNow(go);
			}
			DestroyDue();
			objects.RemoveAll(go => go.destroyed);
			colliders.RemoveAll(c => c.destroyed);
			List<MonoBehaviour> survivors = Behaviours();
			Application.loadedLevelName = name;
			Application.loadedLevel = levelOrder.IndexOf(name);
			levelLoadTime = time;
			holding = true;
			try
			{
				levels[name]();
			}
			catch (Exception e)
			{
				LogException(e);
			}
			finally
			{
				holding = false;
			}
			foreach (GameObject go in objects.ToList()) Awaken(go, false);
			foreach (MonoBehaviour mb in survivors)
				if (!mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnLevelWasLoaded", Application.loadedLevel);
			if (pendingLevel == name) pendingLevel = null;
		}

		/// <summary>Awake then OnEnable on the behaviours of an object (and, when deep, its hierarchy) that are in
		/// the scene, active and not yet awake; held back while a level is being built.</summary>
		internal static void Awaken(GameObject root, bool deep = true)
		{
			if (holding || !root.inScene) return;
			IEnumerable<GameObject> all = deep ? root.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList() : new List<GameObject> { root };
			foreach (GameObject go in all)
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToList())
					if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) Wake(mb);
			}
		}

		internal static void Wake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Send(mb, "Awake");
			if (mb.m_Enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
		}

		internal static List<MonoBehaviour> ActiveBehaviours(GameObject root)
		{
			return root.GetComponentsInChildren<MonoBehaviour>(true).Where(mb => mb.gameObject.activeInHierarchy).ToList();
		}

		/// <summary>After SetActive: Awake and OnEnable for what became active, OnDisable and no more coroutines for
		/// what became inactive.</summary>
		internal static void ActivationChanged(GameObject root, List<MonoBehaviour> before)
		{
			if (!root.inScene) return;
			foreach (MonoBehaviour mb in before)
			{
				if (mb.gameObject.activeInHierarchy) continue;
				foreach (Coroutine co in coroutines)
					if (co.owner == mb) co.done = true;
				if (mb.awoken && mb.m_Enabled) Send(mb, "OnDisable");
			}
			if (holding) return;
			foreach (MonoBehaviour mb in ActiveBehaviours(root))
			{
				if (before.Contains(mb) || mb.destroyed) continue;
				if (!mb.awoken) Wake(mb);
				else if (mb.m_Enabled) Send(mb, "OnEnable");
			}
		}

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		/// <summary>Calls the message by name, whatever its access; an exception goes to the log.</summary>
		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			var key = new KeyValuePair<Type, string>(mb.GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = mb.GetType(); t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= args.Length);
				}
				methods[key] = method;
			}
			if (method == null) return;
			try
			{
				method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
		}

		internal static void LogException(Exception e)
		{
			string at = e.StackTrace?.Split('\n')[0].Trim();
			log.Add("Exception: " + e.GetType().Name + ": " + e.Message + (at != null ? " " + at : ""));
		}
	}
}
