/*
 * On start, gathers every normal and hell level name from the assigned planets. Only if all of
 * them are beaten does it submit the summed best times and the saved total death count to two
 * OpenFeint leaderboards.
 */
using UnityEngine;
using System.Collections.Generic;

public class GlobalLeaderboardUpdater : MonoBehaviour
{
	public Star[] m_allPlanetsInGame;
	
	private List<string> m_normalLevelNames;
	private List<string> m_infernoLevelNames;
	
	void Start ()
	{
		m_normalLevelNames = new List<string>();
		m_infernoLevelNames = new List<string>();
		PopulateNameLists();
		
		if(HasBeatenAllLevelsInGame())
		{
			UpdateBestTimeLeaderboard();
			UpdateLeastDeathsLeaderboard();
		}
	}
	
	private void PopulateNameLists()
	{
		foreach(Star planet in m_allPlanetsInGame)
		{
			foreach(Star.LevelData levelData in planet.m_levelData)
			{
				// Hell levels are optional per entry: an empty hell name means that entry has
				// none, and it is skipped.
				m_normalLevelNames.Add(levelData.m_levelToLoad);
				if(levelData.m_hellLevelToLoad.CompareTo(string.Empty) != 0)
					m_infernoLevelNames.Add(levelData.m_hellLevelToLoad);
			}
		}
	}
	
	private bool HasBeatenAllLevelsInGame()
	{
		foreach(string normalLevelName in m_normalLevelNames)
		{
			// A normal level counts as beaten when its CompletedStar key exists, whatever its
			// value. A hell level counts as beaten when a BestTime has been saved; -1 is the
			// default that marks it as absent.
			if(!PlayerPrefs.HasKey(normalLevelName+"CompletedStar"))
				return false;
		}
		foreach(string hellLevelName in m_infernoLevelNames)
		{
			if(Mathf.Approximately(PlayerPrefs.GetFloat(hellLevelName+"BestTime", -1), -1))
				return false;
		}
		return true;
	}
	
	private void UpdateBestTimeLeaderboard()
	{
		float totalTime = 0;
		foreach(string normalLevelName in m_normalLevelNames)
		{
			// Normal levels are checked only for CompletedStar, so a missing BestTime here reads
			// as 0.
			totalTime += PlayerPrefs.GetFloat(normalLevelName+"BestTime");
		}
		foreach(string hellLevelName in m_infernoLevelNames)
		{
			totalTime += PlayerPrefs.GetFloat(hellLevelName+"BestTime");
		}
		// Times are summed as floats and rounded once, e.g. 61.4 + 70.3 gives 132.
		OpenFeintControllerBasic.Instance().SubmitHighScore(Mathf.RoundToInt(totalTime), string.Empty, "959866", true);
	}
	
	private void UpdateLeastDeathsLeaderboard()
	{
		OpenFeintControllerBasic.Instance().SubmitHighScore(PlayerPrefs.GetInt("TotalPlayerDeaths"), string.Empty, "959876", false);
	}
}
