// Stand-in for UnityEngine.PlayerPrefs: values kept per key and type, written to a file by Save and read back at the next start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, KeyValuePair<char, string>> prefs;

		/// <summary>The file: PLAYERPREFS_PATH, else playerprefs.txt in persistentDataPath.</summary>
		public static string FilePath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
				return string.IsNullOrEmpty(p) ? Path.Combine(Application.persistentDataPath, "playerprefs.txt") : p;
			}
		}

		static Dictionary<string, KeyValuePair<char, string>> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, KeyValuePair<char, string>>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length == 3) prefs[Unescape(p[1])] = new KeyValuePair<char, string>(p[0][0], Unescape(p[2]));
					}
				return prefs;
			}
		}

		/// <summary>Forgets what is in memory, so the next access reads the file again (a new start).</summary>
		public static void Reload() { prefs = null; }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		static string Unescape(string s)
		{
			StringBuilder b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { i++; b.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
				else b.Append(s[i]);
			}
			return b.ToString();
		}

		static string Get(string key, char type) { return Prefs.TryGetValue(key, out var v) && v.Key == type ? v.Value : null; }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key, int def = 0) { string v = Get(key, 'i'); return v == null ? def : int.Parse(v); }
		public static float GetFloat(string key, float def = 0) { string v = Get(key, 'f'); return v == null ? def : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key, string def = "") { return Get(key, 's') ?? def; }
		public static void SetInt(string key, int v) { Prefs[key] = new KeyValuePair<char, string>('i', v.ToString()); }
		public static void SetFloat(string key, float v) { Prefs[key] = new KeyValuePair<char, string>('f', v.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string v) { Prefs[key] = new KeyValuePair<char, string>('s', v ?? ""); }
		public static void DeleteAll() { Prefs.Clear(); }

		/// <summary>
		/// Writes one tab-separated line per key to a plain text file, where Unity keeps
		/// preferences in a platform store such as the registry on Windows.
		/// </summary>
		public static void Save()
		{
			StringBuilder b = new StringBuilder();
			foreach (var kv in Prefs) b.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			string dir = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, b.ToString());
		}
	}
}
