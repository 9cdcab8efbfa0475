// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here): kept in a line file in Engine.DataPath, loaded lazily, written by Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string FilePath => Path.Combine(Engine.DataPath, "PlayerPrefs.txt");

		static Dictionary<string, object> P
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var l in File.ReadAllLines(FilePath))
					{
						var p = l.Split('\t');
						if (p.Length != 3) continue;
						string v = Uri.UnescapeDataString(p[2]);
						prefs[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				return prefs;
			}
		}

		static T Get<T>(string key, T d) => P.TryGetValue(key, out var v) && v is T t ? t : d;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => P[key] = value;
		public static void SetString(string key, string value) => P[key] = value;
		public static bool HasKey(string key) => P.ContainsKey(key);

		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataPath);
			// Each value is tagged only as int ("i") or string ("s"); Unity's PlayerPrefs also
			// keeps floats, for which this stub has no methods.
			File.WriteAllLines(FilePath, P.Select(kv => (kv.Value is int ? "i" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		internal static void Reset() => prefs = null;
	}
}
