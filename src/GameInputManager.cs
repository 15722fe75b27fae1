/*
 * Gathers Unity input once per frame into a state object for each context and hands that state to
 * registered listeners. Update chooses Menu or GamePlay from the game's mode. It refreshes only
 * that context's cInputState from joystick axes and buttons, the mouse (also turned into emulated
 * touches), acceleration and touches. The on-screen pad then overwrites the axis and buttons, and
 * button down and up edges are worked out. Each listener is then sent the state of the context it
 * asked for. Init must run before Register, Reset or Update, since they use the list and the state
 * array it creates.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameInputManager
{
	// PUBLIC INTERFACE ///////////////////////////////////
	public enum eAxisType
	{
		Horizontal = 0,
		Vertical,
		Max,
	}
	
	public enum eButtonType
	{
		Jump = 0,
		Inertia,
		/// <summary>
		/// Button loops stop here, so with Jump at 0 and Inertia at 1 this equals 2, and slot 2 of
		/// each button array is never written by this class.
		/// </summary>
		LastPhysicalButton,	// this is the last physical button... remaining buttons are not associated with buttons but probably other inputs
		Max,
	}
	
	public enum eButtonMouse
	{
		Left = 0,
		Right = 1,
		Max,
	}
	
	public enum eInputContext
	{
		Menu = 0,
		GamePlay = 1,
		Max
	}
	
	public class cTouch
	{
		internal int m_fingerId;
		internal Vector2 m_position;  
		internal Vector2 m_deltaPos;
		internal float m_deltaTime;   
		internal int m_tapCount;         
    	internal TouchPhase m_phase;
		
		/// <summary>
		/// Copies each field of the Unity Touch into this object.
		/// </summary>
		internal cTouch( Touch t )
		{
			m_fingerId 	= t.fingerId;
			m_position 	= t.position;
			m_deltaPos 	= t.deltaPosition;
			m_deltaTime	= t.deltaTime;
			m_tapCount	= t.tapCount;
			m_phase		= t.phase;
		}
		
		/// <summary>
		/// Used for mouse emulation; the Canceled phase makes hasEnded true until UpdateInput sets
		/// a real phase.
		/// </summary>
		internal cTouch()
		{
			m_fingerId 	= 0;
			m_position 	= new Vector2( 0.0f, 0.0f );
			m_deltaPos 	= new Vector2( 0.0f, 0.0f );
			m_deltaTime	= 0.0f;
			m_tapCount	= 0;
			m_phase		= TouchPhase.Canceled;
		}		
		
		public int fingerId {
			get { return m_fingerId; }
		}

		public Vector2 position {   
			get { return m_position; }
		}

		public Vector2 deltaPosition {
			get { return m_deltaPos; }
		}

		public float deltaTime {    
			get { return m_deltaTime; }
		}

		public int tapCount {
			get { return m_tapCount; }
		}        
	    
	    public TouchPhase phase {    
			get { return m_phase; } 
		}
		
		public bool	hasBegan()
		{
			return m_phase == TouchPhase.Began;
		}
		
		/// <summary>
		/// A canceled touch counts as ended, so callers treat a lost touch like a lifted finger.
		/// </summary>
		public bool	hasEnded()
		{
			return m_phase == TouchPhase.Ended || m_phase == TouchPhase.Canceled;	
		}
	}
	
	/// <summary>
	/// Holds one frame of input for one context; each array is sized by its enum's Max and indexed
	/// by the enum value.
	/// </summary>
	public class cInputState
	{
		internal float[]					m_axis = new float[(int)eAxisType.Max];
		internal float[]					m_axisRaw = new float[(int)eAxisType.Max];
		
		internal bool[]						m_button = new bool[(int)eButtonType.Max];
		internal bool[]						m_buttonDown = new bool[(int)eButtonType.Max];
		internal bool[]						m_buttonUp = new bool[(int)eButtonType.Max];
		internal bool[]						m_touchPadButton = new bool[(int)eButtonType.Max];	// last frame's buttons, touch pad included, for down and up
		
		internal int						m_mouseTouchEmulationCount;
		internal cTouch[]					m_mouseTouchEmulation = new cTouch[(int)eButtonMouse.Max];
		internal Vector3					m_mousePos;
		internal bool[]						m_mouse = new bool[(int)eButtonMouse.Max];
		internal bool[]						m_mouseDown = new bool[(int)eButtonMouse.Max];
		internal bool[]						m_mouseUp = new bool[(int)eButtonMouse.Max];
		
		internal AccelerationEvent[] 		m_accelerationEvents;
		internal Vector3					m_acceleration;
		
		internal cTouch[]					m_touchEvents;
		internal bool						m_multiTouchEnabled;
		
		public float GetAxis( eAxisType axis )
		{
			return m_axis[(int)axis];
		}
		
		public float GetAxisRaw( eAxisType axis )
		{
			return m_axisRaw[(int)axis];
		}
		
		public bool GetButton( eButtonType button )
		{
			return m_button[(int)button];
		}
		
		public bool GetButtonDown( eButtonType button )
		{
			return m_buttonDown[(int)button];
		}
		
		public bool GetButtonUp( eButtonType button )
		{
			return m_buttonUp[(int)button];
		}
		
		public Vector3 GetMousePosition()
		{
			return m_mousePos;
		}
		
		public bool GetMouseButton( eButtonMouse button )
		{
			return m_mouse[(int)button];
		}
		
		public bool GetMouseButtonDown( eButtonMouse button )
		{
			return m_mouseDown[(int)button];
		}
		
		public bool GetMouseButtonUp( eButtonMouse button )
		{
			return m_mouseUp[(int)button];
		}
		
		public AccelerationEvent GetAccelerationEvent( int index )
		{
			return m_accelerationEvents[index];
		}
		
		public Vector3 GetAcceleration()
		{
			return m_acceleration;
		}
		
		public int GetAccelerationEventCount()
		{
			return m_accelerationEvents.Length;
		}
		
		/// <summary>
		/// Emulated mouse touches are counted with the real touches; while m_touchEvents is still
		/// null, only the mouse count is added.
		/// </summary>
		public int GetTouchCount()
		{
			int touchCount = 0;
			if( m_touchEvents != null )
			{
				touchCount += m_touchEvents.Length;
			}
			touchCount += m_mouseTouchEmulationCount;
			return touchCount;
		}
		
		/// <summary>
		/// Mouse-emulated touches come first, then real ones: with one emulated touch and two real
		/// touches, index 0 is the mouse, 1 and 2 map to m_touchEvents[0] and [1], and 3 returns
		/// null.
		/// </summary>
		public cTouch GetTouch( int index )
		{
			if( index >= GetTouchCount() )
			{
				return null;
			}
			if( index < m_mouseTouchEmulationCount )
			{
				return m_mouseTouchEmulation[index];
			}

			return m_touchEvents[index - m_mouseTouchEmulationCount];
		}
		
		public bool GetMultiTouchEnabled()
		{
			return m_multiTouchEnabled;
		}
	}
	
	
	// INTERNAL METHODS //////////////////////////////////

	private string[] eAxisNameLookup = new string[]
	{
		"Horizontal",
		"Vertical"
	};
	
	/// <summary>
	/// These are names from Unity's input settings, indexed by enum value; only buttons below
	/// LastPhysicalButton are looked up, so two entries cover them.
	/// </summary>
	private string[] eButtonNameLookup = new string[]
	{
		"Jump",
		"Inertia",
	};	

	private bool				m_supportMouse;	
	private bool				m_supportJoystick = true;
	private bool				m_supportTouch = true;
	private bool				m_supportAcceleration;	
	/// <summary>
	/// Set by SetInputContext at the start of each Update; UpdateInput writes only the state at
	/// this index.
	/// </summary>
	private eInputContext		m_inputContext;
	private cInputState[]		m_inputState;	
	private List<GameInputListener>	m_inputListeners;
	
	/// <summary>
	/// Mouse input is read only in the editor, while the other sources are always on. An existing
	/// listener list is kept, so calling Init again keeps registrations.
	/// </summary>
	public void Init()
	{
		bool isEditor = Application.isEditor;
		m_supportMouse = isEditor; //sets the mouse flag if you are on an editor
		
		//always supporting joystick, touch, and acceleration input
		m_supportJoystick = true;
		m_supportTouch = true;
		m_supportAcceleration = true;	

		m_inputState = new cInputState[(int)eInputContext.Max];

		for( int i = 0; i < (int)eInputContext.Max; ++i ) //this instances the cInputState and puts it in a good place
		{
			m_inputState[i] = new cInputState();
		}

		if(m_inputListeners == null)
		{
			m_inputListeners = new List<GameInputListener>();		
		}
	}

	/// <summary>
	/// Clear runs on the list before Init, so Init must have run once before this.
	/// </summary>
	public void Reset()
	{
		m_inputListeners.Clear();
		Init();
	}
	
	/// <summary>
	/// Drops every listener ahead of a level start; listeners add themselves back in their own
	/// OnLevelStart.
	/// </summary>
	public void OnLevelStartPre()
	{
		Reset();
	}

	/// <summary>
	/// Unity's bool conversion rejects null and destroyed listeners. A listener already in the list
	/// is not added twice, and true means it was added.
	/// </summary>
	public bool Register( GameInputListener listener )
	{
		if( listener )
		{
			GameInputListener existing = m_inputListeners.Find( (GameInputListener findListener ) => { return findListener == listener; } );
			if ( existing == null )
			{
				m_inputListeners.Add( listener );
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns false when the listener was not in the list.
	/// </summary>
	public bool UnRegister( GameInputListener listener )
	{		
		return m_inputListeners.Remove( listener );		
	}

	void SetInputContext()
	{
		eInputContext newInputContext = eInputContext.Menu;
		if( Game.Instance().IsInGameMode() )
		{
			newInputContext = eInputContext.GamePlay;
		}
		
		m_inputContext = newInputContext;	
	}
	
	/// <summary>
	/// The context is set first so the refresh writes to the right state, and the listeners then
	/// receive the fresh values.
	/// </summary>
	public void Update()
	{
		SetInputContext();
		UpdateInput();
		SendInputToListeners();
	}

	void UpdateInput()
	{
		// The other context's state keeps whatever it held when it was last active.
		cInputState state = m_inputState[(int)m_inputContext];
		
		if(m_supportJoystick)
		{
			for(int axis=0; axis<(int)eAxisType.Max; ++axis)
			{
				state.m_axis[axis] = Input.GetAxis( eAxisNameLookup[axis] );
				state.m_axisRaw[axis] = Input.GetAxisRaw( eAxisNameLookup[axis] );
			}
			for(int button=0; button<(int)eButtonType.LastPhysicalButton; ++button)
			{
				state.m_button[button] = Input.GetButton( eButtonNameLookup[button] );
				state.m_buttonDown[button] = Input.GetButtonDown( eButtonNameLookup[button] );
				state.m_buttonUp[button] = Input.GetButtonUp( eButtonNameLookup[button] );
			}
		}
		
		if(m_supportMouse)
		{
			// Emulated touches are repacked from index 0 each frame, so their count restarts at
			// zero.
			state.m_mouseTouchEmulationCount = 0;
			state.m_mousePos = Input.mousePosition;
			for(int button=0; button<(int)eButtonMouse.Max; ++button)
			{
				state.m_mouse[button] = Input.GetMouseButton(button);
				state.m_mouseDown[button] = Input.GetMouseButtonDown(button);
				state.m_mouseUp[button] = Input.GetMouseButtonUp(button);
				
				TouchPhase phase = TouchPhase.Canceled; 	// default, none!
				// Up is checked before down and held, so a button released this frame reports
				// Ended.
				if(Input.GetMouseButtonUp(button))			phase = TouchPhase.Ended; 		// ended
				else if(Input.GetMouseButtonDown(button))	phase = TouchPhase.Began; 		// began
				else if(Input.GetMouseButton(button))		phase = TouchPhase.Moved; 		// moved
																							// no equiv for stationary..
				if(phase != TouchPhase.Canceled)
				{
					cTouch t = new cTouch();
					
					// The left button gives finger id 0 and the right gives -1.
					t.m_fingerId = -(button);
					t.m_phase = phase;					
					t.m_position = new Vector2( Input.mousePosition.x, Input.mousePosition.y );					
										
					state.m_mouseTouchEmulation[(state.m_mouseTouchEmulationCount++)] = t;
				}
				else
				{
					state.m_mouseTouchEmulation[button] = null;
				}
			}
		}
		
		if(m_supportAcceleration)
		{
			state.m_accelerationEvents = Input.accelerationEvents;
			state.m_acceleration = Input.acceleration;
		}
		
		if(m_supportTouch)
		{
			state.m_multiTouchEnabled = Input.multiTouchEnabled;
			// A new array is built each frame at the current touch count; with no fingers it is
			// empty, not null.
			state.m_touchEvents = new cTouch[Input.touchCount];
			for( int touch=0; touch<Input.touchCount; ++touch )
			{				
				state.m_touchEvents[touch] = new cTouch( Input.GetTouch( touch ) );
			}				
		}

		// Emulate Joystick Input
		if (state.GetTouchCount() > 0)
		{
			// Runs whenever any touch exists, mouse emulation included, and replaces the joystick
			// values read above.
			UpdateVirtualControls();
		}
		
		// Down and up from the buttons as they now stand, the touch pad's included; with no finger left
		// on the screen this still runs, so the last finger's lift reports the release.
		if(m_supportTouch)
		{
			for(int button=0; button<(int)eButtonType.LastPhysicalButton; ++button)
			{
				// Example: Jump false last frame and true now gives down true and up false; held
				// again next frame, both are false.
				state.m_buttonDown[button] = state.m_button[button] && !state.m_touchPadButton[button];
				state.m_buttonUp[button] = !state.m_button[button] && state.m_touchPadButton[button];
				state.m_touchPadButton[button] = state.m_button[button];
			}
		}
	}

	void UpdateVirtualControls()
	{
		cInputState state = m_inputState[(int)m_inputContext];
		
		// Only in game mode: the game screen is read as a GameScreen. The pad's horizontal
		// direction goes into axis 0, both smoothed and raw, and jump and inertia go into buttons
		// 0 and 1. The vertical axis keeps its joystick value.
		if( Game.Instance().IsInGameMode() && m_supportTouch )
		{
			//gets the UI Screen from the Game
			UIScreen mScreen = Game.Instance().GetUIScreenManager().m_gameScreen;
			//sets up stuff
			GameScreen gScreen = ((GameScreen)mScreen);
			GameScreen.DPad dpad = gScreen.GetDPad();
			state.m_axis[0] = dpad.GetDirection().x;
			state.m_axisRaw[0] = dpad.GetDirection().x;
			state.m_button[0] = dpad.IsJumpPressed();
			state.m_button[1] = dpad.IsInertiaPressed();
		}
	}

	void SendInputToListeners()
	{
		foreach (GameInputListener listener in m_inputListeners.ToArray())	// a listener may unregister while handling its input
		{
			// BroadcastMessage also reaches the object's children. Each listener gets the state of
			// its own context, which may not have been refreshed this frame, and an object with no
			// receiver is not an error.
			listener.m_gameObject.BroadcastMessage(listener.m_function, m_inputState[(int)listener.m_context] , SendMessageOptions.DontRequireReceiver);
		}
	}
}
