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

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			path = path.Replace('\\', '/').Trim('/');
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				string file = FindFile(path + ".prefab");
				if (file != null)
				{
					GameObject go = (GameObject)Cached(file, () => PrefabLoader.Load(file));
					return go;
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in new[] { ".txt", ".csv" })
				{
					string file = FindFile(path + ext);
					if (file != null)
						return Cached(file, () => new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) });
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
			if (File.Exists(full))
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
