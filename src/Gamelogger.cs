using UnityEngine;
using System.Collections.Generic;

// A local log of play events (deaths, scrap left behind, "I'm stuck"), kept for the level being
// played and written out with the player's feedback when the level ends. Only developer builds log.
public class Gamelogger
{
	static private List<string> m_events = new List<string>();

	public static bool LoggerDisabled()
	{
		return !Game.DeveloperFeaturesEnabled();
	}

	public static void Log(string evt, params string[] data)
	{
		if (LoggerDisabled())
		{
			return;
		}
		string line = Application.loadedLevelName + " " + Time.timeSinceLevelLoad.ToString("0.00") + " " + evt;
		if (null != data && data.Length > 0)
		{
			line += " " + string.Join(" ", data);
		}
		m_events.Add(line);
		Debug.Log("Gamelogger: " + line);
	}

	// the player's ratings for the level, with everything logged in it
	public static void EndLevel(int fun, int difficulty, string comments)
	{
		if (LoggerDisabled())
		{
			return;
		}
		Debug.Log("Gamelogger: level " + Application.loadedLevelName + " fun " + fun + " difficulty " + difficulty + " events " + m_events.Count + " comments \"" + comments + "\"");
		m_events.Clear();
	}
}
