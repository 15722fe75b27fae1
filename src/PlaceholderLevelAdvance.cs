/*
 * Loads the level named in m_LevelToLoad when anything enters this trigger collider.
 */
using UnityEngine;

public class PlaceholderLevelAdvance : MonoBehaviour
{
	public	string	m_LevelToLoad;
	
	void OnTriggerEnter()
	{
		Game.Instance().LoadLevel(m_LevelToLoad);
	}	
}
