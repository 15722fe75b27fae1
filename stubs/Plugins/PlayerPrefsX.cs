// Stand-in for the PlayerPrefs array extension script: int arrays kept as comma-joined strings.
using System.Collections.Generic;
using UnityEngine;

public class PlayerPrefsX
{
	// Stores `value` under `key`; null deletes the key. True when done.
	public static bool SetIntArray(string key, int[] value)
	{
		if (value == null)
		{
			PlayerPrefs.DeleteKey(key);
			return true;
		}
		string[] parts = new string[value.Length];
		for (int i = 0; i < value.Length; i++)
			parts[i] = value[i].ToString();
		PlayerPrefs.SetString(key, string.Join(",", parts));
		return true;
	}

	// The array stored under `key`, or an empty one.
	public static int[] GetIntArray(string key)
	{
		List<int> result = new List<int>();
		foreach (string part in PlayerPrefs.GetString(key, "").Split(','))
		{
			int n;
			if (int.TryParse(part.Trim(), out n))
				result.Add(n);
		}
		return result.ToArray();
	}
}
