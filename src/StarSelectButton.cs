/*
 * One star entry on a selection screen, showing locked or unlocked progress with an animated
 * sequence. SetStats reads the last count seen for this star from PlayerPrefs, works out
 * m_destiny, and gives the meter its start and end fill. OnUpdate is ticked each frame. It moves
 * PrepWait to DialogAppear, where the chosen button grows in height, then to ContentAppear, where
 * the title fades in and, for a locked star, the meter and lock icon appear. Next come FillingUp
 * and Idle. At Idle the destiny decides whether progress is saved and whether the lock shatters. A
 * shatter reruns DialogAppear with the unlocked button.
 */
using UnityEngine;

[AddComponentMenu("UI/Screen Elements/Star Select Button")]
public class StarSelectButton : MonoBehaviour
{
    public enum State
    {
        Hidden,
        PrepWait,
        DialogAppear,
        ContentAppear,
        FillingUp,
        Idle,
        Shattering
    }

    public enum Destiny
    {
        Unknown,
        RemainUnlocked,     // stars already unlocked
        RemainLocked,       // locked stars that we don't cross the threshold with
        LockedToUnlocked    // the star crosses the threshold, unlocking it
    }

    /// <summary>
    /// Both are set only by SetStats. The hit handlers and the key builder dereference them.
    /// </summary>
    private Star m_star;
    private GalaxySelection m_parentScreen;

    // Button content
    public SpriteText m_title;
    public UIButton m_lockedButton;
    public ShatterLock m_lockIcon;
    public UIButton m_unlockedButton;
    public UIMeter m_meter;

    /// <summary>
    /// Seconds Shattering waits before swapping the locked button for the unlocked one. The lock
    /// pieces run their own timers in m_lockIcon.
    /// </summary>
    public float m_shatteringTime = 0.5f;

    // Animation Stuff
    // Appear:
    // First we hide everything and display the outer box
    // Then we expand the outer box out to its full size
    // we should be pretty close to the listbox pop by this point
    // so then we will fade up the title and pip(s) (whichever is relevant to locked/unlocked
    // then meter fades in with proper color
    private bool m_bHasOrigSize;
    /// <summary>
    /// Captured the first time DialogAppear runs, from whichever button is current then. After a
    /// shatter the unlocked button is sized with these same values.
    /// </summary>
    private Vector2 m_origSize;
    private float m_scaleUpTime;
    private float m_scaleTimer;
    private float m_fadeUpTime;
    private float m_fadeTimer;

    /// <summary>
    /// m_numHadBeforeThis is the saved count from the last visit, clamped to m_numHave. IsUnlocked
    /// reads it instead of m_numHave, so a star that has just crossed its threshold still shows as
    /// locked until SavePreviousProgress runs at Idle.
    /// </summary>
    private int m_numRequired;
    private int m_numHave;
    private int m_numHadBeforeThis;

    /// <summary>
    /// Counts down from the prepTime given to SetStats. Only PrepWait reduces it.
    /// </summary>
    private float m_prepDelayTimer;
    private float m_shatteringTimer;

    // Represents our current state, whether we were
    // already unlocked and whether we are going to unlock now
    private State m_currState;
    private Destiny m_destiny;

    public State GetState()
    {
        return m_currState;
    }

    public void SetCamera(Camera camera)
    {
        m_title.SetCamera(camera);
        m_lockedButton.SetCamera(camera);
        m_unlockedButton.SetCamera(camera);
    }

