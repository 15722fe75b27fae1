/*
 * Implements a game-pausing menu screen for browsing the controller layouts held by the game
 * screen's DPad, showing the selected layout's name and a tilting label for tilt-based layouts.
 * Status changes from the screen manager drive a four-state machine. Being pushed or uncovered
 * enters Appearing, which shows the widgets, and the next OnUpdate moves to Idle, where the
 * current layout is applied and the back button is enabled. Prev, next and back only act in Idle.
 * Back enters Disappearing, and the following update hides everything and pops the screen.
 */
using UnityEngine;

[AddComponentMenu("UI/Screens/Controller Layout Screen")]
public class ControllerLayoutScreen : UIScreen
{
    /// <summary>
    /// Holds the default Hidden value until Start calls SetState(State.Hidden) to actually hide the
    /// widgets.
    /// </summary>
    private State m_currState;

    /// <summary>
    /// Appearing and Disappearing each last exactly one OnUpdate call before moving on.
    /// </summary>
    public enum State
    {
        Hidden,

        Appearing,
        Idle,
        Disappearing
    }

    public SimpleSprite m_fadeSprite = null;
    public UIButton m_backButton = null;
    public UIPanel m_nextPrevPanel = null;
    public SpriteText m_layoutName = null;

    /// <summary>
    /// Inspector-editable helper that swings m_text about its Y axis in an endless loop. It waits
    /// m_idleTimerMax seconds, turns to +m_maxAngle over m_rotateTimerMax seconds and turns back.
    /// It then waits again, turns to -m_maxAngle and turns back, then repeats.
    /// </summary>
    [System.Serializable]
    public class TwistyTilt
    {
        public SpriteText m_text = null;

        public float m_maxAngle = 45f;
        public float m_rotateTimerMax = 0.25f;
        public float m_idleTimerMax = 1f;
        /// <summary>
        /// Single countdown shared by the idle waits and the rotation phases; SetState reloads it
        /// on every transition.
        /// </summary>
        private float m_timer = 0f;



        public enum State
        {
            Hidden,
            Appear,
            IdleGoRight,
            GoingRight,
            BackToIdleFromRight,
            IdleGoLeft,
            GoingLeft,
            BackToIdleFromLeft,
        
        }

        State m_currState = State.Hidden;
        public State GetState() { return m_currState; }

        /// <summary>
        /// Entering a state only reloads the timer or snaps the rotation; the per-frame motion
        /// happens in OnUpdate.
        /// </summary>
        public void SetState(State destState)
        {
            m_currState = destState;

            switch (m_currState)
            {
                case State.Hidden:
                    {
                        m_text.Hide(true);
                        break;
                    }
                case State.Appear:
                    {
                        m_text.Hide(false);
                        // Resets rotation so a tilt left over from a previously shown layout does
                        // not carry into the new one.
                        m_text.transform.localRotation = Quaternion.identity;
                        break;
                    }
                case State.IdleGoRight:
                    {
                        // Snapping back to identity at each idle start clears any rounding left by
                        // the interpolated return.
                        m_text.transform.localRotation = Quaternion.identity;
                        m_timer = m_idleTimerMax;
                        break;
                    }
                case State.GoingRight:
                    {
                        m_timer = m_rotateTimerMax;
                        break;
                    }
                case State.BackToIdleFromRight:
                    {
                        m_timer = m_rotateTimerMax;
                        break;
                    }
                case State.IdleGoLeft:
                    {
                        m_text.transform.localRotation = Quaternion.identity;
                        m_timer = m_idleTimerMax;
                        break;
                    }
                case State.GoingLeft:
                    {
                        m_timer = m_rotateTimerMax;
                        break;
                    }
                case State.BackToIdleFromLeft:
                    {
                        m_timer = m_rotateTimerMax;
                        break;
                    }
                default:
                    {
                        Debug.LogError("Unknown/unsupported state encountered!");
                        break;
                    }
            }
        }

