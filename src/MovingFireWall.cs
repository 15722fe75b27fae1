/*
 * Moves a fire wall along one axis, faster the further the player is ahead. Start turns
 * m_direction into a unit vector and picks the axis to measure. Update looks up the
 * PlayerController and sets the speed from the player's lead along that vector.
 */
using UnityEngine;

public class MovingFireWall : MonoBehaviour 
{
	static float kMinDiff = 4;
	static float kPercentPerSecond = .6f;
	
	private Vector3 m_translationDirection;
	private Vector3 m_currentTranslation;
	private PlayerController m_player;
	
	public enum EFireWallDirection
	{
		LeftToRight,
		RightToLeft,
		DownToUp,
		UpToDown
	};
	
	public EFireWallDirection m_direction;
	private bool m_compareX;
	
	private bool m_firstUpdate = true;
	
	void Start()
	{
		switch(m_direction)
		{
		case EFireWallDirection.LeftToRight:
			m_translationDirection = new Vector3(1,0,0);
			m_compareX = true;
			break;
		case EFireWallDirection.RightToLeft:
			m_translationDirection = new Vector3(-1,0,0);
			m_compareX = true;
			break;
		case EFireWallDirection.DownToUp:
			m_translationDirection = new Vector3(0,1,0);
			m_compareX = false;
			break;
		case EFireWallDirection.UpToDown:
			m_translationDirection = new Vector3(0,-1,0);
			m_compareX = false;
			break;
		}
	}
	
	void Update()
	{
		if( m_firstUpdate )
		{
			m_player = (PlayerController)(FindObjectOfType(typeof(PlayerController)));
		}
		
		// Without a player the wall moves at 1 unit per second.
		m_currentTranslation = m_translationDirection;
		
		if(m_player)
		{
			float val;
			if(m_compareX)
			{
				val = (m_player.transform.position.x - transform.position.x) * m_translationDirection.x;
			}
			else
			{
				val = (m_player.transform.position.y - transform.position.y) * m_translationDirection.y;
			}
			
			// Speed is 0.6 times the lead, with the lead floored at 4: a player 10 units ahead
			// gives 6 units/s, while one 2 units ahead or any distance behind gives 2.4 units/s.
			if(val < kMinDiff)
				val = kMinDiff;
			
			m_currentTranslation = val*m_translationDirection*kPercentPerSecond;
		}
		
		transform.position += m_currentTranslation*Time.deltaTime;
	}
}
