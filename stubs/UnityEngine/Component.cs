// Stand-in for the Unity engine (UnityEngine): Component, Behaviour (enabled) and MonoBehaviour (coroutines, Invoke).
// Lifecycle messages are sent by Engine. Not the real engine; only the members this game and the other stand-ins call.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		/// <summary>
		/// A destroyed component still returns its object here, while Unity throws
		/// MissingReferenceException when it is accessed.
		/// </summary>
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour b)
					Engine.Refresh(b);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enableSeen;

		internal bool IsLive { get { return !destroyed && m_GameObject.IsLive; } }

		#region Coroutines
		// Runs the routine to its first yield at once; the frame loop resumes it.
		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (!CanStart())
				return null;
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName, true);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
			}
			catch (Exception e)
			{
				Engine.LogException(e);
				return null;
			}
			return Begin(routine, methodName);
		}

		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!CanStart())
				return null;
			Coroutine c = new Coroutine(this, routine, methodName);
			Engine.coroutines.Add(c);
			Engine.Advance(c);
			return c;
		}

		bool CanStart()
		{
			if (IsLive)
				return true;
			Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
			return false;
		}

		// Stops only the coroutines started by this name.
		public void StopCoroutine(string methodName)
		{
			Engine.Stop(Engine.coroutines.Where(c => c.owner == (object)this && c.name == methodName).ToList());
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.Stop(Engine.coroutines.Where(c => c.owner == (object)this && c.routine == routine).ToList());
		}

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		#endregion

		#region Invoke
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
		#endregion
	}
}
