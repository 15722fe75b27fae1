/*
 * Drives a galaxy-select button's reveal. A dialog scales up vertically, then its title fades in;
 * for a locked galaxy, a lock icon and progress meter also appear and fill. SetStats must run
 * first: it reads the last-seen progress count from PlayerPrefs, picks a Destiny by comparing that
 * count and the current one against the requirement, and gives the meter its start and end
 * fractions. SetState and OnUpdate step through DialogAppear, ContentAppear, FillingUp and Idle.
 * Idle saves the current count, and a LockedToUnlocked button then shatters its lock and replays
 * DialogAppear as unlocked. IsUnlocked reads the saved count, so saving changes which button and
 * title the helper getters return.
 */
using System;
using UnityEngine;

[Serializable]
public class GalaxySelectButton
{
	public enum State
	{
		Hidden,				// Button is totally hidden
		DialogAppear,		// The gray dialog scales up to match host button's dimensions
		ContentAppear,		// The gray dialog's contents fade in
		FillingUp,			// The meter is filling up
		Idle,				// Unlocked and waiting for the hit event
		Shattering,			// Galaxy unlock animation is showing
	};

	public enum Destiny
	{
		Unknown,			// Has been constructed but the destiny hasn't been determined
		RemainUnlocked,		// This button will only ever show its unlocked state for this animation showing
		RemainLocked,		// This button will only ever show its locked state for this animation showing
		LockedToUnlocked,	// This button will start as locked but will become unlocked mid-way through
	};

	public UIButton		m_unlockedButton;
	public SpriteText	m_unlockedTitle;

	public UIButton		m_lockedButton;
	public ShatterLock	m_lockIcon;
	public UIMeter		m_lockMeter;
	public SpriteText	m_lockedTitle;

	public EZScreenPlacement	m_parentObj;

	private bool	m_bHasOrigSize;
	private Vector2	m_origSize;
	private float	m_scaleUpTime;
	private float	m_scaleTimer;
	private float	m_fadeUpTime;
	private float	m_fadeTimer;
	private int		m_numRequired;
	/// <summary>
	/// The count last saved for this galaxy, clamped to m_numHave. IsUnlocked compares it with
	/// m_numRequired to choose the locked or unlocked visuals.
	/// </summary>
	private int		m_numHave;
	private int		m_numHadBeforeThis;
	private float	m_shatteringTimer;		//!< How much shattering time remains
	private string	m_galaxyName;			//!< Name of this galaxy for the sake of saving prev. state

	private State		m_currState;
	private Destiny		m_destiny;

	public float		m_shatteringTime = 0.5f;	//!< Seconds that the shattering animation will take


	public State GetState()
	{
		return m_currState;
	}


	public void SetCamera( Camera camera )
	{
		m_parentObj.SetCamera( camera );
		m_lockedButton.SetCamera( camera );
		m_lockedTitle.SetCamera( camera );
		m_lockIcon.SetCamera( camera );
		m_lockMeter.SetCamera( camera );
		m_unlockedButton.SetCamera( camera );
		m_unlockedTitle.SetCamera( camera );
	}


