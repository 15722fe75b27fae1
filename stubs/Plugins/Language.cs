// Stand-in for the game's localisation script: looks keys up in a plain key=text strings file.
using System;
using System.Collections.Generic;
using System.IO;

public class Language
{
	static Dictionary<string, string> s_texts;
	static string s_loadedFrom;

	// The text for `key`, or the key itself when the strings file lacks it.
	public static string Get(string key)
	{
		if (key == null)
			return null;
		string path = Environment.GetEnvironmentVariable("LANGUAGE_FILE");
		if (string.IsNullOrEmpty(path))
			path = Path.Combine(AppContext.BaseDirectory, "strings.txt");
		if (s_texts == null || s_loadedFrom != path)
			Load(path);
		string text;
		return s_texts.TryGetValue(key, out text) ? text : key;
	}

	static void Load(string path)
	{
		s_texts = new Dictionary<string, string>();
		s_loadedFrom = path;
		if (!File.Exists(path))
			return;
		foreach (string line in File.ReadAllLines(path))
		{
			int eq = line.IndexOf('=');
			if (line.StartsWith("#") || eq <= 0)
				continue;
			s_texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
		}
	}
}
