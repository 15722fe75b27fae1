/*
 * Achievement that becomes due once every achievement added to it is already unlocked, which lets
 * the manager chain meta-achievements onto others.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementDependentAchievement : Achievement
{
	public AchievementDependentAchievement(int achievementID) : base(achievementID)
	{
		m_dependentAchievements = new List<Achievement>();
	}
	
	public void AddDependentAchievement(Achievement dependentAchievement)
	{
		m_dependentAchievements.Add(dependentAchievement);
	}
	
	public override bool LevelEndedEvent ()
	{
		// With no dependents added, the loop is skipped and it returns true at once.
		foreach(Achievement dependentAchievement in m_dependentAchievements)
		{
			if(!dependentAchievement.m_unlocked)
			{
				return false;
			}
		}
		return true;
	}
	
	private List<Achievement> m_dependentAchievements;
}
