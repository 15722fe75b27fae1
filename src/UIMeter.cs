/*
 * Shows a meter: a bracket and a fill sprite fade in, the fill's width animates from a start
 * fraction to a target fraction, and both fade out on request. SetStats supplies the colors,
 * fractions and times. SetState does the entry work for each state and skips any fade or fill
 * whose time is zero or less by chaining straight to the next state. OnUpdate counts the timers
 * down. UpdatePercentShown maps m_percentShown to the fill's width and color. The meter's full
 * size is recorded the first time Hidden is entered, so Hidden must be entered before a fill is
 * drawn.
 */
using UnityEngine;

[System.Serializable]
public class UIMeter
{
	public enum State
	{
		Hidden,
		FadingIn,
		FillingUp,
		Idle,
		FadingOut,
	}
	
	public enum ColorBehavior
	{
		LightUpAtFull,
		LerpColorToFull,
	}
	
	public SimpleSprite m_bracketSprite;
	public SimpleSprite m_meterSprite;
	public Color m_startColor;
	public Color m_endColor;
	public ColorBehavior m_colorBehavior;	
	private float m_percentFull;  // the amount it's going towards
	private float m_percentShown; // the amount currently shown
	private float m_originalPercentShown; // the amount it originally started at (used during filling up)
	public float m_fullFillTime;
	private float m_fillTimer;
	private float m_currPctFillTimeMax;
	public float m_fadeInTime;
	public float m_fadeOutTime;
	private float m_fadeTimer;
	
	/// <summary>
	/// Full fill size, recorded once; the width is this width times the shown fraction, so 0.5
	/// gives half of it.
	/// </summary>
	private Vector2 m_maxSize;
	private bool m_bHasMaxSize;

	private State m_currState;
	
	public State GetState() { return m_currState; }
	
	public void SetCamera( Camera camera )
	{
		m_bracketSprite.SetCamera( camera );
		m_meterSprite.SetCamera( camera );
	}
	
	public void SetState( State destState )
	{
		m_currState = destState;
		switch( m_currState )
		{
		case State.Hidden:
			{
				m_bracketSprite.Hide( true );

				if( false == m_bHasMaxSize )
				{
					m_maxSize.x = m_meterSprite.width;
					m_maxSize.y = m_meterSprite.height;
					m_bHasMaxSize = true;
				}
				m_meterSprite.Hide( true );

				// Collapses the fill to zero width. FillingUp interpolates from
				// m_originalPercentShown, not from this value.
				m_percentShown = 0f;
				UpdatePercentShown();
			}				
			break;
		case State.FadingIn:
			{
				m_bracketSprite.Hide( false );
				m_meterSprite.Hide( false );
				
				UpdatePercentShown();
				
				// With a fade time of zero or less, the meter jumps to full alpha and goes
				// straight to FillingUp, so OnUpdate never divides by that time.
				if( 0f >= m_fadeInTime )
				{
					UIUtils.SetAlpha( m_bracketSprite, 1f );
					UIUtils.SetAlpha( m_meterSprite, 1f );					
					SetState( State.FillingUp );
				}
				else
				{
					UIUtils.SetAlpha( m_bracketSprite, 0f );
					UIUtils.SetAlpha( m_meterSprite, 0f );
					m_fadeTimer = m_fadeInTime;
				}
			}
			break;
		case State.FillingUp:
			{
				m_meterSprite.Hide( false );
				// With a fill time of zero or less, the meter snaps to the target and goes Idle
				// without timing.
				if( 0f >= m_fullFillTime )
				{
					m_percentShown = m_percentFull;
					UpdatePercentShown();
					SetState( State.Idle );
				}
				else
				{
					UpdatePercentShown();
					m_currPctFillTimeMax = m_fullFillTime;
					m_fillTimer = m_currPctFillTimeMax;
				}
			}
			break;
		case State.Idle:
			{
				// nothing to do
			}
			break;
		case State.FadingOut:
			{
				// With a fade-out time of zero or less, the meter hides at once, so OnUpdate never
				// divides by that time.
				if( 0f >= m_fadeOutTime )
				{
					SetState( State.Hidden );
				}
				else
				{
					m_fadeTimer = m_fadeOutTime;
				}
			}
			break;
		default:
			Debug.LogError( "Unknown/unsupported state encountered!" );
			break;
		}
	}
	
