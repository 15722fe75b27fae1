/*
 * Hooks a game object into the game's input manager so that, each frame, it receives the input
 * state of its chosen context through the message named in m_function. It registers when enabled
 * outside a level load, or when a level starts. It unregisters when disabled, except while the
 * application is quitting.
 */
using UnityEngine;

// CLASS GameInputListener ///////////////////////////////////////////////////////
public class GameInputListener : MonoBehaviour
{
	bool mQuit = false;

	// PUBLIC INTERFACE //////////////////////////////////
	public GameObject				m_gameObject;
	public GameInputManager.eInputContext m_context;
	public string					m_function;

	// INTERNAL METHODS //////////////////////////////////
	void Register()
	{
		Game.Instance().GetGameInputManager().Register( this );
	}

	void UnRegister()
	{
		if(mQuit)
        {
            return;
        }

		if(Application.isPlaying)
		{
			Game.Instance().GetGameInputManager().UnRegister( this );
		}
	}

    #region Message Handlers

    // local messages from the component itself
    void OnEnable()
    {
        if (!Application.isLoadingLevel)
            Register();
    }

    // game messages

    void OnLevelStart()
    {
        Register();
    }

    void OnDisable()
    {
        UnRegister();
    }

    #endregion

    #region Unity Events
    void OnApplicationQuit()
	{
		mQuit = true;
	}

	void Reset()
	{
		mQuit = false;
	}

    #endregion
}
