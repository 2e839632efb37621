// Stand-in for the Unity engine (UnityEngine): Resources — Resources/<path>.prefab gives a prefab (a template object
// outside the scene, read by PrefabLoader, loaded once and kept), Resources/<path>.txt or .csv a TextAsset; a missing
// asset gives null. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		internal static void ClearCache() { cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			path = path.Replace('\\', '/').Trim('/');
			bool component = typeof(Component).IsAssignableFrom(type);
			if (component || type.IsAssignableFrom(typeof(GameObject)))
			{
				string file = FindFile(path + ".prefab");
				if (file != null)
				{
					GameObject go = (GameObject)Cached(file, () => PrefabLoader.Load(file));
					return component ? go.GetComponent(type) : go;
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".txt", ".csv" })
				{
					string file = FindFile(path + ext);
					if (file != null)
						return Cached(file, () => new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) });
				}
			// Any other asset is a plain object of the asked type, when a file of that name exists.
			if (!component && type != typeof(GameObject) && type != typeof(TextAsset) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				int slash = path.LastIndexOf('/');
				string dir = FindFile(slash < 0 ? "" : path.Substring(0, slash)), last = path.Substring(slash + 1);
				string file = dir == null || !Directory.Exists(dir) ? null : Directory.GetFiles(dir).FirstOrDefault(f =>
					string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase)
					&& !new[] { ".prefab", ".txt", ".csv" }.Contains(Path.GetExtension(f).ToLowerInvariant()));
				if (file != null)
					return Cached(file + "|" + type.FullName, () => { Object o = (Object)Activator.CreateInstance(type); o.name = last; return o; });
			}
			return null;
		}

		static Object Cached(string key, Func<Object> load)
		{
			if (!cache.TryGetValue(key, out Object o))
				cache[key] = o = load();
			return o;
		}

		// The file at a path under ResourcesPath; like Unity, a name that differs only in case is found too.
		static string FindFile(string relative)
		{
			string full = Path.Combine(Engine.ResourcesPath, relative);
			if (File.Exists(full) || (relative == "" && Directory.Exists(full)))
				return full;
			string at = Engine.ResourcesPath;
			foreach (string part in relative.Split('/'))
			{
				if (!Directory.Exists(at))
					return null;
				at = Directory.GetFileSystemEntries(at).FirstOrDefault(e => string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase));
				if (at == null)
					return null;
			}
			return at;
		}
	}
}
