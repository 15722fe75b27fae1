// Stand-in for the Unity engine's PlayerPrefs: kept in a text file (PLAYERPREFS_FILE), one "type<TAB>key<TAB>value" a line.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, object> s_values;
		static string s_path;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null) Read();
				return s_values;
			}
		}

		internal static void Forget() { s_values = null; }

		static void Read()
		{
			s_path = Engine.Setting("PLAYERPREFS_FILE", Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt"));
			s_values = new Dictionary<string, object>();
			if (!File.Exists(s_path)) return;
			foreach (string line in File.ReadAllLines(s_path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]);
				int i;
				float f;
				if (parts[0] == "int" && int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) s_values[key] = i;
				else if (parts[0] == "float" && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out f)) s_values[key] = f;
				else if (parts[0] == "string") s_values[key] = Unescape(parts[2]);
			}
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				object v = pair.Value;
				string type = v is int ? "int" : v is float ? "float" : "string";
				string text = v is float ? ((float)v).ToString("R", CultureInfo.InvariantCulture)
					: v is int ? ((int)v).ToString(CultureInfo.InvariantCulture) : Escape((string)v);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(text).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_path));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(s_path, sb.ToString());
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
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					c = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Every change writes the whole file at once, and so do DeleteKey and DeleteAll, unlike
		/// Unity, which keeps changes in memory until Save or until the application quits.
		/// </summary>
		static void Set(string key, object value)
		{
			Values[key] = value;
			Write();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static string GetString(string key) { return GetString(key, ""); }

		// A key of another type gives the default, as in Unity.
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key)) Write();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Write();
		}

		public static void Save() { Write(); }

		// For the host's `prefs`: every key with its value as text, sorted by key.
		public static IEnumerable<KeyValuePair<string, string>> All()
		{
			List<string> keys = new List<string>(Values.Keys);
			keys.Sort(string.CompareOrdinal);
			List<KeyValuePair<string, string>> all = new List<KeyValuePair<string, string>>();
			foreach (string key in keys)
			{
				object v = Values[key];
				string text = v is float ? ((float)v).ToString(CultureInfo.InvariantCulture) : v.ToString();
				all.Add(new KeyValuePair<string, string>(key, text));
			}
			return all;
		}
	}
}
