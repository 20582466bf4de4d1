// Stand-in for the Unity engine: PlayerPrefs kept in a file under the user's home (PLAYERPREFS_FILE overrides the path).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// each value keeps its kind: 'i' int, 'f' float, 's' string
		static Dictionary<string, (char kind, string value)> prefs;
		static string loadedPath;

		static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
				if (!string.IsNullOrEmpty(p)) return p;
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "game", "playerprefs.txt");
			}
		}

		static Dictionary<string, (char, string)> Prefs
		{
			get
			{
				// reloaded when the file setting changes
				string path = FilePath;
				if (prefs != null && path == loadedPath) return prefs;
				prefs = new Dictionary<string, (char, string)>();
				loadedPath = path;
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
					{
						string[] f = line.Split('\t');
						if (f.Length == 3 && f[0].Length == 1) prefs[Unescape(f[1])] = (f[0][0], Unescape(f[2]));
					}
				return prefs;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					b.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else b.Append(c);
			}
			return b.ToString();
		}

		static void Set(string key, char kind, string value)
		{
			Prefs[key ?? ""] = (kind, value ?? "");
			// Every set is written to disk at once here, while Unity keeps changes in memory until
			// Save is called or the application quits.
			Save();
		}
		static bool TryGet(string key, char kind, out string value)
		{
			value = null;
			if (key == null || !Prefs.TryGetValue(key, out var v) || v.Item1 != kind) return false;
			value = v.Item2;
			return true;
		}

		public static void DeleteKey(string key) { if (key != null && Prefs.Remove(key)) Save(); }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, 's', value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return TryGet(key, 'i', out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			return TryGet(key, 'f', out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return TryGet(key, 's', out string v) ? v : defaultValue; }

		public static void Save()
		{
			var all = Prefs;
			string path = loadedPath;
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			StringBuilder b = new StringBuilder();
			foreach (var kv in all)
				b.Append(kv.Value.Item1).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Item2)).Append('\n');
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, b.ToString(), new UTF8Encoding(false));
			File.Move(tmp, path, true);
		}
	}
}
