/*
 * Unlocks when every listed level has both its CollectablesStar and TimeStar keys saved as 1 in
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalaxyBadgeCollectorAchievement : Achievement
{
	public GalaxyBadgeCollectorAchievement(int achievementID) : base(achievementID)
	{
		m_levelsConcernedWith = new List<string>();
	}
	
	public void AddConcernedLevel(string concernedLevel)
	{
		m_levelsConcernedWith.Add(concernedLevel);
	}
	
	//implement this in derived class to unlock an Achievement when certain conditions are met
	public override bool LevelEndedEvent()
	{
		foreach(string concernedLevel in m_levelsConcernedWith)
		{
			// A missing key reads as 0, so any unplayed level fails the check; an empty list
			// passes and returns true.
			if(PlayerPrefs.GetInt(concernedLevel+"CollectablesStar") != 1 || PlayerPrefs.GetInt(concernedLevel+"TimeStar") != 1)
			{
				return false;
			}
		}
		Debug.Log ("Got all the badges in all the levels");
		return true;
	}
	
	private List<string> m_levelsConcernedWith;
}
