/*
 * Drives the galaxy map screen: galaxies are linked in a chain through north and south neighbours,
 * each galaxy holds stars, and a camera and a spaceship move between them. A small state machine
 * sequences the UI. SetState runs each state's entry actions and OnUpdate polls for the condition
 * that ends the state. PrepToAppear activates the current galaxy, Appearing slides the shop button
 * and currency readout in, then Idle follows, while the travelling states wait on the camera or
 * the ship before showing buttons again. The chosen galaxy and star names persist in PlayerPrefs
 * so Start can restore them, and scrap totals read from PlayerPrefs decide which galaxies can be
 * entered. The unlock dialogs and the store reminder all reuse the screen manager's shared generic
 * dialog.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("UI/Screens/Galaxy Selection Screen")]
public class GalaxySelection : UIScreen
{
    /// <summary>
    /// Root of the galaxy chain: Start searches from here and falls back to it when no saved name
    /// matches, so it must be assigned in the scene.
    /// </summary>
    public Galaxy m_defaultGalaxy = null;
    /// <summary>
    /// Galaxy whose buttons and stars are shown; Update, OnUpdate and the north and south handlers
    /// dereference it without null checks, so it is expected to be set from Start onward.
    /// </summary>
    private Galaxy m_activeGalaxy;
    /// <summary>
    /// Star chosen by ActivateStar; SetupStarsButtons and DeactivateStar read it, so they depend on
    /// ActivateStar having run first.
    /// </summary>
    private Star m_activeStar;
    /// <summary>
    /// Button for the galaxy to the north of the active one; OnUpdate checks its parent object's
    /// render camera to detect a GUI camera change.
    /// </summary>
    public GalaxySelectButton m_nextGalaxyButton = null;
    public GalaxySelectButton m_prevGalaxyButton = null;
    public GalaxySelectScrapTotals m_scrapTotals = null;
    public UIButton m_pauseButton = null;
    public UIButton m_crystalButton = null;
    public EZScreenPlacement m_pauseCrystalPanelPlacement = null;
    public UIButton m_shopButton = null;
    public Transform m_shopOffscreenPos = null;
    /// <summary>
    /// Onscreen Y of the shop button, captured in Start from its scene placement before Appearing
    /// moves it to the offscreen Y.
    /// </summary>
    private float m_shopButtonDestYPos = 0f;
    /// <summary>
    /// Seconds left in the slide-in; it counts down from m_shopButtonMoveInTime to zero in OnUpdate
    /// and also drives the currency readout's slide.
    /// </summary>
    private float m_shopButtonTimer = 0f;
    public UIButton m_spaceBucksReadout = null;
    public Transform m_spaceBucksOffscreenPos = null;
    /// <summary>
    /// Onscreen Y of the currency readout, captured in Start the same way as the shop button's.
    /// </summary>
    private float m_spaceBucksDestYPos = 0f;
    public Vector2 m_screenEdgeMinOffsets = Vector2.zero;
    public Vector2 m_screenEdgeMaxOffsets = Vector2.zero;
    public float m_meterFillUpTime = 0.2f;
    public float m_meterFadeUpTime = 0.15f;
    public float m_meterFadeDownTime = 0.15f;
    public Color m_meterStartColor = Color.blue;
    public Color m_meterEndColor = Color.cyan;
    public UIMeter.ColorBehavior m_colorBehavior = UIMeter.ColorBehavior.LerpColorToFull;
    public float m_buttonFadeUpTime = 0.15f;
    public float m_buttonScaleUpTime = 0.15f;
    /// <summary>
    /// Stagger between successive star buttons: with 0.1, the first three stars get delays of 0,
    /// 0.1 and 0.2 seconds.
    /// </summary>
    public float m_starButtonAppearDelay = 0.1f;
    public float m_starButtonMeterFillUpTime = 0.2f;
    public float m_starButtonMeterFadeUpTime = 0.15f;
    public float m_starButtonMeterFadeDownTime = 0.15f;
    public Color m_starButtonMeterStartColor = Color.blue;
    public Color m_starButtonMeterEndColor = Color.cyan;
    public UIMeter.ColorBehavior m_starButtonMeterColorBehavior = UIMeter.ColorBehavior.LerpColorToFull;
    public float m_starButtonFadeUpTime = 0.15f;
    public float m_starButtonScaleUpTime = 0.15f;
    /// <summary>
    /// Length of the slide-in for the shop button and readout, and also the divisor of the slide's
    /// lerp factor.
    /// </summary>
    public float m_shopButtonMoveInTime = 0.5f;
    /// <summary>
    /// Seconds the camera takes to lerp to the next galaxy's anchor when travel is animated.
    /// </summary>
    public float m_timeBetweenGalaxies = 5.0f;

    public LevelSelectScreen m_levelSelectScreen = null;

    public Spaceship m_travelingSpaceship;

    /// <summary>
    /// Filled only by AddStarChild; the rest of the screen iterates the active galaxy's own m_stars
    /// list instead.
    /// </summary>
    List<Star> m_stars = new List<Star>();

    private bool m_hasShownLiteVersion = false; // a very ugly flag to avoid showing this screen more than once.

    /// <summary>
    /// Screen states. SetState runs a state's entry actions once, and OnUpdate checks every frame
    /// for the condition that ends it.
    /// </summary>
    enum State
    {
        PrepToAppear,
        Appearing,
        /// <summary>
        /// Transient: entering it shows the store reminder at most once and then switches straight
        /// to Idle, so OnUpdate never finds the screen waiting here.
        /// </summary>
        LiteVersionReminder,
        Idle,
        TravelingToGalaxy,
        TravelingToPlanet,
        SittingAtPlanet,
        ReturningFromPlanet
    }

    /// <summary>
    /// Registers a star and forces its button hidden; a star without a button is still added to the
    /// list, but it logs an error and skips the hide.
    /// </summary>
    public void AddStarChild(Star child)
    {
        m_stars.Add(child);

        if (null == child.m_starButton)
        {
            Debug.LogError("Added a star that had no associated UI button!");
            return;
        }

        child.m_starButton.SetState(StarSelectButton.State.Hidden);
    }

    public SpriteText m_spaceBucksText = null;
    private State m_currState = State.PrepToAppear;
	/// <summary>
	/// Restores the last galaxy and star from PlayerPrefs, then pushes this screen onto the
	/// manager. HideAll runs while m_activeGalaxy is still unset, so it skips star buttons here.
	/// The destination Y values must be read before any Appearing state moves the buttons
	/// offscreen.
	/// </summary>
	void Start ()
    {
        m_hasShownLiteVersion = false;
        HideAll();
        m_shopButtonDestYPos = m_shopButton.transform.position.y;
        m_spaceBucksDestYPos = m_spaceBucksReadout.transform.position.y;

        m_activeGalaxy = null;
        if (PlayerPrefs.HasKey("CurrentGalaxyName"))
        {
            // A saved name that no longer matches any galaxy in the chain yields null, and the
            // check below falls back to the default.
            m_activeGalaxy = FindGalaxyWithName(m_defaultGalaxy, PlayerPrefs.GetString("CurrentGalaxyName"));
        }
        if (m_activeGalaxy == null)
        {
            m_activeGalaxy = m_defaultGalaxy;
        }
        // Snaps the camera and ship without lerping; unless the ship is returning from a planet,
        // this also sets up the galaxy and star buttons right away.
        ActivateGalaxy(m_activeGalaxy, false);
        Game.Instance().GetUIScreenManager().PushScreen(this);

        // The saved star is matched by its object name, which is what ActivateStar stores, and
        // only within the restored galaxy. When it is found, the ship starts at that star and the
        // level select screen is pushed on top.
        if (PlayerPrefs.HasKey("CurrentStarName"))
        {
            string starName = PlayerPrefs.GetString("CurrentStarName");
            foreach (Star star in m_activeGalaxy.m_stars)
            {
                if (star.name.CompareTo(starName) == 0)
                {
                    ActivateStar(star, false);
                    break;
                }
            }
        }

        // hide the store button and spacebucks if it's the amazon version.
        if (Game.Instance().GetIsAmazonVersion())
        {
            // Deactivates the shop and readout objects together with all their children for that
            // variant of the game, rather than only hiding the controls.
            m_shopButton.gameObject.SetActiveRecursively(false);
            m_spaceBucksReadout.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Searches the chain of galaxies linked by m_galaxyToSouth and m_galaxyToNorth, starting at
    /// startingGalaxy and matching on the object name. The south branch is tried first, and the
    /// north branch only if that fails. Each helper walks in one direction only, so a straight
    /// chain is covered without revisiting the start. Example: with A south of B and B south of C,
    /// starting at B and looking for C checks B, then A, which has no further south and gives null,
    /// then C, which matches. Returns null when nothing matches.
    /// </summary>
    private Galaxy FindGalaxyWithName(Galaxy startingGalaxy, string name)
    {
        if (startingGalaxy.name.CompareTo(name) == 0)
        {
            return startingGalaxy;
        }
        else
        {
            Galaxy found = null;
            // Search south
            if (startingGalaxy.m_galaxyToSouth != null)
            {
                found = FindGalaxyWithNameSouth(startingGalaxy.m_galaxyToSouth, name);
            }

            // Search north
            if (found == null)
            {
                if (startingGalaxy.m_galaxyToNorth != null)
                {
                    found = FindGalaxyWithNameNorth(startingGalaxy.m_galaxyToNorth, name);
                }
            }

            return found;
        }
    }

    /// <summary>
    /// Recursive walk along m_galaxyToSouth only, returning the first galaxy whose name matches, or
    /// null at the end of the chain.
    /// </summary>
    private Galaxy FindGalaxyWithNameSouth(Galaxy startingGalaxy, string name)
    {
        if (startingGalaxy.name.CompareTo(name) == 0)
        {
            return startingGalaxy;
        }
        else
        {
            Galaxy found = null;
            // Search south
            if (startingGalaxy.m_galaxyToSouth != null)
            {
                found = FindGalaxyWithNameSouth(startingGalaxy.m_galaxyToSouth, name);
            }

            return found;
        }
    }

    /// <summary>
    /// Mirror of the south walk along m_galaxyToNorth; the recursion depth equals the number of
    /// galaxies passed.
    /// </summary>
    private Galaxy FindGalaxyWithNameNorth(Galaxy startingGalaxy, string name)
    {
        if (startingGalaxy.name.CompareTo(name) == 0)
        {
            return startingGalaxy;
        }
        else
        {
            Galaxy found = null;

            // Search north
            if (startingGalaxy.m_galaxyToNorth != null)
            {
                found = FindGalaxyWithNameNorth(startingGalaxy.m_galaxyToNorth, name);
            }

            return found;
        }
    }

    /// <summary>
    /// Hides every control of this screen without disabling input. Null checks guard the galaxy
    /// buttons and the active galaxy, but the scrap totals, pause, crystal, shop and readout
    /// references must be assigned.
    /// </summary>
    void HideAll()
    {
        if (m_nextGalaxyButton != null)
        {
            m_nextGalaxyButton.SetState(GalaxySelectButton.State.Hidden);
        }
        if (m_prevGalaxyButton != null)
        {
            m_prevGalaxyButton.SetState(GalaxySelectButton.State.Hidden);
        }
        if (null != m_activeGalaxy)
        {
            foreach (Star star in m_activeGalaxy.m_stars)
            {
                StarSelectButton starButton = star.m_starButton;
                starButton.SetState(StarSelectButton.State.Hidden);
            }
        }
        m_scrapTotals.SetState(GalaxySelectScrapTotals.State.Hidden);
        m_pauseButton.Hide(true);
        m_crystalButton.Hide(true);
        m_shopButton.Hide(true);
        m_spaceBucksReadout.Hide(true);
    }

    /// <summary>
    /// Reacts to the screen stack: the TapJoy banner is shown while this screen is on top and
    /// hidden when it is covered or removed. Popups only toggle the banner and leave the controls
    /// as they are, whereas full screens on top hide everything.
    /// </summary>
    public override void OnScreenStatusChange(eStatus activeStatus)
    {
        switch (activeStatus)
        {
            case eStatus.IAmBackOnTop:
                HideAll();
                SetState(State.PrepToAppear);
                // Re-snaps to the active galaxy. If the ship is returning from a planet, this
                // moves the state on from PrepToAppear to ReturningFromPlanet; otherwise OnUpdate
                // activates the galaxy again from PrepToAppear on its next call.
                ActivateGalaxy(m_activeGalaxy, false);
                Game.Instance().GetTapJoy().ShowBanner(true);
                break;
            case eStatus.IGotPushedOn:
                HideAll();
                SetState(State.PrepToAppear);
                Game.Instance().GetTapJoy().ShowBanner(true);
                break;
            case eStatus.IGotPoppedOff:
                HideAll();
                Game.Instance().GetTapJoy().ShowBanner(false);
                break;
            case eStatus.SomeoneOnTopOfMe:
                HideAll();
                Game.Instance().GetTapJoy().ShowBanner(false);
                break;
            case eStatus.PopupOnTop:
                Game.Instance().GetTapJoy().ShowBanner(false);
                break;
            case eStatus.PopupRemoved:
                Game.Instance().GetTapJoy().ShowBanner(true);
                break;
        }
    }

    /// <summary>
    /// Sets the state and runs its entry actions at once. Pause and crystal buttons accept input
    /// from Idle and are locked while preparing or travelling between galaxies.
    /// </summary>
    void SetState(State destState)
    {
        m_currState = destState;
        switch (m_currState)
        {
            case State.PrepToAppear:
                m_pauseButton.controlIsEnabled = false;
                m_crystalButton.controlIsEnabled = false;
                break;
            case State.Appearing:
                // Scrap totals are read fresh on every appearance, so scrap secured during play
                // shows the next time the screen appears.
                int infernoScrap = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
                int normalScrap = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
                m_scrapTotals.SetStats(normalScrap, infernoScrap);
                m_scrapTotals.SetState(GalaxySelectScrapTotals.State.MovingOnscreen);
                m_pauseButton.Hide(false);
                m_crystalButton.Hide(false);
                m_shopButton.Hide(false);

                // Restarts the slide-in: the shop button and readout are placed at their offscreen
                // Y here, keeping X and Z, and OnUpdate lerps them back to the Y values captured
                // in Start.
                m_shopButtonTimer = m_shopButtonMoveInTime;
                Vector3 lerpStart = new Vector3(m_shopButton.transform.position.x, m_shopOffscreenPos.transform.position.y, m_shopButton.transform.position.z);
                m_shopButton.Hide(false);
                m_shopButton.transform.position = lerpStart;

                m_spaceBucksReadout.Hide(false);
                m_spaceBucksReadout.transform.position = new Vector3(m_spaceBucksReadout.transform.position.x, m_spaceBucksOffscreenPos.transform.position.y, m_spaceBucksReadout.transform.position.z);
                break;
            case State.LiteVersionReminder:
                // m_hasShownLiteVersion is reset in Start, so the reminder shows at most once
                // after each Start.
                if (!m_hasShownLiteVersion)
                {
                    m_hasShownLiteVersion = true;
                    ShowStoreReminder();
                }
                // Leaves the transient state at once; ShowStoreReminder has already set Idle, so
                // this call only repeats Idle's entry actions.
                SetState(State.Idle);
                break;
            case State.Idle:
                m_pauseButton.controlIsEnabled = true;
                m_crystalButton.controlIsEnabled = true;
                break;
            case State.TravelingToGalaxy:
                // Travel hides all controls; SetupActiveGalaxiesButtons brings them back when
                // OnUpdate sees the camera arrive.
                HideAll();
                m_pauseButton.controlIsEnabled = false;
                m_crystalButton.controlIsEnabled = false;
                break;
            case State.TravelingToPlanet:
                // Hides the map controls while the ship flies to the star; controlIsEnabled on
                // pause and crystal is left as it was.
                HideAll();
                break;
            case State.SittingAtPlanet:
                break;
            case State.ReturningFromPlanet:
                HideAll();
                break;
            default:
                Debug.LogError("Unknown/unsupported state encountered!");
                break;
        }
    }

	// Update is called once per frame
	void Update ()
    {
        m_activeGalaxy.UpdateRotation();

        m_spaceBucksText.Text = "" + Game.Instance().GetTapJoy().GetNumTapPoints();
	}

    /// <summary>
    /// Called by the screen manager with its own delta time. It updates the galaxy, scrap and star
    /// buttons first, then advances the state machine, then any non-modal popup.
    /// </summary>
    public override void OnUpdate(float uiDT)
    {
        // due to multiple rendering cameras, we detect if the cameras need to be updated.
        Camera curGUICamera = Game.Instance().GetUIScreenManager().GetGUICamera();
        // Only the next-galaxy button's camera is compared; when it differs, every control of this
        // screen is moved to the current GUI camera together.
        if (curGUICamera != m_nextGalaxyButton.m_parentObj.renderCamera)
        {
            m_nextGalaxyButton.SetCamera(curGUICamera);
            m_prevGalaxyButton.SetCamera(curGUICamera);
            m_scrapTotals.SetCamera(curGUICamera);
            m_pauseButton.SetCamera(curGUICamera);
            m_crystalButton.SetCamera(curGUICamera);
            m_pauseCrystalPanelPlacement.SetCamera(curGUICamera);
            m_shopButton.SetCamera(curGUICamera);
            m_spaceBucksReadout.SetCamera(curGUICamera);
        }

        m_nextGalaxyButton.OnUpdate(uiDT);
        m_prevGalaxyButton.OnUpdate(uiDT);
        m_scrapTotals.OnUpdate(uiDT);
        // Only the active galaxy's star buttons are updated; buttons of a galaxy that was left
        // were set Hidden by ActivateGalaxy.
        foreach (Star star in m_activeGalaxy.m_stars)
        {
            StarSelectButton starButton = star.m_starButton;
            starButton.OnUpdate(uiDT);
        }

        switch (m_currState)
        {
            case State.PrepToAppear:
                // Snaps to the active galaxy and rebuilds its buttons before the appear animation.
                // The Appearing transition replaces any ReturningFromPlanet state that
                // ActivateGalaxy may have just set.
                ActivateGalaxy(m_activeGalaxy, false);
                SetState(State.Appearing);
                break;
            case State.Appearing:
                // Appearing ends only when each existing neighbour button has reached Idle and the
                // slide timer has run out; a missing neighbour does not hold it back.
                bool moveToIdle = true;
                if (null != m_activeGalaxy.m_galaxyToNorth && m_nextGalaxyButton.GetState() != GalaxySelectButton.State.Idle)
                {
                    moveToIdle = false;
                }
                if (null != m_activeGalaxy.m_galaxyToSouth && m_prevGalaxyButton.GetState() != GalaxySelectButton.State.Idle)
                {
                    moveToIdle = false;
                }

                // The timer is clamped at zero so lerpVal tops out at 1. Example: a move-in time
                // of 0.5 with 0.2 s elapsed leaves 0.3 on the timer, so lerpVal is 1 - 0.3/0.5 =
                // 0.4 and Y sits 40% of the way from the offscreen Y to the destination Y.
                m_shopButtonTimer = Mathf.Max(m_shopButtonTimer - uiDT, 0.0f);
                float lerpVal = (1.0f - (m_shopButtonTimer / m_shopButtonMoveInTime));
                // The start is rebuilt from the offscreen marker each frame, not taken from the
                // current position, so the lerp is absolute and does not compound; only Y changes.
                Vector3 lerpStart = new Vector3(m_shopButton.transform.position.x, m_shopOffscreenPos.transform.position.y, m_shopButton.transform.position.z);
                Vector3 lerpDest = new Vector3(lerpStart.x, m_shopButtonDestYPos, lerpStart.z);
                Vector3 shopPos = Vector3.Lerp(lerpStart, lerpDest, lerpVal);
                m_shopButton.transform.position = shopPos;

                Vector3 lerpStart2 = new Vector3(m_spaceBucksReadout.transform.position.x, m_spaceBucksOffscreenPos.transform.position.y, m_spaceBucksReadout.transform.position.z);
                Vector3 lerpDest2 = new Vector3(m_spaceBucksReadout.transform.position.x, m_spaceBucksDestYPos, m_spaceBucksReadout.transform.position.z);
                Vector3 readoutPos = Vector3.Lerp(lerpStart2, lerpDest2, lerpVal);
                m_spaceBucksReadout.transform.position = readoutPos;

                if (m_shopButtonTimer > 0.0f)
                {
                    moveToIdle = false;
                }

                if (moveToIdle)
                {
                    // The store reminder is considered only when the normal pack is not owned and
                    // the levelSelect preference equals 1; otherwise the screen goes straight to
                    // Idle.
                    if ((!Game.Instance().GetPurchasesManager().HasNormalPack()) && (PlayerPrefs.GetInt("levelSelect") == 1))
                    {
                        SetState(State.LiteVersionReminder);
                    }
                    else
                    {
                        SetState(State.Idle);
                    }
                }
                break;
            case State.LiteVersionReminder:
                break;
            case State.Idle:
                break;
            case State.TravelingToGalaxy:
                // Leaves this state only when the main camera has a LevelSelectCamera that has
                // finished lerping to its anchor; then buttons are built and the appear animation
                // starts.
                LevelSelectCamera travelCam = Camera.mainCamera.GetComponent<LevelSelectCamera>();
                if (travelCam && !travelCam.IsLerpingToAnchor())
                {
                    SetupActiveGalaxiesButtons();
                    SetState(State.Appearing);
                }
                break;
            case State.TravelingToPlanet:
                // Once the ship arrives, SetupStarsButtons pushes the level select screen over
                // this one.
                if (!m_travelingSpaceship.IsTravelingToPlanet())
                {
                    SetupStarsButtons();
                    SetState(State.SittingAtPlanet);
                }
                break;
            case State.SittingAtPlanet:
                break;
            case State.ReturningFromPlanet:
                // Once the ship is back at the galaxy anchor, the galaxy and star buttons are
                // rebuilt and the appear animation plays again.
                if (!m_travelingSpaceship.IsRetuningFromPlanet())
                {
                    SetupActiveGalaxiesButtons();
                    SetState(State.Appearing);
                }
                break;
            default:
                Debug.LogError("Unknown/unsupported state encountered!");
                break;
        }

        // update non-modal pop ups
        UIScreenManager screenMan = Game.Instance().GetUIScreenManager();
        // Non-modal popups are updated from this screen's OnUpdate; both the manager and its popup
        // may be null.
        if (null != screenMan && null != screenMan.m_nonModalPopUp)
        {
            screenMan.m_nonModalPopUp.OnUpdate(uiDT);
        }
    }

    /// <summary>
    /// Default overload animates the move; player travel and the developer cheat both use it.
    /// </summary>
    public void ActivateGalaxy(Galaxy newGalaxy)
    {
        ActivateGalaxy(newGalaxy, true);
    }
    /// <summary>
    /// Moves the camera and ship to the galaxy's anchors, either lerping over m_timeBetweenGalaxies
    /// or snapping. It then swaps the active galaxy, hides the neighbour buttons and the old
    /// galaxy's star buttons, chooses the next state and saves the galaxy name for Start.
    /// </summary>
    public void ActivateGalaxy(Galaxy newGalaxy, bool lerpToDestination)
    {
        // Move the camera to the correct position
        // and either tell them to lerp or to set their position straightaway
        LevelSelectCamera camAnchor = Camera.mainCamera.GetComponent<LevelSelectCamera>();
        if (camAnchor)
        {
            // The anchor is set before either move, so both the lerp and the snap target the new
            // galaxy.
            camAnchor.SetCameraAnchor(newGalaxy.m_cameraAnchor.transform.position);
            if (lerpToDestination)
            {
                camAnchor.LerpToAnchor(m_timeBetweenGalaxies);
            }
            else
            {
                camAnchor.MoveToCameraAnchor();
            }
        }
        if (lerpToDestination)
        {
            m_travelingSpaceship.MoveToNewGalaxy(newGalaxy.m_shipAnchor.transform.position);
        }
        else
        {
            m_travelingSpaceship.SetupAtNewGalaxy(newGalaxy.m_shipAnchor.transform.position);
        }

        // Deactivate previous galaxy items
        Galaxy oldGalaxy = m_activeGalaxy;
        m_activeGalaxy = newGalaxy;
        m_nextGalaxyButton.SetState(GalaxySelectButton.State.Hidden);
        m_prevGalaxyButton.SetState(GalaxySelectButton.State.Hidden);
        if (null != oldGalaxy)
        {
            foreach (Star star in oldGalaxy.m_stars)
            {
                StarSelectButton starButton = star.m_starButton;
                starButton.SetState(StarSelectButton.State.Hidden);
            }
        }

        if (lerpToDestination)
        {
            SetState(State.TravelingToGalaxy);
        }
        else
        {
            // Snapped activation: if the ship is still flying back from a star, the buttons wait
            // for ReturningFromPlanet to finish; otherwise they are built now and the state stays
            // unchanged.
            if (m_travelingSpaceship.IsRetuningFromPlanet())
            {
                SetState(State.ReturningFromPlanet);
            }
            else
            {
                SetupActiveGalaxiesButtons();
            }
        }

        // Saved by object name, which FindGalaxyWithName matches in Start.
        PlayerPrefs.SetString("CurrentGalaxyName", newGalaxy.name);
    }

    /// <summary>
    /// Sets up the north button as next and the south button as previous, then every star button of
    /// the active galaxy with appear delays staggered in list order.
    /// </summary>
    public void SetupActiveGalaxiesButtons()
    {
        SetupGalaxySelectButton(m_activeGalaxy.m_galaxyToNorth, m_nextGalaxyButton);
        SetupGalaxySelectButton(m_activeGalaxy.m_galaxyToSouth, m_prevGalaxyButton);

        // setup the star buttons.
        if (null != m_activeGalaxy)
        {
            float starAppearDelay = 0.0f;
            foreach (Star star in m_activeGalaxy.m_stars)
            {
                SetupStarSelectButton(m_activeGalaxy, star, starAppearDelay);
                starAppearDelay += m_starButtonAppearDelay;
            }
        }
    }

    /// <summary>
    /// Records the star for the game and in PlayerPrefs. It then either flies the ship there, in
    /// which case OnUpdate waits for arrival before the buttons, or places the ship at once and
    /// pushes the level select screen immediately. Both paths end in SittingAtPlanet.
    /// </summary>
    public void ActivateStar(Star newStar, bool moveToPlanet)
    {
        Game.Instance().SetCurPlanetName(newStar.m_starName);

        // The display name m_starName goes to the game, but the object name is saved because Start
        // matches saved stars by object name.
        PlayerPrefs.SetString("CurrentStarName", newStar.name);
        m_activeStar = newStar;
        if (moveToPlanet)
        {
            m_travelingSpaceship.MoveToPlanet(newStar.transform.position);
            SetState(State.TravelingToPlanet);
        }
        else
        {
            m_travelingSpaceship.StartInPlanet(newStar.transform.position);
            SetupStarsButtons();
            SetState(State.SittingAtPlanet);
        }
    }

    /// <summary>
    /// Passes the star's levels to the game in m_levelData order, pushes the level select screen
    /// for m_activeStar and sets the bonus level name; m_activeStar must already be set by
    /// ActivateStar.
    /// </summary>
    public void SetupStarsButtons()
    {
        List<string> starLevelNames = new List<string>();
        for (int i = 0; i < m_activeStar.m_levelData.Length; ++i)
        {
            starLevelNames.Add(m_activeStar.m_levelData[i].m_levelToLoad);
        }
        Game.Instance().SetStarsLevelNames(ref starLevelNames);

        // Without a level select screen only an error is logged; the level names and bonus level
        // are still set.
        if (null == m_levelSelectScreen)
        {
            Debug.LogError("No level selection screen was set for this galaxy!");
        }
        else
        {
            m_levelSelectScreen.SetStar(m_activeStar);
            Game.Instance().GetUIScreenManager().PushScreen(m_levelSelectScreen);
        }

        Game.Instance().SetBonusLevelName(m_activeStar.m_bonusLevelName);
    }

    /// <summary>
    /// Starts the ship's flight from the star back to the galaxy's ship anchor without changing
    /// state. ReturningFromPlanet is entered later, when ActivateGalaxy runs without lerping and
    /// finds the ship still returning, as on IAmBackOnTop.
    /// </summary>
    public void DeactivateStar()
    {
        m_travelingSpaceship.ReturnFromPlanet(m_activeGalaxy.m_shipAnchor.transform.position,
                                              m_activeStar.transform.position);
    }

    /// <summary>
    /// Gives a star button its label, unlock threshold, the player's scrap and animation settings,
    /// then sets PrepWait so it appears after the delay. The scrap counter follows the star's own
    /// flag, and the galaxy's threshold is passed only when galaxy and star use the same kind of
    /// scrap. Example: a star needing 30 flaming scrap in a galaxy needing 50 normal scrap gets 30,
    /// the flaming total and 0.
    /// </summary>
    public void SetupStarSelectButton(Galaxy parentGalaxy, Star star, float delay)
    {
        StarSelectButton button = star.m_starButton;

        // get a star's score
        int newScrap = 0;
        int numJunkToUnlock = star.m_numJunkToUnlock;
        int numReqdByGalaxy = 0;
        if (star.m_requiresFlamingJunkToUnlock)
        {
            newScrap = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
            if (parentGalaxy.m_requiresFlamingJunkToUnlock)
            {
                numReqdByGalaxy = parentGalaxy.m_numJunkToUnlock;
            }
            else
            {
                numReqdByGalaxy = 0;
            }
        }
        else
        {
            newScrap = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
            if (parentGalaxy.m_requiresFlamingJunkToUnlock)
            {
                numReqdByGalaxy = 0;
            }
            else
            {
                numReqdByGalaxy = parentGalaxy.m_numJunkToUnlock;
            }
        }

        // Label such as "3. Name", built from the world number and the display name.
        string starName = star.m_worldNumber.ToString() + ". " + star.m_starName;
        
        button.SetStats(this, star, starName, numJunkToUnlock, newScrap, numReqdByGalaxy,
                        m_starButtonScaleUpTime, m_starButtonFadeUpTime, m_starButtonMeterFillUpTime,
                        m_starButtonMeterFadeUpTime, m_starButtonMeterFadeDownTime, m_starButtonMeterStartColor,
                        m_starButtonMeterEndColor, m_starButtonMeterColorBehavior, delay);

        button.SetState(StarSelectButton.State.PrepWait);
    }

    /// <summary>
    /// A null neighbour hides the button. Otherwise the scrap kind comes from the target galaxy,
    /// and the active galaxy's threshold is passed only when both galaxies use the same kind. The
    /// title is the localized text keyed by the target's object name.
    /// </summary>
    void SetupGalaxySelectButton(Galaxy galaxy, GalaxySelectButton button)
    {
        if (null == galaxy)
        {
            button.SetState(GalaxySelectButton.State.Hidden);
        }
        else
        {
            int newScrap = 0;
            int numJunkToUnlock = galaxy.m_numJunkToUnlock;
            bool isFlamingJunk = galaxy.m_requiresFlamingJunkToUnlock;

            int numReqdByGalaxy = 0;
            if (isFlamingJunk)
            {
                newScrap = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
                if (m_activeGalaxy.m_requiresFlamingJunkToUnlock)
                {
                    numReqdByGalaxy = m_activeGalaxy.m_numJunkToUnlock;
                }
                else
                {
                    numReqdByGalaxy = 0;
                }
            }
            else
            {
                newScrap = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
                if (m_activeGalaxy.m_requiresFlamingJunkToUnlock)
                {
                    numReqdByGalaxy = 0;
                }
                else
                {
                    numReqdByGalaxy = m_activeGalaxy.m_numJunkToUnlock;
                }
            }

            button.SetStats(Language.Get(galaxy.name), numJunkToUnlock, newScrap, numReqdByGalaxy,
                            m_buttonScaleUpTime, m_buttonFadeUpTime, m_meterFillUpTime, m_meterFadeUpTime,
                            m_meterFadeDownTime, m_meterStartColor, m_meterEndColor, m_colorBehavior);
            button.SetState(GalaxySelectButton.State.DialogAppear);
        }
    }

    /// <summary>
    /// Locked and unlocked hits take the same path; AttemptToTravelToGalaxy decides the outcome
    /// from the galaxy itself.
    /// </summary>
    public void NorthButtonLockedHit()
    {
        AttemptToTravelToGalaxy(m_activeGalaxy.m_galaxyToNorth, CheatGalaxyNorthDelegate);
    }

    public void NorthButtonUnlockedHit()
    {
        AttemptToTravelToGalaxy(m_activeGalaxy.m_galaxyToNorth, CheatGalaxyNorthDelegate);
    }

    public void SouthButtonLockedHit()
    {
        AttemptToTravelToGalaxy(m_activeGalaxy.m_galaxyToSouth, CheatGalaxySouthDelegate);
    }

    public void SouthButtonUnlockedHit()
    {
        AttemptToTravelToGalaxy(m_activeGalaxy.m_galaxyToSouth, CheatGalaxySouthDelegate);
    }

    /// <summary>
    /// Does nothing for a null galaxy. A galaxy that is not playable gets the not-purchased dialog.
    /// A playable one is entered with an animated move when the matching scrap total reaches its
    /// threshold; otherwise the need-more-scrap dialog appears. With developer features on, each
    /// dialog adds a cheat button wired to cheatDelegate.
    /// </summary>
    void AttemptToTravelToGalaxy(Galaxy galaxy, GenericDialogResultDelegate cheatDelegate)
    {
        if (null != galaxy)
        {
            int numJunkToUnlock = galaxy.m_numJunkToUnlock;
            int newScrap = 0;
            if (galaxy.m_requiresFlamingJunkToUnlock)
            {
                newScrap = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
            }
            else
            {
                newScrap = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
            }

            // if we don't have the corresponding purchased content, prompt to shop.
            if (!galaxy.IsPlayable())
            {
                GenericDialogBox.ButtonLayout layoutType = GenericDialogBox.ButtonLayout.TwinLargeVertical;
                if (Game.DeveloperFeaturesEnabled())
                {
                    layoutType = GenericDialogBox.ButtonLayout.TripleLargeVertical;
                }

                UIScreenManager screenMan = Game.Instance().GetUIScreenManager();
                GenericDialogBox unlockDialog = screenMan.m_genericDialogScreen;
                unlockDialog.SetLayoutType(layoutType);
                string titleText = Language.Get("GalaxyNotPurchased");
                unlockDialog.SetTitleText(titleText);
                string bodyText = Language.Get("GalaxyNotPurchasedText");
                unlockDialog.SetBodyText(bodyText);
                unlockDialog.SetTinting(GenericDialogBox.Tinting.Warning);
                unlockDialog.SetButton0Delegate(GalaxyGoToStoreDelegate);
                unlockDialog.SetButton1Delegate(GalaxyNotUnlockedDialogDelegate);
                if (Game.DeveloperFeaturesEnabled())
                {
                    unlockDialog.SetButton2Delegate(cheatDelegate);
                }

                int numButtons = unlockDialog.GetNumButtonsForLayout();
                // Captions follow the button index: 0 goes to the store, 1 dismisses, and any
                // further index is the developer cheat, matching the delegates set above.
                for (int buttonIndex = 0; buttonIndex < numButtons; ++buttonIndex)
                {
                    CaptionButton buttonObj = unlockDialog.GetButtonForIndex(buttonIndex);
                    if (buttonIndex == 0)
                    {
                        buttonObj.m_caption.Text = Language.Get("GoToStore");
                    }
                    else if (buttonIndex == 1)
                    {
                        buttonObj.m_caption.Text = Language.Get("NotYet");
                    }
                    else
                    {
                        buttonObj.m_caption.Text = "DEV CHEAT";
                    }
                }

                screenMan.PushScreen(unlockDialog);
            }
            // otherwise, if we're ok content wise, check if we have enough scrap/space bucks to travel?
            else
            {
                // Equal counts unlock: 100 scrap against a threshold of 100 travels, while 99
                // shows the dialog.
                if (newScrap >= numJunkToUnlock)
                {
                    ActivateGalaxy(galaxy);
                }
                else
                {
                    GenericDialogBox.ButtonLayout layoutType = GenericDialogBox.ButtonLayout.SingleSmall;
                    if (Game.DeveloperFeaturesEnabled())
                    {
                        layoutType = GenericDialogBox.ButtonLayout.TwinLargeVertical;
                    }

                    UIScreenManager screenMan = Game.Instance().GetUIScreenManager();
                    GenericDialogBox unlockDialog = screenMan.m_genericDialogScreen;
                    unlockDialog.SetLayoutType(layoutType);
                    string titleText = Language.Get("NeedMoreScrap");
                    string scrapName = Language.Get("NormalScrap");
                    if (galaxy.m_requiresFlamingJunkToUnlock)
                    {
                        titleText = Language.Get("NeedMoreInfernoScrap");
                        scrapName = Language.Get("InfernoScrap");
                    }
                    unlockDialog.SetTitleText(titleText);

                    // The body is built from four localized fragments around the threshold, the
                    // scrap kind and the player's total; needing 100 with 40 held puts "100" and
                    // "40" between the fragments.
                    string bodyText = Language.Get("UnlockGalaxyWithScrap1") + " " + galaxy.m_numJunkToUnlock.ToString() + " " + Language.Get("UnlockGalaxyWithScrap2")
                                    + " " + scrapName + Language.Get("UnlockGalaxyWithScrap3") + " " + newScrap.ToString() + " " + Language.Get("UnlockGalaxyWithScrap4") + ".";
                    unlockDialog.SetBodyText(bodyText);
                    unlockDialog.SetTinting(GenericDialogBox.Tinting.Warning);
                    unlockDialog.SetButton0Delegate(GalaxyNotUnlockedDialogDelegate);
                    if (Game.DeveloperFeaturesEnabled())
                    {
                        unlockDialog.SetButton1Delegate(cheatDelegate);
                    }

                    int numButtons = unlockDialog.GetNumButtonsForLayout();
                    for (int buttonIndex = 0; buttonIndex < numButtons; ++buttonIndex)
                    {
                        CaptionButton buttonObj = unlockDialog.GetButtonForIndex(buttonIndex);
                        // Index 0 is the OK button and any other index is the cheat, matching the
                        // delegates set above.
                        if (buttonIndex == 0)
                        {
                            buttonObj.m_caption.Text = Language.Get("OKText");
                        }
                        else
                        {
                            buttonObj.m_caption.Text = "DEV CHEAT";
                        }
                    }

                    screenMan.PushScreen(unlockDialog);
                }
            }
        }
    }

    /// <summary>
    /// The pause mode is set before pushing, so the pause screen is already configured for this
    /// screen when it appears.
    /// </summary>
    public void OnPauseButtonHit()
    {
        UIScreenManager screenMan = Game.Instance().GetUIScreenManager();
        screenMan.m_pauseScreen.SetPauseScreenMode(PauseScreen.PauseScreenMode.GalaxySelection);
        screenMan.PushScreen(screenMan.m_pauseScreen);
    }

    void GalaxyGoToStoreDelegate(int buttonIndex)
    {
        ShowShopInterface();
    }

    /// <summary>
    /// Has no action of its own; it is wired to the dismiss button of both unlock dialogs.
    /// </summary>
    void GalaxyNotUnlockedDialogDelegate(int buttonIndex)
    {

    }

    /// <summary>
    /// The cheat reads the neighbour from m_activeGalaxy when pressed and travels through
    /// ActivateGalaxy's animated path, skipping the purchase and scrap checks.
    /// </summary>
    void CheatGalaxyNorthDelegate(int buttonIndex)
    {
        ActivateGalaxy(m_activeGalaxy.m_galaxyToNorth);
    }

    void CheatGalaxySouthDelegate(int buttonIndex)
    {
        ActivateGalaxy(m_activeGalaxy.m_galaxyToSouth);
    }

    /// <summary>
    /// The back button opens the pause screen only while Appearing or Idle, and other states ignore
    /// it. The method returns false for every event.
    /// </summary>
    public override bool HandleSystemEvent(SystemEvent evt)
    {
        System.Type evtType = evt.GetType();
        if (evtType == typeof(SystemEvent_BackButtonPressed))
        {
            bool pauseEnabled = false;
            switch (m_currState)
            {
                case State.PrepToAppear:
                    pauseEnabled = false;
                    break;
                case State.Appearing:
                    pauseEnabled = true;
                    break;
                case State.Idle:
                    pauseEnabled = true;
                    break;
                case State.TravelingToGalaxy:
                    pauseEnabled = false;
                    break;
                case State.TravelingToPlanet:
                    pauseEnabled = false;
                    break;
                case State.SittingAtPlanet:
                    pauseEnabled = false;
                    break;
                case State.ReturningFromPlanet:
                    pauseEnabled = false;
                    break;
                default:
                    pauseEnabled = false;
                    Debug.LogError("Unknown/unsupported state encountered!");
                    break;
            }

            if (pauseEnabled)
            {
                OnPauseButtonHit();
            }
        }

        return false;
    }

    void OnCrystalButtonHit()
    {
        // Opens the OpenFeint dashboard through its controller singleton.
        OpenFeintControllerBasic.Instance().OpenDashboard();
    }

    public void OnShopButtonHit()
    {
        ShowShopInterface();
    }

    public void OnSpacebucksButtonHit()
    {
        // Opens TapJoy's point offers, the source of the count shown in the currency readout.
        Game.Instance().GetTapJoy().ShowTapJoyPointOffers();
    }

    /// <summary>
    /// Loads the store prefab from Resources and instantiates a new copy on every call, then pushes
    /// its StoreScreen component.
    /// </summary>
    void ShowShopInterface()
    {
        GameObject storeScreenObj = (GameObject)Object.Instantiate(Resources.Load("Framework/StoreScreen"));
        Game.Instance().GetUIScreenManager().PushScreen(storeScreenObj.GetComponent<StoreScreen>());
    }

    void StoreReminderGoToShop(int buttonIndex)
    {
        ShowShopInterface();
    }

    void StoreReminderNotNow(int buttonIndex)
    {

    }

    /// <summary>
    /// Sets Idle first, then fills the shared generic dialog with the reminder title, body, two
    /// captions and handlers, and pushes it. The first button opens the shop and the second has no
    /// action of its own.
    /// </summary>
    void ShowStoreReminder()
    {
        SetState(State.Idle);
        UIScreenManager screenMan = Game.Instance().GetUIScreenManager();
        GenericDialogBox unlockDialog = screenMan.m_genericDialogScreen;
        unlockDialog.SetTitleText(Language.Get("GotoStoreReminderTitle"));
        unlockDialog.SetBodyText(Language.Get("GotoStoreReminderBody"));
        unlockDialog.SetLayoutType(GenericDialogBox.ButtonLayout.TwinLargeVertical);
        unlockDialog.SetTinting(GenericDialogBox.Tinting.Warning);
        CaptionButton button0 = unlockDialog.GetButtonForIndex(0);
        button0.m_caption.Text = Language.Get("GotoStoreButtonFirstText");
        CaptionButton button1 = unlockDialog.GetButtonForIndex(1);
        button1.m_caption.Text = Language.Get("GotoStoreButtonSecondText");
        unlockDialog.SetButton0Delegate(StoreReminderGoToShop);
        unlockDialog.SetButton1Delegate(StoreReminderNotNow);

        screenMan.PushScreen(unlockDialog);
    }
}
