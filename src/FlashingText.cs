/*
 * Pulses a SpriteText's color back and forth between m_startColor and m_endColor.
 * SetState(FlashingUp) shows the text, starting from the start color if it was hidden. OnUpdate
 * then lerps to the end color over m_flashTime and switches to FlashingDown, which lerps back. The
 * two states alternate until Hidden is set.
 */
using System;
using UnityEngine;

[Serializable]
public class FlashingText
{
	public enum State
	{
		Hidden,					// The text is hidden
		FlashingUp,				// Text is fading to desired color
		FlashingDown			// Text is fading to start color
	};

	private State		m_currState;
	public SpriteText	m_text;
	private float		m_lerpTimer;
	public Color		m_startColor	= Color.clear;
	public Color		m_endColor		= new Color(1f, 1f, 1f, 1f);
	/// <summary>
	/// m_flashTime is the divisor for each half-cycle's progress, so it needs to be nonzero.
	/// </summary>
	public float		m_flashTime		= 0.35f;


	public void SetState( State destState )
	{
		m_currState = destState;
	
		switch ( m_currState )
		{
			case State.Hidden:
			{
				m_text.Hide( true );
			}
			break;
		
			case State.FlashingUp:
			{
				// The color is reset only when the text was hidden. Re-entering FlashingUp while
				// visible starts the lerp from m_startColor wherever the color currently is.
				if ( m_text.IsHidden() )
				{
					m_text.Hide( false );
					UIUtils.SetColor( m_text, m_startColor );
				}

				m_lerpTimer = m_flashTime;
			}
			break;
		
			case State.FlashingDown:
			{
				m_lerpTimer = m_flashTime;
			}
			break;
	
			default:
			{
				Debug.LogError( "Unknown/unsupported state encountered!" );
			}
			break;
		}
	}


	public State GetState()
	{
		return m_currState;
	}


	public void OnUpdate( float dt )
	{
		switch ( m_currState )
		{
			case State.Hidden:
			{
				return;
			}
		
			case State.FlashingUp:
			{
				m_lerpTimer = Mathf.Max( m_lerpTimer - dt, 0f );
			
				// Example: with m_flashTime 0.35, after 0.1 s the timer is 0.25 and percent is
				// about 0.29 of the way toward the end color.
				float percent = 1f - m_lerpTimer / m_flashTime;
				
				Color color = Color.Lerp( m_startColor, m_endColor, percent );
				
				UIUtils.SetColor( m_text, color );
				
				if ( m_lerpTimer <= 0f )
				{
					SetState( State.FlashingDown );
				}
			}
			break;
		
			case State.FlashingDown:
			{
				m_lerpTimer = Mathf.Max( m_lerpTimer - dt, 0f );
			
				float percent = 1f - m_lerpTimer / m_flashTime;
				
				Color color = Color.Lerp( m_endColor, m_startColor, percent );
				
				UIUtils.SetColor( m_text, color );
				
				if ( m_lerpTimer <= 0f )
				{
					SetState( State.FlashingUp );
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
};