        public void OnUpdate(float dt)
        {
            switch (m_currState)
            {
                case State.Hidden:
                    {
                        break;
                    }
                case State.Appear:
                    {
                        // Appear lasts one update and then enters the loop at the idle wait before
                        // the rightward swing.
                        SetState(State.IdleGoRight);
                        break;
                    }
                case State.IdleGoRight:
                    {
                        m_timer -= dt;
                        // The timer may go slightly negative here; the overshoot is discarded
                        // because SetState reloads it.
                        if (m_timer <= 0f)
                        {
                            SetState(State.GoingRight);
                        }
                        break;

                    }
                case State.GoingRight:
                    {
                        // Clamping at zero keeps pct within 0..1 on the final frame. Example: with
                        // m_rotateTimerMax 0.25 and 0.1 s elapsed, the timer is 0.15, pct is 1 -
                        // 0.6 = 0.4, and the angle is Lerp(0, 45, 0.4) = 18 degrees.
                        m_timer = Mathf.Max(m_timer - dt, 0f);
                        float pct = 1f - (m_timer / m_rotateTimerMax);
                        UpdateRotation(pct, 0f, m_maxAngle);

                        if (m_timer <= 0f)
                        {
                            SetState(State.BackToIdleFromRight);
                        }
                        break;

                    }
                case State.BackToIdleFromRight:
                    {
                        m_timer = Mathf.Max(m_timer - dt, 0f);
                        float pct = 1f - (m_timer / m_rotateTimerMax);
                        // Same progress formula as GoingRight with start and end swapped, so the
                        // label returns from +m_maxAngle to zero.
                        UpdateRotation(pct, m_maxAngle, 0f);
                        if (m_timer <= 0f)
                        {
                            SetState(State.IdleGoLeft);
                        }
                        break;

                    }
                case State.IdleGoLeft:
                    {
                        m_timer -= dt;
                        if (m_timer <= 0f)
                        {
                            SetState(State.GoingLeft);
                        }
                        break;

                    }
                case State.GoingLeft:
                    {
                        m_timer = Mathf.Max(m_timer - dt, 0f);
                        float pct = 1f - (m_timer / m_rotateTimerMax);
                        // Mirrors the rightward swing with a negated angle, tilting the label the
                        // other way.
                        UpdateRotation(pct, 0f, -m_maxAngle);

                        if (m_timer <= 0f)
                        {
                            SetState(State.BackToIdleFromLeft);
                        }
                        break;

                    }
                case State.BackToIdleFromLeft:
                    {
                        m_timer = Mathf.Max(m_timer - dt, 0f);
                        float pct = 1f - (m_timer / m_rotateTimerMax);
                        UpdateRotation(pct, -m_maxAngle, 0f);
                        if (m_timer <= 0f)
                        {
                            SetState(State.IdleGoRight);
                        }
                        break;

                    }
                default:
                    {
                        Debug.LogError("Unknown/unsupported state encountered!");
                        break;
                    }
            }
        }

        /// <summary>
        /// Sets an absolute yaw each frame instead of adding a delta, so uneven frame times cannot
        /// accumulate drift; after resetting to identity, Rotate applies a pure Y rotation of angle
        /// degrees.
        /// </summary>
        private void UpdateRotation(float pct, float startAngle, float endAngle)
        {
            float angle = Mathf.Lerp(startAngle, endAngle, pct);
            m_text.transform.rotation = Quaternion.identity;
            m_text.transform.Rotate(0f, angle, 0f);
        }
    }
    public TwistyTilt m_tiltObject = null;


    /// <summary>
    /// Forces the widgets, DPad and tilt label hidden before the screen is ever pushed.
    /// </summary>
    private void Start()
    {
        SetState(State.Hidden);
    }

    /// <summary>
    /// Besides its own widgets, this hides the game screen's DPad and the tilt label, and sends the
    /// next/prev panel out with the DismissBack transition.
    /// </summary>
    private void HideAll()
    {
        m_backButton.Hide(true);
        m_fadeSprite.Hide(true);
        m_nextPrevPanel.StartTransition(UIPanelManager.SHOW_MODE.DismissBack);

        SetDPadHidden(true);
        m_tiltObject.SetState(TwistyTilt.State.Hidden);
    }

    /// <summary>
    /// Rebinds the screen placements of the back button and the next/prev panel to the screen
    /// manager's GUI camera. It only changes them when they differ, and it runs before those
    /// widgets are shown in Appearing.
    /// </summary>
    private void SetCamera()
    {
        //Force some screen placements
        Camera desiredCam = Game.Instance().GetUIScreenManager().GetGUICamera();


        //Back button:
        {
            EZScreenPlacement backPlacement = m_backButton.GetComponent<EZScreenPlacement>();
            if (desiredCam != backPlacement.camera)
            {
                backPlacement.SetCamera(desiredCam);
            }
        }

        //Panel button next/prev thingies
        {
            EZScreenPlacement nextPrevPanelPlacement = m_nextPrevPanel.GetComponent<EZScreenPlacement>();
            if (desiredCam != nextPrevPanelPlacement.camera)
            {
                nextPrevPanelPlacement.SetCamera(desiredCam);
            }
        }
    }

    /// <summary>
    /// Being covered and being popped both hide the screen; being pushed or uncovered replays the
    /// Appearing step.
    /// </summary>
    public override void OnScreenStatusChange(eStatus activeStatus)
    {
        switch (activeStatus)
        {
            case eStatus.IGotPushedOn:
                {
                    SetState(State.Appearing);
                    break;
                }
            case eStatus.IAmBackOnTop:
                {
                    SetState(State.Appearing);
                    break;
                }
            case eStatus.IGotPoppedOff:
                {
                    SetState(State.Hidden);
                    break;
                }
            case eStatus.SomeoneOnTopOfMe:
                {
                    SetState(State.Hidden);
                    break;
                }
            default:
                {
                    Debug.LogError("Unknown/unsupported active status!");
                    break;
                }
        }
    }

