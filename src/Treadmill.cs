/*
 * Runs an endless treadmill. Floor pieces, obstacles and collectables scroll toward -X at a rate
 * that grows over time, and floor pieces wrap forward once they fall behind. Spent obstacles and
 * collectables drop below and go back to their pools for reuse. Update waits for a
 * HermesController and pauses during its intro or outro. After m_levelEndTime seconds it places
 * m_levelEnd ahead to scroll with the obstacles, and no new items spawn after that.
 */
using UnityEngine;
using System.Collections;

public class Treadmill : MonoBehaviour 
{	
	public GameObject[] m_meshPairArray;
	HermesController m_player;
	
	System.Collections.ArrayList m_obstacleArray;
    System.Collections.ArrayList m_removeArray;
	System.Collections.ArrayList m_collectableArray;
    System.Collections.ArrayList m_removeCollectableArray;
	
	float m_obstacleSpawnTimer = 0;

	
	static int kMeshCount = 3;
	static int kMeshCountForReposition = 2;
	static float kMeshPieceLength = 6; // in world space
	
	public GameObject[] m_allPossibleObstacles;
	public GameObject[] m_allPossibleCollectables;
	
	System.Collections.ArrayList m_availableObstacles;
	System.Collections.ArrayList m_availableCollectables;
	
	static float kMinMoveRate = 1;
	static float kMaxMoveRate = 6;
	static float kMedMoveRate = 3.5f;
	private float m_curMoveRate = kMinMoveRate;
	
	/// <summary>
	/// With the constants these are 12 and 18 world units: items passing local x -12 are handled,
	/// and new ones appear 18 ahead.
	/// </summary>
	float m_RepositionTriggerDistance = kMeshCountForReposition*kMeshPieceLength;
	float m_RepositionDistance = kMeshCount*kMeshPieceLength;
	
	static Vector3 kTranslationVector = new Vector3(1,0,0);
	static Vector3 kOutOfTheWayVector = new Vector3(0,-30,0);
	
	static float kMaxObstacleSpawnFrequency = 3;
	static float kMinObstacleSpawnFrequency = 1;
	float m_curObstacleSpawnFrequency = kMaxObstacleSpawnFrequency;
	
	public GameObject m_levelEnd;
	public bool m_hellVersion = false;
	
	float m_levelStartTime;
	static float kNormalLevelTime = 120;
	static float kHellLevelTime = 120;
	bool m_levelEndPlaced = false;
	float m_levelEndTime;
	
	private bool m_firstUpdate = true;
	
	public bool m_placedCollectable = false;
	
	void Start()
	{
		m_obstacleArray = new System.Collections.ArrayList();
        m_removeArray = new System.Collections.ArrayList();
		m_availableObstacles = new System.Collections.ArrayList();
		
		m_collectableArray = new System.Collections.ArrayList();
        m_removeCollectableArray = new System.Collections.ArrayList();
        m_availableCollectables = new System.Collections.ArrayList();
		
		for(int i = 0; i < m_allPossibleObstacles.Length; ++i )
		{
			m_availableObstacles.Add(m_allPossibleObstacles[i]);
		}
		
        for (int i = 0; i < m_allPossibleCollectables.Length; ++i)
        {
            m_availableCollectables.Add(m_allPossibleCollectables[i]);
        }

        // Level time comes from Time.time since Start, so intro and outro seconds also count
        // toward m_levelEndTime.
        m_levelStartTime = Time.time;
		
		if(m_hellVersion)
		{
			m_curMoveRate = kMedMoveRate;
			m_levelEndTime = kHellLevelTime;
		}
		else
		{
			m_curMoveRate = kMinMoveRate;
			m_levelEndTime = kNormalLevelTime;
		}
	}
	
