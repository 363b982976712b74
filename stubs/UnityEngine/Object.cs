// Stand-in for the Unity engine: Object, the base of every engine object, with Instantiate and Destroy.
// A destroyed object compares equal to null and converts to false, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		[SerializeField] internal string m_Name = "";

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object u ? this == u : (o == null && destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component c ? c.gameObject : original as GameObject;
			// Only a GameObject or a Component can be cloned here, and anything else throws.
			// Unity's Instantiate also copies other objects, such as a material or a mesh.
			if (source == null) throw new ArgumentException("Instantiate: the original is null or not a GameObject or Component");
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CloneObject(source, map, pairs);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
			Host.Awaken(copy);
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.name);
			go.tag = source.tag;
			go.layer = source.layer;
			go.isStatic = source.isStatic;
			go.m_Active = source.m_Active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			pairs.Add(new KeyValuePair<Component, Component>(source.transform, go.transform));
			foreach (Component comp in source.components)
			{
				if (comp is Transform || comp.destroyed) continue;
				var clone = (Component)Activator.CreateInstance(comp.GetType());
				go.Attach(clone);
				map[comp] = clone;
				pairs.Add(new KeyValuePair<Component, Component>(comp, clone));
			}
			foreach (Transform child in source.transform.children.ToArray())
			{
				if (child.destroyed) continue;
				GameObject childCopy = CloneObject(child.gameObject, map, pairs);
				childCopy.transform.Attach(go.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> serialized = new Dictionary<Type, List<FieldInfo>>();

		/// <summary>The fields Unity serializes: public or [SerializeField], not static, [NonSerialized] or delegates.</summary>
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			if (serialized.TryGetValue(type, out var list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					list.Add(f);
				}
			}
			serialized[type] = list;
			return list;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform) return;
			foreach (FieldInfo f in SerializedFields(from.GetType()))
			{
				f.SetValue(to, MapValue(f.GetValue(from), map));
			}
		}

		static object MapValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(MapValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(MapValue(item, map));
				return copy;
			}
			// Any other reference is returned as it is, such as an instance of a plain
			// serializable class, so the original and the clone share it. Unity copies such
			// values, so each clone gets its own.
			return value;
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (obj) Host.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Host.time + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : target as GameObject;
			if (go) go.dontDestroyOnLoad = true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is dropped here, while Unity keeps it in componentMenu.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}
}