	private void HideAll()
	{
		m_lockedButton.Hide( true );
		m_lockIcon.SetState( ShatterLock.State.Hidden );
		m_lockedTitle.Hide( true );
		m_lockMeter.SetState( UIMeter.State.Hidden );
		m_unlockedButton.Hide( true );
		m_unlockedTitle.Hide( true );
	}
	
	
	public void SetState( State destState )
	{
		m_currState = destState;

		switch ( m_currState )
		{
			case State.Hidden:
			{
				HideAll();
				
				// set destiny to unknown since galaxy could have changed
				m_destiny = Destiny.Unknown;
			}
			break;

			case State.DialogAppear:
			{
				UIButton button = GetAppropriateButton();
				// Input stays off while the dialog scales. ContentAppear turns it back on, except
				// for a LockedToUnlocked locked button. After shattering the destiny becomes
				// RemainUnlocked, so the unlocked button does get enabled.
				button.controlIsEnabled = false;
				
				// The size is captured once, from whichever button appears first, and both buttons
				// then scale to that size.
				if ( !m_bHasOrigSize )
				{
					m_bHasOrigSize = true;
					m_origSize.x = button.width;
					m_origSize.y = button.height;
				}
				
				button.Hide( false );
				
				if ( null != button.spriteText )
				{
					button.spriteText.Hide( true );
				}
				
				// The full width is kept and the height starts at zero; OnUpdate grows only the
				// height.
				UIUtils.SetSize( button, m_origSize.x, 0f );
				
				m_scaleTimer = m_scaleUpTime;
			}
			break;
			
			case State.ContentAppear:
			{
				if ( m_destiny != Destiny.LockedToUnlocked )
				{
					UIButton button = GetAppropriateButton();
					button.controlIsEnabled = true;
				}

				SpriteText title = GetAppropriateTitle();
				title.Hide( false );
				UIUtils.SetAlpha( title, 0f );

				m_fadeTimer = m_fadeUpTime;
				
				// Only the locked path animates the lock icon and meter, and ContentAppear waits
				// on both of them.
				if ( !IsUnlocked() )
				{
					m_lockIcon.SetState( ShatterLock.State.Appearing );
					m_lockMeter.SetState( UIMeter.State.FadingIn );
				}
			}
			break;
			
			case State.FillingUp:
			{
				
			}
			break;
			
			case State.Idle:
			{
				switch ( m_destiny )
				{
					case Destiny.Unknown:
					{
						Debug.LogError( "Destiny never set for galaxy button!" );
					}
					break;
					
					case Destiny.RemainUnlocked:
					{
						
					}
					break;
					
					// Saving the current count means the next showing starts the meter from where
					// this one ended.
					case Destiny.RemainLocked:
					{
						SavePreviousProgress();
					}
					break;
					
					case Destiny.LockedToUnlocked:
					{
						// Saving first raises m_numHadBeforeThis to at least m_numRequired, so
						// IsUnlocked becomes true. The DialogAppear replayed after shattering then
						// uses the unlocked button and title.
						SavePreviousProgress();
						SetState( State.Shattering );
					}
					break;
					
					default:
					{
						Debug.LogError( "Unknown/unsupported destiny encountered!" );
					}
					break;
				}
			}
			break;
			
			case State.Shattering:
			{
				// The lock icon's Crack animation and a tutorial popup request both start with the
				// shattering timer.
				m_shatteringTimer = m_shatteringTime;
				m_lockIcon.SetState( ShatterLock.State.Crack );
				
				Game.Instance().GetUIScreenManager().m_tutorialPopUp.RequestGenericTutorial( Language.Get("GalaxyUnlockTutorial"), Language.Get("GalaxyUnlockTutorialText" ), "galaxyUnlock", false );
			}
			break;
			
			default:
			{
				Debug.LogError( "Unknown/unsupported state encountered!" );
			}
			break;
		}
	}
	
	
	private bool IsUnlocked()
	{
		return (m_numHadBeforeThis >= m_numRequired);
	}
	
	
	private UIButton GetAppropriateButton()
	{
		return (IsUnlocked() ? m_unlockedButton : m_lockedButton);
	}
	
	
	private SpriteText GetAppropriateTitle()
	{
		return (IsUnlocked() ? m_unlockedTitle : m_lockedTitle);
	}
	
	
	public void OnUpdate( float dt )
	{
		// The meter and lock icon are ticked before the state switch, so they keep animating even
		// while this button is Hidden.
		m_lockMeter.OnUpdate( dt );
		m_lockIcon.OnUpdate( dt );
		
		switch ( m_currState )
		{
			case State.Hidden:
			{
				return;
			}
			
			case State.DialogAppear:
			{
				UIButton button = GetAppropriateButton();
				
				m_scaleTimer = Mathf.Max( m_scaleTimer - dt, 0f );
				float percent = 1f - m_scaleTimer / m_scaleUpTime;
				// The current width is kept and the height follows progress. Example: with
				// m_scaleUpTime 0.3, after 0.1 s the height is one third of the original.
				UIUtils.SetSize( button, button.width, m_origSize.y * percent );
				
				if ( m_scaleTimer <= 0 )
				{
					SetState( State.ContentAppear );
				}
			}
			break;
			
			case State.ContentAppear:
			{
				SpriteText title = GetAppropriateTitle();

				m_fadeTimer = Mathf.Max( m_fadeTimer - dt, 0f );
				float percent = 1f - m_fadeTimer / m_fadeUpTime;
				UIUtils.SetAlpha( title, percent );

				// A locked button leaves ContentAppear only when the title fade is done, the lock
				// icon is Idle and the meter has reached FillingUp. An unlocked button waits only
				// for the fade.
				bool lockIdle = true;
				if ( !IsUnlocked() )
				{
					if ( ShatterLock.State.Idle != m_lockIcon.GetState() )
					{
						lockIdle = false;
					}
					
					if ( UIMeter.State.FillingUp != m_lockMeter.GetState() )
					{
						lockIdle = false;
					}
				}

				if ( m_fadeTimer <= 0 && lockIdle )
				{
					SetState( State.FillingUp );
				}
			}
			break;
			
			case State.FillingUp:
			{
				// An unlocked button has no meter to wait for. A locked one waits until the meter
				// reports Idle, meaning it has finished filling.
				if ( IsUnlocked() )
				{
					SetState( State.Idle );
				}
				else if ( m_lockMeter.GetState() == UIMeter.State.Idle )
				{
					SetState( State.Idle );
				}
			}
			break;
			
			case State.Idle:
			{
				
			}
			break;
			
			case State.Shattering:
			{
				// The timer is not clamped here; any overshoot below zero just triggers the
				// transition.
				m_shatteringTimer -= dt;
				if ( m_shatteringTimer <= 0f )
				{
					m_lockedButton.Hide( true );
					m_lockedTitle.Hide( true );
					m_lockMeter.SetState( UIMeter.State.Hidden );
					
					// The destiny becomes RemainUnlocked so the replayed sequence ends at Idle
					// without shattering again.
					m_destiny = Destiny.RemainUnlocked;
					
					SetState( State.DialogAppear );
				}
			}
			break;
			
			default:
			{
				Debug.LogError( "Unknown/unsupported state encountered!" );
			}
			break;
		}
	}
	
	
	private string GetPreviousProgressKey()
	{
		// The key depends only on the button title, so buttons with the same title share a saved
		// count.
		string key = "GALAXY_LASTSEENVAL_" + m_galaxyName;
		return key;
	}
	
	
	private void SavePreviousProgress()
	{
		string key = GetPreviousProgressKey();
		PlayerPrefs.SetInt( key, m_numHave );
		m_numHadBeforeThis = m_numHave;
		PlayerPrefs.Save();
	}
	
	
	public void SetStats( string buttonTitle, int numRequired, int numHave, int numReqdByGalaxy, float scaleUpTime, float fadeUpTime, float meterFillUpTime, float meterFadeUpTime, float meterFadeDownTime, Color meterStartColor, Color meterEndColor, UIMeter.ColorBehavior colorBehavior )
	{
		m_galaxyName = buttonTitle;
		m_unlockedTitle.Text = buttonTitle;
		m_lockedTitle.Text = buttonTitle;
		m_numRequired = numRequired;
		m_numHave = numHave;
		m_scaleUpTime = scaleUpTime;
		m_fadeUpTime = fadeUpTime;
		
		// get the previous progress
		string key = GetPreviousProgressKey();
		m_numHadBeforeThis = PlayerPrefs.GetInt( key, 0 );
		// Clamping keeps the meter's start fraction from exceeding its end fraction.
		if ( m_numHadBeforeThis > numHave )
		{
			m_numHadBeforeThis = numHave;
		}
		
		// determine destiny
		bool bPrevUnlocked = (m_numHadBeforeThis >= m_numRequired);
		bool bCurrUnlocked = (m_numHave >= m_numRequired);

		if ( !bCurrUnlocked )
		{
			m_destiny = Destiny.RemainLocked;
		}
		else
		{
			m_destiny = (bPrevUnlocked ? Destiny.RemainUnlocked : Destiny.LockedToUnlocked);
		}
		
		// get the percentages
		float normNumHadBeforeThis = Mathf.Max( 0f, (float)(m_numHadBeforeThis - numReqdByGalaxy) );
		float normNumHave = Mathf.Max( 0f, (float)(m_numHave - numReqdByGalaxy) );
		float normNumRequired = Mathf.Max( 0f, (float)(m_numRequired - numReqdByGalaxy) );
		
		float left = (normNumRequired == 0f ? 0f : normNumHadBeforeThis/normNumRequired);
		float right = (normNumRequired == 0f ? 1f : normNumHave/normNumRequired);
		left = Mathf.Min( left, 1f );
		right = Mathf.Min( right, 1f );
		
		m_lockMeter.SetStats( meterStartColor, meterEndColor, colorBehavior, left, right, meterFillUpTime, meterFadeUpTime, meterFadeDownTime );
	}
};
