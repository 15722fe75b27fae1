/*
 * Unlocks when every listed level has its CollectablesStar saved as 1. In inferno scrap mode, each
 * level must also have all of its collectable value secured.
 */
using UnityEngine;
using System.Collections.Generic;

public class GalaxyCollectorAchievement : Achievement
{
	public GalaxyCollectorAchievement(int achievementID) : base(achievementID)
	{
		m_levelsConcernedWith = new List<string>();
	}
	
	public void SetBasedOnInfernoScrap(bool basedOnInfernoScrap)
	{
		m_infernoScrap = basedOnInfernoScrap;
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
			// && binds tighter than ||, so the star check applies in both modes, while the value
			// comparison runs only when m_infernoScrap is set. For example, a level worth 50 with
			// 45 secured fails.
			if(m_infernoScrap && Game.Instance().GetValueOfCollectablesInLevel(concernedLevel) != PlayerPrefs.GetInt(concernedLevel+"ValueOfCollectablesSecured")
			 || PlayerPrefs.GetInt(concernedLevel+"CollectablesStar") != 1)
			{
				return false;
			}
		}
		return true;
	}
	
	private List<string> m_levelsConcernedWith;
	private bool m_infernoScrap = false;
}
