// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		/// <summary>
		/// Any string is accepted as a tag in this stub, while Unity refuses to set a tag that is
		/// not defined in the project.
		/// </summary>
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && gameObject.inScene && gameObject.activeInHierarchy)
				{
					Host.Send(mb, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		public bool isActiveAndEnabled { get { return m_Enabled && !destroyed && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this);
			if (!gameObject.activeInHierarchy || !gameObject.inScene)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				co.done = true;
				return co;
			}
			co.stack.Push(routine);
			co.Advance();
			if (!co.done) Host.coroutines.Add(co);
			return co;
		}

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Host.time + time });
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int resumeFrame;
		internal double resumeTime;
		internal Coroutine waitFor;

		internal Coroutine(MonoBehaviour owner) { this.owner = owner; }

		internal bool Ready
		{
			get { return (waitFor == null || waitFor.done) && Host.frameCount >= resumeFrame && Host.time + 1e-6 >= resumeTime; }
		}

		/// <summary>Runs the routine up to its next yield, or to its end.</summary>
		internal void Advance()
		{
			waitFor = null;
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Host.LogException(e);
					done = true;
					return;
				}
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				if (y is Coroutine other)
				{
					if (other.done) continue;
					waitFor = other;
					return;
				}
				if (y is WaitForSeconds w)
				{
					resumeTime = Host.time + w.seconds;
					resumeFrame = Host.frameCount + 1;
					return;
				}
				resumeFrame = Host.frameCount + 1;
				return;
			}
		}
	}
}
