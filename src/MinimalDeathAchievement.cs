/*
 * Unlocks when the named level has just ended and the game's death count is at or below the
 * allowed maximum. The manager passes 0 for every level, so these need a deathless run.
 */
using UnityEngine;

public class MinimalDeathAchievement : Achievement
{
	public MinimalDeathAchievement(int achievementID, string level, int maxDeathsAllowed) : base(achievementID)
	{
		m_level = level;
		m_maxDeathsAllowed = maxDeathsAllowed;
	}
	
	//implement this in derived class to unlock an Achievement when certain conditions are met
	public override bool LevelEndedEvent()
	{
		if(Application.loadedLevelName.CompareTo(m_level) == 0
		&& Game.Instance().GetNumPlayerDeaths() <= m_maxDeathsAllowed)
		{
			Debug.Log ("Beat the level with less then " + m_maxDeathsAllowed + " deaths.");	
			return true;
		}
		return false;
	}
	
	private string m_level = string.Empty;
	private int m_maxDeathsAllowed;
}
