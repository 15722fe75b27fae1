/*
 * Plays a credits sequence as a pausing pop-up screen. When pushed, it fades in a black overlay,
 * grows the backdrop and resume button from zero height, turns on the scroll list at its top, and
 * after a delay auto-scrolls it to the last item. SetState sets up each phase's starting values.
 * OnUpdate counts that phase's timer down by uiDT and calls SetState when the timer runs out,
 * moving FadingOut → BoxAppear → ScrollListAppear → Idle. The resume button closes the screen only
 * after Idle is reached.
 */
using UnityEngine;

[AddComponentMenu("UI/Screens/CreditsScreen")]
public class CreditsScreen : UIScreen
{
    public SimpleSprite	m_backdrop			= null;
    public float		m_backdropAppearTime= 0.25f;
    private float		m_backdropTimer		= 0;
    /// <summary>
    /// Full backdrop width and height, captured when BoxAppear starts; OnUpdate scales the height
    /// back up toward the y value.
    /// </summary>
    private Vector2		m_backdropOrigScale;

    public SimpleSprite m_fadeOutSprite   = null;
    public float		m_fadeOutMaxTime= 0.15f;
    private float		m_fadeOutTimer	= 0;

    /// <summary>
    /// Overlay alpha reached at the end of the fade; with 0.6 the screen behind stays partly
    /// visible.
    /// </summary>
    public float		m_fadeOutMaxAlpha = 0.6f;

    public UIButton     m_resumeButton = null;
    public float		m_buttonRiseTimeMax = 0.25f;

    /// <summary>
    /// Seconds spent in ScrollListAppear before Idle starts the auto-scroll.
    /// </summary>
    public float		m_timeBeforeAutoScroll = 1.0f;
    /// <summary>
    /// Seconds for a scroll from the very top to the last item; a shorter remaining distance gets a
    /// proportionally shorter time.
    /// </summary>
    public float		m_autoScrollMaxTime = 5.0f;
    private Vector2		m_resumeButtonOrigScale;


    public UIScrollList m_scrollList = null;

    public UIButton		m_giantInvisibleButton = null;


    private enum State
    {
        FadingOut,
        BoxAppear,
        ScrollListAppear,
        Idle
    }
    /// <summary>
    /// Countdown for the delay in ScrollListAppear; it is only compared against zero, never
    /// clamped.
    /// </summary>
    private float m_genericTimer = 0;


    /// <summary>
    /// No initializer, so it holds the enum default FadingOut until the first SetState call.
    /// </summary>
    private State m_currState;

    // ------------------------------------------------------------------
    
    // Use this for initialization
    void Start()
    {
        // Keeps every element hidden until the screen is pushed and SetState(FadingOut) runs.
        HideAll();
    }


    private void HideAll()
    {
        m_backdrop.Hide(true);
        m_fadeOutSprite.Hide(true);
        m_resumeButton.Hide(true);
        m_giantInvisibleButton.Hide(true);

        // The list is deactivated as a whole GameObject, with its children, rather than hidden
        // like the sprites and buttons.
        m_scrollList.gameObject.SetActiveRecursively(false);
    }


    /// <summary>
    /// Applies the entry setup for a phase. It is called from OnScreenStatusChange on push and from
    /// OnUpdate as each timer expires.
    /// </summary>
    private void SetState(State destState)
    {
        m_currState = destState;

        switch (m_currState)
        {
            case State.FadingOut:
                {
                    // Turn off all elements
                    HideAll();
                    // The invisible full-screen button is shown and enabled with a do-nothing
                    // input delegate for the whole sequence.
                    m_giantInvisibleButton.Hide(false);
                    m_giantInvisibleButton.controlIsEnabled = true;
                    m_giantInvisibleButton.SetInputDelegate(EatInput);

                    // The timer counts down from the full time while alpha starts at 0, so
                    // OnUpdate's unitTime runs from 0 to 1.
                    m_fadeOutTimer = m_fadeOutMaxTime;
                    m_fadeOutSprite.Hide(false);
                    UIUtils.SetColor(m_fadeOutSprite, new Color(0, 0, 0, 0));
                }
                break;

            case State.BoxAppear:
                {
                    // Handle the backdrop
                    m_backdropTimer = m_backdropAppearTime;
                    m_backdrop.Hide(false);
                    m_backdropOrigScale.x = m_backdrop.width;
                    m_backdropOrigScale.y = m_backdrop.height;
                    // Only the height is zeroed, so the backdrop grows vertically at constant
                    // width.
                    UIUtils.SetSize(m_backdrop, m_backdrop.width, 0.0f);

                    // Do the same for the resume button - it shares the timer
                    // so no need for a separate timer.
                    // NOTE: the resume button animates by scaling from its parent's center,
                    // so it actually rises from the bottom of the backdrop to the exact center.
                    m_resumeButton.Hide(false);
                    m_resumeButtonOrigScale.x = m_resumeButton.width;
                    m_resumeButtonOrigScale.y = m_resumeButton.height;
					
					UIUtils.SetSize(m_resumeButton,m_resumeButton.width,0.0f);			
                }
                break;

            case State.ScrollListAppear:
                {
                    // Turn on the UIScrollList, then wait a bit and auto-start
                    // the down-scrolling
                    m_scrollList.gameObject.SetActiveRecursively(true);
                    // Starting at position 0 makes BeginScrollToEnd use the full
                    // m_autoScrollMaxTime.
                    m_scrollList.ScrollPosition = 0;

                    m_genericTimer = m_timeBeforeAutoScroll;
                }
                break;

            case State.Idle:
                {
                    BeginScrollToEnd();
                }
                break;
        }
    }


