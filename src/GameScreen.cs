/*
 * Runs the in-game HUD screen. A state machine fades the view in from black, scales the level's
 * title in and out, then brings in the pause, consumable, scrap and bonus-time panels and shows
 * the on-screen controls. Once controls are shown, each OnUpdate has the nested DPad read the
 * current layout's buttons into a direction and jump/inertia flags, and the nested
 * BonusLevelIndicator counts down any bonus level's time. Awake picks the control layout and finds
 * a BonusLevel before the screen is pushed. OnScreenStatusChange then starts, restores or hides
 * the HUD as other screens cover or uncover it, and the public handlers pause the game or spend
 * inventory consumables on the player's HermesController.
 */
using UnityEngine;

[AddComponentMenu("UI/Screens/GameScreen")]
public class GameScreen : UIScreen
{
	/// <summary>
	/// Holds the inspector-assigned control layouts and turns the current layout's button states
	/// into movement input on each update; only the layout at m_currControlLayout is read or shown.
	/// </summary>
	[System.Serializable]
	public class DPad
	{
		/// <summary>
		/// One set of on-screen buttons plus flags for which device kinds may use it and which it
		/// is the default for; any button may be left null and is then skipped everywhere.
		/// </summary>
		[System.Serializable]
		public class ControlsLayout
		{
			public bool m_usableOnPC = true;
			public bool m_usableOnIPhone = false;
			public bool m_usableOnIPad = false;
			public bool m_usableOnAndroidPhone = false;
			public bool m_usableOnAndroidTablet = false;
			public string m_layoutName = string.Empty;
			public UIButton m_inertiaButton;
			public UIButton m_jumpButton;
			public UIButton m_leftButton;
			public UIButton m_rightButton;
			public bool m_defaultIPhoneLayout;
			public bool m_defaultIPadLayout;
			public bool m_defaultAndroidPhoneLayout;
			public bool m_defaultAndroidTabletLayout;
			public bool m_defaultPCLayout;
			public bool m_usesTilt;

			/// <summary>
			/// Resets each assigned button to NORMAL before hiding or showing it, so the next
			/// OnUpdate does not read a stale ACTIVE state from a button that was held when its
			/// layout was hidden.
			/// </summary>
			public void SetHidden(bool bHidden)
			{
				if (null != m_inertiaButton)
				{
					m_inertiaButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
					m_inertiaButton.Hide(bHidden);
				}
				if (null != m_jumpButton)
				{
					m_jumpButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
					m_jumpButton.Hide(bHidden);
				}
				if (null != m_leftButton)
				{
					m_leftButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
					m_leftButton.Hide(bHidden);
				}
				if (null != m_rightButton)
				{
					m_rightButton.SetControlState(UIButton.CONTROL_STATE.NORMAL);
					m_rightButton.Hide(bHidden);
				}
			}
		}

		/// <summary>
		/// Indexed by the control-scheme number that Game stores and Awake restores.
		/// </summary>
		public ControlsLayout[] m_controlsLayouts;

		/// <summary>
		/// Index of the layout that OnUpdate reads and Hide leaves visible; SetControlLayoutIndex
		/// stores it without a range check.
		/// </summary>
		private int m_currControlLayout = 0;
		/// <summary>
		/// Only x is ever written, to -1, 0 or +1; y keeps its default of zero.
		/// </summary>
		private Vector2 m_direction;
		private bool m_jumpPressed = false;
		private bool m_inertiaPressed = false;

		public Vector2 GetDirection() { return m_direction; }
		public bool IsJumpPressed() { return m_jumpPressed; }
		public bool IsInertiaPressed() { return m_inertiaPressed; }
		public int GetControlLayoutIndex() { return m_currControlLayout; }
		public void SetControlLayoutIndex(int index) { m_currControlLayout = index; }

		/// <summary>
		/// Usability follows RFPlatform.IsAndroidPad: tablets read m_usableOnAndroidTablet and
		/// every other device reads m_usableOnAndroidPhone. Callers must pass an index inside
		/// m_controlsLayouts.
		/// </summary>
		public bool IsValidLayout(int index)
		{
			if( RFPlatform.IsAndroidPad() )
			{
				return m_controlsLayouts[index].m_usableOnAndroidTablet;
			}
			else
			{
				return m_controlsLayouts[index].m_usableOnAndroidPhone;
			}
		}

		/// <summary>
		/// Scans every layout for the tablet or phone default flag, using the same platform split
		/// as IsValidLayout. If several are flagged the last one wins; -1 means none is flagged,
		/// and Awake then falls back to GetFirstValidLayout.
		/// </summary>
		public int GetDefaultLayout()
		{
			int defaultLayoutIndex = -1;

			if( RFPlatform.IsAndroidPad() )
			{
				for( int index = 0; index < m_controlsLayouts.Length; index++ )
				{
					if( m_controlsLayouts[index].m_defaultAndroidTabletLayout == true )
					{
						defaultLayoutIndex = index;
					}
				}
			}
			else
			{
				for( int index = 0; index < m_controlsLayouts.Length; index++ )
				{
					if( m_controlsLayouts[index].m_defaultAndroidPhoneLayout == true )
					{
						defaultLayoutIndex = index;
					}
				}
			}

			return defaultLayoutIndex;
		}

