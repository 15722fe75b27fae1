/*
 * Slides the object 0.5 units along +X and back in each 2-second period: out linearly in the first
 * second, back in the second.
 */
using UnityEngine;

public class PulsatingFireWall : MonoBehaviour 
{
	Vector3 m_startPosition;
	Vector3 m_endPosition;
	
	void Start()
	{
		m_startPosition = transform.position;
		m_endPosition = transform.position + new Vector3(.5f,0,0);
	}
	
	void Update()
	{
		float time = Time.time % 2;
		if(time < 1)
		{
			transform.position = (m_endPosition - m_startPosition)*time + m_startPosition;	
		}
		else
		{
			transform.position = (m_startPosition - m_endPosition)*(time - 1) + m_endPosition;
		}
	}
}
