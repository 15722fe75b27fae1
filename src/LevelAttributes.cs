using UnityEngine;

// The scene's own settings, one in every scene.
public class LevelAttributes : MonoBehaviour
{
	public bool			m_spawnPlayer = true;		// does this scene have a player (a playable level)?
	public Transform	m_defaultSpawnPoint;		// where the player starts
	public bool			m_controlsHud = true;		// show the in-game HUD and touch controls

	static private LevelAttributes m_instance = null;

	// the one in the current scene (found again after a level load)
	public static LevelAttributes Instance()
	{
		if (m_instance == null)
		{
			m_instance = (LevelAttributes)FindObjectOfType(typeof(LevelAttributes));
			if (m_instance == null)
			{
				Debug.LogError("No LevelAttributes in scene " + Application.loadedLevelName + "!");
			}
		}
		return m_instance;
	}
}