		/// <summary>
		/// Walks indices upward from 0 and returns the first usable one, or -1 after every index
		/// fails; with usable flags false, true, true it returns 1.
		/// </summary>
		public int GetFirstValidLayout()
		{
			int retVal = 0;

			bool foundLayout = false;
			while( !foundLayout )
			{
				if( IsValidLayout( retVal ) == true )
				{
					return retVal;
				}

				retVal++;
				if( retVal >= m_controlsLayouts.Length )
				{
					foundLayout = true;
				}
			}

			return -1;
		}

		/// <summary>
		/// Searches forward from the current index, wrapping past the end to 0. With three layouts,
		/// current 2 and only layout 0 usable, it returns 0; if the current layout is the only
		/// usable one, the search comes back around to it.
		/// </summary>
		public int GetNextValidLayout()
		{
			int nextControlLayout = m_currControlLayout + 1;

			bool foundLayout = false;
			while( !foundLayout )
			{
				// wrap around if we've gone out-of-bounds
				if( nextControlLayout >= m_controlsLayouts.Length )
				{
					nextControlLayout = 0;
				}

				// make sure this one is valid for this platform
				if( IsValidLayout( nextControlLayout ) == true )
				{
					foundLayout = true;

					return nextControlLayout;
				}

				nextControlLayout++;
			}

			return -1;
		}

		/// <summary>
		/// Mirror of GetNextValidLayout that searches backward, wrapping below 0 to the last index;
		/// with current 0 and three usable layouts it returns 2.
		/// </summary>
		public int GetPrevValidLayout()
		{
			int prevControlLayout = m_currControlLayout - 1;

			bool foundLayout = false;
			while( !foundLayout )
			{
				if( prevControlLayout < 0 )
				{
					prevControlLayout = m_controlsLayouts.Length - 1;
				}

				// make sure this one is valid for this platform
				if( IsValidLayout( prevControlLayout ) == true )
				{
					foundLayout = true;

					return prevControlLayout;
				}

				prevControlLayout--;
			}

			return -1;
		}

		/// <summary>
		/// Hides every non-current layout regardless of bHidden and applies bHidden only to the
		/// current one, so this call never leaves more than one layout showing.
		/// </summary>
		public void Hide(bool bHidden)
		{
			for (int index = 0; index < m_controlsLayouts.Length; index++)
			{
				ControlsLayout layout = m_controlsLayouts[index];
				if (index == m_currControlLayout)
				{
					layout.SetHidden(bHidden);
				}
				else
				{
					layout.SetHidden(true);
				}
			}
		}

		/// <summary>
		/// Polls instead of reacting to button events: a button counts as pressed only while its
		/// controlState is ACTIVE, and a null button counts as released.
		/// </summary>
		public void OnUpdate(float dt)
		{
			ControlsLayout activeLayout = m_controlsLayouts[m_currControlLayout];
			bool bInertiaPressed = false;
			if (null != activeLayout.m_inertiaButton)
			{
				bInertiaPressed = activeLayout.m_inertiaButton.controlState == UIButton.CONTROL_STATE.ACTIVE;
			}
			bool bJumpPressed = false;
			if (null != activeLayout.m_jumpButton)
			{
				bJumpPressed = activeLayout.m_jumpButton.controlState == UIButton.CONTROL_STATE.ACTIVE;
			}
			bool bLeftPressed = false;
			if (null != activeLayout.m_leftButton)
			{
				bLeftPressed = activeLayout.m_leftButton.controlState == UIButton.CONTROL_STATE.ACTIVE;
			}
			bool bRightPressed = false;
			if (null != activeLayout.m_rightButton)
			{
				bRightPressed = activeLayout.m_rightButton.controlState == UIButton.CONTROL_STATE.ACTIVE;
			}

			// Left and right cancel out: both held gives x = 0, left alone -1, right alone +1.
			m_direction.x = 0.0f;
			if (bLeftPressed) m_direction.x -= 1.0f;
			if (bRightPressed) m_direction.x += 1.0f;

			m_jumpPressed = bJumpPressed;
			m_inertiaPressed = bInertiaPressed;
		}
	}

	/// <summary>
	/// Timer HUD for a level that has a BonusLevel. It moves from Waiting to Normal while counting
	/// down, to FinalCountdown for the last m_finalCountdownBegin seconds, and to Done when time
	/// runs out.
	/// </summary>
	[System.Serializable]
	public class BonusLevelIndicator
	{
		/// <summary>
		/// Hidden is used when the scene has no BonusLevel; Waiting lasts until the GameScreen
		/// reaches Idle.
		/// </summary>
		public enum State
		{
			Hidden,
			Waiting,
			
			Normal, // showing normal "time's counting down" stuff
			FinalCountdown,

			Done,
		}

		public SpriteText m_timerText;
		public SpriteText m_finalCountdownText;
		public SimpleSprite m_backdrop;

		/// <summary>
		/// Seconds left at which Normal hands over to FinalCountdown. m_minScale and the two
		/// colours are the end points each countdown digit shrinks and fades toward during its
		/// second.
		/// </summary>
		public float m_finalCountdownBegin = 4.0f;
		public float m_minScale = 0.2f;
		public Color m_startColor = new Color(1.0f, 1.0f, 1.0f, 0.75f);
		public Color m_endColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);


		private State m_currState;

		/// <summary>
		/// Set only when Awake finds a BonusLevel; Normal and FinalCountdown read its times, so
		/// they must not be entered without it.
		/// </summary>
		private BonusLevel m_bonusLevel;

		public State GetState() { return m_currState; }

		public void SetBonusLevel(BonusLevel bonusLevel)
		{
			m_bonusLevel = bonusLevel;
		}

