// Stand-in for UnityEngine.PlayerPrefs: kept in memory, written to the file that Engine.Settings.PrefsFile names on Save().
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value ?? "";
		}

		public static void DeleteAll()
		{
			values.Clear();
		}

		public static IEnumerable<KeyValuePair<string, object>> All
		{
			get { return values; }
		}

		/// <summary>
		/// When Engine.Settings.PrefsFile is null or empty, Save writes nothing, unlike Unity,
		/// which always stores prefs.
		/// </summary>
		public static void Save()
		{
			string file = Engine.Settings.PrefsFile;
			if (string.IsNullOrEmpty(file)) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
			{
				sb.Append(kv.Value is int ? "i" : "s").Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.ToString())).Append('\n');
			}
			File.WriteAllText(file, sb.ToString());
		}

		/// <summary>
		/// Load, which Unity lacks, clears every current value before it rereads the file, and
		/// prefs stay empty when there is no file.
		/// </summary>
		public static void Load()
		{
			values.Clear();
			string file = Engine.Settings.PrefsFile;
			if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(value);
				else values[key] = value;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}
}
