/*
 * A MonoBehaviour that shows the player's normal and inferno scrap totals, one at a time. SetStats
 * supplies the counts, and SetState(MovingOnscreen) starts the sequence. OnUpdate waits
 * m_moveInTime, then grows the normal icon's width from zero while fading in its text, holds it
 * for m_idleTime, and, only when inferno scrap is above zero, fades it out to show the inferno
 * count the same way before looping back. Each state picks the active sprite and text plus a
 * percent, applied once at the end of OnUpdate. An invisible button opens a dialog with the totals
 * read from PlayerPrefs.
 */
using UnityEngine;

[AddComponentMenu("UI/Screen Elements/Scrap Totals (Galaxy Select)")]
public class GalaxySelectScrapTotals : MonoBehaviour
{
	public enum State
	{
		Hidden,				// We are hidden
		MovingOnscreen,		// We're waiting for our position to slide on screen
		NormalFadingUp,		// We're fading up
		NormalIdle,			// We're normal and idle
		NormalFadingOut,	// We're going to no longer be normal
		InfernoFadingUp,	// We're fading up
		InfernoIdle,		// We're inferno and idle
		InfernoFadingOut	// We're going to no longer be inferno
	};

	public EZScreenPlacement	m_parentObj;
	public SimpleSprite			m_backdrop;
	public SimpleSprite			m_normalIcon;
	public SpriteText			m_normalText;
	public SimpleSprite			m_infernoIcon;
	public SpriteText			m_infernoText;
	public UIButton				m_invisibleButton;

	private Vector2		m_iconOrigSize;
	private bool		m_bHasOrigSize;
	
	private float		m_fadeTimer;
	private float		m_genericTimer;
	
	private int			m_normalScrap;
	private int			m_infernoScrap;

	/// <summary>
	/// Starting at -1, which no percent can equal, forces the first OnUpdate to apply size and
	/// alpha.
	/// </summary>
	private float		m_previousAlpha = -1f;

	private State		m_currState;

	public float		m_fadeUpTime = 0.15f;
	public float		m_idleTime = 2f;
	public float		m_fadeOutTime = 0.15f;
	public float		m_moveInTime = 0.5f;


	public void SetCamera( Camera camera )
	{
		m_parentObj.SetCamera( camera );
		m_backdrop.SetCamera( camera );
		m_normalIcon.SetCamera( camera );
		m_normalText.SetCamera( camera );
		m_infernoIcon.SetCamera( camera );
		m_infernoText.SetCamera( camera );
		m_invisibleButton.SetCamera( camera );
	}


	public void SetState( State destState )
	{
		m_currState = destState;
	
		switch ( m_currState )
		{
			case State.Hidden:
			{
				m_backdrop.Hide( true );
				m_normalIcon.Hide( true  );
				m_normalText.Hide( true );
				m_infernoIcon.Hide( true );
				m_infernoText.Hide( true );
				m_invisibleButton.Hide( true );
			}
			break;
		
			case State.MovingOnscreen:
			{
				m_backdrop.Hide( false );
				
				// The size is taken once from the normal icon and used for both icons' widths.
				if ( !m_bHasOrigSize )
				{
					m_bHasOrigSize = true;
					m_iconOrigSize.x = m_normalIcon.width;
					m_iconOrigSize.y = m_normalIcon.height;
				}

				m_genericTimer = m_moveInTime;
			}
			break;
		
			case State.NormalFadingUp:
			{
				m_invisibleButton.Hide( false );
				// The button calls back by method name, so renaming OnScrapTotalButtonHit breaks
				// the hookup.
				m_invisibleButton.scriptWithMethodToInvoke = this;
				m_invisibleButton.methodToInvoke = "OnScrapTotalButtonHit";

				m_fadeTimer = m_fadeUpTime;

				m_infernoIcon.Hide( true );
				m_infernoText.Hide( true );
			
				UIUtils.SetAlpha( m_normalText, 0f );
				m_normalIcon.Hide( false );
				m_normalText.Hide( false );
				// The icon starts at zero width with its text at zero alpha, matching percent 0 on
				// the first fade frame.
				UIUtils.SetSize( m_normalIcon, 0f, m_iconOrigSize.y );

				// Text is assigned on each fade-up, so counts from SetStats appear the next time
				// this state is entered.
				m_normalText.Text = m_normalScrap.ToString();
			}
			break;
		
			case State.NormalIdle:
			{
				m_genericTimer = m_idleTime;
			}
			break;
		
			case State.NormalFadingOut:
			{
				m_fadeTimer = m_fadeOutTime;
			}
			break;
		
			case State.InfernoFadingUp:
			{
				m_fadeTimer = m_fadeUpTime;

				m_normalIcon.Hide( true  );
				m_normalText.Hide( true );
			
				UIUtils.SetAlpha( m_infernoText, 0f );
				m_infernoIcon.Hide( false );
				m_infernoText.Hide( false );
				UIUtils.SetSize( m_infernoIcon, 0f, m_iconOrigSize.y );

				m_infernoText.Text = m_infernoScrap.ToString();
			}
			break;
		
			case State.InfernoIdle:
			{
				m_genericTimer = m_idleTime;
			}
			break;
		
			case State.InfernoFadingOut:
			{
				m_fadeTimer = m_fadeOutTime;
			}
			break;
	
			default:
			{
				Debug.LogError( "Unknown/unsupported state encountered!" );
			}
			break;
		}
	}