		/// <summary>
		/// Hides only the two text fields and leaves the backdrop alone; IsHidden is checked first
		/// so an already hidden field is not hidden again.
		/// </summary>
		public void HideAll()
		{
			if (!m_timerText.IsHidden()) m_timerText.Hide(true);
			if (!m_finalCountdownText.IsHidden()) m_finalCountdownText.Hide(true);
		}

		/// <summary>
		/// Stores the state, then runs its entry action. FinalCountdown shows the large text empty,
		/// so no old digit appears before the next OnUpdate fills it in.
		/// </summary>
		public void SetState(State destState)
		{
			m_currState = destState;
			switch (m_currState)
			{
				case State.Hidden:
					{
					}
					break;
				case State.Waiting:
					{
					}
					break;
				case State.Normal:
					{
						m_timerText.Hide(false);
					}
					break;
				case State.FinalCountdown:
					{
						m_finalCountdownText.Hide(false);
						m_finalCountdownText.Text = string.Empty;
					}
					break;
				case State.Done:
					{
						HideAll();
					}
					break;
				default:
					Debug.LogError("Unknown/unsupported bonus level state encountered!");
					break;
			}
		}

		/// <summary>
		/// Used when the GameScreen comes back on top after being covered. Unlike SetState, it
		/// reshows both texts in FinalCountdown, because the timer text stays in use there, and it
		/// leaves the countdown text as it was.
		/// </summary>
		public void UnhideForState()
		{
			switch(m_currState)
			{
				case State.Hidden:
					{
					}
					break;
				case State.Waiting:
					{
					}
					break;
				case State.Normal:
					{
						m_timerText.Hide(false);
					}
					break;
				case State.FinalCountdown:
					{
						m_timerText.Hide(false);
						m_finalCountdownText.Hide(false);
					}
					break;
				case State.Done:
					{
						HideAll();
					}
					break;
				default:
					Debug.LogError("Unknown/unsupported bonus level state encountered!");
					break;
			}
		}

		/// <summary>
		/// Writes the time left as m:ss into the timer text and returns the raw remaining seconds.
		/// With 125.7 s left, minutes is 2 and seconds is (int)5.7 = 5, giving 2:05. Above nine
		/// minutes it shows the fixed 9:99, and a slightly negative time such as -0.3 s shows 0:00.
		/// </summary>
		private float UpdateCountdownText()
		{
			float bonusTime = m_bonusLevel.m_bonusLevelTime;
			float elapsedTime = m_bonusLevel.GetTimeInLevelSoFar();
			float remaining = bonusTime - elapsedTime;

			float time = remaining;
			int minutes;
			int seconds;
			if( time > (9.0f * 60.0f) )
			{
				minutes = 9;
				seconds = 99;
			}
			else
			{
				minutes = (int)( time / 60.0f );
				time = Mathf.Max( 0.0f, time - minutes * 60 );
				seconds = (int)time;
			}

			
			string text = string.Format( "{0:0}:{1:00}", minutes, seconds );
			// Assigns only when the string differs, so frames where the second has not ticked skip
			// the text update.
			if (m_timerText.Text != text) m_timerText.Text = text;

			return remaining;
		}

