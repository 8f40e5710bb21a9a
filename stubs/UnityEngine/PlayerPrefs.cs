// Stand-in for Unity's PlayerPrefs: kept in memory, written by Save() to a file in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, object>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string v = Uri.UnescapeDataString(p[2]);
					values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
						: p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
			return values;
		}

		internal static void Drop() { values = null; }

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var p in Values())
				lines.Add((p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t"
					+ Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}

		public static bool HasKey(string key) { return Values().ContainsKey(key); }
		public static void DeleteKey(string key) { Values().Remove(key); }

		public static void SetInt(string key, int value) { Values()[key] = value; }
		public static void SetFloat(string key, float value) { Values()[key] = value; }
		public static void SetString(string key, string value) { Values()[key] = value ?? string.Empty; }

		static T Get<T>(string key, T defaultValue) { object v; return Values().TryGetValue(key, out v) && v is T ? (T)v : defaultValue; }
		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key) { return Get(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key) { return Get(key, string.Empty); }
	}
}
