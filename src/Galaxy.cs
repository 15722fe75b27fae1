/*
 * Holds a galaxy's camera and ship anchors, its north and south neighbours, its stars and its
 * unlock rule. UpdateRotation spins it about Z when it is called, OwnsStar scans m_stars for the
 * given star, and LevelExit reports how much value is still missing to unlock it.
 */
using UnityEngine;

public class Galaxy : GameChunkUnlockable
{
	public GameObject m_cameraAnchor = null;
	public GameObject m_shipAnchor = null;
	
	public int m_numJunkToUnlock = 0;
	public bool m_requiresFlamingJunkToUnlock = false;
	
	public Galaxy m_galaxyToNorth = null;
	public Galaxy m_galaxyToSouth = null;
	
	public Star[] m_stars;
	
	public float m_spinSpeed = 10f;
	
	public PurchaseManager.GameChunk m_gameChunk = PurchaseManager.GameChunk.eInvalidChunk;
	
	public void UpdateRotation()
	{
		if(m_spinSpeed != 0.0f)
			transform.Rotate(new Vector3(0, 0, m_spinSpeed * Time.deltaTime));
	}

	public bool OwnsStar(Star testStar)
	{
		foreach(Star star in m_stars)
		{
			if(star == testStar)
			{
				return true;
			}
		}
		
		return false;
	}

	void LevelExit()
	{
		int totalValueSecured;
		if( m_requiresFlamingJunkToUnlock )
		{
			totalValueSecured = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
		}
		else
		{
			totalValueSecured = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
		}

		// Only a positive shortfall is reported: with 50 needed and 30 secured, 20 is passed on;
		// with 60 secured, nothing is added. PlayerPrefs.GetInt returns 0 for a missing key, so
		// the full amount counts as missing.
		if( ( m_numJunkToUnlock - totalValueSecured ) > 0 )
		{
			Game.Instance().GetUnlockablesManager().AddGalaxyUnlockableData(this.name, m_numJunkToUnlock - totalValueSecured, m_requiresFlamingJunkToUnlock);
		}

	}
}