	public void OnUpdate( float dt )
	{
		SimpleSprite sprite = null;
		SpriteText text = null;
		float percent = 0f;
		
		switch ( m_currState )
		{
			case State.Hidden:
			{
				return;
			}
	
			case State.MovingOnscreen:
			{
				// MovingOnscreen leaves sprite and text null, so nothing is resized or faded while
				// it waits.
				m_genericTimer = Mathf.Max( m_genericTimer - dt, 0f );
				
				if ( m_genericTimer <= 0f )
				{
					SetState( State.NormalFadingUp );
				}
			}
			break;
		
			case State.NormalFadingUp:
			{
				sprite = m_normalIcon;
				text = m_normalText;

				m_fadeTimer = Mathf.Max( m_fadeTimer - dt, 0f );
				percent = 1f - m_fadeTimer / m_fadeUpTime;
				
				if ( m_fadeTimer <= 0f )
				{
					SetState( State.NormalIdle );
				}
			}
			break;
		
			case State.NormalIdle:
			{
				sprite = m_normalIcon;
				text = m_normalText;
				
				percent = 1f;
				
				m_genericTimer = Mathf.Max( m_genericTimer - dt, 0f );
				
				// With no inferno scrap the timer runs out but the state never changes, so the
				// normal total stays shown.
				if ( m_genericTimer <= 0f && m_infernoScrap > 0 )
				{
					SetState( State.NormalFadingOut );
				}
			}
			break;
		
			case State.NormalFadingOut:
			{
				sprite = m_normalIcon;
				text = m_normalText;

				m_fadeTimer = Mathf.Max( m_fadeTimer - dt, 0f );
				// Fade-out runs the percent from 1 to 0. Example: with m_fadeOutTime 0.15, after
				// 0.05 s percent is about 0.67, so the icon is two thirds wide.
				percent = m_fadeTimer / m_fadeOutTime;
				
				if ( m_fadeTimer <= 0f )
				{
					SetState( State.InfernoFadingUp );
				}
			}
			break;
		
			case State.InfernoFadingUp:
			{
				sprite = m_infernoIcon;
				text = m_infernoText;

				m_fadeTimer = Mathf.Max( m_fadeTimer - dt, 0f );
				percent = 1f - m_fadeTimer / m_fadeUpTime;
				
				if ( m_fadeTimer <= 0f )
				{
					SetState( State.InfernoIdle );
				}
			}
			break;
		
			case State.InfernoIdle:
			{
				sprite = m_infernoIcon;
				text = m_infernoText;

				percent = 1f;
				
				m_genericTimer = Mathf.Max( m_genericTimer - dt, 0f );
				
				if ( m_genericTimer <= 0f )
				{
					SetState( State.InfernoFadingOut );
				}
			}
			break;
		
			case State.InfernoFadingOut:
			{
				sprite = m_infernoIcon;
				text = m_infernoText;

				m_fadeTimer = Mathf.Max( m_fadeTimer - dt, 0f );
				percent = m_fadeTimer / m_fadeOutTime;
				
				if ( m_fadeTimer <= 0f )
				{
					SetState( State.NormalFadingUp );
				}
			}
			break;
		
			default:
			{
				Debug.LogError( "Unknown/unsupported state encountered!" );
			}
			break;
		}
		
		// Work is skipped when percent matches the last frame, as during idle holds at 1.
		if ( m_previousAlpha != percent )
		{
			if ( null != sprite )
			{
				float width = percent * m_iconOrigSize.x;
				UIUtils.SetSize( sprite, width, m_iconOrigSize.y );
			}
			
			if ( null != text )
			{
				UIUtils.SetAlpha( text, percent );
			}
		}
		
		m_previousAlpha = percent;
	}


	public void SetStats( int normalScrap, int infernoScrap )
	{
		m_normalScrap = normalScrap;
		m_infernoScrap = infernoScrap;
	}
	
	
	public void OnScrapTotalButtonHit()
	{
		// The dialog reads totals straight from PlayerPrefs, not the counts passed to SetStats.
		int normalScrap = PlayerPrefs.GetInt( "TotalValueOfCollectablesSecured", 0 );
		int infermalScrap = PlayerPrefs.GetInt( "TotalValueOfFlamingCollectablesSecured", 0 );
		
		GenericDialogBox.ButtonLayout layoutType = GenericDialogBox.ButtonLayout.SingleSmall;
		
		UIScreenManager sm = Game.Instance().GetUIScreenManager();
		GenericDialogBox gd = sm.m_genericDialogScreen;

		gd.SetLayoutType( layoutType );
		gd.SetTinting( GenericDialogBox.Tinting.Warning );
		
		string title = Language.Get( "ScrapTotals" );
		gd.SetTitleText( title );

		// Singular or plural wording is chosen separately for each count, using "Piece" only when
		// the count is exactly 1.
		string infoString1 = (infermalScrap == 1 ? Language.Get("Piece") : Language.Get("Pieces"));
		string infoString2 = (normalScrap == 1 ? Language.Get("Piece") : Language.Get("Pieces"));
		string info = Language.Get( "CollectScrap1" ) + "\n" + Language.Get( "CollectScrap2" ) + " " + infermalScrap + " " + infoString1 + " " + Language.Get( "CollectScrap3" ) + " " + normalScrap + " " + infoString2 + " " + Language.Get( "CollectScrap4" );
		gd.SetBodyText( info );
		
		// Button 0 gets a null delegate and an OK caption.
		gd.SetButton0Delegate( null );
		CaptionButton cb = gd.GetButtonForIndex( 0 );
		cb.m_caption.Text = Language.Get("OKText");
		
		sm.PushScreen( gd );
	}
};