    /// <summary>
    /// Runs each state's entry work. Idle may recurse straight into Shattering.
    /// </summary>
    public void SetState(State destState)
    {
        m_currState = destState;

        switch (m_currState)
        {
        case State.Hidden:
            m_title.Hide(true);
            m_lockedButton.Hide(true);
            m_unlockedButton.Hide(true);
            m_meter.SetState(UIMeter.State.Hidden);
            m_lockIcon.SetState(ShatterLock.State.Hidden);
            // Resetting the destiny here means SetStats must run again before the button next
            // reaches Idle. Otherwise Idle logs an error.
            m_destiny = Destiny.Unknown;
            break;

        case State.PrepWait:
            // Don't do anything here, waiting for a dude to call into us and say ok now do your dialog
            break;

        case State.DialogAppear:
            {
                UIButton relevantButton = GetAppropriateButton();
                // Input is off while the button grows. FillingUp turns it back on, except for
                // LockedToUnlocked, where the unlocked button's second pass does it once the
                // destiny has become RemainUnlocked.
                relevantButton.controlIsEnabled = false;
                if (!m_bHasOrigSize)
                {
                    m_bHasOrigSize = true;
                    m_origSize.x = relevantButton.width;
                    m_origSize.y = relevantButton.height;
                }
                relevantButton.Hide(false);
                if (null != relevantButton.spriteText)
                {
                    relevantButton.spriteText.Hide(true);
                }
                // Starts at full width and zero height. OnUpdate scales the height up to
                // m_origSize.y.
                relevantButton.SetSize(m_origSize.x, 0f);
                m_scaleTimer = m_scaleUpTime;
            }
            break;

        case State.ContentAppear:
            m_title.Hide(false);
            UIUtils.SetAlpha(m_title, 0f);
            m_fadeTimer = m_fadeUpTime;

            // Only a star still counted as locked has a meter and a lock icon to bring in.
            if (!IsUnlocked())
            {
                m_meter.SetState(UIMeter.State.FadingIn);
                m_lockIcon.SetState(ShatterLock.State.Appearing);
            }
            break;

        case State.FillingUp:
            if (m_destiny != Destiny.LockedToUnlocked)
            {
                UIButton relevantButton = GetAppropriateButton();
                relevantButton.controlIsEnabled = true;
            }
            break;

        case State.Idle:
            switch (m_destiny)
            {
            case Destiny.Unknown:
                Debug.LogError("Destiny never set for star button!");
                break;

            case Destiny.RemainUnlocked:
                // No modifications needed here
                break;

            // Saving here means the meter starts from today's count on the next visit.
            case Destiny.RemainLocked:
                SavePreviousProgress();
                break;

            case Destiny.LockedToUnlocked:
                // Saving first sets m_numHadBeforeThis to m_numHave, which makes IsUnlocked true.
                // Because of that, the DialogAppear that follows the shatter picks
                // m_unlockedButton.
                SavePreviousProgress();
                SetState(State.Shattering);
                break;

            default:
                Debug.LogError("Unknown/unsupported destiny encountered!");
                break;
            }
            break;

        case State.Shattering:
            m_lockIcon.SetState(ShatterLock.State.Crack);
            m_shatteringTimer = m_shatteringTime;
            // Asks the screen manager's tutorial popup for the planet-unlock tutorial under the
            // key "planetUnlock".
            Game.Instance().GetUIScreenManager().m_tutorialPopUp.RequestGenericTutorial(Language.Get("PlanetUnlockTutorial"), Language.Get("PlanetUnlockTutorialText"), "planetUnlock", false);
            break;

        default:
            Debug.LogError("Unknown/unsupported state encountered!");
            break;
        }
    }

    private bool IsUnlocked()
    {
        // Example: 12 had before and 10 required gives true. 9 had before gives false, even when
        // m_numHave is now 12.
        return m_numHadBeforeThis >= m_numRequired;
    }

