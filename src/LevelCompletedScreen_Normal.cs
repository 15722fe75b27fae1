using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The new LevelCompletedScreen class. Contains statistics (completion, scrap
/// collected, level time) and uses the old 'bean counter' style of counting up
/// scrap and time to help avoid any ambiguity as to the actual numbers.
/// </summary>
[AddComponentMenu("UI/Screens/LevelCompletedScreen_Normal")]
public class LevelCompletedScreen_Normal : LevelCompletedScreen
{
  public float m_countUpDelayMax = 0.15f; // Time to wait before counting up

  public float m_countUpScrapMin = 0.25f; // Min time to count up scrap
  public float m_countUpScrapRate = 50.0f; // Denominator used to determine count up time for scrap
  public float m_countUpScrapMax = 2.0f; // Max time to count up scrap

  public float m_countUpParTimeMin = 0.50f; // Min time to count up par time
  public float m_countUpParTimeRate = 60.0f; // Denominator used to determine count up time for par time
  public float m_countUpParTimeMax = 2.0f; // Max time to count up par time

  public float m_newHighScoreAppearDelayMax = 0.35f; // Time to wait before the new high
                                                     // score appears after the score
                                                     // itself has done counting up.

  public SpriteText m_catTitleLevelComplete; // Text object for "Level Complete!" text

  public SpriteText m_catTitleScrap; // Text object for "Scrap" header
  public SpriteText m_catTitleTime; // Text object for "Time" header

  public SpriteText m_catPlayerStatScrap; // Text object that shows player's current score for this level
  public SpriteText m_catPlayerStatTime; // Text object that shows player's current time for this level

  public SpriteText m_catGoalScrap; // Text object that shows the level's scrap goal
  public SpriteText m_catGoalTime; // Text object that shows the level's time goal

  public SpriteText m_catBestScrap; // Text object that shows the player's best score for this level
  public SpriteText m_catBestTime; // Text object that shows the player's best time for this level

  public FlashingText m_newHighScoreScrap; // Flashing text widget that appears (flashes) when the player
                                           // has gotten a new high score for this level's scrap goal
  public FlashingText m_newBestTime; // Flashing text widget that appears (flashes) when the player
                                     // has gotten a new best time for this level

  // The states of each 'badge award' (formerly known as 'stat')
  protected StatState m_statCompleted;
  protected StatState m_statBeatTime;
  protected StatState m_statAllCollectables;

  // The number of badge awards earned
  protected int m_totalStars = 0;

  // The three badge award icons for: Beat the level, Beat the time, and Find all collectables
  public StarIcon m_completedStar;
  public StarIcon m_timeBeatStar;
  public StarIcon m_collectablesStar;

  // Member variables for the scrap/score data and state (i.e. is there currently a new high score or not)
  private int m_previousBestScrap = 0;
  private HighScoreStatus m_scrapHighScoreStatus;

  // Member variables for the time data and state (i.e. is there currently a new high score or not)
  private float m_previousBestTime;
  private HighScoreStatus m_timeHighScoreStatus;

  // Member variables used to control the timing of the count up for scrap and time
  protected float m_countUpTimer; // Timer
  protected float m_countUpTimerMaxDuration; // The timer's max value
  protected CountUpState m_countUpState;  // The current step of the count up, see CountUpState

  // Whether the bonus level pop up should be shown (the bonus level was unlocked by this completion)
  private bool m_bShowBonusLevelPopUp;

  // Member audio clips 
  public AudioClip m_highScoreClip; // Played when the high score flag first appears ("NEW HIGH SCORE" text)
  public AudioClip m_countUpClip;  // Played when numbers being counted up countdown a notch
  public AudioClip m_badgeAwardClip; // Played when a badge is awarded

  /// <summary>
  /// Called when this UI screen is first initing/loading up. Hide all UI objects for this screen here,
  /// including via calls to the super.
  /// </summary>
  protected override void HideAll()
  {
    // call the super
    base.HideAll();

    //hide screen specific objects
    m_catTitleLevelComplete.Hide(true);
    m_catTitleScrap.Hide(true);
    m_catTitleTime.Hide(true);
    m_catPlayerStatScrap.Hide(true);
    m_catPlayerStatTime.Hide(true);
    m_catGoalScrap.Hide(true);
    m_catGoalTime.Hide(true);
    m_catBestScrap.Hide(true);
    m_catBestTime.Hide(true);
    m_newHighScoreScrap.SetState(FlashingText.State.Hidden);
    m_newBestTime.SetState(FlashingText.State.Hidden);
    m_completedStar.m_empty.Hide(true);
    m_completedStar.m_filled.Hide(true);
    m_timeBeatStar.m_empty.Hide(true);
    m_timeBeatStar.m_filled.Hide(true);
    m_collectablesStar.m_empty.Hide(true);
    m_collectablesStar.m_filled.Hide(true);
  }

  /// <summary>
  /// Mutator for state: passes the state on to the super, then prepares the
  /// star icons and the count up for the state that was entered.
  /// </summary>
  /// <param name="destState">The state we're moving to</param>
  protected override void SetState(State destState)
  {
    base.SetState(destState);
    switch (m_currState)
    {
      case State.FadeDown:
        m_completedStar.SetStats(m_statCompleted, m_starMaxScale, m_starRiseTime, m_starFallTime);
        m_timeBeatStar.SetStats(m_statBeatTime, m_starMaxScale, m_starRiseTime, m_starFallTime);
        m_collectablesStar.SetStats(m_statAllCollectables, m_starMaxScale, m_starRiseTime, m_starFallTime);
        m_completedStar.SetState(StarIcon.State.Hidden);
        m_timeBeatStar.SetState(StarIcon.State.Hidden);
        m_collectablesStar.SetState(StarIcon.State.Hidden);
        break;

      case State.OpeningUp:
        break;

      case State.FadingTitleIn:
        break;

      case State.CountingUp: //Goes through countup process (scrap, time)
        SetCountUpState(CountUpState.LevelCompleteAppear); //Sets initial countup state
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
        // Just before staying here in an idle state, set the stars to their idle state
        m_completedStar.SetState(StarIcon.State.Idle);
        m_timeBeatStar.SetState(StarIcon.State.Idle);
        m_collectablesStar.SetState(StarIcon.State.Idle);
        break;

      default:
        Debug.LogError("Unknown/unsupported state encountered!");
        break;
    }
  }
  
  protected override bool ShouldShowBonusLevelPopUp()
  {
    return m_bShowBonusLevelPopUp;
  }

  /// <summary>
  /// Saves the data in local storage (score, time, number of stars). Should be
  /// called once per screen activation.
  /// </summary>
  protected override void SaveStats()
  {
    // Init badge awards status member variables
    m_totalStars = 0;
    m_statCompleted = StatState.FailedIt; // Using this statement as a default like 'no', since the intent of the code is to turn this into a 'yes'.
    m_statBeatTime = StatState.FailedIt; // Using this statement as a default like 'no', since the intent of the code is to turn this into a 'yes'.
    m_statAllCollectables = StatState.FailedIt; // Using this statement as a default like 'no', since the intent of the code is to turn this into a 'yes'.

    // Init scrap and time stats members
    m_previousBestScrap = 0;
    m_previousBestTime = 99f;
    m_scrapHighScoreStatus = HighScoreStatus.NoneBefore;
    m_timeHighScoreStatus = HighScoreStatus.NoneBefore;

    // Remember whether the bonus level was unlocked before, and whether the level
    // had already been passed with at least 2 stars
    bool bonusLevelJustUnlocked = Game.Instance().IsBonusLevelUnlocked();
    bool passedLevelBefore = false;
    int numStarsInLevelBefore = 0;
    if(PlayerPrefs.GetInt(Application.loadedLevelName + "CompletedStar") == 1)
        numStarsInLevelBefore++;
    if(PlayerPrefs.GetInt(Application.loadedLevelName + "TimeStar") == 1)
        numStarsInLevelBefore++;
    if(PlayerPrefs.GetInt(Application.loadedLevelName + "CollectablesStar") == 1)
          numStarsInLevelBefore++;
    passedLevelBefore = numStarsInLevelBefore >= 2;

    //Complete Level Stat - get current data from PlayerPrefs
    bool wasStarForCompletingLevelEarned = false;
    bool isStarForCompletingLevelEarned = false;
    string completedKey = Application.loadedLevelName + "CompletedStar";
    if (PlayerPrefs.GetInt(completedKey) == 1)
      wasStarForCompletingLevelEarned = true;

    // Completing the level always earns this star
    isStarForCompletingLevelEarned = true;

    PlayerPrefs.SetInt(completedKey, 1);
    if (isStarForCompletingLevelEarned || wasStarForCompletingLevelEarned)
    {
      m_totalStars++;
      if (isStarForCompletingLevelEarned)
      {
        m_statCompleted = wasStarForCompletingLevelEarned ? StatState.NewHadOldStar : StatState.NewDidntHaveOldStar;
      }
      else
      {
        m_statCompleted = StatState.HadOldStarDidntMakeNew;
      }
    }

    // Time star
    bool wasStarForTimeEarned = false;
    bool isStarForBeatingLevelTimeEarned = false;
    string completedTimeKey = Application.loadedLevelName + "TimeStar";
    float currentTime = Game.Instance().GetTimeInLevel() - Camera.mainCamera.GetComponent<CameraScrolling>().m_timeOnIntroCamera;
    float parTime = Game.Instance().GetParTimeInLevel(Application.loadedLevelName);
    if (PlayerPrefs.GetInt(completedTimeKey) == 1)
      wasStarForTimeEarned = true;
    if (currentTime <= parTime + 1.0f) // The player gets a one second grace period on the par time
    {
      isStarForBeatingLevelTimeEarned = true;
      PlayerPrefs.SetInt(completedTimeKey, 1);
    }
    if (isStarForBeatingLevelTimeEarned || wasStarForTimeEarned)
    {
      m_totalStars++;
      if (isStarForBeatingLevelTimeEarned)
      {
        m_statBeatTime = wasStarForTimeEarned ? StatState.NewHadOldStar : StatState.NewDidntHaveOldStar;
      }
      else
      {
        m_statBeatTime = StatState.HadOldStarDidntMakeNew;
      }
    }

    // Best time
    string bestTimeKey = Application.loadedLevelName + "BestTime";
    if (!PlayerPrefs.HasKey(bestTimeKey))
    {
      m_timeHighScoreStatus = HighScoreStatus.NoneBefore;
      PlayerPrefs.SetFloat(bestTimeKey, currentTime);
    }
    else
    {
      m_previousBestTime = PlayerPrefs.GetFloat(bestTimeKey);
      if (currentTime < m_previousBestTime)
      {
        m_timeHighScoreStatus = HighScoreStatus.NewOneBetter;
        PlayerPrefs.SetFloat(bestTimeKey, currentTime);
      }
      else
      {
        m_timeHighScoreStatus = HighScoreStatus.PreviousWasBetter;
      }
    }

    // All collectables star
    bool wasStarForAllCollectablesEarned = false;
    bool isStarForAllCollectablesEarned = false;
    string collectablesKey = Application.loadedLevelName + "CollectablesStar";
    CollectablesManager collectablesManager = Game.Instance().GetCollectablesManager();
    int rc = collectablesManager.GetValueOfRecievedCollectables();
    int poc = collectablesManager.GetValueOfCollectables();
    if (PlayerPrefs.GetInt(collectablesKey) == 1)
      wasStarForAllCollectablesEarned = true;
    if (rc >= poc)
    {
      isStarForAllCollectablesEarned = true;
      PlayerPrefs.SetInt(collectablesKey, 1);
    }
    if (isStarForAllCollectablesEarned || wasStarForAllCollectablesEarned)
    {
      m_totalStars++;
      if (isStarForAllCollectablesEarned)
      {
        m_statAllCollectables = wasStarForAllCollectablesEarned ? StatState.NewHadOldStar : StatState.NewDidntHaveOldStar;
      }
      else
      {
        m_statAllCollectables = StatState.HadOldStarDidntMakeNew;
      }
    }

    // Score
    string bestScrapKey = Application.loadedLevelName + "BestScore";
    if (!PlayerPrefs.HasKey(bestScrapKey))
    {
      m_scrapHighScoreStatus = HighScoreStatus.NoneBefore;
      PlayerPrefs.SetInt(bestScrapKey, rc);
    }
    else
    {
      m_previousBestScrap = PlayerPrefs.GetInt(bestScrapKey);
      if (rc > m_previousBestScrap)
      {
        m_scrapHighScoreStatus = HighScoreStatus.NewOneBetter;
        PlayerPrefs.SetInt(bestScrapKey, rc);
      }
      else
      {
        m_scrapHighScoreStatus = HighScoreStatus.PreviousWasBetter;
      }
    }


    if (!passedLevelBefore && m_totalStars >= 2 && m_hellLevel.CompareTo(string.Empty) != 0)
    {
      Game.Instance().GetUnlockablesManager().JustUnlockedHellLevel();
    }

    PlayerPrefs.Save();

    m_bShowBonusLevelPopUp = false;
    if (!bonusLevelJustUnlocked && Game.Instance().IsBonusLevelUnlocked() && Game.Instance().HasBonusLevel())
    {
      m_bShowBonusLevelPopUp = true;
    }
  }

  /// <summary>
  /// Retrieves the correct table of buttons to show on this screen.
  /// </summary>
  protected override List<ButtonEntry> GetButtonList()
  {
    List<ButtonEntry> buttonList = new List<ButtonEntry>();

    //add the map button
    ButtonEntry map = new ButtonEntry();
    map.m_buttonType = ButtonType.Map;
    map.m_buttonObj = m_mapButton;
    map.m_string = Language.Get("GalaxyMapButtonName");
    buttonList.Add(map);

    //add the retry button
    ButtonEntry retry = new ButtonEntry();
    retry.m_buttonType = ButtonType.Retry;
    retry.m_buttonObj = m_retryButton;
    retry.m_string = Language.Get("RetryLevelButtonName");
    buttonList.Add(retry);

    //add the next button
    if (m_nextLevel.CompareTo(string.Empty) != 0)
    {
      ButtonEntry next = new ButtonEntry();
      next.m_buttonType = ButtonType.NextLevel;
      next.m_buttonObj = m_nextButton;
      next.m_string = "Next Level";
      buttonList.Add(next);
    }

    //add the hell level button
    if (m_hellLevel.CompareTo(string.Empty) != 0 && Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase(PurchaseManager.GameChunk.eInfernoPack))
    {
      ButtonEntry hell = new ButtonEntry();
      hell.m_buttonType = ButtonType.HellLevel;
      hell.m_buttonObj = m_hellButton;
      hell.m_string = "Hell Level";
      buttonList.Add(hell);
    }

    return buttonList;
  }

  /// <summary>
  /// Called to advance countup states.
  /// </summary>
  /// <param name="destState">The count up state to enter</param>
  protected void SetCountUpState(CountUpState destState) {
    m_countUpState = destState;

    // In this state, just do a few things and then advance to the next state.
    switch (m_countUpState) {
      case CountUpState.LevelCompleteAppear: // The 'completed' stat state. The count up
                                             // doesn't specifically involve the level complete stat.
        // Set a timer so the first callup using DoCountUp happens a bit later...
        m_countUpTimer = m_countUpDelayMax;
        m_completedStar.SetState(StarIcon.State.Prepped);
        m_collectablesStar.SetState(StarIcon.State.Prepped);
        m_timeBeatStar.SetState(StarIcon.State.Prepped);
        break;

      case CountUpState.LevelCompleteStar: // The star for level complete (i.e. the
                                           // 'completed' stat) is animated, a sound
                                           // is played.
        m_completedStar.SetState(StarIcon.State.BlossomingUp);
        if (null != m_badgeAwardClip)
        {
          AudioSource ui = Game.Instance().GetUIScreenManager().GetUIAudioSource();
          ui.PlayOneShot(m_badgeAwardClip);
        }
        break;

      case CountUpState.ScrapGoalAppear: // The goal (for Scrap, the first stat) is
                                         // animated in. This stat both counts up and
                                         // has a new high score mode.
        // Set a timer so the first callup using DoCountUp happens a bit later...
        m_countUpTimer = m_countUpDelayMax;
        break;

      case CountUpState.ScrapGoalCountUp: // The goal is counted up. A sound is played.
        CollectablesManager col = Game.Instance().GetCollectablesManager();
        int collectables = col.GetValueOfRecievedCollectables();
        float raw = collectables / m_countUpScrapRate;
        float clamped = Mathf.Clamp(raw, m_countUpScrapMin, m_countUpScrapMax);
        m_countUpTimerMaxDuration = clamped;
        m_countUpTimer = m_countUpTimerMaxDuration;
        break;

      case CountUpState.ScrapNewHighScoreDelay: // The new high score appears, if there is one
        switch (m_scrapHighScoreStatus)
        {
          case HighScoreStatus.NoneBefore:
          case HighScoreStatus.PreviousWasBetter:
            SetCountUpState(CountUpState.ScrapGoalStar); // Skip this state for no score or old score
            break;

          case HighScoreStatus.NewOneBetter:
            // Set a timer so the state doesn't end quite yet for this state...
            m_countUpTimer = m_newHighScoreAppearDelayMax;
            m_newHighScoreScrap.SetState(FlashingText.State.FlashingUp);
            if (null != m_highScoreClip)
            {
              AudioSource ui = Game.Instance().GetUIScreenManager().GetUIAudioSource();
              ui.PlayOneShot(m_highScoreClip);
            }
            break;

          default:
            Debug.LogError("Unknown/unsupported high score status!");
            break;
        }
        break;

      case CountUpState.ScrapGoalStar: // The collectables star is animated, a sound is played. 
        m_collectablesStar.SetState(StarIcon.State.BlossomingUp);
        if (null != m_badgeAwardClip)
        {
          AudioSource ui = Game.Instance().GetUIScreenManager().GetUIAudioSource();
          ui.PlayOneShot(m_badgeAwardClip);
        }
        break;

      case CountUpState.TimeGoalAppear: // The goal (for time, the second stat) is
                                        // animated in. This stat both counts up and
                                        // has a new high score mode.
        // Set a timer so the first callup using DoCountUp happens a bit later...
        m_countUpTimer = m_countUpDelayMax;
        break;

      case CountUpState.TimeGoalCountUp: // The goal is counted up. A sound is played.
        float actualTime = Game.Instance().GetTimeInLevel() - Camera.mainCamera.GetComponent<CameraScrolling>().m_timeOnIntroCamera;
        float rawTime = actualTime / m_countUpParTimeRate;
        float clampedTime = Mathf.Clamp(rawTime, m_countUpParTimeMin, m_countUpParTimeMax);
        m_countUpTimerMaxDuration = clampedTime;
        m_countUpTimer = m_countUpTimerMaxDuration;
        break;

      case CountUpState.TimeNewBestTimeDelay: // The new best time appears, if there is one
        switch (m_timeHighScoreStatus)
        {
          case HighScoreStatus.NoneBefore:
          case HighScoreStatus.PreviousWasBetter:
            SetCountUpState(CountUpState.TimeGoalStar); // Skip this state for no score or old score
            break;

          case HighScoreStatus.NewOneBetter:
            // Set a timer so the state doesn't end quite yet for this state...
            m_countUpTimer = m_newHighScoreAppearDelayMax;
            m_newBestTime.SetState(FlashingText.State.FlashingUp);
            if (null != m_highScoreClip)
            {
              AudioSource ui = Game.Instance().GetUIScreenManager().GetUIAudioSource();
              ui.PlayOneShot(m_highScoreClip);
            }
            break;

          default:
            Debug.LogError("Unknown/unsupported high score status!");
            break;
        }
        break;

      case CountUpState.TimeGoalStar: // The time star (i.e. the 'in less than par' stat)
                                      // is animated, a sound is played. 
        m_timeBeatStar.SetState(StarIcon.State.BlossomingUp);
        if (null != m_badgeAwardClip)
        {
          AudioSource ui = Game.Instance().GetUIScreenManager().GetUIAudioSource();
          ui.PlayOneShot(m_badgeAwardClip);
        }
        break;

      case CountUpState.Done: // The HighScoreStatus for all newly made high scores
                              // are made flashing (when needed). The stars are set to
                              // an idle state. The count up is done.

        // Just to be safe, force all stars into their idle state
        m_completedStar.SetState(StarIcon.State.Idle);
        m_collectablesStar.SetState(StarIcon.State.Idle);
        m_timeBeatStar.SetState(StarIcon.State.Idle);

        switch (m_scrapHighScoreStatus)
        {
          case HighScoreStatus.NoneBefore:
            break;

          case HighScoreStatus.PreviousWasBetter:
            break;

          case HighScoreStatus.NewOneBetter:
            if (m_newHighScoreScrap.GetState() == FlashingText.State.Hidden)
            {
              m_newHighScoreScrap.SetState(FlashingText.State.FlashingUp);
            }
            break;

          default:
            Debug.LogError("Unknown/unsupported high score status!");
            break;
        }
        switch (m_timeHighScoreStatus)
        {
          case HighScoreStatus.NoneBefore:
            break;

          case HighScoreStatus.PreviousWasBetter:
            break;

          case HighScoreStatus.NewOneBetter:
            if (m_newBestTime.GetState() == FlashingText.State.Hidden)
            {
              m_newBestTime.SetState(FlashingText.State.FlashingUp);
            }
            break;

          default:
            Debug.LogError("Unknown/unsupported high score status!");
            break;
        }
        break;

      default:
        Debug.LogError("Unknown/unsupported count up state!");
        break;
    }
  }

  /// <summary>
  /// Updates the flashing new high score widgets, then the rest of the screen.
  /// </summary>
  public override void OnUpdate(float uiDT)
  {
    m_newHighScoreScrap.OnUpdate(uiDT);
    m_newBestTime.OnUpdate(uiDT);
    base.OnUpdate(uiDT);
  }

  /// <summary>
  /// Advances the count up. Returns true when the count up has completed.
  /// </summary>
  /// <param name="dt">How much time has passed in this frame</param>
  protected override bool DoCountUp(float dt) {

    // Call OnUpdate on the star widgets so that they can animate
    m_completedStar.OnUpdate(dt);
    m_timeBeatStar.OnUpdate(dt);
    m_collectablesStar.OnUpdate(dt);

    switch (m_countUpState) {
      case CountUpState.LevelCompleteAppear:
        // Wait for a brief delay before starting to count up (since the transition is animated and we want it to finish before counting up begins)...
        m_countUpTimer -= dt;
        if (m_countUpTimer <= 0.0f) {
          SetCountUpState(CountUpState.LevelCompleteStar);
        }
        break;
      case CountUpState.LevelCompleteStar:
        // Wait until the star is done blossoming up before starting the next thing
        if (m_completedStar.GetState() == StarIcon.State.Idle) {
          SetCountUpState(CountUpState.ScrapGoalAppear);
        }
        break;

      case CountUpState.ScrapGoalAppear:
        // Wait for a brief delay before starting to count up (since the transition is animated and we want it to finish before counting up begins)...
        m_countUpTimer -= dt;
        if (m_countUpTimer <= 0.0f) {
          SetCountUpState(CountUpState.ScrapGoalCountUp);
        }
        break;

      case CountUpState.ScrapGoalCountUp:
        // Run the count up timer until the scrap has been counted up
        m_countUpTimer -= dt;
        if (m_countUpTimer <= 0.0f) {
          SetCountUpState(CountUpState.ScrapNewHighScoreDelay);
        }
        break;

      case CountUpState.ScrapNewHighScoreDelay:
        // Wait a brief bit after showing the 'new high score' element
        m_countUpTimer -= dt;
        if (m_countUpTimer <= 0.0f) {
          SetCountUpState(CountUpState.ScrapGoalStar);
        }
        break;

      case CountUpState.ScrapGoalStar:
        // Wait until the star is done blossoming up before starting the next thing
        if (m_collectablesStar.GetState() == StarIcon.State.Idle) {
          SetCountUpState(CountUpState.TimeGoalAppear);
        }
        break;

      case CountUpState.TimeGoalAppear:
        // Wait for a brief delay before starting to count up (since the transition is animated and we want it to finish before counting up begins)...
        m_countUpTimer -= dt;
        if (m_countUpTimer <= 0.0f) {
          SetCountUpState(CountUpState.TimeGoalCountUp);
        }
        break;

      case CountUpState.TimeGoalCountUp:
        // Run the count up timer until the time has been counted up
        m_countUpTimer -= dt;
        if (m_countUpTimer <= 0.0f) {
          SetCountUpState(CountUpState.TimeNewBestTimeDelay);
        }
        break;

      case CountUpState.TimeNewBestTimeDelay:
        // Wait a brief bit after showing the 'new best time' element
        m_countUpTimer -= dt;
        if (m_countUpTimer <= 0.0f) {
          SetCountUpState(CountUpState.TimeGoalStar);
        }
        break;

      case CountUpState.TimeGoalStar:
        if (m_timeBeatStar.GetState() == StarIcon.State.Idle) {
          SetCountUpState(CountUpState.Done);
        }
        break;

      case CountUpState.Done:
        // The count up is done
        return true;

      default:
        Debug.LogError("Unknown/unsupported count up state!");
        break;
    }

    return false;
  }

  /// <summary>
  /// Renders the body text according to the current count up state.
  /// </summary>
  protected override void RenderBodyText()
  {
    // Sets the visibility of each of the content items!
    bool drawTitleLevelComplete = true;
    bool drawGoalScrap = true;
    bool drawPlayerStatScrap = true;
    bool drawGoalTime = true;
    bool drawPlayerStatTime = true;

    CollectablesManager cm = Game.Instance().GetCollectablesManager();
    int rawPlayerStatScrap = cm.GetValueOfRecievedCollectables();
    int goalScrap = cm.GetValueOfCollectables();
    float rawPlayerStatTime = Game.Instance().GetTimeInLevel() - Camera.mainCamera.GetComponent<CameraScrolling>().m_timeOnIntroCamera;
    float parTime = Game.Instance().GetParTimeInLevel(Application.loadedLevelName);
    float displayPlayerStatTime = 0.0f;
    int displayPlayerStatScrap = 0;

    switch (m_countUpState) {
      case CountUpState.LevelCompleteAppear:
      case CountUpState.LevelCompleteStar:
        // Hide scrap, time, and their numbers
        drawGoalScrap = false;
        drawPlayerStatScrap = false;
        drawGoalTime = false;
        drawPlayerStatTime = false;
        break;

      case CountUpState.ScrapGoalAppear:
        // Hide scrap number and time
        drawPlayerStatScrap = false;
        drawGoalTime = false;
        drawPlayerStatTime = false;
        break;

      case CountUpState.ScrapGoalCountUp:
        // Hide time
        drawGoalTime = false;
        drawPlayerStatTime = false;

        // Show the part of the scrap counted up so far, and play a tick when the number changes
        displayPlayerStatScrap = (int)((1.0f - m_countUpTimer / m_countUpTimerMaxDuration) * rawPlayerStatScrap);
        if(m_catPlayerStatScrap.Text != displayPlayerStatScrap.ToString() && null != m_countUpClip)
        {
          AudioSource ui = Game.Instance().GetUIScreenManager().GetUIAudioSource();
          ui.PlayOneShot(m_countUpClip);
        }
        break;

      case CountUpState.ScrapNewHighScoreDelay:
        // Hide time
        drawGoalTime = false;
        drawPlayerStatTime = false;

        // Set final values
        displayPlayerStatScrap = rawPlayerStatScrap;
        break;

      case CountUpState.ScrapGoalStar:
        // Hide time
        drawGoalTime = false;
        drawPlayerStatTime = false;

        // Set final values
        displayPlayerStatScrap = rawPlayerStatScrap;
        break;

      case CountUpState.TimeGoalAppear:
        // Hide time number
        drawPlayerStatTime = false;

        // Set final values
        displayPlayerStatScrap = rawPlayerStatScrap;
        break;

      case CountUpState.TimeGoalCountUp:
        displayPlayerStatTime = (1.0f - m_countUpTimer / m_countUpTimerMaxDuration) * rawPlayerStatTime;
        displayPlayerStatScrap = rawPlayerStatScrap;
        // Using .text here is obviously brittle, but I dont' want to change a bunch of
        // code to compare with a numeric value. Time is seen as a string.
        if (m_catPlayerStatTime.Text != LevelCompletedScreen.ConvertSecondsToString(displayPlayerStatTime) && null != m_countUpClip)
        {
          AudioSource ui = Game.Instance().GetUIScreenManager().GetUIAudioSource();
          ui.PlayOneShot(m_countUpClip);
        }
        break;

      case CountUpState.TimeNewBestTimeDelay:
        // Set final values
        displayPlayerStatTime = rawPlayerStatTime;
        displayPlayerStatScrap = rawPlayerStatScrap;
        break;

      case CountUpState.TimeGoalStar:
        // Set final values
        displayPlayerStatTime = rawPlayerStatTime;
        displayPlayerStatScrap = rawPlayerStatScrap;
        break;

      case CountUpState.Done:
        // Set final values
        displayPlayerStatTime = rawPlayerStatTime;
        displayPlayerStatScrap = rawPlayerStatScrap;
        break;

      default:
        Debug.LogError("Unknown/unsupported count up state encountered!");
        break;
    }

    if (drawTitleLevelComplete)
    {
      m_catTitleLevelComplete.Hide(!drawTitleLevelComplete);
    }

    if (drawGoalScrap) {
      m_catTitleScrap.Hide(!drawGoalScrap);
    }

    if (drawGoalScrap) {
      m_catGoalScrap.Hide(!drawGoalScrap);
      int displayGoalScrap = goalScrap;
      string completionText = Language.Get("LevelCompleteTextGoal") + " " + displayGoalScrap.ToString();
      UIUtils.SetText(m_catGoalScrap, completionText);
    }

    if (drawGoalScrap) {
      bool drawBestScrap = false;
      switch (m_scrapHighScoreStatus)
      {
        case HighScoreStatus.NoneBefore:
          drawBestScrap = false;
          break;

        case HighScoreStatus.PreviousWasBetter:
          drawBestScrap = true;
          break;

        case HighScoreStatus.NewOneBetter:
          drawBestScrap = true;
          break;

        default:
          Debug.LogError("Unknown/unsupported high score status!");
          break;
      }

      if (drawBestScrap) {
        m_catBestScrap.Hide(!drawGoalScrap);
        int displayBestScrap = m_previousBestScrap;
        string completionText = Language.Get("LevelCompleteTextBest") + displayBestScrap.ToString();
        UIUtils.SetText(m_catBestScrap, completionText);
      }
    }

    if (drawPlayerStatScrap) {
      m_catPlayerStatScrap.Hide(!drawPlayerStatScrap);
      int displayPlayerStat = displayPlayerStatScrap;
      string completionText = displayPlayerStat.ToString();
      UIUtils.SetText(m_catPlayerStatScrap, completionText);
    }

    if (drawGoalTime) {
      m_catTitleTime.Hide(!drawGoalTime);
    }

    if (drawGoalTime) {
      m_catGoalTime.Hide(!drawGoalTime);
      float displayGoalTime = parTime;
      string completionText = Language.Get("LevelCompleteTextGoal") + " " + LevelCompletedScreen.ConvertSecondsToString(displayGoalTime);
      UIUtils.SetText(m_catGoalTime, completionText);
    }

    if (drawGoalTime) {
      bool drawBestTime = false;
      switch (m_timeHighScoreStatus)
      {
        case HighScoreStatus.NoneBefore:
          drawBestTime = false;
          break;

        case HighScoreStatus.PreviousWasBetter:
          drawBestTime = true;
          break;

        case HighScoreStatus.NewOneBetter:
          drawBestTime = true;
          break;

        default:
          Debug.LogError("Unknown/unsupported high score status!");
          break;
      }

      if (drawBestTime) {
        m_catBestTime.Hide(!drawGoalTime);
        float displayBestTime = m_previousBestTime;
        string completionText = Language.Get("LevelCompleteTextBest") + LevelCompletedScreen.ConvertSecondsToString(displayBestTime);
        UIUtils.SetText(m_catBestTime, completionText);
      }
    }

    if (drawPlayerStatTime) {
      m_catPlayerStatTime.Hide(!drawPlayerStatTime);
      float displayPlayerStat = displayPlayerStatTime;
      string completionText = LevelCompletedScreen.ConvertSecondsToString(displayPlayerStat);
      UIUtils.SetText(m_catPlayerStatTime, completionText);
    }
  }
  
  /// <summary>
  /// Marks the count up state as done (used when the user skips count up).
  /// </summary>
  public override void SkipCountUpState()
  {
    SetCountUpState(CountUpState.Done);
  }

  /// <summary>
  /// Screen states when counting up formerly earned badges, new high score, etc.
  /// to the player.
  /// </summary>
  protected enum CountUpState
  {
    LevelCompleteAppear,
    LevelCompleteStar,
    ScrapGoalAppear,
    ScrapGoalCountUp,
    ScrapNewHighScoreDelay,
    ScrapGoalStar,
    TimeGoalAppear, 
    TimeGoalCountUp,
    TimeNewBestTimeDelay,
    TimeGoalStar,
    Done,
  }
}