		/// <summary>
		/// Called on every GameScreen update except while that screen is Hidden or WaitingToFadeIn;
		/// only Normal and FinalCountdown do any work.
		/// </summary>
		public void OnUpdate(float dt)
		{
			switch (m_currState)
			{
				case State.Hidden:
					{
					}
					break;
				case State.Waiting:
					{
					}
					break;
				case State.Normal:
					{
						float remaining = UpdateCountdownText();

						// switch to final countdown state?
						if (remaining <= m_finalCountdownBegin)
						{
							SetState(State.FinalCountdown);
						}
					}
					break;
				case State.FinalCountdown:
					{
						float remaining = UpdateCountdownText();
						// Shows whole seconds rounded up, so 2.3 s left reads 3 and the digit
						// changes exactly on each second.
						int remainderCeil = Mathf.CeilToInt( remaining );
						string text = remainderCeil.ToString();
						if (text != m_finalCountdownText.Text) m_finalCountdownText.Text = text;

						// scale text and interpolate color
						float floor = Mathf.Floor(remaining);
						// interpOffset is the share of the current second already used up. At 2.3
						// s left it is 1 - 0.3 = 0.7, so with the defaults scale = Lerp(1, 0.2,
						// 0.7) = 0.44: each digit starts full size and then shrinks and fades as
						// its second passes.
						float interpOffset = 1.0f - (remaining - floor);
						float scale = Mathf.Lerp( 1.0f, m_minScale, interpOffset );
						Color color = Color.Lerp( m_startColor, m_endColor, interpOffset );
						m_finalCountdownText.transform.localScale = new Vector3( scale, scale, 1.0f );
						m_finalCountdownText.SetColor( color );

						// time up!
						if (remaining <= 0.0f)
						{
							// Done hides both texts, so the timer does not stay on screen showing
							// 0:00.
							SetState(State.Done);
						}
					}
					break;
				case State.Done:
					{
						// stay inert
					}
					break;
				default:
					Debug.LogError("Unknown/unsupported bonus level state encountered!");
					break;
			}
		}
	}

	/// <summary>
	/// Each panel may be left unassigned; every method here that touches a panel checks it for null
	/// first.
	/// </summary>
	public UIPanel m_pausePanel;
	public UIPanel m_scrapPanel;
	public UIPanel m_timePanel;

	/// <summary>
	/// When false, Start deactivates the consumable panel, and SetPanelsHidden, StartPanels and the
	/// dismiss path leave it alone.
	/// </summary>
	public bool m_consumablesEnabled;
	public UIPanel m_useConsumablePanel;

	public SpriteText m_scrapCurrAmount;
	public SpriteText m_scrapTotalAmount;
	public SpriteText m_scrapDivider;
	public SimpleSprite m_scrapIcon;

	public UIButton m_pauseButton;
	public UIButton m_useConsumableButton;

	public SimpleSprite m_scrapBackdrop;

	/// <summary>
	/// StartPanels uses the inferno pair when the collectables manager reports inferno scrap and
	/// the normal pair otherwise; the icon colour goes to m_scrapIcon.
	/// </summary>
	public Color m_normalScrapTextColor		= Color.white;
	public Color m_normalScrapIconColor		= Color.white;
	public Color m_infernoScrapTextColor	= Color.red;
	public Color m_infernoScrapIconColor	= Color.red;
	

	public SimpleSprite m_fadeOutSprite;
	public float m_fadeInMaxTime = 0.35f;
	/// <summary>
	/// Counts down from m_fadeInMaxTime; with the default 0.35 s, the fade sprite's alpha is 0.5
	/// after 0.175 s.
	/// </summary>
	private float m_fadeTimer;


	public SpriteText m_levelIntroText;
	public float m_introTextAlpha = 0.85f;
	/// <summary>
	/// The title scales in and out vertically over m_introTextScaleMaxTime each way, and it stays
	/// at full size for m_introTextIdleMaxTime in between.
	/// </summary>
	public float m_introTextScaleMaxTime = 0.2f;
	public float m_introTextIdleMaxTime = 1.0f;
	private float m_introScaleTimer;
	private float m_introIdleTime;
	public float m_controlsAppearTimeMax = 0.25f;

	private float m_controlsAppearTimer;

	public DPad m_DPad;

	public BonusLevelIndicator m_bonusLevelIndicator;

	/// <summary>
	/// After a push, the states run in declaration order from WaitingToFadeIn to Idle, and
	/// WaitingToFadeIn lasts a single update. Hidden is used when the level has no controls HUD.
	/// </summary>
	private enum State
	{
		Hidden,
		WaitingToFadeIn,
		FadeIn,
		IntroTextAppear,
		IntroTextIdle,
		IntroTextVanishControlsAppear,
		Idle,
	}
	private State m_currState;

	/// <summary>
	/// This screen's record of the chosen scheme. Awake copies the DPad index into it, but
	/// SetCurrentControlsIndex changes only this field and Game's value, not the DPad's index.
	/// </summary>
	private int m_activeButtonLayout = 0;

	public DPad GetDPad()
	{
		return m_DPad;
	}

	/// <summary>
	/// Chooses the starting layout through fallbacks: the scheme saved in Game, else the platform
	/// default, else the first usable layout, else 0 with an error logged. The result is written
	/// back to Game so that Game and the DPad agree.
	/// </summary>
	void Awake()
	{
		// get last known control scheme:
		int nScheme = Game.Instance().GetCurrentControlScheme();
		if( nScheme == -1 )
		{
			// get default control scheme for this platform
			nScheme = m_DPad.GetDefaultLayout();

			if( nScheme == -1 )
			{
				nScheme = m_DPad.GetFirstValidLayout();
				if( nScheme == -1 )
				{
					Debug.LogError( "FOUND NO VALID LAYOUTS!" );
					nScheme = 0;
				}
			}
		}

		m_DPad.SetControlLayoutIndex( nScheme );
		m_activeButtonLayout = m_DPad.GetControlLayoutIndex();
		Game.Instance().SetCurrentControlScheme( m_DPad.GetControlLayoutIndex() );

		// Panels stay deactivated until StartPanels brings them in during the intro sequence.
		SetPanelsHidden(true);

		// bonus Level
		BonusLevel bonusLevel = FindObjectOfType(typeof(BonusLevel)) as BonusLevel;
		if (null != bonusLevel)
		{
			m_bonusLevelIndicator.SetBonusLevel(bonusLevel);
			m_bonusLevelIndicator.SetState(BonusLevelIndicator.State.Waiting);
		}
		else
		{
			m_bonusLevelIndicator.SetState(BonusLevelIndicator.State.Hidden);
		}
	}

	// Use this for initialization
	void Start()
	{
		// All layouts start hidden; the current one is shown when the intro reaches
		// IntroTextVanishControlsAppear.
		m_DPad.Hide(true);

		if( !this.m_consumablesEnabled )
		{
			m_useConsumablePanel.gameObject.SetActiveRecursively( false );
		}
	}
	
	// Update is called once per frame
	public override void OnUpdate(float uiDT)
	{
		// state updating
		switch (m_currState)
		{
			// Hidden and WaitingToFadeIn return early, so the non-modal popup, bonus indicator and
			// scrap totals update only from FadeIn onward.
			case State.Hidden:
				return;		// nothing to do;


			case State.WaitingToFadeIn:
				{
					SetState(State.FadeIn);
				}
				return;
			case State.FadeIn:
				{
					// wait until fade in completes
					m_fadeTimer = Mathf.Max(m_fadeTimer - uiDT, 0.0f);
					// Alpha falls from 1 to 0 as the timer drains, fading the covering sprite
					// away.
					float alpha = m_fadeTimer / m_fadeInMaxTime;
					UIUtils.SetAlpha(m_fadeOutSprite, alpha);
					if (m_fadeTimer <= 0.0f)
					{
						SetState(State.IntroTextAppear);
					}
				}
				break;
			case State.IntroTextAppear:
				{
					// scale in the text...
					m_introScaleTimer = Mathf.Max(m_introScaleTimer - uiDT, 0.0f);
					// Scales only the y axis, from 0 up to 1; with the default 0.2 s, the scale is
					// 0.5 halfway through.
					float scale = 1.0f - (m_introScaleTimer / m_introTextScaleMaxTime);
					Vector3 localScale = m_levelIntroText.transform.localScale;
					m_levelIntroText.transform.localScale = new Vector3(localScale.x, scale, localScale.z);
					if (m_introScaleTimer <= 0.0f)
					{
						SetState(State.IntroTextIdle);
					}
				}
				break;
			case State.IntroTextIdle:
				{
					// sit idle....
					m_introIdleTime = Mathf.Max(m_introIdleTime - uiDT, 0.0f);
					if (m_introIdleTime <= 0.0f)
					{
						SetState(State.IntroTextVanishControlsAppear);
					}
				}
				break;
			case State.IntroTextVanishControlsAppear:
				{
					// scale out the text
					m_introScaleTimer = Mathf.Max(m_introScaleTimer - uiDT, 0.0f);
					// Reverse of the appear phase, with y scale going from 1 down to 0. The DPad
					// is already polled here, so movement works while the title vanishes.
					float scale = m_introScaleTimer / m_introTextScaleMaxTime;
					Vector3 localScale = m_levelIntroText.transform.localScale;
					m_levelIntroText.transform.localScale = new Vector3(localScale.x, scale, localScale.z);
					if (m_introScaleTimer <= 0.0f)
					{
						SetState(State.Idle);
					}

					m_DPad.OnUpdate(uiDT);
				}
				break;
			case State.Idle:
				{
					// Starts the bonus timer on the first Idle update, once the intro has
					// finished.
					if (m_bonusLevelIndicator.GetState() == BonusLevelIndicator.State.Waiting)
					{
						m_bonusLevelIndicator.SetState(BonusLevelIndicator.State.Normal);
					}

					m_DPad.OnUpdate(uiDT);
				}
				break;
			default:
				Debug.LogError("Unknown/unsupported state encountered!");
				break;
		}

		// Runs after the state work on every update that did not return early.
		Game.Instance().GetUIScreenManager().m_nonModalPopUp.OnUpdate(uiDT);
		
		m_bonusLevelIndicator.OnUpdate( uiDT );
		DoScrapTotalsUI();
	}

	/// <summary>
	/// Copies the collected and total scrap values from the collectables manager into the two text
	/// fields, writing only on change; either field may be null.
	/// </summary>
	private void DoScrapTotalsUI()
	{
		int currAmt = Game.Instance().GetCollectablesManager().GetValueOfRecievedCollectables();
		int totalAmt = Game.Instance().GetCollectablesManager().GetValueOfCollectables();

		if (null != m_scrapCurrAmount)
		{
			string currText = m_scrapCurrAmount.Text;
			string text = currAmt.ToString();
			if (currText != text)
			{
				m_scrapCurrAmount.Text = text;
			}
		}

		if (null != m_scrapTotalAmount)
		{
			string currText = m_scrapTotalAmount.Text;
			string text = totalAmt.ToString();
			if (currText != text)
			{
				m_scrapTotalAmount.Text = text;
			}
		}
	}

	/// <summary>
	/// Sets the pause screen's mode to InGame before pushing it, so the screen is configured before
	/// it is shown.
	/// </summary>
	public void OnPauseButtonHit()
	{
		UIScreenManager uiScreenManager = Game.Instance().GetUIScreenManager();

		uiScreenManager.m_pauseScreen.SetPauseScreenMode(PauseScreen.PauseScreenMode.InGame);
		uiScreenManager.PushScreen(uiScreenManager.m_pauseScreen);
	}

	/// <summary>
	/// One press tries all four consumables in turn. Each is spent only if its effect is not
	/// already active and at least one is in the inventory, so a single press can use several
	/// items.
	/// </summary>
	public void OnUseConsumableHit()
	{
		OnUseMagnet();
		OnUseForceFieldBreaker();
		OnUseScrapMultiplier();
		OnUseInvincibility();
	}
	
	/// <summary>
	/// Removes one Magnet from the inventory and activates it on the player's HermesController;
	/// does nothing when the magnet is already active or the count is 0.
	/// </summary>
	public void OnUseMagnet()
	{
		HermesController co = Game.Instance().GetPlayerObject().GetComponent<HermesController>();
		if(
			false == co.IsMagnetActivated() &&
			0 < Game.Instance().GetInventoryManager().GetItemCount( InventoryItem.EItemType.Magnet ) )
		{
			Game.Instance().GetInventoryManager().RemoveItem( InventoryItem.EItemType.Magnet, 1 );
			Game.Instance().GetPlayerObject().GetComponent<HermesController>().ActivateMagnet();
		}
	}

	/// <summary>
	/// Same check, spend and activate pattern as OnUseMagnet, for the ForceFieldBreaker item.
	/// </summary>
	public void OnUseForceFieldBreaker()
	{
		HermesController co = Game.Instance().GetPlayerObject().GetComponent<HermesController>();
		if(
			false == co.IsForceFieldBreakerActivated() &&
			0 < Game.Instance().GetInventoryManager().GetItemCount( InventoryItem.EItemType.ForceFieldBreaker ) )
		{
			Game.Instance().GetInventoryManager().RemoveItem( InventoryItem.EItemType.ForceFieldBreaker, 1 );
			Game.Instance().GetPlayerObject().GetComponent<HermesController>().ActivateForceFieldBreaker();
		}
	}

	/// <summary>
	/// Same pattern as OnUseMagnet, for the ScrapMultiplier item.
	/// </summary>
	public void OnUseScrapMultiplier()
	{
		HermesController co = Game.Instance().GetPlayerObject().GetComponent<HermesController>();
		if(
			false == co.IsScrapMultiplierActivated() &&
			0 < Game.Instance().GetInventoryManager().GetItemCount( InventoryItem.EItemType.ScrapMultiplier ) )
		{
			Game.Instance().GetInventoryManager().RemoveItem( InventoryItem.EItemType.ScrapMultiplier, 1 );
			Game.Instance().GetPlayerObject().GetComponent<HermesController>().ActivateScrapMultiplier();
		}
	}

	/// <summary>
	/// Same pattern as OnUseMagnet, for the Invincibility item.
	/// </summary>
	public void OnUseInvincibility()
	{
		HermesController co = Game.Instance().GetPlayerObject().GetComponent<HermesController>();
		if(
			false == co.IsInvinicibilityActivated() &&
			0 < Game.Instance().GetInventoryManager().GetItemCount( InventoryItem.EItemType.Invincibility ) )
		{
			Game.Instance().GetInventoryManager().RemoveItem( InventoryItem.EItemType.Invincibility, 1 );
			Game.Instance().GetPlayerObject().GetComponent<HermesController>().ActivateInvincibility();
		}
	}

	public int GetCurrentControlsIndex()
	{
		return m_activeButtonLayout;
	}
	
	public void SetCurrentControlsIndex( int schemeIn )
	{
		m_activeButtonLayout = schemeIn;
		// set the player's controls:
		Game.Instance().SetCurrentControlScheme( schemeIn );
	}

	/// <summary>
	/// Returns false for a null DPad or layout array and for any out-of-range index, so callers may
	/// pass unchecked values such as -1.
	/// </summary>
	public bool IsTiltControlScheme( int indexIn )
	{
		if( m_DPad != null &&
			m_DPad.m_controlsLayouts != null &&
			m_DPad.m_controlsLayouts.Length > indexIn &&
			indexIn >= 0 )
		{
			return m_DPad.m_controlsLayouts[ indexIn ].m_usesTilt;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Movement input is read by polling in DPad.OnUpdate; these button callbacks do nothing.
	/// </summary>
	public void OnLeftButtonHit()
	{
	}

	public void OnRightButtonHit()
	{
	}


	public void OnJumpButtonHit()
	{
	}
	
	public void OnInertiaButtonHit()
	{
	}

	/// <summary>
	/// App pause and the back button both open the pause screen when AllowGoToPause permits. Both
	/// return true either way, so the event counts as handled even during the intro.
	/// </summary>
	public override bool HandleSystemEvent( SystemEvent evt )
	{
		System.Type evtType = evt.GetType();
		if( evtType == typeof(SystemEvent_OnAppPaused) )
		{
			if( true == AllowGoToPause() )
			{
				OnPauseButtonHit();
			}
			return true;
		}
		else if( evtType == typeof(SystemEvent_BackButtonPressed) )
		{
			if( true == AllowGoToPause() )
			{
				OnPauseButtonHit();
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Pause is allowed only once controls start appearing, in IntroTextVanishControlsAppear or
	/// Idle; during the fade and the title phases it is refused.
	/// </summary>
	private bool AllowGoToPause()
	{
		bool bRetVal = false;

		// state updating
		switch (m_currState)
		{
			case State.Hidden:
				// nothing to do;
				break;
			case State.WaitingToFadeIn:
				break;
			case State.FadeIn:
				break;
			case State.IntroTextAppear:
				break;
			case State.IntroTextIdle:
				break;
			case State.IntroTextVanishControlsAppear:
				bRetVal = true;
				break;
			case State.Idle:
				bRetVal = true;
				break;
			default:
				Debug.LogError("Unknown/unsupported state encountered!");
				break;
		}

		return bRetVal;
	}

	/// <summary>
	/// Activates or deactivates each present panel and sets its controlIsEnabled to match; the
	/// consumable panel is touched only when consumables are enabled.
	/// </summary>
	private void SetPanelsHidden(bool hidden)
	{
		if (null != m_pausePanel)
		{
			m_pausePanel.gameObject.SetActiveRecursively(!hidden);
			m_pausePanel.controlIsEnabled = !hidden;
		}

		if (null != m_useConsumablePanel)
		{
			if( this.m_consumablesEnabled )
			{
				m_useConsumablePanel.gameObject.SetActiveRecursively(!hidden);
				m_useConsumablePanel.controlIsEnabled = !hidden;
			}
		}

		if (null != m_scrapPanel)
		{
			m_scrapPanel.gameObject.SetActiveRecursively(!hidden);
			m_scrapPanel.controlIsEnabled = !hidden;
		}

		if (null != m_timePanel)
		{
			m_timePanel.gameObject.SetActiveRecursively(!hidden);
			m_timePanel.controlIsEnabled = !hidden;
		}
	}

	/// <summary>
	/// On a push, starts the intro if LevelAttributes enables the controls HUD and goes Hidden
	/// otherwise. Back on top, it restores the bonus texts, controls and panels. When popped or
	/// covered, it hides the controls and bonus texts and dismisses the panels.
	/// </summary>
	public override void OnScreenStatusChange(eStatus activeStatus)
	{
		switch (activeStatus)
		{
			case eStatus.IGotPushedOn:
				{
					if (LevelAttributes.Instance().m_controlsHud)
					{
						SetState(State.WaitingToFadeIn);
					}
					else
					{
						SetState(State.Hidden);
					}
				}
				break;
			case eStatus.IAmBackOnTop:
				{
					m_bonusLevelIndicator.UnhideForState();

					bool on = LevelAttributes.Instance().m_controlsHud;
					SetControlsVisible(on);

					if (on)
					{
						StartPanels();
					}
				}
				break;
			
			case eStatus.IGotPoppedOff:
			case eStatus.SomeoneOnTopOfMe:
				{
					SetControlsVisible(false);
					if (BonusLevelIndicator.State.Hidden != m_bonusLevelIndicator.GetState())
					{
						m_bonusLevelIndicator.HideAll();
					}
					if (null != m_pausePanel)
					{
						m_pausePanel.Dismiss();
					}
					if (null != m_useConsumablePanel)
					{
						if( this.m_consumablesEnabled )
						{
							m_useConsumablePanel.Dismiss();
						}
					}
					// The scrap and time panels are dismissed only if controlIsEnabled is set;
					// StartPanels sets it for scrap always and for time only in a bonus level.
					if (null != m_scrapPanel)
					{
						if (m_scrapPanel.controlIsEnabled)
						{
							m_scrapPanel.Dismiss();
						}
					}
					if (null != m_timePanel)
					{
						if (m_timePanel.controlIsEnabled)
						{
							m_timePanel.Dismiss();
						}
					}
				}
				break;
			default:
				Debug.LogError("Unknown/unsupported screen state!");
				break;
		}
	}

	/// <summary>
	/// Entry action for the Hidden state: deactivates the panels and hides the fade sprite, the
	/// title and every control layout.
	/// </summary>
	private void HideAll()
	{
		SetPanelsHidden(true);
		m_fadeOutSprite.Hide(true);

		m_levelIntroText.Hide(true);

		m_DPad.Hide(true);
	}
	/// <summary>
	/// Shows or hides only the current layout; DPad.Hide keeps every other layout hidden.
	/// </summary>
	private void SetControlsVisible(bool bOn)
	{
		m_DPad.Hide(!bOn);
	}

	/// <summary>
	/// Runs when controls first appear and again each time the screen is back on top. Each panel's
	/// EZScreenPlacement gets the GUI camera before its transition starts, and UpdateHUDVisibility
	/// runs last so the HUD toggle also applies to freshly shown panels.
	/// </summary>
	private void StartPanels()
	{
		// bring-in the panels
		if (null != m_pausePanel)
		{
			m_pausePanel.controlIsEnabled = true;
			m_pausePanel.gameObject.SetActiveRecursively(true);

			// have to get the camera before the panel will play...
			EZScreenPlacement placement = m_pausePanel.GetComponent<EZScreenPlacement>();
			Camera guiCamera = Game.Instance().GetUIScreenManager().GetGUICamera();
			placement.SetCamera(guiCamera);

			m_pausePanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
			m_pausePanel.BringIn();
		}
		
		if (null != m_useConsumablePanel )
		{
			if( this.m_consumablesEnabled )
			{
				m_useConsumablePanel.controlIsEnabled = true;
				m_useConsumablePanel.gameObject.SetActiveRecursively(true);

				// have to get the camera before the panel will play...
				EZScreenPlacement placement = m_useConsumablePanel.GetComponent<EZScreenPlacement>();
				Camera guiCamera = Game.Instance().GetUIScreenManager().GetGUICamera();
				placement.SetCamera(guiCamera);

				m_useConsumablePanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
				m_useConsumablePanel.BringIn();
			}
		}

		if (null != m_scrapPanel)
		{
			m_scrapPanel.gameObject.SetActiveRecursively(true);

			// have to get the camera before the panel will play...
			EZScreenPlacement placement = m_scrapPanel.GetComponent<EZScreenPlacement>();
			Camera guiCamera = Game.Instance().GetUIScreenManager().GetGUICamera();
			placement.SetCamera(guiCamera);

			
			// get inferno color data.
			bool hasInferno = Game.Instance().GetCollectablesManager().HasInfernoScrap();
				
			// Inferno scrap recolours the counter text, the divider and the icon.
			Color scrapBackdropColor	= !hasInferno ? m_normalScrapIconColor : m_infernoScrapIconColor;
			Color scrapTextColor		= !hasInferno ? m_normalScrapTextColor : m_infernoScrapTextColor;

			m_scrapCurrAmount.SetColor( scrapTextColor );
			m_scrapDivider.SetColor( scrapTextColor );
			m_scrapTotalAmount.SetColor( scrapTextColor );
			m_scrapIcon.SetColor( scrapBackdropColor );

			m_scrapPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
			m_scrapPanel.gameObject.SetActiveRecursively(true);
			m_scrapPanel.controlIsEnabled = true;

			m_scrapPanel.BringIn();
		}

		if (null != m_timePanel)
		{
			// The time panel is activated and brought in only when the level has a bonus timer;
			// otherwise it still gets its camera and transition but stays inactive.
			if (BonusLevelIndicator.State.Hidden != m_bonusLevelIndicator.GetState())
			{
				m_timePanel.controlIsEnabled = true;
				m_timePanel.gameObject.SetActiveRecursively(true);
			}

			// have to get the camera before the panel will play...
			EZScreenPlacement placement = m_timePanel.GetComponent<EZScreenPlacement>();
			Camera guiCamera = Game.Instance().GetUIScreenManager().GetGUICamera();
			placement.SetCamera(guiCamera);

			m_timePanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);
			if (BonusLevelIndicator.State.Hidden != m_bonusLevelIndicator.GetState())
			{
				m_timePanel.BringIn();
			}
		}

		UpdateHUDVisibility();
	}

	/// <summary>
	/// Stores the state, then runs its entry actions; the per-state code in OnUpdate relies on the
	/// timers set here.
	/// </summary>
	private void SetState(State destState)
	{
		m_currState = destState;
		switch (m_currState)
		{
			case State.Hidden:
				{
					HideAll();
				}
				break;
			case State.WaitingToFadeIn:
				{
				}
				break;
			case State.FadeIn:
				{
					m_fadeOutSprite.Hide(false);
					// Starts the fade sprite black and opaque; OnUpdate then sets its alpha from
					// m_fadeTimer each frame.
					m_fadeOutSprite.SetColor( new Color( 0.0f, 0.0f, 0.0f, 255.0f ) );
					m_fadeTimer = m_fadeInMaxTime;

					// Asks any StoryScreen in the scene to show unless Game says to skip the
					// story; the skip flag is then cleared, so it affects only this fade-in.
					StoryScreen storyScreen = FindObjectOfType(typeof(StoryScreen)) as StoryScreen;
					if (null != storyScreen)
					{
						if( !Game.Instance().ShouldSkipStory() )
						{
							storyScreen.RequestToShow( false );
						}
					}
					Game.Instance().SetShouldSkipStory( false );
				}
				break;
			case State.IntroTextAppear:
				{
					m_fadeOutSprite.Hide(true);

					// get lookup level name...
					string levelName = Game.Instance().GetLevelFancyName( Application.loadedLevelName );
					if( levelName.CompareTo(string.Empty) == 0 )
					{
						levelName = Application.loadedLevelName;
					}

					m_levelIntroText.Text = levelName;
					UIUtils.SetAlpha(m_levelIntroText, m_introTextAlpha);
					m_levelIntroText.Hide( false );
					Vector3 localScale = m_levelIntroText.transform.localScale;
					// The title starts with y scale 0 so the appear phase grows it from nothing.
					m_levelIntroText.transform.localScale = new Vector3(localScale.x, 0.0f, localScale.z);
					m_introScaleTimer = m_introTextScaleMaxTime;
				}
				break;
			case State.IntroTextIdle:
				{
					m_introIdleTime = m_introTextIdleMaxTime;
				}
				break;
			case State.IntroTextVanishControlsAppear:
				{
					m_introScaleTimer = m_introTextScaleMaxTime;

					// Panels and controls come in as the title starts to vanish, which is also
					// when AllowGoToPause begins returning true.
					StartPanels();
					SetControlsVisible(true);
				}
				break;
			case State.Idle:
				{
					m_levelIntroText.Hide(true);
				}
				break;
			default:
				Debug.LogError("Unknown/unsupported state encountered!");
				break;
		}
	}

	/// <summary>
	/// Flips Game's HUD flag and applies the new alpha at once.
	/// </summary>
	public void ToggleHUDVisible()
	{
		Game.Instance().ToggleHUDVisible();
		UpdateHUDVisibility();
	}
	/// <summary>
	/// Sets alpha to 1 or 0 on the scrap counter, pause and consumable buttons, bonus backdrop and
	/// timer, and the buttons of the current layout only; other layouts' buttons are not touched.
	/// </summary>
	private void UpdateHUDVisibility()
	{
		bool visible = Game.Instance().IsHUDVisible();
		float alpha = visible ? 1.0f : 0.0f;

		UIUtils.SetAlpha(m_scrapCurrAmount, alpha);
		UIUtils.SetAlpha(m_scrapTotalAmount, alpha);
		UIUtils.SetAlpha(m_scrapDivider, alpha);
		UIUtils.SetAlpha(m_scrapIcon, alpha);
		UIUtils.SetAlpha(m_pauseButton, alpha);
		UIUtils.SetAlpha(m_useConsumableButton, alpha);
		UIUtils.SetAlpha(m_scrapBackdrop, alpha);
		
		UIUtils.SetAlpha(m_bonusLevelIndicator.m_backdrop, alpha);
		UIUtils.SetAlpha(m_bonusLevelIndicator.m_timerText, alpha);

		int indexActiveLayout = m_DPad.GetControlLayoutIndex();
		DPad.ControlsLayout activeLayout = m_DPad.m_controlsLayouts[indexActiveLayout];
		if (null != activeLayout)
		{
			if (null != activeLayout.m_inertiaButton)
			{
				UIUtils.SetAlpha(activeLayout.m_inertiaButton, alpha);
			}
			if (null != activeLayout.m_jumpButton)
			{
				UIUtils.SetAlpha(activeLayout.m_jumpButton, alpha);
			}
			if (null != activeLayout.m_leftButton)
			{
				UIUtils.SetAlpha(activeLayout.m_leftButton, alpha);
			}
			if (null != activeLayout.m_rightButton)
			{
				UIUtils.SetAlpha(activeLayout.m_rightButton, alpha);
			}
		}
	}
}
