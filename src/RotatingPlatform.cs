/*
 * Spins the object about m_axis at m_speed degrees per second. Start first rotates it by the
 * difference between m_startAngles and its current Euler angles. With ping-pong on, Update
 * reverses direction when any positively weighted axis angle passes m_endAngles, or falls back
 * below m_startAngles.
 */
using UnityEngine;

public class RotatingPlatform : MonoBehaviour 
{
	public bool m_direction = true;
	public float m_speed = 5;
	public Vector3 m_axis = new Vector3(0,0,1);
	
	public bool m_anglePingPong = true;
	public Vector3 m_startAngles = new Vector3(0,0,0);
	public Vector3 m_endAngles = new Vector3(0,0,360);
	
	void Start()
	{
		// Normalizing keeps the turn rate independent of the axis length; a zero axis stays zero,
		// so the platform never turns.
		m_axis = m_axis.normalized;
		
		Vector3 currentAngles = transform.rotation.eulerAngles;
		
		Vector3 angleDiffs = m_startAngles - currentAngles;
		
		transform.Rotate(angleDiffs);
	}
	
	void Update()
	{
		int directionNum;
		
		if(m_direction)
		{
			directionNum = 1;
		}
		else
		{
			directionNum = -1;
		}
		
		float timeForAngle = m_speed*directionNum*Time.deltaTime;
		
		Vector3 angleChange;
		angleChange = new Vector3( m_axis.x*timeForAngle, m_axis.y*timeForAngle, m_axis.z*timeForAngle );
		
		transform.Rotate(angleChange);
		
		Vector3 curAngles = transform.rotation.eulerAngles;
		
		if(m_anglePingPong)
		{
			if(m_direction)
			{
				// Only components with a positive axis weight are tested. With the default end of
				// 360, the read angle stays below 360 and never passes it, so the platform keeps
				// turning one way.
				if( (m_axis.x > 0 && curAngles.x > m_endAngles.x) ||
					(m_axis.y > 0 && curAngles.y > m_endAngles.y) ||
					(m_axis.z > 0 && curAngles.z > m_endAngles.z) )
				{
					m_direction = !m_direction;
				}
			}
			else
			{
				// Euler angles wrap into 0..360, so one turned back below 0 reads near 360: read each
				// within half a turn of the middle of its range.
				Vector3 midAngles = (m_startAngles + m_endAngles) / 2;
				if(curAngles.x > midAngles.x + 180) curAngles.x -= 360;
				if(curAngles.y > midAngles.y + 180) curAngles.y -= 360;
				if(curAngles.z > midAngles.z + 180) curAngles.z -= 360;
				
				if( (m_axis.x > 0 && curAngles.x < m_startAngles.x) ||
					(m_axis.y > 0 && curAngles.y < m_startAngles.y) ||
					(m_axis.z > 0 && curAngles.z < m_startAngles.z) )
				{
					m_direction = !m_direction;
				}
			}
		}
	}
}