    /// <summary>
    /// The meter and lock icon are ticked before the state switch, in every state including Hidden,
    /// so their own animations keep running in all of them.
    /// </summary>
    public void OnUpdate(float dt)
    {
        m_meter.OnUpdate(dt);
        m_lockIcon.OnUpdate(dt);

        switch (m_currState)
        {
        case State.Hidden:
            return;

        case State.PrepWait:
            // Waiting for timer and then we will forceably advance ourselves into the DialogAppear appearing
            m_prepDelayTimer -= dt;
            if (m_prepDelayTimer <= 0f)
            {
                SetState(State.DialogAppear);
            }
            return;

        case State.DialogAppear:
            {
                m_scaleTimer = Mathf.Max(m_scaleTimer - dt, 0.0f);

                // With m_scaleUpTime 0.25, after 0.1 s the timer is 0.15, so the scale is 0.4 and
                // the height is 40% of the original.
                float scale = 1.0f - (m_scaleTimer / m_scaleUpTime);

                UIButton relevantButton = GetAppropriateButton();
                relevantButton.SetSize(relevantButton.width, m_origSize.y * scale);

                if (m_scaleTimer <= 0f)
                {
                    SetState(State.ContentAppear);
                }
            }
            break;

        case State.ContentAppear:
            {
                m_fadeTimer = Mathf.Max(m_fadeTimer - dt, 0.0f);

                float alpha = 1.0f - (m_fadeTimer / m_fadeUpTime);

                UIUtils.SetAlpha(m_title, alpha);

                // For a locked star, FillingUp is held back until the lock icon reaches Idle and
                // the meter reports FillingUp, as well as the title fade finishing.
                bool bDoneWithLockIconIfRelevant = true;
                if (!IsUnlocked())
                {
                    if (m_lockIcon.GetState() != ShatterLock.State.Idle)
                    {
                        bDoneWithLockIconIfRelevant = false;
                    }
                    if (m_meter.GetState() != UIMeter.State.FillingUp)
                    {
                        bDoneWithLockIconIfRelevant = false;
                    }
                }

                if (m_fadeTimer <= 0f && bDoneWithLockIconIfRelevant)
                {
                    // Requested every time ContentAppear completes, including the second pass
                    // after a shatter.
                    Game.Instance().GetUIScreenManager().m_tutorialPopUp.RequestGenericTutorial(Language.Get("PlanetSelectTutorial"), Language.Get("PlanetSelectTutorialText"), "planetSelect", false);
                    SetState(State.FillingUp);
                }
            }
            break;

        case State.FillingUp:
            // An unlocked star has no meter fill to wait for. A locked one waits for the meter to
            // report Idle.
            if (IsUnlocked())
            {
                SetState(State.Idle);
            }
            else
            {
                if (m_meter.GetState() == UIMeter.State.Idle)
                {
                    SetState(State.Idle);
                }
            }
            break;

        case State.Idle:
            break;

        // Once the timer runs out, the locked button and meter are hidden and the destiny becomes
        // RemainUnlocked. Then the button appears again as unlocked, and that pass's Idle changes
        // nothing.
        case State.Shattering:
            {
                // This is a special sub-case of element unlocking...
                // m_destiny should == ALWAYS unlocked when we get here
                m_shatteringTimer -= dt;
                if (m_shatteringTimer <= 0f)
                {
                    m_lockedButton.Hide(true);
                    m_meter.SetState(UIMeter.State.Hidden);

                    // Update the destiny so our state machine knows what we're driving towards
                    m_destiny = Destiny.RemainUnlocked;
                    SetState(State.DialogAppear);
                }
            }
            break;

        default:
            Debug.LogError("Unknown/unsupported state encountered!");
            break;
        }
    }

    /// <summary>
    /// Key is the prefix plus m_star.m_starName, so stars that share a name share one saved value.
    /// </summary>
    private string GetPreviousProgressKey()
    {
        string starKey = "STAR_LASTSEENVAL_" + m_star.m_starName;
        return starKey;
    }

