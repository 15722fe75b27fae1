/*
 * Shows a pausing pop-up that collects fun and difficulty star ratings plus a typed comment. On
 * push or return to top, DialogAppear widens the backdrop from zero width while fading in a black
 * overlay. ContentAppear then fades in the titles, resets both ratings to 2, and staggers the Send
 * and Cancel CaptionButton pop-outs; Idle waits for input. Send shows only the backdrop and
 * sending text, waits briefly, then reads the ratings and comment and passes them to
 * Gamelogger.EndLevel unless logging is disabled. Send and Cancel both pop the screen and invoke
 * the return delegate, which has no null check, so SetReturnDelegate must be called first.
 */
using UnityEngine;

[AddComponentMenu("UI/Screens/Feedback Dialog Box")]
public class FeedbackDialogBox : UIScreen
{
    public SimpleSprite	m_fullscreenFade			= null;
    public SimpleSprite	m_backdrop					= null;
    /// <summary>
    /// Full backdrop size, captured at DialogAppear before the width is zeroed; OnUpdate grows the
    /// width back toward x.
    /// </summary>
    private Vector2		m_origSize;

	public UIButton		m_giantInvisibleInputEatingButton = null;

    public SpriteText   m_titleText                 = null;
    public SpriteText   m_funTitle                  = null;
    public StarRatingStrip m_funStars               = null;
    public SpriteText   m_difficultyTitle           = null;
    public StarRatingStrip m_difficultyStars        = null;

    public UITextField  m_commentsBox               = null;

	public CaptionButton m_buttonSend               = null;
	public CaptionButton m_buttonCancel             = null;

    public SpriteText   m_sendingText               = null;

	/// <summary>
	/// Invoked right after PopScreen on both the Cancel path and the Sent state.
	/// </summary>
	private FeedbackBoxReturnDelegate	m_returnDelegate	= null;


    public enum State
    {
        /// <summary>
        /// Hidden is 0 and is also the initial value of m_currState.
        /// </summary>
        Hidden = 0,
        DialogAppear,
        ContentAppear,
        Idle,
        AboutToSend,        // Just awaiting for the extra animation to settle...
        Sending,            // deliver the payload, and display a message while waiting for reply...
        Sent                // tearing self down...
    }


    public float	m_BGFadeTimeMax             = 0.15f;
    public float	m_BGScaleTimeMax            = 0.25f;
    /// <summary>
    /// Final overlay alpha; the overlay fade multiplies this by the 0–1 progress.
    /// </summary>
    public float    m_maxAlpha                  = 0.6f;		// max alpha of the black background gest

    public float    m_titleFadeTimeMax          = 0.15f;
    public float    m_bodyFadeTimeMax           = 0.25f;

    /// <summary>
    /// Start offset for the second button: Send starts at 0 and Cancel at this value, 0.15 by
    /// default.
    /// </summary>
    public float	m_buttonPrepDelayMax        = 0.15f;
	/// <summary>
	/// This and the two rise/fall times are passed unchanged to both CaptionButton.SetStats calls.
	/// </summary>
	public float    m_buttonMaxScale            = 1.5f;
	public float	m_buttonRiseTimerMax        = 0.15f;
	public float	m_buttonFallTimerMax        = 0.10f;

    /// <summary>
    /// Seconds spent in AboutToSend before the Sending state reads and logs the data.
    /// </summary>
    public float    m_timeBeforeActuallySend    = 0.15f;


	private float			m_scaleTimer 			= 0;
	private float			m_fadeTimer 			= 0;
    private float           m_titleFadeTimer        = 0;
    private float           m_bodyFadeTimer         = 0;

    private float           m_prepSendTimer         = 0;

    private State			m_currState				= State.Hidden;


    // ------------------------------------------------------------------


    // Use this for initialization
    void Start()
    {
        HideAll();
    }


