// Stand-in for the OpenFeint social plugin: records and prints what it is sent; no network. Unlocked
// achievements are the service's record: kept in the OPENFEINT_FILE file, so they outlast a run.
using System;
using System.IO;
using UnityEngine;

public class OpenFeintFacade
{
	bool m_initialized;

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
		File.AppendAllText(UnlockedFile(), achievementId + "\n");
		Engine.Out.WriteLine("OpenFeint: achievement " + achievementId + " unlocked");
	}

	public bool IsAchievementUnlocked(string achievementId)
	{
		string path = UnlockedFile();
		return achievementId != null && File.Exists(path) && Array.IndexOf(File.ReadAllLines(path), achievementId.Trim()) >= 0;
	}

	static string UnlockedFile()
	{
		return Engine.FileBesidePrefs("OPENFEINT_FILE", ".openfeint");
	}

	public void SubmitHighScore(long score, string displayText, string leaderboardId, bool silently)
	{
		Engine.Out.WriteLine("OpenFeint: score " + score + " to leaderboard " + leaderboardId);
	}
}
