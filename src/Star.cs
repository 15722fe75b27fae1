/*
 * Represents one selectable star on the galaxy screen. On Start it finds the screen object named
 * "GalaxySelectScreen" and registers itself with it. It decides whether it is open by comparing
 * its scrap threshold with the running total of either normal or flaming scrap kept in
 * PlayerPrefs. It draws an on-screen button below its projected position that shows the locked or
 * unlocked state and progress. When the level is left, it records the scrap still missing with the
 * game's unlockables manager.
 */
using System;
using System.Linq;

using UnityEngine;

public class Star : GameChunkUnlockable
{
	[System.Serializable]
	public class LevelData
	{
		/// <summary>
		/// Each entry pairs a normal level with its hell variant, both by name.
		/// </summary>
		public string m_levelToLoad;
		public string m_hellLevelToLoad;
	}
	
	public GameObject m_cameraAnchor;
	public string m_starName;
	public LevelData[] m_levelData;
	public string m_bonusLevelName;
	
	public StarSelectButton m_starButton;
	private GalaxySelection m_galaxySelection;

	// Locked / Unlock stuff
	public bool m_requiresFlamingJunkToUnlock;
	public int m_numJunkToUnlock;
	
	public bool m_isMasteryStar;

	public int m_worldNumber;

	// Use this for initialization
	void Start () {
		// Fails if no object with that exact name exists or if it lacks a GalaxySelection
		// component.
		m_galaxySelection = GameObject.Find("GalaxySelectScreen").GetComponent<GalaxySelection>();
		m_galaxySelection.AddStarChild(this);
	}
		
	public bool isUnlocked()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so a star with a threshold of 0 counts
		// as unlocked before any scrap is saved.
		if(m_requiresFlamingJunkToUnlock)
		{
			// Need to see how much flaming junk is collected
			int totalFlamingUnlocked = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
			return (totalFlamingUnlocked >= m_numJunkToUnlock);
		}
		else
		{
			// Need to see how much junk is collected
			int totalScrapUnlocked = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
			return (totalScrapUnlocked >= m_numJunkToUnlock);
		}
	}
	
	/// <summary>
	/// Clamps the index to the valid range of m_levelData. For example, with 3 entries, 2 + 1 gives
	/// 2 and 0 - 1 gives 0.
	/// </summary>
	private float UpdateLevelIndex(float curLevelIndex, float amountOfUpdate)
	{
		curLevelIndex += amountOfUpdate;
		curLevelIndex = Mathf.Min(curLevelIndex, m_levelData.Length - 1);
		curLevelIndex = Mathf.Max(curLevelIndex, 0);
		return curLevelIndex;
	}
	
	private void LevelExit()
	{
		// Add necessary unlockables to list for whenever we come back
		int totalScrap = 0;
		if(m_requiresFlamingJunkToUnlock)
		{
			totalScrap = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
		}
		else
		{
			totalScrap = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
		}
		
		// For example, a threshold of 50 with 30 saved registers 20 still needed. Nothing is
		// registered once the star is already open.
		int scrapToUnlock = m_numJunkToUnlock - totalScrap;
		if(scrapToUnlock > 0)
		{
			Game.Instance().GetUnlockablesManager().AddPlanetUnlockableData(m_starName, m_numJunkToUnlock - totalScrap, m_requiresFlamingJunkToUnlock);
		}
	}
	
	public bool RenderStarSummaryButton()
	{
		Vector3 rawFlamePos = Camera.mainCamera.WorldToScreenPoint(transform.position);
		// Width grows by 8 pixels per character of the name but never drops below 100.
		float buttonSize = Mathf.Max(m_starName.Length * 8, 100);
		
		string buttonText = string.Empty;
		int junkGathered = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
		
		int buttonHeight = 30;
		
		if(m_requiresFlamingJunkToUnlock)
		{
			junkGathered = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
			
			if(junkGathered >= m_numJunkToUnlock)
			{
				buttonText += "UNLOCKED\n";
				// Heights of 40 and 60 fit the two or three text lines that follow.
				buttonHeight = 40;
			}
			else
			{
				buttonText += "LOCKED\nFLAMING " + junkGathered + " / " + m_numJunkToUnlock + "\n";
				buttonHeight = 60;
			}
		}
		else
		{
			if(junkGathered >= m_numJunkToUnlock)
			{
				buttonText += "UNLOCKED\n";
				buttonHeight = 40;
			}
			else
			{
				buttonText += "LOCKED\n" + junkGathered + " / " + m_numJunkToUnlock + "\n";
				buttonHeight = 60;
			}
		}
		
		buttonText += m_starName;
		// WorldToScreenPoint measures y from the bottom, while GUI rects measure from the top, so
		// y is flipped. The button is centred horizontally on the star and placed 20 pixels below
		// it.
		return GUI.Button(new Rect(rawFlamePos.x - buttonSize / 2, (Screen.height - rawFlamePos.y) + 20, buttonSize, buttonHeight), buttonText);
	}
	
	public bool IsMasteryStar()
	{
		return m_isMasteryStar;
	}
}
