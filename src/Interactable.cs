/*
 * A touchable scene object that registers with the interactable manager the same way input
 * listeners do, and switches between Off and On as touches arrive. Each real state change runs the
 * OnNotifyEnabled or OnNotifyDisabled hook. It then sends OnInteractableStateChange, carrying the
 * old state, the new state and the sender, to each object in m_stateChangeListeners.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
    public enum eInteractableForm
    {
		All = 0,
        Pax,
        Mole,
		Cactus,
		Moth,
		Kudzu,
		Jellyfish,
    }

    public enum eState
    {
        Off = 0,
        On,
    }
	 
	public abstract class iInteractableMessageData
	{
		protected iInteractableMessageData() {}
	}
	
	[System.Serializable]
	public class InteractableStateChange : iInteractableMessageData
	{
		public InteractableStateChange() {}
		
		public eState m_oldState;
		public eState m_destState;
		public Interactable	m_sender;
	}

	// PRIVATE DATA
	bool mQuit = false;
	protected eState m_state = eState.Off;

	// PUBLIC DATA
	public eInteractableForm m_AvailableForm;
	public GameObject[] m_stateChangeListeners;
    protected Vector2 m_positionStart = new Vector2();
    protected Vector2 m_positionEnd = new Vector2();

	void Register()
	{
		Game.Instance().GetInteractableManager().RegisterInteractable( this );
	}

	void UnRegister()
	{
		if(mQuit)
        {
            return;
        }

		if(Application.isPlaying)
		{
			Game.Instance().GetInteractableManager().UnRegisterInteractable( this );
		}
	}

	// GENERIC INTERACTIBLE BEHAVIOUR

	protected void ListenerNotify(string message, iInteractableMessageData messageData)
	{
		foreach (GameObject ntfy in m_stateChangeListeners)
		{
			// SendMessage reaches only that object, not its children; objects without a handler
			// are skipped.
			ntfy.SendMessage(message, messageData, SendMessageOptions.DontRequireReceiver);
		}
	}

    /// <summary>
    /// The start position is taken only on the change from Off to On, while the end position
    /// follows every touch.
    /// </summary>
    public virtual void OnTouch( Vector2 pos)
    {
        if( m_state == eState.Off )
        {
            SetState( eState.On);
            m_positionStart = pos;
        }
        m_positionEnd = pos;
    }

    /// <summary>
    /// Unlike OnTouchEnd, an abort leaves m_positionEnd at the last touch position.
    /// </summary>
    public virtual void OnTouchAbort()
    {
        if( m_state == eState.On)
        {
            SetState( eState.Off );
        }
    }

    public virtual void OnTouchEnd( Vector2 pos)
    {
        m_positionEnd = pos;
        if (m_state == eState.On)
        {
            SetState(eState.Off);
        }
    }
	
	protected virtual void SetState( eState newState )
	{
		// Setting the current state again does nothing and sends no message.
		if( newState!=m_state )
		{
			// The hooks run before m_state changes, so within them m_state still holds the old
			// state.
			switch( newState )
			{
				case eState.Off:	OnNotifyDisabled();	break;
				case eState.On:		OnNotifyEnabled();	break;
			}
			
			eState oldState = m_state;
			m_state = newState;

			InteractableStateChange messageData = new InteractableStateChange();
			messageData.m_oldState = oldState;
			messageData.m_destState = newState;
			messageData.m_sender = this;
			ListenerNotify("OnInteractableStateChange", messageData);
		}
	}

	public virtual void OnNotifyEnabled( )	{}	
	public virtual void OnNotifyDisabled( )	{}
	
	public eInteractableForm GetInteractableForm()
	{
		return m_AvailableForm;
	}
	#region Message Handlers

	// local messages from the component itself
	void OnEnable()
	{
		if(!Application.isLoadingLevel)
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
