/*
 * Runs a timed bonus level: Start marks the collectables manager as a bonus level, and Update adds
 * frame time until the limit is passed. EndLevel then submits the collectables' value as a high
 * score if a leaderboard ID is set, and pushes the bonus completion screen.
 */
using UnityEngine;

public class BonusLevel : MonoBehaviour 
{
	public float m_bonusLevelTime = 25;
	private float m_timeInLevelSoFar = 0;
	public Transform m_startingSpawnPoint;
    public int m_leaderboardID;
	
	bool m_ended = false;
	
	void Start()
	{
		Game.Instance().GetCollectablesManager().SetAsBonusLevel();
	}
	
	public float GetTimeInLevelSoFar()
	{
		return m_timeInLevelSoFar;	
	}
	
	void Update()
	{
		if(!m_ended)
		{
			m_timeInLevelSoFar += Time.deltaTime;
			
			if(m_timeInLevelSoFar > m_bonusLevelTime)
			{
				EndLevel();	
			}
		}
	}

	public void EndLevel()
	{
		// submit high score to open feint*****
		
		if (m_leaderboardID != 0)
		OpenFeintControllerBasic.Instance().SubmitHighScore(Game.Instance().GetCollectablesManager().GetValueOfRecievedCollectables(),"",""+m_leaderboardID,false);
		
		Game.Instance().GetUIScreenManager().PushScreen(Game.Instance().GetUIScreenManager().m_levelCompleteScreen_Bonus);
		// m_ended stops Update from counting time or calling EndLevel again on later frames.
		m_ended = true;
	}
}
