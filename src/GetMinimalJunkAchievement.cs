/*
 * Unlocks when the named level has just ended with the collectable value received in that run at
 * or below the maximum, so a maximum of 0 means collecting nothing.
 */
using UnityEngine;

public class GetMinimalJunkAchievement : Achievement
{
	public GetMinimalJunkAchievement(int achievementID, string levelForMinimalJunk, int maxJunk) : base(achievementID)
	{
		m_levelForMinimalJunk = levelForMinimalJunk;
		m_maxJunk = maxJunk;
	}
	
	//implement this in derived class to unlock an Achievement when certain conditions are met
	public override bool LevelEndedEvent()
	{
		if(Application.loadedLevelName.CompareTo(m_levelForMinimalJunk) == 0
		&& Game.Instance().GetCollectablesManager().GetValueOfRecievedCollectables() <= m_maxJunk)
		{
			Debug.Log ("Got minimum junk! good job!");	
			return true;
		}
		return false;
	}
	
	private string m_levelForMinimalJunk = string.Empty;
	private int m_maxJunk = 0;
}