    // ------------------------------------------------------------------
    public override void OnUpdate(float uiDT)
    {
        switch (m_currState)
        {
            case State.FadingOut:
                {
                    // Clamping at 0 keeps unitTime at or below 1. With 0.15 s max and 0.05 s
                    // elapsed, the timer is 0.1, unitTime is about 0.33 and alpha is about 0.2 for
                    // a max alpha of 0.6.
                    m_fadeOutTimer = Mathf.Max(m_fadeOutTimer - uiDT, 0);

                    float unitTime = (1.0f - (m_fadeOutTimer / m_fadeOutMaxTime));
                    float currAlpha = Mathf.Lerp(0, m_fadeOutMaxAlpha, unitTime);
                    UIUtils.SetColor(m_fadeOutSprite, new Color(0, 0, 0, currAlpha));

                    if (m_fadeOutTimer <= 0)
                    {
                        SetState(State.BoxAppear);
                    }
                }
                break;

            case State.BoxAppear:
                {
                    m_backdropTimer = Mathf.Max(m_backdropTimer - uiDT, 0);

                    // Example: with a 0.25 s appear time and 0.125 s left, unitTime is 0.5 and
                    // both heights are half their captured originals.
                    float unitTime = (1.0f - (m_backdropTimer / m_backdropAppearTime));

                    // Scale the backdrop upwards
                    float currYScale = unitTime * m_backdropOrigScale.y;
                    UIUtils.SetSize(m_backdrop, m_backdrop.width, currYScale);

                    // Same for the resume button
                    float currResumeButtonYScale = unitTime * m_resumeButtonOrigScale.y;
                    UIUtils.SetSize(m_resumeButton, m_resumeButton.width, currResumeButtonYScale);

                    if (m_backdropTimer <= 0)
                    {
                        SetState(State.ScrollListAppear);
                    }
                }
                break;

            case State.ScrollListAppear:
                {
                    m_genericTimer -= uiDT;
                    if (m_genericTimer <= 0)
                    {
                        SetState(State.Idle);
                    }
                }
                break;

            // Idle has no per-frame work, because the scroll list animates itself after
            // BeginScrollToEnd.
            case State.Idle:
                {
                }
                break;
        }
    }
    // ------------------------------------------------------------------

    public override void OnScreenStatusChange(eStatus activeStatus)
    {
        switch (activeStatus)
        {
            // Being covered or uncovered leaves the current phase untouched.
            case eStatus.IAmBackOnTop:
                {
                }
                break;

            case eStatus.IGotPushedOn:
                {
                    // Every push restarts the sequence from the fade.
                    SetState(State.FadingOut);
                }
                break;

            case eStatus.SomeoneOnTopOfMe:
                {
                }
                break;

            case eStatus.IGotPoppedOff:
                {
                    // Hides the elements but leaves m_currState as it was.
                    HideAll();
                }
                break;
        }
    }

    // ------------------------------------------------------------------
    public void OnResumeButtonHit()
    {
        // Presses before Idle are ignored, so the intro cannot be cut short.
        if (m_currState == State.Idle)
        {
            Game.Instance().GetUIScreenManager().PopScreen();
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
    public void OnInvisibleButtonHit()
    {
        // do nothing
    }


    // ------------------------------------------------------------------
    private void BeginScrollToEnd()
    {
        // Determine how long to scroll based on the amount of scrolling
        // that is left...
        float currPos = m_scrollList.ScrollPosition;
        // Treats ScrollPosition as a 0–1 fraction. At 0 the scroll takes the full 5 s; at 0.4 it
        // takes 5 × 0.6 = 3 s.
        float percentRemaining = 1 - currPos;
        float scrollTimeRemaining = m_autoScrollMaxTime * percentRemaining;

        int numItems = m_scrollList.Count;
        // Targets the last item by index Count − 1 and moves at linear speed.
        m_scrollList.ScrollToItem(numItems - 1, scrollTimeRemaining, EZAnimation.EASING_TYPE.Linear);
    }

}
