/*
 * Instantiates the player prefab, keeps its PlayerController, and places it at a spawn point;
 * later calls move that same player to another point.
 */
using UnityEngine;

public class PlayerSpawnManager : MonoBehaviour
{
	public GameObject m_playerPrefab = null;

	private PlayerController m_player = null;
	
	public void Init()
	{
	}
	
	public PlayerController SpawnNewPlayer(Transform spawnPoint)
	{
		GameObject playerObject = (GameObject)GameObject.Instantiate(m_playerPrefab);
		m_player = playerObject.GetComponent<PlayerController>();
		m_player.SetSpawnPoint(spawnPoint);
		m_player.Spawn();
		return m_player;
	}
	
	public void MoveToSpawnPoint(Transform spawnpoint)
	{
		// Unity's bool conversion is false before the first SpawnNewPlayer call and after the
		// player object is destroyed, so nothing happens then.
		if(m_player)
		{
			m_player.SetSpawnPoint(spawnpoint);
			m_player.Spawn();
		}
	}
}