    // Dumps everything into the correct state for the dialog box to pop-up
    private void SetState(State destState)
    {
        m_currState = destState;

        switch (m_currState)
        {
            case State.Hidden:
                {
					// Make sure everything is hiden...
                    HideAll();

                    // Resets the underlying UIButtons to NORMAL as well as the CaptionButton
                    // states, so a later reopening starts from a neutral look.
                    m_buttonSend.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
                    m_buttonCancel.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);

                    m_buttonSend.SetState(CaptionButton.State.Hidden);
                    m_buttonCancel.SetState(CaptionButton.State.Hidden);
                }
                break;

            case State.DialogAppear:
				{
                    // Turn on the input blocker...
                    m_giantInvisibleInputEatingButton.Hide( false );
                    m_giantInvisibleInputEatingButton.controlIsEnabled = true;
                    // While the dialog is up, the full-screen button takes pointer input and its
                    // delegate does nothing with it.
                    m_giantInvisibleInputEatingButton.SetInputDelegate(EatInput);

                    // Turn-on the backdrop and set it's initial states...
					m_origSize.x = m_backdrop.width;
					m_origSize.y = m_backdrop.height;

					m_backdrop.Hide(false);
					// Zero width at full height makes the backdrop grow horizontally.
					UIUtils.SetSize(m_backdrop, 0.0f, m_origSize.y);
					m_scaleTimer = m_BGScaleTimeMax;

                    // Turn-on the full-screen fade, and set it's initial states...
					m_fullscreenFade.Hide(false);
					UIUtils.SetColor(m_fullscreenFade, new Color(0,0,0,0));
					// The fade and scale timers run independently; the fade default is shorter
					// than the scale.
					m_fadeTimer = m_BGFadeTimeMax;
				}
				break;

            case State.ContentAppear:
                {
                    m_titleFadeTimer = m_titleFadeTimeMax;
                    m_titleText.Hide(false);
                    UIUtils.SetAlpha(m_titleText, 0.0f);

                    m_bodyFadeTimer = m_bodyFadeTimeMax;
                    m_funTitle.Hide(false);
                    m_difficultyTitle.Hide(false);
                    UIUtils.SetAlpha(m_funTitle, 0.0f);
                    UIUtils.SetAlpha(m_difficultyTitle, 0.0f);

                    // Reset the ratings and show them both
                    m_funStars.SetRating(2);
                    m_difficultyStars.SetRating(2);

                    // Text box shows upon creation...
                    m_commentsBox.Hide(false);


                    // Send button pops-out first
                    float boxStartTime = 0;
                    m_buttonSend.Hide(false);
                    m_buttonSend.SetState(CaptionButton.State.Hidden);
					m_buttonSend.SetStats(boxStartTime, m_buttonMaxScale, m_buttonRiseTimerMax, m_buttonFallTimerMax, true);
					m_buttonSend.SetState(CaptionButton.State.PrepDelay);

                    // Cancel button pops-out last
                    boxStartTime += m_buttonPrepDelayMax;
                    m_buttonCancel.Hide(false);
                    m_buttonCancel.SetState(CaptionButton.State.Hidden);
					m_buttonCancel.SetStats(boxStartTime, m_buttonMaxScale, m_buttonRiseTimerMax, m_buttonFallTimerMax, true);
					m_buttonCancel.SetState(CaptionButton.State.PrepDelay);
                }
                break;

            case State.Idle:
                {
                }
                break;

            case State.AboutToSend:
                {
                    // Quick hide other elements and show me...
                    HideAll();
                    m_backdrop.Hide(false);
                    m_sendingText.Hide(false);

                    // Give a quick delay until prepping the send action, just so that
                    // the end text of the buttons (as judged by how they looked when the test was being
                    // authored), looked best after the animation completed.
                    m_prepSendTimer = m_timeBeforeActuallySend;
                }
                break;

            case State.Sending:
                {
					Debug.Log("SENDING DATA TO RF...");

                    // Ratings come from the star strips, which the FunStar/DifficultyStar handlers
                    // set to 0–4.
                    int fun = m_funStars.GetRating();
                    int diff = m_difficultyStars.GetRating();
                    string comments = m_commentsBox.Content;

                    // When logging is disabled, the values are dropped but the dialog still closes
                    // through Sent.
                    if(Gamelogger.LoggerDisabled() == false)
                    {
						Gamelogger.EndLevel (fun, diff, comments); // write out stats to server, package aggregate JSON...
					}

                    // Sending moves to Sent within the same SetState call, so the Sending case in
                    // OnUpdate does nothing on this path.
                    SetState(State.Sent);
                }
                break;

            case State.Sent:
                {
                    // clean up the UI system...
                    Game.Instance().GetUIScreenManager().PopScreen();
                    m_returnDelegate();
                }
                break;

            default:
                Debug.LogError("Unknown/unsupported state encountered!");
                break;
        }
    }



    // ------------------------------------------------------------------
    public override void OnUpdate(float uiDT)
    {
        // All of our children need their update ticks...
		m_buttonSend.OnUpdate(uiDT);
		m_buttonCancel.OnUpdate(uiDT);
	
		switch(m_currState)
		{
			case State.Hidden:
				{
					// Should never get updated until we're shown again...
				}
				break;
			
			case State.DialogAppear:
				{
					// Wait for the backdrop and the fullscreen fade to finish...
					m_scaleTimer = Mathf.Max(m_scaleTimer - uiDT, 0);
					m_fadeTimer = Mathf.Max(m_fadeTimer - uiDT, 0);

                    // The backdrop grows from 0% ... 100%
					float scaledTime = 1.0f - (m_scaleTimer / m_BGScaleTimeMax);
					UIUtils.SetSize(m_backdrop, m_origSize.x * scaledTime, m_origSize.y);

                    // The backdrop all goes to black at the maximum
					float fadedTime = 1.0f - (m_fadeTimer / m_BGFadeTimeMax);
					float alpha = fadedTime * m_maxAlpha;
					UIUtils.SetAlpha(m_fullscreenFade, alpha);

					// Move onto next state...
					if(m_scaleTimer <= 0 && m_fadeTimer <= 0)
					{
                        SetState(State.ContentAppear);
					}
				}
				break;

            case State.ContentAppear:
                {
                    // Handle the title fade-in...
                    m_titleFadeTimer = Mathf.Max(m_titleFadeTimer - uiDT, 0);

                    // Title and body alpha go from 0 to full opacity, unlike the overlay, which
                    // stops at m_maxAlpha.
                    float titleUnitTime = 1.0f - (m_titleFadeTimer / m_titleFadeTimeMax);
                    UIUtils.SetAlpha(m_titleText, titleUnitTime);


                    // Handle the body text fade-in
                    m_bodyFadeTimer = Mathf.Max(m_bodyFadeTimer - uiDT, 0);

                    float bodyUnitTime = 1.0f - (m_bodyFadeTimer / m_bodyFadeTimeMax);
                    UIUtils.SetAlpha(m_funTitle, bodyUnitTime);
                    UIUtils.SetAlpha(m_difficultyTitle, bodyUnitTime);



                    // Leaving ContentAppear needs both fade timers at zero and both CaptionButtons
                    // reporting Idle. A slower button pop-out therefore holds the state here.
                    if(m_titleFadeTimer <= 0 && m_bodyFadeTimer <= 0)
                    {
                        bool allButtonsIdle = true;
                        if(m_buttonSend.GetState() != CaptionButton.State.Idle)
                            allButtonsIdle = false;
                        if(m_buttonCancel.GetState() != CaptionButton.State.Idle)
                            allButtonsIdle = false;

                        if(allButtonsIdle)
                        {
                            // Done animating everything in...
                            SetState(State.Idle);
                        }
                    }

                }
                break;


            case State.Idle:
				{
					// all fades are complete, and the buttons are popped-out...
                }
				break;

            case State.AboutToSend:
                {
                    // This timer is not clamped; it only needs to reach zero or below.
                    m_prepSendTimer -= uiDT;
                    if(m_prepSendTimer <= 0)
                    {
                        SetState(State.Sending);
                    }
                }
                break;


            case State.Sending:
                {
                }
                break;


            case State.Sent:
                {
                    // should never get to this state...
                }
                break;
			
			
			default:
				Debug.LogError("Unknown/unsupported state encountered!");
				break;
		}
    }


    // ------------------------------------------------------------------
    public override void OnScreenStatusChange(eStatus activeStatus)
    {
        switch (activeStatus)
        {
            // Both pushing and returning to the top replay the whole intro from DialogAppear.
            case eStatus.IGotPushedOn:
            case eStatus.IAmBackOnTop:
                {
                    SetState(State.DialogAppear);
                }
                break;

            case eStatus.IGotPoppedOff:
            // Being covered or popped goes to Hidden, which hides everything and resets the
            // buttons.
            case eStatus.SomeoneOnTopOfMe:
                {
                    SetState(State.Hidden);
                }
                break;
        }
    }


	public override bool PausesGame()
	{
		return true;
	}
	public override bool IsPopUp()
	{
		return true;
	}


	private void HideAll()
	{
		m_fullscreenFade.Hide(true);
		m_backdrop.Hide(true);

        m_titleText.Hide(true);
        m_funTitle.Hide(true);
        m_difficultyTitle.Hide(true);
		m_commentsBox.Hide(true);

		m_giantInvisibleInputEatingButton.Hide(true);
		m_giantInvisibleInputEatingButton.controlIsEnabled = false;
		m_buttonSend.Hide(true);
		m_buttonCancel.Hide(true);
        m_funStars.Hide(true);
        m_difficultyStars.Hide(true);

        m_sendingText.Hide(true);
	}

	/// <summary>
	/// Must be set before Send or Cancel completes, because the delegate is called without a null
	/// check.
	/// </summary>
	public void 		SetReturnDelegate(FeedbackBoxReturnDelegate retDelegate)
	{
		m_returnDelegate = retDelegate;
	}


    // ------------------------------------------------------------------
    // Button message handlers
    // ------------------------------------------------------------------
    public void OnSendButtonHit()
    {
        // Send only starts the AboutToSend delay; the data is read later in Sending.
        SetState(State.AboutToSend);
    }

    public void OnCancelButtonHit()
    {
        // Cancel skips logging entirely and closes at once, in any state.
        Game.Instance().GetUIScreenManager().PopScreen();
        m_returnDelegate();
    }


    /// <summary>
    /// Each FunStar handler sets a fixed rating from 0 to 4; the DifficultyStar handlers do the
    /// same for the difficulty strip.
    /// </summary>
    public void FunStar0()
    {
        m_funStars.SetRating(0);
    }
    public void FunStar1()
    {
        m_funStars.SetRating(1);
    }
    public void FunStar2()
    {
        m_funStars.SetRating(2);
    }
    public void FunStar3()
    {
        m_funStars.SetRating(3);
    }
    public void FunStar4()
    {
        m_funStars.SetRating(4);
    }

    public void DifficultyStar0()
    {
        m_difficultyStars.SetRating(0);
    }

    public void DifficultyStar1()
    {
        m_difficultyStars.SetRating(1);
    }

    public void DifficultyStar2()
    {
        m_difficultyStars.SetRating(2);
    }

    public void DifficultyStar3()
    {
        m_difficultyStars.SetRating(3);
    }

    public void DifficultyStar4()
    {
        m_difficultyStars.SetRating(4);
    }


    // ------------------------------------------------------------------
    // Input-eating delegate needed by the invisible inupt-eating button
    // ------------------------------------------------------------------
    private void EatInput(ref POINTER_INFO ptr)
    {
        // do nothing
    }
    /// <summary>
    /// Empty, so hits on the invisible button have no effect.
    /// </summary>
    private void OnInvisibleButtonHit()
    {
        // do nothing
    }

}
