// Stand-in for the Unity engine (UnityEngine): PlayerPrefs — a key-value store in memory; Save() writes it to FilePath
// as JSON and the first use reads that file. Not the real engine.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Each value is [kind, text], kind "int", "float" or "string".
		static readonly Dictionary<string, string[]> store = new Dictionary<string, string[]>();
		static bool loaded;
		static string filePath;

		// The file Save() writes and the first use reads; null keeps everything in memory. Setting it empties the store.
		public static string FilePath
		{
			get { return filePath; }
			set { filePath = value; store.Clear(); loaded = false; }
		}

		internal static void ResetStore() { FilePath = null; }

		static Dictionary<string, string[]> Store
		{
			get
			{
				if (!loaded)
				{
					loaded = true;
					if (filePath != null && File.Exists(filePath))
						foreach (KeyValuePair<string, string[]> e in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(filePath)))
							store[e.Key] = e.Value;
				}
				return store;
			}
		}

		static string Get(string key, string kind)
		{
			return Store.TryGetValue(key, out string[] v) && v[0] == kind ? v[1] : null;
		}

		public static void SetInt(string key, int value) { Store[key] = new[] { "int", value.ToString(CultureInfo.InvariantCulture) }; }
		public static void SetFloat(string key, float value) { Store[key] = new[] { "float", value.ToString("R", CultureInfo.InvariantCulture) }; }
		public static void SetString(string key, string value) { Store[key] = new[] { "string", value }; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			string v = Get(key, "int");
			return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			string v = Get(key, "float");
			return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }

		public static bool HasKey(string key) { return Store.ContainsKey(key); }
		public static void DeleteKey(string key) { Store.Remove(key); }
		public static void DeleteAll() { Store.Clear(); }

		public static void Save()
		{
			if (filePath != null)
				File.WriteAllText(filePath, JsonSerializer.Serialize(Store, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