	public void OnUpdate( float dt )
	{
		switch( m_currState )
		{
		case State.Hidden:
			{
				// nothing to do
			}
			break;
		case State.FadingIn:
			{
				m_fadeTimer = Mathf.Max( m_fadeTimer - dt, 0f );
				// Alpha rises as the timer falls: with fadeInTime 0.4, after 0.1 s the timer is
				// 0.3 and alpha is 0.25.
				float alpha = 1f - (m_fadeTimer/m_fadeInTime);
				UIUtils.SetAlpha( m_bracketSprite, alpha );
				UIUtils.SetAlpha( m_meterSprite, alpha );
				
				if( m_fadeTimer <= 0f )
				{
					SetState( State.FillingUp );
				}						
			}
			break;
		case State.FillingUp:
			{
				m_fillTimer = Mathf.Max( m_fillTimer - dt, 0f );
				// With a start of 0.2, a target of 0.8 and a fill time of 1, after 0.5 s pct is
				// 0.5 and the shown value is 0.5.
				float pct = 1f - (m_fillTimer/m_currPctFillTimeMax);
				float showPct = Mathf.Lerp( m_originalPercentShown, m_percentFull, pct );
				m_percentShown = showPct;
				UpdatePercentShown();
				if( m_fillTimer <= 0f )
				{
					SetState( State.Idle );
				}								
			}
			break;
		case State.Idle:
			{
				// nothing to do
			}
			break;
		case State.FadingOut:
			{
				m_fadeTimer = Mathf.Max( m_fadeTimer - dt, 0f );
				float alpha = m_fadeTimer/m_fadeOutTime;
				UIUtils.SetAlpha( m_bracketSprite, alpha );
				UIUtils.SetAlpha( m_meterSprite, alpha );
				
				if( m_fadeTimer <= 0f )
				{
					SetState( State.Hidden );
				}				
			}			
			break;
		default:
			Debug.LogError( "Unknown/unsupported state encountered!" );
			break;
		}
	}
	
	private void UpdatePercentShown()
	{
		float width = m_maxSize.x*m_percentShown;
		m_meterSprite.SetSize( width, m_maxSize.y );
		
		switch( m_colorBehavior )
		{
		case ColorBehavior.LerpColorToFull:
			{
				// Color.Lerp clamps its factor to 0..1, so a shown value outside that range keeps
				// the end color.
				Color c = Color.Lerp( m_startColor, m_endColor, m_percentShown );
				UIUtils.SetColor( m_meterSprite, c );
			}
			break;
		case ColorBehavior.LightUpAtFull:
			{
				// The end color is used only when the meter is at 1 or above; any partial fill
				// keeps the start color.
				Color c = (m_percentShown >= 1f) ? m_endColor : m_startColor;
				UIUtils.SetColor( m_meterSprite, c );
			}
			break;
		default:
			Debug.LogError( "Unknown/unsupported color behavior!" );
			break;
		}
	}
	
	/// <summary>
	/// Only stores values and does not change state; the new colors appear at the next
	/// UpdatePercentShown call. Percentages are fractions of the full width.
	/// </summary>
	public void SetStats( Color startColor, Color endColor, ColorBehavior colorBehavior, float startPercentage, float targetPercentage, float fullFillTime, float fadeUpTime, float fadeDownTime )
	{
		m_startColor = startColor;
		m_endColor = endColor;
		m_colorBehavior = colorBehavior;
		m_percentShown = startPercentage;
		m_originalPercentShown = startPercentage;
		m_percentFull = targetPercentage;
		m_fullFillTime = fullFillTime;
		m_fadeInTime = fadeUpTime;
		m_fadeOutTime = fadeDownTime;
	}
}
