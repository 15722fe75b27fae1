/*
 * Unlocks when the level just finished is the named bonus level and the collectable value received
 * in that run reaches the minimum, e.g. 140 or more in Bonus0.
 */
using UnityEngine;

public class BonusLevelMasterAchievement : Achievement
{
	
	public BonusLevelMasterAchievement(int achievementID, string bonusLevel, int minJunk) : base(achievementID)
	{
		m_bonusLevel = bonusLevel;
		m_minJunk = minJunk;
	}
	
	//implement this in derived class to unlock an Achievement when certain conditions are met
	public override bool LevelEndedEvent()
	{
		if(Application.loadedLevelName.CompareTo(m_bonusLevel) == 0 &&
			Game.Instance().GetCollectablesManager().GetValueOfRecievedCollectables() >= m_minJunk)
		{
			Debug.Log ("Got Enough bonus junk! good job!");	
			return true;
		}
		return false;
	}
	
	private string m_bonusLevel = string.Empty;
	private int m_minJunk = 0;
}
