/*
 * Animates a strip whose tape sprite grows from zero height to its original height, then reveals a
 * set of caption buttons and toggles, and reverses that sequence on request. SetStats stores the
 * roll times and sounds, staggers the buttons' prep delays and puts the strip in Hidden. SetState
 * does the entry work for each state. OnUpdate is fed the frame time, counts the roll timer down
 * and chains the states: RollingOut, ButtonsAppearing, then Idle once every button reports Idle;
 * on the way back, ButtonsDisappearing, RollingIn, then Hidden. OnActivate flips the direction
 * from whatever state the strip is in.
 */
using UnityEngine;

[System.Serializable]
public class TickerTapeButtonStrip
{
	public enum State
	{
		Hidden,
		RollingOut,
		ButtonsAppearing,
		Idle,
		ButtonsDisappearing,
		RollingIn,		
	}

	public SimpleSprite m_tapeSprite;
	private State m_currState;
	/// <summary>
	/// The tape's full size is captured only once, on the first roll-out, because the sprite is
	/// then collapsed to zero height; later rolls reuse the stored size.
	/// </summary>
	private bool m_bGotOrigSize; 
	private Vector2 m_origSize;
	private float m_timeToRollOut;
	private float m_timeToRollIn;
	/// <summary>
	/// Counts down the time left in the current roll; it is derived from the tape's current height,
	/// so a reversed roll continues from where the tape is.
	/// </summary>
	private float m_rollTimer;
	private AudioClip m_rollOutSound;
	private AudioClip m_rollInSound;

	public CaptionButton[] m_captionButtons;
	public CaptionToggleButton[] m_captionToggles;
	
	public State GetState() { return m_currState; }

	public void SetStats( float timeToRollOut, float timeToRollIn, float prepStep, float maxScale, float riseTimerMax, float fallTimerMax,
							AudioClip rollOutSound, AudioClip rollInSound)
	{
		m_timeToRollOut = timeToRollOut;
		m_timeToRollIn = timeToRollIn;
		m_rollOutSound = rollOutSound;
		m_rollInSound = rollInSound;

		// Prep delays keep accumulating across both arrays, toggles continuing after buttons: with
		// prepStep 0.1, two buttons and one toggle, the delays are 0, 0.1 and 0.2.
		float currPrep = 0f;
		foreach( CaptionButton button in m_captionButtons )
		{
			button.SetStats( currPrep, maxScale, riseTimerMax, fallTimerMax, false );
			button.SetState( CaptionButton.State.Hidden );
			currPrep += prepStep;
		}

		foreach( CaptionToggleButton triggerToggle in m_captionToggles )
		{
			triggerToggle.SetStats( currPrep, maxScale, riseTimerMax, fallTimerMax, false );
			triggerToggle.SetState( CaptionToggleButton.State.Hidden );
			currPrep += prepStep;
		}
				
		SetState( State.Hidden );
	}

	private void HideAll()
	{
		m_tapeSprite.Hide( true );

		foreach( CaptionButton button in m_captionButtons )
		{
			button.Hide( true );
			button.SetState( CaptionButton.State.Hidden );
		}
				
		foreach( CaptionToggleButton triggerToggle in m_captionToggles )
		{
			triggerToggle.Hide( true );
			triggerToggle.SetState( CaptionToggleButton.State.Hidden );
		}		
	}
	