    /// <summary>
    /// Writes m_numHave under the star's key and saves PlayerPrefs at once. It also updates the
    /// in-memory count that IsUnlocked reads.
    /// </summary>
    private void SavePreviousProgress()
    {
        string starKey = GetPreviousProgressKey();

        PlayerPrefs.SetInt(starKey, m_numHave);
        m_numHadBeforeThis = m_numHave;
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Must run before the state machine is driven, because it sets the star, the parent screen,
    /// the timings, the destiny and the meter range. m_prepDelayTimer is reloaded on each call.
    /// </summary>
    public void SetStats(GalaxySelection parentScreen, Star star, string buttonTitle, int numRequired, int numHave, int numReqdByGalaxy, float scaleUpTime, float fadeUpTime, float meterFillUpTime, float meterFadeUpTime, float meterFadeDownTime, Color meterStartColor, Color meterEndColor, UIMeter.ColorBehavior colorBehavior, float prepTime)
    {
        m_parentScreen = parentScreen;
        m_star = star;

        // Button content
        m_title.Text = buttonTitle;
        m_numRequired = numRequired;
        m_numHave = numHave;

        // Animation Stuff
        // Appear...
        m_scaleUpTime = scaleUpTime;
        m_fadeUpTime = fadeUpTime;
        m_prepDelayTimer = prepTime;

        string starKey = GetPreviousProgressKey();
        // GetInt returns 0 when nothing has been stored yet, so a first visit counts as having had
        // nothing.
        m_numHadBeforeThis = PlayerPrefs.GetInt(starKey, 0);

        // If they previously had MORE than they have now (lost scrap
        // or possibly because of older versions of game, just clamp
        // to what they have now...
        if (m_numHadBeforeThis > numHave)
        {
            m_numHadBeforeThis = numHave;
        }

        // Compare against current numRequired just to be safe (ie, someone edits the campaign.json file
        // but we might have an old "how many did we previously have" on their system which isn't right anymore.
        bool bHadBefore = (m_numHadBeforeThis >= m_numRequired);
        bool bHaveNow = (m_numHave >= m_numRequired);

        // Example with 10 required: 8 before and 12 now gives LockedToUnlocked, 12 before and 12
        // now gives RemainUnlocked, and 12 before and 9 now (clamped to 9) gives RemainLocked.
        if (!bHaveNow)
        {
            m_destiny = Destiny.RemainLocked;
        }
        else
        {
            m_destiny = bHadBefore ? Destiny.RemainUnlocked : Destiny.LockedToUnlocked;
        }

        // The meter shows only the part above the galaxy's own requirement. With numReqdByGalaxy
        // 20, required 30, 24 before and 27 now, this gives 4, 7 and 10, so the meter runs from
        // 0.4 to 0.7. A zero span makes it go from 0 to full.
        float haveForMeterBefore = Mathf.Max(0f, m_numHadBeforeThis - numReqdByGalaxy);
        float haveForMeterNow = Mathf.Max(0f, m_numHave - numReqdByGalaxy);
        float reqdForMeter = Mathf.Max(0f, m_numRequired - numReqdByGalaxy);

        float meterStartValue = (reqdForMeter == 0f) ? 0f : haveForMeterBefore / reqdForMeter;
        float meterEndValue = (reqdForMeter == 0f) ? 1f : haveForMeterNow / reqdForMeter;

        // Counts above the requirement would give values over 1, so both ends are capped at full.
        meterStartValue = Mathf.Min(meterStartValue, 1f);
        meterEndValue = Mathf.Min(meterEndValue, 1f);

        m_meter.SetStats(meterStartColor, meterEndColor, colorBehavior, meterStartValue, meterEndValue, meterFillUpTime, meterFadeUpTime, meterFadeDownTime);
    }

    /// <summary>
    /// Warns that the star's content is not owned, naming the unowned game chunk. The buttons are
    /// Go To Store and Not Yet, with a third dev cheat button when developer features are on.
    /// </summary>
    private void DisplayPurchaseNecessaryPrompt()
    {
        GenericDialogBox.ButtonLayout buttonLayout = GenericDialogBox.ButtonLayout.TwinLargeVertical;
        if (Game.DeveloperFeaturesEnabled())
        {
            buttonLayout = GenericDialogBox.ButtonLayout.TripleLargeVertical;
        }

        UIScreenManager screenManager = Game.Instance().GetUIScreenManager();

        GenericDialogBox dialog = screenManager.m_genericDialogScreen;
        dialog.SetLayoutType(buttonLayout);

        string titleString = Language.Get("StarNotPurchasedTitle");
        dialog.SetTitleText(titleString);

        string bodyString = Language.Get("StarNotPurchasedBody1") + " " + PurchaseManager.GameChunkToTitle(m_star.GetUnownedGameChunk()) + " " + Language.Get("StarNotPurchasedBody2");

        dialog.SetBodyText(bodyString);
        dialog.SetTinting(GenericDialogBox.Tinting.Warning);

        dialog.SetButton0Delegate(StarGoToStoreDelegate);
        dialog.SetButton1Delegate(StarNotUnlockedDialogDelegate);
        if (Game.DeveloperFeaturesEnabled())
        {
            dialog.SetButton2Delegate(CheatStarDelegate);
        }

        int numButtons = dialog.GetNumButtonsForLayout();
        // Captions go by index in the same order as the delegates set above: store, dismiss,
        // cheat.
        for (int buttonIndex = 0; buttonIndex < numButtons; buttonIndex++)
        {
            CaptionButton button = dialog.GetButtonForIndex(buttonIndex);
            if (buttonIndex == 0)
            {
                button.m_caption.Text = Language.Get("GoToStore");
            }
            else if (buttonIndex == 1)
            {
                button.m_caption.Text = Language.Get("NotYet");
            }
            else
            {
                button.m_caption.Text = "DEV CHEAT";
            }
        }

        screenManager.PushScreen(dialog);
    }

    /// <summary>
    /// Ignored while Hidden. An unplayable star gets the purchase prompt, and a mastery star
    /// without the Inferno pack gets a mastery-purchase prompt. Any other star gets a
    /// need-more-scrap message. None of these activate the star except the dev cheat button.
    /// </summary>
    private void OnLockedButtonHit()
    {
        if (GetState() != State.Hidden)
        {
            if (!m_star.IsPlayable())
            {
                DisplayPurchaseNecessaryPrompt();
            }
            else if (m_star.IsMasteryStar() && !Game.Instance().GetPurchasesManager().HasInfernoPack())
            {
                GenericDialogBox.ButtonLayout buttonLayout = GenericDialogBox.ButtonLayout.TwinLargeVertical;
                if (Game.DeveloperFeaturesEnabled())
                {
                    buttonLayout = GenericDialogBox.ButtonLayout.TripleLargeVertical;
                }

                UIScreenManager screenManager = Game.Instance().GetUIScreenManager();

                GenericDialogBox dialog = screenManager.m_genericDialogScreen;
                dialog.SetLayoutType(buttonLayout);

                string titleString = Language.Get("MasteryLevelsNotPurchased");
                dialog.SetTitleText(titleString);

                string bodyString = Language.Get("MasteryLevelsNotPurchasedText");
                dialog.SetBodyText(bodyString);

                dialog.SetTinting(GenericDialogBox.Tinting.Warning);

                dialog.SetButton0Delegate(StarGoToStoreDelegate);
                dialog.SetButton1Delegate(StarNotUnlockedDialogDelegate);
                if (Game.DeveloperFeaturesEnabled())
                {
                    dialog.SetButton2Delegate(CheatStarDelegate);
                }

                int numButtons = dialog.GetNumButtonsForLayout();
                for (int buttonIndex = 0; buttonIndex < numButtons; buttonIndex++)
                {
                    CaptionButton button = dialog.GetButtonForIndex(buttonIndex);
                    if (buttonIndex == 0)
                    {
                        button.m_caption.Text = Language.Get("GoToStore");
                    }
                    else if (buttonIndex == 1)
                    {
                        button.m_caption.Text = Language.Get("NotYet");
                    }
                    else
                    {
                        button.m_caption.Text = "DEV CHEAT";
                    }
                }

                screenManager.PushScreen(dialog);
            }
            else
            {
                GenericDialogBox.ButtonLayout buttonLayout = GenericDialogBox.ButtonLayout.SingleSmall;
                if (Game.DeveloperFeaturesEnabled())
                {
                    buttonLayout = GenericDialogBox.ButtonLayout.TwinLargeVertical;
                }

                UIScreenManager screenManager = Game.Instance().GetUIScreenManager();

                GenericDialogBox dialog = screenManager.m_genericDialogScreen;
                dialog.SetLayoutType(buttonLayout);

                string titleString = Language.Get("NeedMoreScrap");
                string scrapString = "Scrap";

                // Stars that need flaming junk switch the title and the scrap wording to the
                // Inferno variant.
                if (m_star.m_requiresFlamingJunkToUnlock)
                {
                    titleString = Language.Get("NeedMoreInfernoScrap");
                    scrapString = "Inferno Scrap";
                }

                dialog.SetTitleText(titleString);

                // The message is built from m_numRequired and m_numHave, the current count rather
                // than the saved one.
                string bodyString = Language.Get("UnlockStarWithScrap1") + " " + m_numRequired.ToString() + " " + Language.Get("UnlockGalaxyWithScrap2") + " " + scrapString + Language.Get("UnlockGalaxyWithScrap3") + " " + m_numHave.ToString() + " " + Language.Get("UnlockGalaxyWithScrap4");

                dialog.SetBodyText(bodyString);
                dialog.SetTinting(GenericDialogBox.Tinting.Warning);

                dialog.SetButton0Delegate(StarNotUnlockedDialogDelegate);
                if (Game.DeveloperFeaturesEnabled())
                {
                    dialog.SetButton1Delegate(CheatStarDelegate);
                }

                int numButtons = dialog.GetNumButtonsForLayout();
                for (int buttonIndex = 0; buttonIndex < numButtons; buttonIndex++)
                {
                    CaptionButton button = dialog.GetButtonForIndex(buttonIndex);
                    if (buttonIndex == 0)
                    {
                        button.m_caption.Text = Language.Get("OKText");
                    }
                    else
                    {
                        button.m_caption.Text = "DEV CHEAT";
                    }
                }

                screenManager.PushScreen(dialog);
            }
        }
    }

    /// <summary>
    /// Ignored while Hidden. A playable star is activated on the parent screen, and an unplayable
    /// one gets the purchase prompt instead.
    /// </summary>
    private void OnUnlockedButtonHit()
    {
        if (GetState() != State.Hidden)
        {
            if (!m_star.IsPlayable())
            {
                DisplayPurchaseNecessaryPrompt();
            }
            else
            {
                m_parentScreen.ActivateStar(m_star, true);
            }
        }
    }

    private UIButton GetAppropriateButton()
    {
        // The choice follows IsUnlocked, which means the saved count, so it changes only after
        // SavePreviousProgress.
        UIButton button = IsUnlocked() ? m_unlockedButton : m_lockedButton;
        return button;
    }

    // Dialog Delegates

    void StarGoToStoreDelegate (int buttonIndex)
    {
        // Loads the store prefab from Resources, instantiates a new copy on each press and pushes
        // its StoreScreen component.
        GameObject storeScreenObj = (GameObject)Instantiate(Resources.Load("Framework/StoreScreen"));
        Game.Instance().GetUIScreenManager().PushScreen(storeScreenObj.GetComponent<StoreScreen>());
    }

    void StarNotUnlockedDialogDelegate (int buttonIndex)
    {
        // Nothing to do for this one :)
    }

    /// <summary>
    /// Activates the star without the playability, purchase or scrap checks.
    /// </summary>
    void CheatStarDelegate( int buttonIndex )
    {
        m_parentScreen.ActivateStar( m_star, true );
    }
}
