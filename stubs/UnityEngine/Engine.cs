// Stand-in for the Unity engine (UnityEngine): the host's entry, which is not a Unity class. It registers and builds
// scenes, runs one frame (Start, Update, coroutines, invokes, end of frame, destroys), sends messages by name, keeps
// logged errors and resets everything for tests. Not the real engine; only what the game and the host need.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Every exception from game code caught by the stand-ins (and each Debug.LogError), as text.
		public static readonly List<string> Errors = new List<string>();
		// Raised by Reset so the other stand-ins clear their own static state.
		public static event Action OnReset;
		// Folder that holds Resources/ (prefabs and data).
		public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		const double Eps = 1e-5;
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<int> buttonsDown = new HashSet<int>();
		static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();
		static readonly HashSet<int> buttonsNext = new HashSet<int>();
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		class Invocation { public MonoBehaviour owner; public string name; public double time; public int frame; }

		public static void RegisterScene(int index, Action build) { scenes[index] = build; }

		// Application.LoadLevel: destroys every scene object, then builds scene index.
		public static void LoadScene(int index)
		{
			foreach (GameObject go in roots.ToArray())
				DestroyNow(go);
			BuildScene(index);
		}

		internal static void BuildScene(int index)
		{
			if (!scenes.TryGetValue(index, out Action build))
				Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not registered.");
			else
				build();
		}

		public static IEnumerable<GameObject> SceneRoots { get { return roots.Where(g => !g.destroyed).ToArray(); } }

		public static void PressKey(KeyCode k) { keysNext.Add(k); }
		public static void PressMouseButton(int b) { buttonsNext.Add(b); }

		public static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Console.Error.WriteLine(e.ToString());
			Errors.Add(e.ToString());
		}

		// One frame of dt seconds.
		public static void Step(float dt)
		{
			keysDown.Clear(); keysDown.UnionWith(keysNext); keysNext.Clear();
			buttonsDown.Clear(); buttonsDown.UnionWith(buttonsNext); buttonsNext.Clear();
			Time.frameCount++;
			Time.deltaTime = dt * Time.timeScale;
			Time.now += Time.deltaTime;

			foreach (MonoBehaviour b in Behaviours())
				if (b.awoken && !b.started && b.enabled && b.IsLive)
				{
					b.started = true;
					Call(b, "Start", false, null);
				}
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && b.IsLive)
					Call(b, "Update", false, null);
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.frame < Time.frameCount && Ready(c))
					Advance(c);
			foreach (Invocation i in invokes.ToArray())
				if (i.frame < Time.frameCount && Time.now + Eps >= i.time && invokes.Remove(i) && !i.owner.destroyed)
					if (!Call(i.owner, i.name, false, null))
						Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.wait is WaitForEndOfFrame)
					Advance(c);
			foreach (KeyValuePair<Object, double> d in destroys.ToArray())
				if (Time.now + Eps >= d.Value && destroys.Remove(d))
					DestroyNow(d.Key);
			keysDown.Clear();
			buttonsDown.Clear();
		}

		// For tests: an empty world again (scene registrations and ResourcesPath stay).
		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray())
				DestroyNow(go);
			roots.Clear();
			coroutines.Clear();
			invokes.Clear();
			destroys.Clear();
			Errors.Clear();
			keysDown.Clear(); keysNext.Clear(); buttonsDown.Clear(); buttonsNext.Clear();
			Time.now = 0; Time.deltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
			PlayerPrefs.ResetStore();
			Resources.ClearCache();
			OnReset?.Invoke();
		}

		#region Objects and messages
		// The live behaviours of the scene, depth first, as a snapshot.
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in roots.ToArray())
				Collect(go, list, false);
			return list;
		}

		static void Collect(GameObject go, List<MonoBehaviour> list, bool inactiveToo)
		{
			if (go.destroyed || (!inactiveToo && !go.activeSelf))
				return;
			foreach (Component c in go.components)
				if (c is MonoBehaviour b)
					list.Add(b);
			foreach (Transform t in go.transform.children.ToArray())
				Collect(t.gameObject, list, inactiveToo);
		}

		// Brings the behaviours under go up to date with their active state: Awake, OnEnable, OnDisable.
		internal static void Refresh(GameObject go)
		{
			if (go.template || go.destroyed)
				return;
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			Collect(go, list, true);
			foreach (MonoBehaviour b in list)
				Refresh(b);
		}

		internal static void Refresh(MonoBehaviour b)
		{
			if (b.destroyed || b.gameObject.template)
				return;
			if (b.IsLive)
			{
				if (!b.awoken)
				{
					b.awoken = true;
					Call(b, "Awake", false, null);
				}
				if (!b.enableSeen && b.enabled && b.IsLive)
				{
					b.enableSeen = true;
					Call(b, "OnEnable", false, null);
				}
				else if (b.enableSeen && !b.enabled)
				{
					b.enableSeen = false;
					Call(b, "OnDisable", false, null);
				}
			}
			else
			{
				if (b.enableSeen)
				{
					b.enableSeen = false;
					Call(b, "OnDisable", false, null);
				}
				StopCoroutines(b);
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.destroying)
					return;
				List<GameObject> all = new List<GameObject>();
				Tree(go, all);
				all.ForEach(g => g.destroying = true);
				List<MonoBehaviour> bs = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
				foreach (MonoBehaviour b in bs)
					if (b.enableSeen)
					{
						b.enableSeen = false;
						Call(b, "OnDisable", false, null);
					}
				foreach (MonoBehaviour b in bs)
					if (b.awoken && !b.destroyed)
						Call(b, "OnDestroy", false, null);
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components)
						c.destroyed = true;
				}
				foreach (MonoBehaviour b in bs)
					Forget(b);
				Transform p = go.transform.m_Parent;
				if (p != null)
					p.children.Remove(go.transform);
				else
					roots.Remove(go);
				go.transform.m_Parent = null;
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour b)
				{
					if (b.enableSeen)
					{
						b.enableSeen = false;
						Call(b, "OnDisable", false, null);
					}
					if (b.awoken && !b.destroyed)
						Call(b, "OnDestroy", false, null);
					Forget(b);
				}
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else
				obj.destroyed = true;
		}

		static void Tree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform t in go.transform.children)
				Tree(t.gameObject, all);
		}

		static void Forget(MonoBehaviour b)
		{
			StopCoroutines(b);
			invokes.RemoveAll(i => i.owner == (object)b);
		}

		// Calls the method `name` of target (any access level, declared on its type or a base type). With hasArg, a method
		// of one parameter gets arg, else one without parameters is called. An IEnumerator result starts as a coroutine.
		// Exceptions are logged. Returns false when there is no such method.
		internal static bool Call(Component target, string name, bool hasArg, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, hasArg);
			if (m == null)
				return false;
			try
			{
				object r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator e && target is MonoBehaviour mb)
					mb.StartCoroutine(e);
			}
			catch (Exception e)
			{
				LogException(e);
			}
			return true;
		}

		internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			if (methods.TryGetValue((type, name, hasArg), out MethodInfo found))
				return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					if (n == 1 && one == null) one = m;
				}
			found = hasArg ? one ?? none : none;
			methods[(type, name, hasArg)] = found;
			return found;
		}
		#endregion

		#region Invokes and coroutines
		internal static void AddInvoke(MonoBehaviour owner, string name, float t)
		{
			invokes.Add(new Invocation { owner = owner, name = name, time = Time.now + t, frame = Time.frameCount });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string name)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && i.name == name);
		}

		static bool Ready(Coroutine c)
		{
			if (c.wait is WaitForSeconds)
				return Time.now + Eps >= c.resumeAt;
			return !(c.wait is WaitForEndOfFrame) && !(c.wait is Coroutine);
		}

		// Runs c to its next yield and records what it waits for.
		internal static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				object cur;
				try
				{
					if (!c.routine.MoveNext())
					{
						Stop(new List<Coroutine> { c });
						return;
					}
					cur = c.routine.Current;
				}
				catch (Exception e)
				{
					LogException(e);
					Stop(new List<Coroutine> { c });
					return;
				}
				if (c.done)
					return;
				if (cur is IEnumerator nested)
					cur = c.owner.StartCoroutine(nested);
				c.frame = Time.frameCount;
				c.wait = cur;
				if (cur is Coroutine child)
				{
					if (child.done)
						continue;
					child.waiters.Add(c);
				}
				else if (cur is AsyncOperation)
					continue;
				else if (cur is WaitForSeconds w)
					c.resumeAt = Time.now + w.seconds;
				return;
			}
		}

		// Ends the coroutines; those that waited for one of them go on at once.
		internal static void Stop(List<Coroutine> list)
		{
			foreach (Coroutine c in list)
			{
				c.done = true;
				coroutines.Remove(c);
			}
			foreach (Coroutine c in list)
				foreach (Coroutine w in c.waiters.ToArray())
					if (!w.done && w.wait == c)
						Advance(w);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			Stop(coroutines.Where(c => c.owner == (object)owner).ToList());
		}
		#endregion
	}
}
