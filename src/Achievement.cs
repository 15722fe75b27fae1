/*
 * Base achievement: subclasses override LevelEndedEvent to report their condition, and
 * UnlockAchievement sends the unlock through the OpenFeint controller.
 */
using UnityEngine;

public class Achievement
{
	public Achievement(int achievementID)
	{
		m_achievementID = achievementID;
	}
	
	public virtual void Init()
	{
	
	}
	
	public void UnlockAchievement()
	{
		if(OpenFeintControllerBasic.Instance() != null)
		{
			// The flag is first synced with the service, so an achievement already unlocked online
			// is not submitted again. With no controller instance, m_unlocked is left unchanged.
			m_unlocked = OpenFeintControllerBasic.Instance().IsAchievementUnlocked(m_achievementID);
			if(!m_unlocked)
			{
				OpenFeintControllerBasic.Instance().UnlockAchievement(m_achievementID);
				m_unlocked = true;
			}
		}
	}
	
	//implement this in derived class to unlock an Achievement when certain conditions are met
	public virtual bool LevelEndedEvent()
	{
		return false;
	}
	
	public bool m_unlocked = false;
	public int m_achievementID = 0; //unique ID form OpenFeint HQ
}
