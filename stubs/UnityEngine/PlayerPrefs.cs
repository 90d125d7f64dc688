// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: PlayerPrefs, kept in a text file under
// Application.persistentDataPath so that the values survive a restart. Read on first use, written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keeps values in a dictionary filled lazily from tab-separated, backslash-escaped lines, with
	/// a type letter before each value. Every setter calls Save, which writes a temporary file and
	/// then moves it over the old one. Lines with no key before a tab are skipped.
	/// </summary>
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		// key -> "i" + int or "s" + string
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		// Forget the values in memory; the file is read again on next use.
		internal static void Unload() { values = null; }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			if (Values.TryGetValue(key, out v) && v.StartsWith("i") && int.TryParse(v.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
		}

		public static void SetInt(string key, int value) { Values[key] = "i" + value.ToString(CultureInfo.InvariantCulture); Save(); }
		public static void SetString(string key, string value) { Values[key] = "s" + (value ?? ""); Save(); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Values)
				sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			Directory.CreateDirectory(Application.persistentDataPath);
			string tmp = FilePath + ".tmp";
			File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
			File.Move(tmp, FilePath, true);
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