	void Update()
	{
		// Nothing moves until a HermesController exists; once found, it is flagged as on a
		// treadmill and the search stops.
		if( m_firstUpdate )
		{
			m_player = (HermesController)(FindObjectOfType(typeof(HermesController)));
			if(m_player)
			{
                m_player.m_onATreadmill = true;
                m_firstUpdate = false;
			}
			else
			{
				return;
			}
		}
		
		if(m_player)
		{
			if( m_player.IsPlayingIntro() || m_player.IsPlayingOutro() )
			{
				return;
			}
		}
			
		if(Time.time - m_levelStartTime > m_levelEndTime && !m_levelEndPlaced)
		{
			// The level end goes 36 units ahead, twice the spawn distance, and is moved along with
			// the obstacles.
			m_levelEnd.transform.position = transform.position + kTranslationVector*m_RepositionDistance*2;
			m_obstacleArray.Add( m_levelEnd );
			m_levelEndPlaced = true;
		}
			
		float deltaTime = Time.deltaTime;
			
		// The rate grows 0.04 per second: from 1 it reaches the cap of 6 after 125 s, and from the
		// hell start of 3.5 after 62.5 s. Only then does the spawn interval shrink by 0.015 per
		// second, from 3 to 1 in about 133 s.
		m_curMoveRate += deltaTime*0.04f;
		
		if(m_curMoveRate > kMaxMoveRate)
		{
			m_curMoveRate = kMaxMoveRate;
			m_curObstacleSpawnFrequency -= deltaTime*0.015f;
			
			if(m_curObstacleSpawnFrequency < kMinObstacleSpawnFrequency)
			{
				m_curObstacleSpawnFrequency = kMinObstacleSpawnFrequency;	
			}
		}

		for(int i = 0; i < m_meshPairArray.Length; ++i)
		{
			m_meshPairArray[i].transform.position -= kTranslationVector*m_curMoveRate*deltaTime;
			
			if(m_meshPairArray[i].transform.localPosition.x < -m_RepositionTriggerDistance)
			{
				// The jump is the array length times the piece length, which keeps the pieces back
				// to back: with three 6-unit pieces, one at -12 moves to +6.
				Vector3 reposition = kTranslationVector*(float)m_meshPairArray.Length*kMeshPieceLength;
				m_meshPairArray[i].transform.localPosition += reposition;
				
				// If the player's active platform is this piece's Floor child, its stored platform
				// point is shifted by the same amount.
				if(m_player.GetActivePlatform() == m_meshPairArray[i].transform.FindChild("Floor"))
				{
					m_player.AdjustActivePlatformPoint(reposition);
				}
			}
		}

		for(int i = 0; i < m_obstacleArray.Count; ++i)
		{
			((GameObject)m_obstacleArray[i]).transform.position -= kTranslationVector*m_curMoveRate*deltaTime;
			
			if(((GameObject)m_obstacleArray[i]).transform.localPosition.x < -m_RepositionTriggerDistance)
			{
                // Indices are collected now and removed afterwards in reverse, so earlier removals
                // do not shift later indices; the object is also dropped 30 units.
                m_removeArray.Add(i);
                ((GameObject)m_obstacleArray[i]).transform.position += kOutOfTheWayVector;
			}
		}
		
		for (int i = 0; i < m_collectableArray.Count; ++i)
        {
            ((GameObject)m_collectableArray[i]).transform.position -= kTranslationVector * m_curMoveRate * deltaTime;

            if (((GameObject)m_collectableArray[i]).transform.localPosition.x < -m_RepositionTriggerDistance)
            {
                m_removeCollectableArray.Add(i);
                ((GameObject)m_collectableArray[i]).transform.position += kOutOfTheWayVector;
            }
        }
		
		for(int i = m_removeArray.Count - 1; i >= 0; --i)
        {
            m_availableObstacles.Add( (GameObject)m_obstacleArray[(int)m_removeArray[i]] );
            m_obstacleArray.RemoveAt( (int)m_removeArray[i] );
		}
        m_removeArray.Clear();

		for(int i = m_removeCollectableArray.Count - 1; i >= 0; --i)
        {
            m_availableCollectables.Add( (GameObject)m_collectableArray[(int)m_removeCollectableArray[i]] );
            m_collectableArray.RemoveAt( (int)m_removeCollectableArray[i] );
		}
        m_removeCollectableArray.Clear();
		
		m_obstacleSpawnTimer += deltaTime;

        // At most one collectable spawns per obstacle cycle, after half the interval: with an
        // interval of 3 it appears at 1.5 s and the obstacle at 3 s, which clears
        // m_placedCollectable again.
        if(m_obstacleSpawnTimer > m_curObstacleSpawnFrequency/2 && !m_levelEndPlaced && m_availableCollectables.Count > 0 && !m_placedCollectable)
        {
            int index = UnityEngine.Random.Range(0, m_availableCollectables.Count);
            GameObject newCollectable = (GameObject)m_availableCollectables[index];

            newCollectable.transform.position = transform.position + kTranslationVector * m_RepositionDistance;
            m_collectableArray.Add(m_availableCollectables[index]);
            
            m_availableCollectables.RemoveAt(index);
			m_placedCollectable = true;
        }
		if(m_obstacleSpawnTimer > m_curObstacleSpawnFrequency && !m_levelEndPlaced)
		{
			m_obstacleSpawnTimer = 0;

			// Random.Range with ints excludes the upper bound, so the pick covers exactly the
			// pooled obstacles.
			int index = UnityEngine.Random.Range(0, m_availableObstacles.Count);
            GameObject newPlatform = (GameObject)m_availableObstacles[index];
			
			newPlatform.transform.position = transform.position + kTranslationVector*m_RepositionDistance;
			m_obstacleArray.Add( m_availableObstacles[index] );
			
			m_availableObstacles.RemoveAt(index);
			
			m_placedCollectable = false;
		}
	}
}