    /// <summary>
    /// Reaches the DPad through the screen manager's game screen, which this screen reads from and
    /// writes its layout choices to.
    /// </summary>
    private GameScreen.DPad GetDPad()
    {
        UIScreenManager mgr = Game.Instance().GetUIScreenManager();
        GameScreen gameScreen = mgr.m_gameScreen;
        GameScreen.DPad dPad = gameScreen.GetDPad();
        return dPad;
    }
    private void SetDPadHidden(bool bHidden)
    {
        GameScreen.DPad dPad = GetDPad();
        dPad.Hide(bHidden);
    }
    /// <summary>
    /// Records the index both as the game's current control scheme and on the DPad itself.
    /// </summary>
    private void SetDPadIndex(GameScreen.DPad dPad, int index)
    {
        Game.Instance().SetCurrentControlScheme(index);
        dPad.SetControlLayoutIndex(index);
    }

    private void SetState(State destState)
    {
        m_currState = destState;

        switch (m_currState)
        {
            case State.Hidden:
                {
                    HideAll();
                    break;
                }
            case State.Appearing:
                {
                    SetCamera();

                    m_fadeSprite.Hide(false);
                    m_nextPrevPanel.BringIn();

                    m_backButton.Hide(false);
                    // Visible but disabled during Appearing, so it cannot be pressed until Idle
                    // enables it on the next update.
                    m_backButton.controlIsEnabled = false;

                    break;
                }
            case State.Idle:
                {
                    // Idle is where the DPad is shown again and the layout name and tilt label are
                    // refreshed.
                    UpdateForNewLayout();

                    m_backButton.controlIsEnabled = true;

                    break;
                }
            case State.Disappearing:
                {
                    m_backButton.Hide(true);
                    m_nextPrevPanel.Dismiss();
                    break;
                }
            default:
                {
                    Debug.LogError("Unknown/unsupported state encountered!");
                    break;
                }
        }
    }

    /// <summary>
    /// Hidden returns early, so the tilt label is not ticked while the screen is hidden.
    /// </summary>
    override public void OnUpdate(float uiDT)
    {
        switch (m_currState)
        {
            case State.Hidden:
                {
                    return;
                }
            case State.Appearing:
                {
                    SetState(State.Idle);
                    break;
                }
            case State.Idle:
                {
                    break;
                }
            case State.Disappearing:
                {
                    // The screen hides itself before asking the manager to pop it. The tilt object
                    // was set Hidden by HideAll, so the tick below does nothing this frame.
                    SetState(State.Hidden);
                    Game.Instance().GetUIScreenManager().PopScreen();
                    break;
                }
            default:
                {
                    Debug.LogError("Unknown/unsupported state encountered!");
                    break;
                }
        }

        m_tiltObject.OnUpdate(uiDT);
    }

    override public bool PausesGame()
    {
        return true;
    }

    /// <summary>
    /// Ignored outside Idle, so presses during Appearing or the one-frame Disappearing cannot start
    /// a second exit.
    /// </summary>
    public void OnGoBackButtonHit()
    {
        if (m_currState == State.Idle)
        {
            SetState(State.Disappearing);
        }
    }

    /// <summary>
    /// Reads the DPad's current index back, so callers must store the new index on the DPad first.
    /// The index must be within m_controlsLayouts. The layout's m_usesTilt flag decides whether the
    /// tilt label loops or stays hidden.
    /// </summary>
    private void UpdateForNewLayout()
    {
        GameScreen.DPad dPad = GetDPad();

        int index = dPad.GetControlLayoutIndex();

        dPad.Hide(false);

        GameScreen.DPad.ControlsLayout layout = dPad.m_controlsLayouts[index];

        m_layoutName.Text = layout.m_layoutName;


        //Try to set the current index
        UIScreenManager mgr = Game.Instance().GetUIScreenManager();
        // Unity's object truthiness skips the sync if the manager or game screen is missing or
        // destroyed.
        if (mgr && mgr.m_gameScreen)
        {
            mgr.m_gameScreen.SetCurrentControlsIndex(index);
        }


        if (layout.m_usesTilt)
        {
            m_tiltObject.SetState(TwistyTilt.State.Appear);
        }
        else
        {
            m_tiltObject.SetState(TwistyTilt.State.Hidden);
        }

    }

    public void OnPrevButtonHit()
    {
        if (m_currState == State.Idle)
        {
            GameScreen.DPad dPad = GetDPad();

            // Which indices count as valid is decided by the DPad. The index is stored before
            // UpdateForNewLayout because that method reads it back.
            int prevIndex = dPad.GetPrevValidLayout();
            dPad.SetControlLayoutIndex(prevIndex);
            UpdateForNewLayout();
        }
    }
    public void OnNextButtonHit()
    {
        if (m_currState == State.Idle)
        {
            GameScreen.DPad dPad = GetDPad();

            // Same flow as OnPrevButtonHit, stepping forward through the valid layouts instead.
            int nextIndex = dPad.GetNextValidLayout();
            dPad.SetControlLayoutIndex(nextIndex);
            UpdateForNewLayout();
        }
    }
}
