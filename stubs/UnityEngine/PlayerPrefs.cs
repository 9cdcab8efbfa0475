// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here): kept in a line file in Engine.DataPath, loaded lazily, written by Save.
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
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unesc(string s) => System.Text.RegularExpressions.Regex.Replace(s, @"\\(.)", m => m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);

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
						string v = Unesc(p[2]);
						prefs[Unesc(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return prefs;
			}
		}

		static T Get<T>(string key, T d) => P.TryGetValue(key, out var v) && v is T t ? t : d;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => P[key] = value;
		public static void SetFloat(string key, float value) => P[key] = value;
		public static void SetString(string key, string value) => P[key] = value;
		public static bool HasKey(string key) => P.ContainsKey(key);
		public static void DeleteKey(string key) => P.Remove(key);
		public static void DeleteAll() => P.Clear();

		public static void Save()
		{
			Directory.CreateDirectory(Engine.DataPath);
			File.WriteAllLines(FilePath, P.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Esc(kv.Key) + "\t" + Esc(string.Format(CultureInfo.InvariantCulture, "{0}", kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value))));
		}

		internal static void Reset() => prefs = null;
	}
}