	public void SetState( State destState )
	{
		m_currState = destState;
		switch( m_currState )
		{
		case State.Hidden:
			{
				HideAll();
			}
			break;
		case State.RollingOut:
			{
				m_tapeSprite.Hide( false );

				if( null != m_rollOutSound )
				{
					AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
					if( null != source ) { source.PlayOneShot( m_rollOutSound ); }
				}
				
				// The first roll-out records the full size, then sets the height to 0 so the tape
				// starts fully rolled up.
				if( false == m_bGotOrigSize )
				{
					m_bGotOrigSize = true;
					m_origSize.x = m_tapeSprite.width;
					m_origSize.y = m_tapeSprite.height;					
					m_tapeSprite.SetSize( m_origSize.x, 0f );
				}

				// Time left is proportional to the height still missing: with timeToRollOut 0.5
				// and the tape at a quarter height, t is 0.75 and the timer is 0.375.
				float t = 1f - (m_tapeSprite.height/m_origSize.y);
				m_rollTimer = t*m_timeToRollOut;
			}
			break;
		case State.ButtonsAppearing:
			{
				foreach( CaptionButton button in m_captionButtons )
				{
					button.Hide( false );
					button.SetState( CaptionButton.State.PrepDelay );
				}
				
				foreach( CaptionToggleButton triggerToggle in m_captionToggles )
				{
					triggerToggle.Hide( false );
					triggerToggle.SetState( CaptionToggleButton.State.PrepDelay );
				}				
			}
			break;
		case State.Idle:
			break;
		case State.ButtonsDisappearing:
			{
				foreach( CaptionButton button in m_captionButtons )
				{
					button.Hide( true );
					button.SetState( CaptionButton.State.Hidden );
				}
				
				foreach( CaptionToggleButton triggerToggle in m_captionToggles )
				{
					triggerToggle.Hide( true );
					triggerToggle.SetState( CaptionToggleButton.State.Hidden );
				}				
			}
			break;
		case State.RollingIn:
			{
				if( null != m_rollInSound )
				{
					AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
					if( null != source ) { source.PlayOneShot( m_rollInSound ); }
				}
				
				// Time left is proportional to the height still shown: from full height the timer
				// is the whole roll-in time, from half height it is half of it.
				float t = m_tapeSprite.height/m_origSize.y;
				m_rollTimer = t*m_timeToRollIn;
			}
			break;
		default:
			Debug.LogError( "Unknown/unsupported state encountered!" );
			break;
		}
	}
	
	public void OnUpdate( float dt )
	{
		// Buttons are updated before the state switch, so the ButtonsAppearing check sees their
		// states after this frame's update.
		foreach( CaptionButton button in m_captionButtons )
		{
			button.OnUpdate( dt );
		}
		
		foreach( CaptionToggleButton triggerToggle in m_captionToggles )
		{
			triggerToggle.OnUpdate( dt );
		}		
		
		switch( m_currState )
		{
		case State.Hidden:
			{
				// nothing to do
			}
			break;
		case State.RollingOut:
			{
				// Clamping the timer at zero keeps pctShown at most 1, so the tape never grows
				// past its original height.
				m_rollTimer = Mathf.Max( m_rollTimer - dt, 0f );
				float pctShown = 1f - (m_rollTimer/m_timeToRollOut);
				m_tapeSprite.SetSize( m_origSize.x, m_origSize.y*pctShown );
				if( m_rollTimer <= 0f ) { SetState( State.ButtonsAppearing ); }
			}
			break;
		case State.ButtonsAppearing:
			{
				// The strip goes Idle only once every button and toggle reports Idle; with both
				// arrays empty, it goes Idle on the first update.
				bool bAllIdle = true;
				foreach( CaptionButton button in m_captionButtons )
				{
					if( button.GetState() != CaptionButton.State.Idle ) { bAllIdle = false; }
				}				
				foreach( CaptionToggleButton triggerToggle in m_captionToggles )
				{
					if( triggerToggle.GetState() != CaptionToggleButton.State.Idle ) { bAllIdle = false; }
				}				
				if( bAllIdle ) { SetState( State.Idle ); }
			}
			break;
		case State.Idle:
			break;
		case State.ButtonsDisappearing:
			{
				// Buttons are already hidden on entry, so this state lasts a single update before
				// the tape rolls in.
				SetState( State.RollingIn );
			}
			break;
		case State.RollingIn:
			{				
				m_rollTimer = Mathf.Max( m_rollTimer - dt, 0f );
				float pctShown = m_rollTimer/m_timeToRollIn;
				m_tapeSprite.SetSize( m_origSize.x, m_origSize.y*pctShown );
				if( m_rollTimer <= 0f ) { SetState( State.Hidden ); }				
			}
			break;
		default:
			Debug.LogError( "Unknown/unsupported state encountered!" );
			break;
		}
	}
		
	/// <summary>
	/// Hidden and the retreating states roll the tape out; RollingOut, ButtonsAppearing and Idle
	/// retract. From RollingOut, the retraction rolls in from the tape's current height.
	/// </summary>
	public void OnActivate()
	{
		switch( m_currState )
		{
		case State.Hidden:
			SetState( State.RollingOut );
			break;
		case State.RollingOut:
			SetState( State.ButtonsDisappearing );
			break;
		case State.ButtonsAppearing:
			SetState( State.ButtonsDisappearing );
			break;
		case State.Idle:
			SetState( State.ButtonsDisappearing );
			break;
		case State.ButtonsDisappearing:
			SetState( State.RollingOut );
			break;
		case State.RollingIn:
			SetState( State.RollingOut );
			break;
		default:
			Debug.LogError( "Unknown/unsupported state encountered!" );
			break;
		}		
	}
}
