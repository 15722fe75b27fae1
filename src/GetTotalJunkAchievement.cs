/*
 * Unlocks once the lifetime collectable value saved under TotalValueOfCollectablesSecured exceeds
 * the threshold, whichever level just ended.
 */
using UnityEngine;

public class GetTotalJunkAchievement : Achievement
{
	public GetTotalJunkAchievement(int achievementID, int junkToUnlock) : base(achievementID)
	{
		m_junkToUnlock = junkToUnlock;
	}
	
	//implement this in derived class to unlock an Achievement when certain conditions are met
	public override bool LevelEndedEvent()
	{
		int totalValueOfJunkSecured = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
		// Strictly greater: a threshold of 500 needs 501 or more.
		if(totalValueOfJunkSecured > m_junkToUnlock)
		{
			Debug.Log ("Had enough junk to get this chievo");
			return true;
		}
		return false;
	}
	
	private int m_junkToUnlock = 0;
}
