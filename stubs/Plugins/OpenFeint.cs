// Stand-in for the OpenFeint social plugin: records and prints what it is sent; no network.
using System.Collections.Generic;
using UnityEngine;

public class OpenFeintFacade
{
	bool m_initialized;
	readonly HashSet<string> m_unlocked = new HashSet<string>();

	public OpenFeintFacade()
	{
	}

	public void Init(string appName, string productKey, string productSecret, string clientAppID, int flags)
	{
		m_initialized = true;
		Engine.Out.WriteLine("OpenFeint: initialized, user logged in");
	}

	public bool isInitialized()
	{
		return m_initialized;
	}

	public bool isUserLoggedIn()
	{
		return m_initialized;
	}

	public void OpenDashboard()
	{
		Engine.Out.WriteLine("OpenFeint: dashboard opened");
	}

	public void InGameNotification(string text, string imageName)
	{
		Engine.Out.WriteLine("OpenFeint: notification \"" + text + "\"");
	}

	public void UnlockAchievement(int achievementId)
	{
		m_unlocked.Add(achievementId.ToString());
		Engine.Out.WriteLine("OpenFeint: achievement " + achievementId + " unlocked");
	}

	public bool IsAchievementUnlocked(string achievementId)
	{
		return achievementId != null && m_unlocked.Contains(achievementId.Trim());
	}

	public void SubmitHighScore(long score, string displayText, string leaderboardId, bool silently)
	{
		Engine.Out.WriteLine("OpenFeint: score " + score + " to leaderboard " + leaderboardId);
	}
}
