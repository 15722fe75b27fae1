/*
 * Ends a normal or hell level. OnTriggerEnter, once more than 2 seconds of level time have passed,
 * starts the outro camera, hides the badge, records a checkpoint, plays the end sound and
 * broadcasts LevelEnd. Update then counts time on the outro camera until it reaches the camera's
 * m_timeOnOutroCamera. It then pushes the hell or the normal completion screen; the normal one is
 * first given the next level, the hell level and the spawn point.
 */
using UnityEngine;


public class LevelEnd : MonoBehaviour
{
	[System.Serializable]
	public class SoundEffects
	{
		public AudioPackage m_levelEndNoise;
	}
	public SoundEffects m_soundEffects;
	
	public string m_levelToLoad;
	public string m_hellLevel;
	public Transform m_startingSpawnPoint;
	public bool m_isThisAHellLevel;

	private bool m_performingOutro;
	private CameraScrolling m_cameraComponent;
	private float m_timeOutroCamUsed;
	
	public GameObject m_levelEndBadge = null;
	
	void Start()
	{
		m_cameraComponent = Camera.mainCamera.GetComponent<CameraScrolling>();
		m_performingOutro = false;
	}
	
	void Update()
	{
		// Going back to the intro camera cancels a running outro and resets its timer.
		if(m_cameraComponent.UsingIntroCamera())
		{
			m_performingOutro = false;
			m_timeOutroCamUsed = 0.0f;
		}

		if(m_performingOutro && m_timeOutroCamUsed < m_cameraComponent.m_timeOnOutroCamera)
		{
			m_timeOutroCamUsed += Time.deltaTime;
			// The outer test stops counting once the limit is reached, so the screen is pushed
			// only once per outro.
			if(m_timeOutroCamUsed >= m_cameraComponent.m_timeOnOutroCamera)
			{
				UIScreenManager uiManager = Game.Instance().GetUIScreenManager();
				if (m_isThisAHellLevel)
				{
					LevelCompletedScreen_Hell screen = uiManager.m_levelCompleteScreen_Hell;
					uiManager.PushScreen(screen);
				}
				else
				{
					Debug.Log("Trying to get work done!");
			        LevelCompletedScreen_Normal screen = uiManager.m_levelCompleteScreen_Normal;
					screen.SetupLevelEnd(m_levelToLoad, m_hellLevel, m_startingSpawnPoint);
					uiManager.PushScreen(screen);
				}
			}
		}
	}
		
	void OnTriggerEnter()
	{
		//PLAY END ANIM (outro) AND END CAMERA MODIFIER*****			
		if (Game.Instance().GetTimeInLevel () > 2)
		{
			m_performingOutro = true;
			m_cameraComponent.BeginOutroCamera();

			if(m_levelEndBadge)
				m_levelEndBadge.SetActiveRecursively(false);
			
			Game.Instance().GetCollectablesManager().CheckpointReached(transform.position, null);

			if(m_soundEffects.m_levelEndNoise)
            {
                m_soundEffects.m_levelEndNoise.PlayIndexed(0);
            }
			Game.BroadcastMessageToAll("LevelEnd", this);
		}
	}
}
