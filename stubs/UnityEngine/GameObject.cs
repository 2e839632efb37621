// Stand-in for the Unity engine (UnityEngine): GameObject — components, active state, Find by name, SendMessage.
// Not the real engine; only the members this game and the other stand-ins call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool template;   // a loaded prefab (or a copy being built): outside the scene, no lifecycle
		internal bool destroying;
		readonly Transform m_Transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool template)
		{
			this.name = name;
			this.template = template;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			components.Add(m_Transform);
			if (!template)
				Engine.roots.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is kept here, while Unity refuses layers outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.gameObject.activeSelfField)
						return false;
				return !destroyed;
			}
		}

		internal bool IsLive { get { return !template && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (activeSelfField == value)
				return;
			activeSelfField = value;
			Engine.Refresh(this);
		}

		#region Components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
				return m_Transform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			components.Add(c);
			if (c is MonoBehaviour b)
				Engine.Refresh(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
				if (c is T t)
					list.Add(t);
			return list.ToArray();
		}

		// Self first, then children depth first; only on active objects unless includeInactive.
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<Component> list = new List<Component>();
			Gather(this, list, includeInactive, true);
			List<T> result = new List<T>();
			foreach (Component c in list)
				if (c is T t)
					result.Add(t);
			return result.ToArray();
		}

		static void Gather(GameObject go, List<Component> list, bool includeInactive, bool top)
		{
			if (!includeInactive && (top ? !go.activeInHierarchy : !go.activeSelfField))
				return;
			list.AddRange(go.components);
			foreach (Transform t in go.m_Transform.children)
				Gather(t.gameObject, list, includeInactive, false);
		}
		#endregion

		#region Messages
		// Calls the method by name on every MonoBehaviour of this object (not sent to inactive objects).
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, true, value); }

		void Send(string methodName, bool hasArg, object value)
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					Engine.Call(c, methodName, hasArg, value);
		}
		#endregion

		// An active scene object by name at any depth.
		public static GameObject Find(string name)
		{
			foreach (GameObject root in Engine.roots.ToArray())
			{
				GameObject found = FindName(root, name);
				if (found != null)
					return found;
			}
			return null;
		}

		static GameObject FindName(GameObject go, string name)
		{
			if (go.destroyed || !go.activeSelfField)
				return null;
			if (go.name == name)
				return go;
			foreach (Transform t in go.m_Transform.children)
			{
				GameObject found = FindName(t.gameObject, name);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
