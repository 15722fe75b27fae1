/*
 * Runs the end-of-level pop-up as a timed state machine. When the screen is pushed it saves stats
 * and end-of-level data. Each OnUpdate then moves it through the backdrop fade, the dialog
 * opening, the title fade, the subclass count-up, the button bar slide and the staggered button
 * pop-in, then the optional developer and bonus-level checks, and finally Idle. SetState does the
 * one-time entry work for each state; OnUpdate ticks that state's timer and then redraws the fade,
 * backdrop, title and body from the same timers. Subclasses supply stats saving, count-up, body
 * text and the button list. SetupLevelEnd must store the next and hell level names before those
 * buttons are pressed, and StarIcon is a nested animator for one filled-or-empty star.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An abstract base class UI screen that pops up when the player reaches the level end.  
/// </summary>
[AddComponentMenu("UI/Screens/LevelCompletedScreen (Base)")]
public abstract class LevelCompletedScreen : UIScreen
{
    /// <summary>
    /// Scene name loaded by OnNextLevelButtonHit; set by SetupLevelEnd and stays empty until then.
    /// </summary>
    protected string m_nextLevel = string.Empty;
    /// <summary>
    /// Scene name loaded by OnHellButtonHit (with the Inferno pack) and by the developer cheat; set
    /// by SetupLevelEnd.
    /// </summary>
    protected string m_hellLevel = string.Empty;
    public Transform m_levelStart;
    public SimpleSprite m_fadeSprite;
    /// <summary>
    /// Seconds the black overlay takes to go from alpha 0 to m_fadeMaxAlpha during FadeDown.
    /// </summary>
    public float m_fadeTimeMax = 1.0f;
    public float m_fadeMaxAlpha = 0.6f; // from 0.0f to 1.0f

    /// <summary>
    /// Counts up to m_fadeTimeMax and is reset only on entering FadeDown, so RenderFadeOut keeps
    /// the overlay at full fade alpha in every later state.
    /// </summary>
    private float m_fadeTimer = 0.0f;
    public SimpleSprite m_dialogBG;
    /// <summary>
    /// Seconds for the dialog background to grow from height 0 to its recorded height during
    /// OpeningUp.
    /// </summary>
    public float m_scaleOutTimeMax = 0.25f;

    /// <summary>
    /// Drives both the OpeningUp timing and RenderBackdrop's height fraction; it stays at the max
    /// afterwards, so the dialog keeps full height.
    /// </summary>
    private float m_scaleOutTimer = 0.0f;
    /// <summary>
    /// Height of m_dialogBG read when OpeningUp is entered; RenderBackdrop scales from it, so the
    /// sprite must be at full size at that moment.
    /// </summary>
    private float m_dialogOrigHeight = 0.0f;
    // ---
    public SpriteText m_levelTitle;
    /// <summary>
    /// World position where the title appears during FadingTitleIn and where the slide starts.
    /// </summary>
    public Transform m_levelTitleStartLoc;
    /// <summary>
    /// Resting title position; later states snap the title here so a skipped slide still ends in
    /// place.
    /// </summary>
    public Transform m_levelTitleEndLoc;
    public float m_titleFadeUpTimerMax = 0.15f;

    /// <summary>
    /// Counts up to m_titleFadeUpTimerMax; RenderTitle uses the ratio directly as the title alpha.
    /// </summary>
    private float m_titleFadeUpTimer = 0.0f;

    public SpriteText m_levelNumber;
    /// <summary>
    /// Current step of the sequence; written only through SetState so each state's entry work runs.
    /// </summary>
    protected State m_currState = State.FadeDown;
    public float m_starRiseTime = 0.25f;
    public float m_starFallTime = 0.15f;
    public float m_starMaxScale = 2.0f;

    // state vars...
    public SimpleSprite m_buttonBar;
    public CaptionButton m_mapButton;
    public CaptionButton m_retryButton;
    public CaptionButton m_nextButton;
    public CaptionButton m_hellButton;
    public float m_buttonBarSlideInTimeMax = 0.25f;
    /// <summary>
    /// World x the button bar starts from before sliding back to its recorded position.
    /// </summary>
    public float m_buttonBarOffscreenX = 40.0f;

    /// <summary>
    /// Button bar position recorded on entering ButtonBarSlideIn; the slide ends exactly here.
    /// </summary>
    private Vector3 m_buttonBarOrigPos = Vector3.zero;
    /// <summary>
    /// Counts down from m_buttonBarSlideInTimeMax to 0, so its ratio to the max goes from 1 to 0.
    /// </summary>
    private float m_buttonBarSlideInTimer = 0.0f;
    /// <summary>
    /// Anchor arrays indexed by button slot, chosen by KickOffButtons according to how many buttons
    /// GetButtonList returns; each array needs at least that many entries.
    /// </summary>
    public Transform[] m_buttonLayout4;
    public Transform[] m_buttonLayout3;
    public Transform[] m_buttonLayout2;
    public Transform[] m_buttonLayout1;
    /// <summary>
    /// Extra start delay per button, so with the defaults the buttons start at 0, 0.1, 0.2 and 0.3
    /// seconds.
    /// </summary>
    public float m_buttonAppearDelay = 0.1f;
    public float m_buttonMaxScale = 1.5f;
    public float m_buttonRiseTimeMax = 0.25f;
    public float m_buttonFallTimeMax = 0.15f;
    /// <summary>
    /// Full-screen button shown only during CountingUp; its hit handler lets the player skip the
    /// count-up.
    /// </summary>
    public UIButton m_invisibleSkipButton;
    /// <summary>
    /// Optional; every use is null-checked, and it is shown only when developer features are
    /// enabled.
    /// </summary>
    public UIButton m_DEVONLY_SendMetricsToRF;
    /// <summary>
    /// Ordered steps of the pop-up sequence; OnUpdate advances through them in declaration order,
    /// and CheckForDebugStats and CheckForBonusLevel are entered and resolved inside SetState.
    /// </summary>
    protected enum State
    {
        FadeDown,
        OpeningUp,
        FadingTitleIn,
        CountingUp,
        ButtonBarSlideIn,
        ButtonsAppear,
        CheckForDebugStats,
        CheckForBonusLevel,
        Idle
    };

    protected enum HighScoreStatus
    {
        NoneBefore,
        PreviousWasBetter,
        NewOneBetter
    }

    /// <summary>
    /// Result for one star, used by StarIcon to pick the filled or empty sprite and the
    /// half-transparent look.
    /// </summary>
    public enum StatState
    {
        FailedIt,
        HadOldStarDidntMakeNew,
        NewDidntHaveOldStar,
        NewHadOldStar
    }

    /// <summary>
    /// Tags a ButtonEntry with the action its button performs.
    /// </summary>
    protected enum ButtonType
    {
        None,
        Map,
        Retry,
        NextLevel,
        HellLevel,        
    }
	
	protected LevelCompletedScreen() { }

    /// <summary>
    /// Called first when the screen is pushed, before the end-of-level data below is gathered and
    /// saved.
    /// </summary>
    protected abstract void SaveStats();


    /// <summary>
    /// Buttons to lay out and animate this time; the list order sets both the anchor slot and the
    /// stagger order, and a count other than 1 to 4 leaves positions unset.
    /// </summary>
    protected abstract List<ButtonEntry> GetButtonList();

    /// <summary>
    /// Advances the subclass count-up by dt and returns true once it is done, which starts the
    /// button bar slide.
    /// </summary>
    protected abstract bool DoCountUp(float dt);

    /// <summary>
    /// Draws the stats text each frame while the title is drawn in CountingUp, ButtonsAppear or
    /// Idle.
    /// </summary>
    protected abstract void RenderBodyText();

    private void Awake()
    {
    }

    private void Start()
    {
        // Every element starts hidden until the screen is pushed and the sequence begins.
        HideAll();
    }

    /// <summary>
    /// Hides all the screen's visuals; the states then reveal them step by step. Each field except
    /// the developer button must be assigned.
    /// </summary>
    protected virtual void HideAll()
    {
        m_fadeSprite.Hide(true);
        m_dialogBG.Hide(true);
        m_levelTitle.Hide(true);
        m_levelNumber.Hide(true);
        m_buttonBar.Hide(true);
        m_mapButton.Hide(true);
        m_retryButton.Hide(true);
        m_nextButton.Hide(true);
        m_hellButton.Hide(true);

        if (null != m_DEVONLY_SendMetricsToRF)
        {
            m_DEVONLY_SendMetricsToRF.Hide(true);
        }

        m_invisibleSkipButton.Hide(true);
    }

    /// <summary>
    /// Subclasses return true to show the bonus-level dialog instead of going straight to Idle.
    /// </summary>
    protected virtual bool ShouldShowBonusLevelPopUp()
    {
        return false;
    }

    /// <summary>
    /// Runs the one-time entry work for destState. CheckForDebugStats and CheckForBonusLevel call
    /// SetState again, so one call can pass through several states and end in CheckForBonusLevel or
    /// Idle.
    /// </summary>
    protected virtual void SetState(State destState)
    {
        m_currState = destState;
        switch (m_currState)
        {
            case State.FadeDown:
                // Resetting all three timers makes the first frame render a clear overlay, a
                // zero-height backdrop and a transparent title, which is also what a replay from
                // IAmBackOnTop needs.
                m_fadeTimer = 0.0f;
                m_scaleOutTimer = 0.0f;
                m_titleFadeUpTimer = 0.0f;
                HideAll();
                m_fadeSprite.Hide(false);
                break;
            case State.OpeningUp:
                m_scaleOutTimer = 0.0f;
                m_dialogBG.Hide(false);
                // The sprite's current height becomes the target RenderBackdrop grows toward from
                // zero.
                m_dialogOrigHeight = m_dialogBG.height;
                break;
            case State.FadingTitleIn:
                // Places the title at its start anchor before it fades in from alpha 0.
                m_levelTitle.transform.position = new Vector3(m_levelTitleStartLoc.position.x, m_levelTitleStartLoc.position.y, m_levelTitleStartLoc.position.z);
                m_titleFadeUpTimer = 0.0f;
                m_levelTitle.Hide(false);
                {
                    string levelName = Game.Instance().GetLevelFancyName(Application.loadedLevelName);
                    // CompareTo returns 0 only for an empty fancy name, and then the raw scene
                    // name is shown instead.
                    if (0 == levelName.CompareTo(string.Empty))
                    {
                        levelName = Application.loadedLevelName;
                    }

                    UIUtils.SetText(m_levelTitle, levelName);
                }
                break;
            case State.CountingUp:
                // Taps are now routed to OnInvisibleButtonHit, which skips the count-up only while
                // in this state.
                m_invisibleSkipButton.Hide(false);
                break;
            case State.ButtonBarSlideIn:
                m_invisibleSkipButton.Hide(true);
                // The position is recorded before the bar is moved offscreen, so the slide in
                // OnUpdate returns it to where it was laid out.
                m_buttonBarOrigPos = m_buttonBar.transform.position;
                m_buttonBar.Hide(false);
                m_buttonBar.transform.position = new Vector3(m_buttonBarOffscreenX, m_buttonBarOrigPos.y, m_buttonBarOrigPos.z);
                // The timer counts down from the max, so the first slide frame has ratio 1, which
                // is the offscreen position.
                m_buttonBarSlideInTimer = m_buttonBarSlideInTimeMax;

                // The level number appears together with the bar rather than with the title.
                UIUtils.SetText(m_levelNumber, GetLevelNumText());
                m_levelNumber.Hide(false);
                break;
            case State.ButtonsAppear:
                // in case they skipped ahead to here...
                m_levelTitle.transform.position = new Vector3(m_levelTitleEndLoc.position.x, m_levelTitleEndLoc.position.y, m_levelTitleEndLoc.position.z);
                
                // The clip is optional, and it plays once when the buttons start popping in.
                if (null != m_buttonBarSlideInClip)
                {
                    AudioSource src = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                    src.PlayOneShot(m_buttonBarSlideInClip);
                }

                // Positions and starts the staggered pop animation on every listed button;
                // OnUpdate then waits for all of them to report Idle.
                KickOffButtons();
                break;
            case State.CheckForDebugStats:
                // in case they skipped ahead to here...
                m_levelTitle.transform.position = new Vector3(m_levelTitleEndLoc.position.x, m_levelTitleEndLoc.position.y, m_levelTitleEndLoc.position.z);

                // show the send-to-RF button if this is a dev (and we're "loaded" for it..)
                if (Game.DeveloperFeaturesEnabled() && (null != m_DEVONLY_SendMetricsToRF))
                {
                    m_DEVONLY_SendMetricsToRF.Hide(false);
                }
                // Continues at once in the same call, so OnUpdate never needs to tick this state.
                SetState(State.CheckForBonusLevel);
                break;
            case State.CheckForBonusLevel:
                // in case they skipped ahead to here...
                m_levelTitle.transform.position = new Vector3(m_levelTitleEndLoc.position.x, m_levelTitleEndLoc.position.y, m_levelTitleEndLoc.position.z);

                bool weBeBonusLevelin = ShouldShowBonusLevelPopUp();
                if (weBeBonusLevelin)
                {
                    // The state stays CheckForBonusLevel while the dialog is up; its No delegate
                    // moves on to Idle, and its Yes delegate loads the bonus level.
                    BringUpBonusLevelDialog();
                }
                else
                {
                    SetState(State.Idle);
                }
                break;
            case State.Idle:
                m_levelTitle.transform.position = new Vector3(m_levelTitleEndLoc.position.x, m_levelTitleEndLoc.position.y, m_levelTitleEndLoc.position.z);
                break;
            default:
                Debug.LogError("Unknown/unsupported state encountered!");
                break;
        }
    }

    /// <summary>
    /// Each frame, first advances the current state's timers or child animations, possibly changing
    /// state, and then renders from the resulting state. A state change made here is therefore
    /// drawn in the same frame with the new state's freshly reset timer.
    /// </summary>
    public override void OnUpdate(float uiDT)
    {
        // we want to make sure this sucker has stopped when needed..
        //   (or basically, pass the update to this guy since we're a UIScreen)
        Game.Instance().GetUIScreenManager().m_nonModalPopUp.OnUpdate(uiDT);

        switch (m_currState)
        {
            case State.FadeDown:
                
                // Mathf.Min clamps the timer to exactly the max, so the >= test is sure to fire
                // and the render ratio never goes above 1.
                m_fadeTimer = Mathf.Min(m_fadeTimer + uiDT, m_fadeTimeMax);
                if (m_fadeTimer >= m_fadeTimeMax)
                {
                    SetState(State.OpeningUp);
                }

                break;
            case State.OpeningUp:

                m_scaleOutTimer = Mathf.Min(m_scaleOutTimer + uiDT, m_scaleOutTimeMax);
                if (m_scaleOutTimer >= m_scaleOutTimeMax)
                {
                    SetState(State.FadingTitleIn);
                }

                break;
            case State.FadingTitleIn:

                m_titleFadeUpTimer = Mathf.Min(m_titleFadeUpTimer + uiDT, m_titleFadeUpTimerMax);
                if (m_titleFadeUpTimer >= m_titleFadeUpTimerMax)
                {
                    SetState(State.CountingUp);
                }

                break;
            case State.CountingUp:

                if (DoCountUp(uiDT))
                {
                    SetState(State.ButtonBarSlideIn);
                }

                break;
            case State.ButtonBarSlideIn:

                m_buttonBarSlideInTimer = Mathf.Max(m_buttonBarSlideInTimer - uiDT, 0.0f);
                // Example with the 0.25 s default: 0.1 s in, the timer is 0.15, so t is 0.6 and
                // the bar sits 60% of the way from its recorded x toward the offscreen x.
                float t = m_buttonBarSlideInTimer / m_buttonBarSlideInTimeMax;

                float newOffsetX = Mathf.Lerp(m_buttonBarOrigPos.x, m_buttonBarOffscreenX, t);
                m_buttonBar.transform.position = new Vector3(newOffsetX, m_buttonBarOrigPos.y, m_buttonBarOrigPos.z);

                // "slide" in the level title...
                float titleT = (1.0f - t);
                // The title uses 1 - t, so it moves from start to end anchor over the same span in
                // which the bar moves in.
                Vector3 posV = Vector3.Lerp(m_levelTitleStartLoc.position, m_levelTitleEndLoc.position, titleT);
                m_levelTitle.transform.position = posV;

                if (m_buttonBarSlideInTimer <= 0.0f)
                {
                    SetState(State.ButtonsAppear);
                }
                break;
            case State.ButtonsAppear:

                // Each button is ticked here, and when every one reports Idle the sequence moves
                // on; an empty list moves on in the first frame.
                List<ButtonEntry> buttonList = GetButtonList();
                bool anyButtonNotIdle = false;
                foreach (ButtonEntry b in buttonList)
                {
                    b.m_buttonObj.OnUpdate(uiDT);

                    if (b.m_buttonObj.GetState() != CaptionButton.State.Idle)
                    {
                        anyButtonNotIdle = true;
                    }
                }

                if (!anyButtonNotIdle)
                {
                    SetState(State.CheckForDebugStats);
                }
                break;
            case State.CheckForDebugStats:
                // non-timer/updating...
                break;
            case State.CheckForBonusLevel:
                // non-timer/updating...
                break;
            case State.Idle:
                break;
            default:
                Debug.LogError("Unknown/unsupported state encountered!");
                break;
        }


        // for per-frame rendering...
        bool shouldRenderBackdrop = false;
        bool shouldRenderTitle = false;
        bool shouldRenderDetailText = false;

        switch (m_currState)
        {
            case State.FadeDown:
                break;
            case State.OpeningUp:
                shouldRenderBackdrop = true;
                break;
            case State.FadingTitleIn:
                shouldRenderBackdrop = true;
                shouldRenderTitle = true;
                break;
            case State.CountingUp:
                shouldRenderBackdrop = true;
                shouldRenderTitle = true;
                shouldRenderDetailText = true;
                break;
            case State.ButtonsAppear:
                shouldRenderBackdrop = true;
                shouldRenderTitle = true;
                shouldRenderDetailText = true;
                break;
            case State.Idle:
                shouldRenderBackdrop = true;
                shouldRenderTitle = true;
                shouldRenderDetailText = true;
                break;
            
        }

        // do the rendering...
        RenderFadeOut();

        if (shouldRenderBackdrop)
        {
            RenderBackdrop();
        }

        if (shouldRenderTitle)
        {
            RenderTitle();

            // Body text is drawn only when the title is drawn as well.
            if (shouldRenderDetailText)
            {
                RenderBodyText();
            }
        }
    }

    /// <summary>
    /// Without the Inferno pack, pushes the shared generic dialog; with it, leaves this screen and
    /// loads the stored hell level.
    /// </summary>
    public void OnHellButtonHit()
    {
        if (!Game.Instance().GetPurchasesManager().HasInfernoPack())
        {
            GenericDialogBox.ButtonLayout layoutToUse = GenericDialogBox.ButtonLayout.TwinLargeVertical;
            
            // With developer features enabled, the layout gains a third button wired to the cheat
            // delegate.
            if (Game.DeveloperFeaturesEnabled())
            {
                layoutToUse = GenericDialogBox.ButtonLayout.TripleLargeVertical;
            }

            UIScreenManager uiMgr = Game.Instance().GetUIScreenManager();
            GenericDialogBox gdb = uiMgr.m_genericDialogScreen;
            
            gdb.SetLayoutType(layoutToUse);
            string titleText = Language.Get("InfernoLevelsNotPurchased");
            gdb.SetTitleText(titleText);

            string bodyText = Language.Get("InfernoLevelsNotPurchasedText");
            gdb.SetBodyText(bodyText);
            gdb.SetTinting(GenericDialogBox.Tinting.Warning);
            // Button 0 opens the store, button 1 runs an empty delegate, and button 2 (developer
            // only) loads the hell level anyway.
            gdb.SetButton0Delegate(LevelCompleteGoToStoreDelegate);

            gdb.SetButton1Delegate(LevelCompleteNotUnlockedDialogDelegate);
            
            if (Game.DeveloperFeaturesEnabled())
            {
                gdb.SetButton2Delegate(LevelCompleteCheatDelegate);
            }

            // Captions are set by index to match the delegates: 0 is the store, 1 is "not yet",
            // and any further index is the developer cheat.
            int numButtons = gdb.GetNumButtonsForLayout();
            for (int index = 0; index < numButtons; index++)
            {
                CaptionButton currButton = gdb.GetButtonForIndex(index);
                
                if (0 == index)
                {
                    currButton.m_caption.Text = Language.Get("GoToStore");
                }
                else if (1 == index)
                {
                    currButton.m_caption.Text = Language.Get("NotYet");
                }
                else
                {
                    // if 2=..we shouldn't be in here unless the dev stuff
                    //  is turned on..
                    currButton.m_caption.Text = "DEV CHEAT";
                }
            }

            // While this dialog covers the screen, the SomeoneOnTopOfMe status hides everything
            // here, and the IAmBackOnTop status later replays the sequence from FadeDown.
            uiMgr.PushScreen(gdb);
        }
        else
        {
            // The screen is popped before the scene load so it does not stay on the manager's
            // stack.
            Game.Instance().GetUIScreenManager().PopScreen();
            Game.Instance().LoadLevel(m_hellLevel);
        }
    }

    public void OnMapButtonHit()
    {
        Game.Instance().GetUIScreenManager().PopScreen();
        // Goes back to the galaxy select scene by a fixed scene name.
        Game.Instance().LoadLevel("GalaxySelectScreen");
    }

    public void OnNextLevelButtonHit()
    {
        Game.Instance().GetUIScreenManager().PopScreen();
        // Uses the name stored by SetupLevelEnd.
        Game.Instance().LoadLevel(m_nextLevel);
    }

    public void OnRetryButtonHit()
    {
        // Going from Level to Level via "retry" and such shouldn't
        // require a skip...
        Game.Instance().SetShouldSkipStory(true);

        Game.Instance().GetUIScreenManager().PopScreen();
        // Reloads the current scene by name after the story-skip flag is set.
        Game.Instance().LoadLevel(Application.loadedLevelName);
    }

    /// <summary>
    /// Reacts to the screen manager's stack changes. Being pushed saves everything and starts the
    /// sequence; coming back on top replays the whole animation without saving again; being covered
    /// or popped only hides the visuals.
    /// </summary>
    public override void OnScreenStatusChange(eStatus activeStatus)
    {
        switch (activeStatus)
        {
            case eStatus.IAmBackOnTop:
                HideAll();
                SetState(State.FadeDown);
                break;
            case eStatus.IGotPoppedOff:
                HideAll();
                break;
            case eStatus.IGotPushedOn:
                // SaveStats runs before the collectables values below are read, checkpointed and
                // saved.
                SaveStats();
                HideAll();
                // The unlockables queue is filled from the collectables value above the high score
                // and from the Inferno scrap flag, both read before the checkpoint and save calls
                // on the next lines.
                Game.Instance().GetUnlockablesManager().PopulateUnlockablesQueue(Game.Instance().GetCollectablesManager().GetValueOfRecievedCollectablesOverHighscore(), Game.Instance().GetCollectablesManager().HasInfernoScrap());
                Game.Instance().GetCollectablesManager().CheckpointReached(Vector3.zero, null);
                Game.Instance().GetCollectablesManager().SaveLevelCollectableData();
                Game.Instance().GetAchievementsManager().LevelEnded();
                // The animation starts only after all saving is done.
                SetState(State.FadeDown);
                break;
            case eStatus.SomeoneOnTopOfMe:
                HideAll();
                break;
        }
    }

    /// <summary>
    /// Must be called before the next-level or hell buttons are used, or those loads get empty
    /// scene names.
    /// </summary>
    public void SetupLevelEnd(string nextLevel, string hellLevel, Transform levelStart)
    {
        m_nextLevel = nextLevel;
        m_hellLevel = hellLevel;

        m_levelStart = levelStart;
    }

    public override void OnRenderGUI()
    {
    }

    private void RenderBackdrop()
    {
        // Ratio goes from 0 to 1 during OpeningUp. Example: 0.125 s of 0.25 s with a 200-unit
        // recorded height gives a height of 100.
        float pct = (m_scaleOutTimer / m_scaleOutTimeMax);
        float newHeight = pct * m_dialogOrigHeight;
        UIUtils.SetSize(m_dialogBG, m_dialogBG.width, newHeight);
    }

    /// <summary>
    /// The game stays paused for as long as this screen is showing.
    /// </summary>
    public override bool PausesGame()
    {
        return true;
    }

    private void RenderFadeOut()
    {
        float alphaPct = (m_fadeTimer / m_fadeTimeMax);
        // Mathf.Lerp clamps the ratio to 0..1. With the defaults, 0.5 s into the fade the alpha is
        // 0.3, and it holds at 0.6 afterwards.
        float newAlpha = Mathf.Lerp(0.0f, m_fadeMaxAlpha, alphaPct);

        Color c = new Color(0.0f, 0.0f, 0.0f, newAlpha);
        UIUtils.SetColor(m_fadeSprite, c);
    }

    private void RenderTitle()
    {
        float alphaPct = (m_titleFadeUpTimer / m_titleFadeUpTimerMax);
        // The ratio is used directly as the alpha, so the title goes from 0 to fully opaque;
        // halfway through 0.15 s it is 0.5.
        float newAlpha = alphaPct;

        // Only alpha changes; the title keeps its own RGB.
        Color c = new Color(m_levelTitle.color.r, m_levelTitle.color.g, 
                            m_levelTitle.color.b, newAlpha);
        UIUtils.SetColor(m_levelTitle, c);
    }

    /// <summary>
    /// Formats a duration as two-digit minutes and seconds, truncating the fractions. For example,
    /// 125.7 gives 2 minutes, 5.7 seconds left, and "02:05".
    /// </summary>
    public static string ConvertSecondsToString(float fSeconds)
    {
        int minutes = 0;
        int seconds = 0;

        // Anything above 99 minutes shows as "99:99"; exactly 5940 seconds is not above the limit
        // and gives "99:00".
        if (fSeconds > (99.0f * 60.0f))
        {
            minutes = 99;
            seconds = 99;
        }
        else
        {
            minutes = (int)(fSeconds / 60.0f);
            // Mathf.Max keeps the leftover seconds from going below zero.
            fSeconds = Mathf.Max(0.0f, fSeconds - (minutes * 60.0f));
            seconds = (int)fSeconds;
        }
        string ret = string.Format("{0:00}:{1:00}", minutes, seconds);
        return ret;
    }


    /// <summary>
    /// Places each listed button on the anchor for its slot and then starts its pop animation with
    /// a growing delay, so the buttons appear one after another in list order.
    /// </summary>
    private void KickOffButtons()
    {
        List<ButtonEntry> buttonsInLayout = GetButtonList();

        Transform[] layoutToSet = null;
        // The anchor set is chosen by the button count; any count other than 1 to 4 is logged and
        // the buttons keep their current positions but still animate.
        switch (buttonsInLayout.Count)
        {
            case 1:
                layoutToSet = m_buttonLayout1;
                break;
            case 2:
                layoutToSet = m_buttonLayout2;
                break;
            case 3:
                layoutToSet = m_buttonLayout3;
                break;
            case 4:
                layoutToSet = m_buttonLayout4;
                break;
            default:
                Debug.LogError("Unknown/unsupported #/buttons encountered!");
                break;
        }

        if (null != layoutToSet)
        {
            for (int index = 0; index < buttonsInLayout.Count; index++)
            {
                ButtonEntry b = buttonsInLayout[index];
                Transform posToUse = layoutToSet[index];

                if (null == b)
                {
                    Debug.LogError("NULL button entry!");
                }
                else if (null == posToUse)
                {
                    Debug.LogError("NULL anchor!");
                }
                else
                {
                    // Only the inner button's transform is moved to the anchor.
                    b.m_buttonObj.m_button.transform.position = posToUse.position;
                }
            }
        }

        // fire off all of these suckers...
        float startDelay = 0.0f;
        foreach (ButtonEntry b in buttonsInLayout)
        {
            CaptionButton cb = b.m_buttonObj;

            // Example with the defaults: the third button gets a 0.2 s delay, rises to 1.5 scale
            // in 0.25 s, then falls back in 0.15 s.
            cb.SetStats(startDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false);
            startDelay += m_buttonAppearDelay;
            // PrepDelay starts each button's delay countdown; OnUpdate's ButtonsAppear case then
            // ticks it until Idle.
            cb.SetState(CaptionButton.State.PrepDelay);
        }
    }

    /// <summary>
    /// Opens the feedback box and has it call ReturnFromFeedbackBox when done, which continues the
    /// sequence at the bonus-level check.
    /// </summary>
    public void OnHitSendStatsButton()
    {
        UIScreenManager uiMgr = Game.Instance().GetUIScreenManager();
        FeedbackDialogBox fdb = uiMgr.m_feedbackDialogBox;
        fdb.SetReturnDelegate(ReturnFromFeedbackBox);
        // pop up the feedback screen...
        uiMgr.PushScreen(uiMgr.m_feedbackDialogBox);
    }

    /// <summary>
    /// The button index is ignored; this takes the same path as closing the feedback box.
    /// </summary>
    public void SendStatsDialogNo(int buttonIndex)
    {
        ReturnFromFeedbackBox();
    }

    public void ReturnFromFeedbackBox()
    {
        // we have to start the end of the level after the previous pop's pop has completed,
        // so that the anims are played while we are "at the top" of the uimanager(s), so we
        // just wait until we get the "return_delegate" mesg and do the concat from there:
        SetState(State.CheckForBonusLevel);
    }

    /// <summary>
    /// Sets up the shared generic dialog with yes/no captions and delegates and pushes it; the
    /// sequence waits in CheckForBonusLevel until one is chosen.
    /// </summary>
    private void BringUpBonusLevelDialog()
    {
        UIScreenManager uiMgr = Game.Instance().GetUIScreenManager();
        GenericDialogBox gdb = uiMgr.m_genericDialogScreen;
        gdb.SetTitleText(Language.Get("BonusLevelUnlockedTitle"));
        gdb.SetBodyText(Language.Get("BonusLevelUnlockedBody"));
        gdb.SetLayoutType(GenericDialogBox.ButtonLayout.TwinSmall);
        gdb.SetTinting(GenericDialogBox.Tinting.Warning);

        CaptionButton b0 = gdb.GetButtonForIndex(0);
        b0.m_caption.Text = Language.Get("YesText");
        CaptionButton b1 = gdb.GetButtonForIndex(1);
        b1.m_caption.Text = Language.Get("NoText");

        gdb.SetButton0Delegate(BonusLevelDialogYes);
        gdb.SetButton1Delegate(BonusLevelDialogNo);

        uiMgr.PushScreen(gdb);
    }

    private void BonusLevelDialogYes(int buttonIndex)
    {
        Debug.Log("Going to Bonus level...");
        // Loads the bonus level from this dialog without returning to Idle.
        Game.Instance().LoadBonusLevel();
    }

    private void BonusLevelDialogNo(int buttonIndex)
    {
        // this ends the flow (gracefully) from here for this level/play...:
        SetState(State.Idle);
    }

    /// <summary>
    /// Subclasses override this to finish their count-up at once; it is only called while in
    /// CountingUp.
    /// </summary>
    public virtual void SkipCountUpState()
    { }

    /// <summary>
    /// Only CountingUp reacts to the invisible button; every other known state ignores the tap.
    /// </summary>
    public void OnInvisibleButtonHit()
    {
        switch (m_currState)
        {
            case State.FadeDown:
                break;
            case State.OpeningUp:
                break;
            case State.FadingTitleIn:
                break;
            case State.CountingUp:
                SkipCountUpState();
                break;
            case State.ButtonBarSlideIn:
                break;
            case State.ButtonsAppear:
                break;
            case State.CheckForDebugStats:
                break;
            case State.CheckForBonusLevel:
                break;
            case State.Idle:
                break;
            default:
                Debug.LogError("Unknown/unsupported state encountered!");
                break;
        }
    }

    /// <summary>
    /// Text shown in m_levelNumber when the button bar slides in; subclasses may override it.
    /// </summary>
    protected virtual string GetLevelNumText()
    {
        string ret = Game.Instance().GetNumericalLevelName(Application.loadedLevelName);
        return ret;
    }

    private void LevelCompleteGoToStoreDelegate(int buttonIndex)
    {
        // Load up the store screen!
        GameObject storeScreenGO = (GameObject)Instantiate(Resources.Load("Framework/StoreScreen"));
        UIScreenManager uiMgr = Game.Instance().GetUIScreenManager();
        uiMgr.PushScreen(storeScreenGO.GetComponent<StoreScreen>());
    }

    /// <summary>
    /// Runs for the dialog's "not yet" button and does no work here.
    /// </summary>
    private void LevelCompleteNotUnlockedDialogDelegate(int buttonIndex)
    {
    }

    /// <summary>
    /// Developer-only path that loads the hell level without the Inferno pack.
    /// </summary>
    private void LevelCompleteCheatDelegate(int buttonIndex)
    {
        Game.Instance().GetUIScreenManager().PopScreen();
        Game.Instance().LoadLevel(m_hellLevel);
    }
    
    /// <summary>
    /// One shape of button per class.  This points to the buttons
    /// we need to animate around for "this" screen...
    /// </summary>
    protected class ButtonEntry
    {
        /// <summary>
        /// Tags the action this entry's button performs.
        /// </summary>
        public ButtonType m_buttonType = ButtonType.None;
        /// <summary>
        /// Animated button that KickOffButtons positions and starts, and that OnUpdate ticks until
        /// it reports Idle.
        /// </summary>
        public CaptionButton m_buttonObj;
        public string m_string; // nothing for now...
    }


    /// <summary>
    /// Animates one star: it starts hidden, is prepped at zero size, pops up to a max scale and
    /// settles back to normal size. SetStats must be called before Prepped, because the result
    /// chooses the sprite whose size is recorded. Prepped and BlossomingUp are set from outside;
    /// BlossomingDown and Idle follow on their own from OnUpdate.
    /// </summary>
    [System.Serializable]
    public class StarIcon
    {
        public enum State
        {
            Hidden,         // prepped, but not on
            Prepped,        // hasn't started shrinking/blowing up
            BlossomingUp,   // poppin'
            BlossomingDown, // deflating
            Idle            // showing the current status of it
        };

        public SimpleSprite m_filled;
        public SimpleSprite m_empty;
        /// <summary>
        /// Peak scale reached at the end of BlossomingUp, as a multiple of the recorded sprite
        /// size.
        /// </summary>
        private float m_maxScale = 0.0f;

        private float m_scaleTimer = 0.0f;
        private float m_scaleTimerUpMax = 0.0f;
        private float m_scaleTimerDownMax = 0.0f;
        /// <summary>
        /// Chooses the sprite (empty only for FailedIt) and whether the star is drawn at half
        /// alpha.
        /// </summary>
        private StatState m_successType;

        /// <summary>
        /// Size of the chosen sprite read on entering Prepped; every later frame scales from it.
        /// </summary>
        private Vector2 m_origSize;
        private State m_currState = State.Hidden;

        public State GetState()
        {
            return m_currState;
        }

        public void SetState(State destState)
        {
            m_currState = destState;
            switch (m_currState)
            {
                case State.Hidden:
                    m_filled.Hide(true);
                    m_empty.Hide(true);
                    break;
                case State.Prepped:
                    {
                        // The size is recorded before the sprite is shrunk to zero, so later
                        // scaling is relative to its laid-out size.
                        SimpleSprite ss = GetSpriteForPerformance();

                        m_origSize.x = ss.width;
                        m_origSize.y = ss.height;
                        ss.Hide(false);
                        UIUtils.SetSize(ss, 0.0f, 0.0f);
                    }                    
                    break;
                case State.BlossomingUp:
                    // Both blossom phases restart their timer, so each phase runs its full
                    // duration.
                    m_scaleTimer = 0.0f;
                    break;
                case State.BlossomingDown:
                    m_scaleTimer = 0.0f;
                    break;
                case State.Idle:
                    break;
                default:
                    Debug.LogError("Unknown/unsupported state.");
                    break;
            }
        }

        private SimpleSprite GetSpriteForPerformance()
        {
            switch (m_successType)
            {
                case StatState.FailedIt:
                    return m_empty;
                case StatState.HadOldStarDidntMakeNew:
                    return m_filled;
                case StatState.NewHadOldStar:
                    return m_filled;
                case StatState.NewDidntHaveOldStar:
                    return m_filled;
                default:
                    Debug.LogError("Unknown/unsupported state!");
                    break;
            }

            return m_filled;
        }

        /// <summary>
        /// Picks a scale s and alpha o for the current state and result, then sizes the chosen
        /// sprite to the recorded size times s and sets its alpha to o. Hidden returns early and
        /// leaves the sprites untouched.
        /// </summary>
        public void OnUpdate(float dt)
        {
            float s = 0.0f;
            float o = 1.0f;

            switch (m_currState)
            {
                case State.Hidden:
                    return;
                case State.Prepped:
                    {
                        switch (m_successType)
                        {
                            case StatState.FailedIt:
                                break;
                            case StatState.HadOldStarDidntMakeNew:
                            case StatState.NewHadOldStar:
                                // just to show 'em what it'd look like if we had one,
                                //  or to show 'em what they're working towards, respectively..
                                s = 1.0f;
                                o = 0.5f;
                                break;
                            case StatState.NewDidntHaveOldStar:
                                break;
                            default:
                                Debug.LogError("Unknown/unsupported state!");
                                break;
                        }
                    }
                    break;
                case State.BlossomingUp:
                    {
                        // Example with a max scale of 2 and 0.25 s up time: 0.1 s in, pct is 0.4
                        // and s is 0.8.
                        m_scaleTimer = Mathf.Min(m_scaleTimer + dt, m_scaleTimerUpMax);
                        float pct = m_scaleTimer / m_scaleTimerUpMax;
                        s = Mathf.Lerp(0.0f, m_maxScale, pct);
                        switch (m_successType)
                        {
                            case StatState.FailedIt:
                                break;
                            case StatState.HadOldStarDidntMakeNew:
                                // just to show 'em what it'd look like if we had one,
                                //  but that we didn't make a new one..
                                s = Mathf.Max(s, 1.0f);
                                o = 0.5f;
                                break;
                            case StatState.NewHadOldStar:
                            case StatState.NewDidntHaveOldStar:
                                break;
                            default:
                                Debug.LogError("Unknown/unsupported state!");
                                break;
                        }

                        if (m_scaleTimer >= m_scaleTimerUpMax)
                        {
                            SetState(State.BlossomingDown);
                        }
                    }
                    break;
                case State.BlossomingDown:
                    {
                        m_scaleTimer = Mathf.Min(m_scaleTimer + dt, m_scaleTimerDownMax);
                        float pct = (m_scaleTimer / m_scaleTimerDownMax);
                        // Shrinks from the max scale back to 1, so Idle starts with no jump in
                        // size.
                        s = Mathf.Lerp(m_maxScale, 1.0f, pct);
                        switch (m_successType)
                        {
                            case StatState.FailedIt:
                                break;
                            case StatState.HadOldStarDidntMakeNew:
                                // just to show 'em what it'd look like if we had one,
                                //  but that we didn't make a new one..
                                o = 0.5f;
                                break;
                            case StatState.NewHadOldStar:
                                break;
                            case StatState.NewDidntHaveOldStar:
                                break;
                            default:
                                Debug.LogError("Unknown/unsupported state!");
                                break;
                        }

                        if (m_scaleTimer >= m_scaleTimerDownMax)
                        {
                            SetState(State.Idle);
                        }
                    }
                    break;
                case State.Idle:
                    // Rests at the recorded size; only HadOldStarDidntMakeNew stays at half alpha.
                    s = 1.0f;
                    switch (m_successType)
                    {
                        case StatState.FailedIt:
                            break;
                        case StatState.HadOldStarDidntMakeNew:
                            // just to show 'em which star/etc we shoulda been working for...
                            o = 0.5f;
                            break;
                        case StatState.NewHadOldStar:
                            break;
                        case StatState.NewDidntHaveOldStar:
                            break;
                        default:
                            Debug.LogError("Unknown/unsupported state!");
                            break;
                    }
                    break;
                default:
                    Debug.LogError("Unknown/unsupported state.");
                    break;
            }

            SimpleSprite ss = GetSpriteForPerformance();
            float wNew = m_origSize.x * s;
            float hNew = m_origSize.y * s;
            UIUtils.SetSize(ss, wNew, hNew);
            // Keeps the sprite's RGB and replaces only its alpha.
            Color c = new Color(ss.color.r, ss.color.g, ss.color.b, o);
            UIUtils.SetColor(ss, c);
        }

        /// <summary>
        /// Stores the result and timings; call it before SetState(Prepped) so the right sprite's
        /// size is recorded.
        /// </summary>
        public void SetStats(StatState successType, float maxScale, float scaleTimerUpMax, float scaleTimerDownMax)
        {
            m_successType = successType;
            m_maxScale = maxScale;
            m_scaleTimerUpMax = scaleTimerUpMax;
            m_scaleTimerDownMax = scaleTimerDownMax;
        }
    }

    /// <summary>
    /// Optional clip played once when the buttons start to appear.
    /// </summary>
    public AudioClip m_buttonBarSlideInClip;
}
