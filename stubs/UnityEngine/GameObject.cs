// Stand-in for the Unity engine: GameObject, a named node of the scene that holds components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool m_Active = true;
		internal bool dontDestroyOnLoad;
		internal bool isPrefab;
		readonly Transform m_Transform;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_Name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			Host.objects.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.parentRaw)
					if (!t.gameObject.m_Active) return false;
				return true;
			}
		}

		/// <summary>In the scene: alive and not part of a prefab.</summary>
		internal bool inScene
		{
			get
			{
				if (destroyed) return false;
				Transform t = m_Transform;
				while (t.parentRaw != null) t = t.parentRaw;
				return !t.gameObject.isPrefab;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			var before = Host.ActiveBehaviours(this);
			m_Active = value;
			Host.ActivationChanged(this, before);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
			if (c is Collider col) Host.colliders.Add(col);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			// This stub adds only the first type each RequireComponent names, while Unity adds
			// every type the attribute lists.
			foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
			{
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			var c = (Component)Activator.CreateInstance(type);
			Attach(c);
			if (inScene && !Host.holding && activeInHierarchy && c is MonoBehaviour mb) Host.Wake(mb);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T t) return t;
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in m_Transform.children)
			{
				if (child.destroyed) continue;
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}

		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in components)
				if (!c.destroyed && c is T t) list.Add(t);
			foreach (Transform child in m_Transform.children)
				if (!child.destroyed) child.gameObject.Collect(list, includeInactive);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		/// <summary>The first active scene object of that name.</summary>
		public static GameObject Find(string name)
		{
			// This stub only matches the whole name, while Unity also reads a name containing '/'
			// as a path through the hierarchy.
			foreach (GameObject go in Host.objects)
				if (go.m_Name == name && go.inScene && go.activeInHierarchy) return go;
			return null;
		}
	}
}
