using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This screen gets shown usually after we complete a hell level
/// </summary>
[AddComponentMenu("UI/Screens/LevelCompletedScreen_Hell")]
public class LevelCompletedScreen_Hell : LevelCompletedScreen
{
    public SpriteText m_catTitleHellScrap;
    public SpriteText m_catGoalHellScrap;
    public SpriteText m_catPlayerStatHellScrap;
    public SpriteText m_catBestScrap;
    public FlashingText m_newHighScoreScrap;
    
    public SpriteText m_catTitleTime;    
    public SpriteText m_catPlayerStatTime;    
    public SpriteText m_catBestTime;
    public FlashingText m_newBestTime;
    
    
    protected enum CountUpState
    {
        HellScrapGoalAppear = 0,
        HellScrapCountUp,
        HellScrapHighScoreDelay,
        HellScrapStar,
        TimeGoalAppear,
        TimeGoalCountUp,
        TimeNewBestTimeDelay,
        Done
    }
    protected CountUpState m_countUpState;
        
    


    //stuff from collectables count for the level, and time it took
    protected StatState m_statAllHellScrap = StatState.FailedIt;    
    //stuff from previous play sessions
    private int m_previousBestScrap = 0;
    private HighScoreStatus m_scrapHighScoreStatus;    
    private float m_previousBestTime;
    private HighScoreStatus m_timeHighScoreStatus;
    
    
    public StarIcon m_hellScrapStar;
    public AudioClip m_countUpClip;
    public AudioClip m_highScoreClip;
    public AudioClip m_badgeAwardClip;
    
    
    //count up/star spin timer/rate stuff
    protected float m_countUpTimer;
    protected float m_countUpTimerMaxDuration;   
    
    public float m_countUpDelayMax = 0.15f;
    public float m_countUpScrapMin = 0.25f; //min number of seconds we take to count up
    public float m_countUpScrapRate = 2.0f; // 1 seconds for every X amount of scrap, we don't get much from each level so do a slow rate
    public float m_countUpScrapMax = 2.0f; // 2 seconds is pretty long, even when with a ton of scrap      
    
    public float m_newHighScoreAppearDelayMax = 0.35f;

    public float m_countUpParTimeMin = 0.5f; //min number of seconds we take to count up
    public float m_countUpParTimeRate = 60.0f;  // 1 seconds for every X amount of time, its pretty nice rate for 1-3 min levels
    public float m_countUpParTimeMax = 2.0f; // 2 seconds is pretty long, even when with a ton of time
  
    
    
    //setting all the stuff to hidden or visible based on a new state
    protected override void SetState(State destState)
    {
        base.SetState(destState);
        switch (m_currState)
        {
            case State.FadeDown:
                m_hellScrapStar.SetStats(m_statAllHellScrap, m_starMaxScale, m_starRiseTime, m_starFallTime);  
                m_hellScrapStar.SetState(StarIcon.State.Hidden);                                             
                //handled by the base class
                break;
            case State.OpeningUp:
                //handle by the base class               
                break;
            case State.FadingTitleIn:
                //handle by the base class
	            break;
            case State.CountingUp:
                SetCountUpState(CountUpState.HellScrapGoalAppear);
	            break;
            case State.ButtonBarSlideIn:
                //handle by the base class
	            break;
            case State.ButtonsAppear:
                //handle by the base class
	            break;
            case State.CheckForDebugStats:
        	    //handle by the base class
	          
                break;
            case State.CheckForBonusLevel:
	            //handle by the base class
	            break;
            case State.Idle:
	         	m_hellScrapStar.SetState(StarIcon.State.Idle);
	            break;
        }
        
        
    }
    
    
    //hide all of the text elements
    protected override void HideAll()
    {
        base.HideAll();
        
        m_catTitleHellScrap.Hide(true);
        m_catGoalHellScrap.Hide(true);
        m_catPlayerStatHellScrap.Hide(true);
        
        m_catBestScrap.Hide(true);
        m_newHighScoreScrap.SetState(FlashingText.State.Hidden);
        
        //time         
        m_catTitleTime.Hide(true);
        m_catPlayerStatTime.Hide(true);
        m_catBestTime.Hide(true);
        m_newBestTime.SetState(FlashingText.State.Hidden);
        
        m_hellScrapStar.m_empty.Hide(true);
        m_hellScrapStar.m_filled.Hide(true);
    }
 
 
 
 
    protected override void SaveStats()
    {
        //wipe 
        m_statAllHellScrap = StatState.FailedIt;   
        m_previousBestScrap = 0;
        m_previousBestTime = 99.0f;
        m_scrapHighScoreStatus = HighScoreStatus.NoneBefore;        
        m_timeHighScoreStatus = HighScoreStatus.NoneBefore;
        
        bool previousStar = false;
        bool newStar = false;

        
        //grab the high score for scrap and time and save the stuff 
        
        //scrap stat
        string starString = Application.loadedLevelName + "CollectablesStar";
        
        CollectablesManager collMngr = Game.Instance ().GetCollectablesManager ();
        int value = collMngr.GetValueOfRecievedCollectables();
        int max = collMngr.GetValueOfCollectables();


        if (PlayerPrefs.GetInt(starString) == 1)
        {
            previousStar = true;
        }

        //if we got all of the collectables we got a star
        if (value >= max)
        {
            newStar = true;
            PlayerPrefs.SetInt(starString, 1);
        }

        if (newStar || previousStar)
        {
            //we at least got something
            if (newStar)
            {
                if (previousStar)
                {
                    m_statAllHellScrap = StatState.NewHadOldStar;
                }
                else
                {
                    m_statAllHellScrap = StatState.NewDidntHaveOldStar;
                }
            }
            else
            {
                m_statAllHellScrap = StatState.HadOldStarDidntMakeNew;
            }

        }
  	            
         //grab high score or save the new one
        string scrapString = Application.loadedLevelName + "BestScore";
        
        if( PlayerPrefs.HasKey(scrapString) == false)
        {
            //the player has never reached this goal before so just save the new one
            m_scrapHighScoreStatus = HighScoreStatus.NoneBefore;
            
            //save the new one
            PlayerPrefs.SetInt(scrapString, value );

        }
        else
        {
            //grab the previous one
            m_previousBestScrap = PlayerPrefs.GetInt( scrapString );
            
            //see if its better
            if (value > m_previousBestScrap)
            {
                m_scrapHighScoreStatus = HighScoreStatus.NewOneBetter;
                //save the new one
                PlayerPrefs.SetInt(scrapString, value );
            }
            else
            {
                m_scrapHighScoreStatus = HighScoreStatus.PreviousWasBetter;
            }
            
        }
        
        
        //time stat
        float thisTime = Game.Instance().GetTimeInLevel() - Camera.mainCamera.GetComponent<CameraScrolling>().m_timeOnIntroCamera;

        string timeString = Application.loadedLevelName + "BestTime";
        
        if( PlayerPrefs.HasKey(timeString) == false)
        {
            //the player has never reached this goal before so just save the new one
            m_timeHighScoreStatus = HighScoreStatus.NoneBefore;
            
            //save the new one.. we save all the levels we play once so because we want to make sure those prefs are set to something
            PlayerPrefs.SetFloat(timeString, thisTime);
 
        }
        else
        {
            //grab the previous one
            m_previousBestTime = PlayerPrefs.GetFloat( timeString );
            
            //see if its better
            if (thisTime < m_previousBestTime)
            {
                m_timeHighScoreStatus = HighScoreStatus.NewOneBetter;
                //save the new one
                PlayerPrefs.SetFloat(timeString, thisTime);
            }
            else
            {
                m_timeHighScoreStatus = HighScoreStatus.PreviousWasBetter;
            }
        }  
        
        
        PlayerPrefs.Save ();
    }
    
    
    //make a list of the buttons that will appear on this screen
    protected override List<ButtonEntry> GetButtonList()
    {
        List<ButtonEntry> buttons = new List<ButtonEntry>();
        
        ButtonEntry playGalaxyButton = new ButtonEntry();
        playGalaxyButton.m_buttonType = ButtonType.Map;
        playGalaxyButton.m_buttonObj = m_mapButton;
        playGalaxyButton.m_string = Language.Get("GalaxyMapButtonName");
        buttons.Add(playGalaxyButton);
        
        ButtonEntry retryButton = new ButtonEntry();        
        retryButton.m_buttonType = ButtonType.Retry;
        retryButton.m_buttonObj = m_retryButton;
        retryButton.m_string = Language.Get("RetryLevelButtonName");
        buttons.Add(retryButton);              
 
        return buttons;
    }
    
    
    
    //
    // count up calcs setup ,etc
    //--------------------------------------
    
    protected void SetCountUpState(CountUpState destState)
    {
        m_countUpState = destState;
        
        switch (m_countUpState)
        {
            case CountUpState.HellScrapGoalAppear:
		        m_countUpTimer = m_countUpDelayMax;                

                            
                        
		        m_hellScrapStar.SetState(StarIcon.State.Prepped);

		        break;
            case CountUpState.HellScrapCountUp:

                //how fast we count scrap depends upon how much we got, don't wanna take forever
                CollectablesManager collMngr = Game.Instance().GetCollectablesManager();
                int value = collMngr.GetValueOfRecievedCollectables();
                
		        float scrapCountTime = value / m_countUpScrapRate;
		        float clampedScrapCountTime = Mathf.Clamp(scrapCountTime, m_countUpScrapMin, m_countUpScrapMax);
		
                m_countUpTimerMaxDuration = clampedScrapCountTime;
                m_countUpTimer = m_countUpTimerMaxDuration;

		        break;
	        case CountUpState.HellScrapHighScoreDelay:
	            //new high score?
	            switch (m_scrapHighScoreStatus)
    		    {
		            case HighScoreStatus.NoneBefore:
		                    SetCountUpState(CountUpState.HellScrapStar);
		                    break;
                    case HighScoreStatus.PreviousWasBetter:
                            SetCountUpState(CountUpState.HellScrapStar);
		                    break;
                    case HighScoreStatus.NewOneBetter:
                            m_countUpTimer = m_newHighScoreAppearDelayMax;

                            m_newHighScoreScrap.SetState(FlashingText.State.FlashingUp);
                            
                            //high score sound
                            if (null != m_highScoreClip)
                            {
                                AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                                source.PlayOneShot(m_highScoreClip);
                            }

                            break;
                    default:
                            Debug.LogError("Unknown/unsupported high score status!");
	                        break;
                }
                break;
            case CountUpState.HellScrapStar:                
		        
		        m_hellScrapStar.SetState(StarIcon.State.BlossomingUp);
                //if we got a new star we want to play this sound
                if (null != m_badgeAwardClip && (m_statAllHellScrap == StatState.NewHadOldStar || m_statAllHellScrap == StatState.NewDidntHaveOldStar))
                {
                    AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                    source.PlayOneShot(m_badgeAwardClip);
                }

		        break;
		    case CountUpState.TimeGoalAppear:
		        m_countUpTimer = m_countUpDelayMax;
		        break;
		        
	        case CountUpState.TimeGoalCountUp:

		        //how fast we count up time depends upon how much we got, don't wanna take forever
                float time = Game.Instance().GetTimeInLevel() - Camera.mainCamera.GetComponent<CameraScrolling>().m_timeOnIntroCamera;
       	        float parTimeCountTime = time / m_countUpParTimeRate;
		        float clampedParTimeCountTime = Mathf.Clamp(parTimeCountTime, m_countUpParTimeMin, m_countUpParTimeMax);
		
                m_countUpTimerMaxDuration = clampedParTimeCountTime;
                m_countUpTimer = m_countUpTimerMaxDuration;
		        break;
		        
	        case CountUpState.TimeNewBestTimeDelay:
	            //new high score?
	            switch (m_timeHighScoreStatus)
    		    {
		            case HighScoreStatus.NoneBefore:
		                SetCountUpState(CountUpState.Done);
		                break;
                    case HighScoreStatus.PreviousWasBetter:
                        SetCountUpState(CountUpState.Done);
		                break;
                    case HighScoreStatus.NewOneBetter:
                        m_countUpTimer = m_newHighScoreAppearDelayMax;

                        m_newBestTime.SetState(FlashingText.State.FlashingUp);
                        
                        //high score sound
                        if (null != m_highScoreClip)
                        {
                            AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                            source.PlayOneShot(m_highScoreClip);
                        }
                        
                        break;
                    default:
                            Debug.LogError("Unknown/unsupported high score status!");
	                        break;
                }
                break;
                
	        case CountUpState.Done:
		                		        
		        m_hellScrapStar.SetState(StarIcon.State.Idle);
		        
		        //we may be already done before if the goal wasn't reached etc
		        switch (m_scrapHighScoreStatus)
        		{
		                case HighScoreStatus.NoneBefore:
		                    //skip this shiz
		                    break;
                        case HighScoreStatus.PreviousWasBetter:
                                //show the prev high score
		                    //nah dont show if shit just ain't no improvement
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
		                    //skip this shiz
		                    break;
                        case HighScoreStatus.PreviousWasBetter:
                                //show the prev high score
		                    //nah dont show if shit just ain't no improvement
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
    
    
    
    
    
    protected override bool DoCountUp( float dt)
    {    
        m_hellScrapStar.OnUpdate(dt);
        
        switch (m_countUpState)
        {
            case CountUpState.HellScrapGoalAppear:

		        m_countUpTimer -= dt;
		        if (m_countUpTimer <= 0.0f)
		        {
		            SetCountUpState(CountUpState.HellScrapCountUp);
		        }
		        break;
            case CountUpState.HellScrapCountUp:
                    
                m_countUpTimer -= dt;
		        if (m_countUpTimer <= 0.0f)
		        {
		            SetCountUpState(CountUpState.HellScrapHighScoreDelay);
		        }
		        break;
            case CountUpState.HellScrapHighScoreDelay:
                m_countUpTimer -= dt;
		        if (m_countUpTimer <= 0.0f)
		        {
		            SetCountUpState(CountUpState.HellScrapStar);
		        }
                break;
            case CountUpState.HellScrapStar:
                //wait till its done
		        if (m_hellScrapStar.GetState() == StarIcon.State.Idle)
		        {
		            SetCountUpState(CountUpState.TimeGoalAppear);
		        }
                break;
            case CountUpState.TimeGoalAppear:
                m_countUpTimer -= dt;
		        if (m_countUpTimer <= 0.0f)
		        {
		            SetCountUpState(CountUpState.TimeGoalCountUp);
		        }
                break;
            case CountUpState.TimeGoalCountUp:
                m_countUpTimer -= dt;
		        if (m_countUpTimer <= 0.0f)
		        {
		            SetCountUpState(CountUpState.TimeNewBestTimeDelay);
		        }
                break;
            case CountUpState.TimeNewBestTimeDelay:
                m_countUpTimer -= dt;
		        if (m_countUpTimer <= 0.0f)
		        {
		            SetCountUpState(CountUpState.Done);
		        }
                break;
	        case CountUpState.Done:		        
		        return true;
            default:
                Debug.LogError("Unknown/unsupported count up state!");
                break;
        }
        
        return false;
    }


    
    public override void OnUpdate(float uiDT)
    {
        m_newHighScoreScrap.OnUpdate(uiDT);      
        m_newBestTime.OnUpdate(uiDT);      
        
        base.OnUpdate(uiDT);
    }


    
    
    protected override void RenderBodyText()
    {
        //have to show the original untweeked counting influenced text
        //fucking lol man in hell for making it so difficult

        
        //the init values used, in case we skip count up
        bool showCatTitleHellScrap = true;
        bool showGoalHellScrap = true;
        int valueForScrap = 0;        
        
        CollectablesManager collMngr = Game.Instance ().GetCollectablesManager();
        int valueToCountTo = collMngr.GetValueOfRecievedCollectables();
        int scrapGoal = collMngr.GetValueOfCollectables();

        float timeForTime = 0.0f;
	    bool showCatTitleTime = true;
	    bool showTime = true;
	    float valueForTime = Game.Instance().GetTimeInLevel() - Camera.mainCamera.GetComponent<CameraScrolling>().m_timeOnIntroCamera;

        //render out all of the count up goals
        switch (m_countUpState)
        {
            case CountUpState.HellScrapGoalAppear:
            	showGoalHellScrap = false;
            	showTime = false;
                showCatTitleTime = false;
                break;
            case CountUpState.HellScrapCountUp:
                valueForScrap = (int)((1.0f-(m_countUpTimer/m_countUpTimerMaxDuration))*valueToCountTo); 
                showTime = false;
                showCatTitleTime = false;
                
                //make the sound that our counter is ticking up
                //check if the number has changed
                string prev = m_catPlayerStatHellScrap.Text;
                string newOne = valueForScrap.ToString();
                if (prev != newOne)
                {
                    if (null != m_countUpClip)
                    {
                        AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                        source.PlayOneShot(m_countUpClip);
                    }
                }
                
                break;
            case CountUpState.HellScrapHighScoreDelay:
                valueForScrap = valueToCountTo;
                showTime = false;
                showCatTitleTime = false;                
                break;
	        case CountUpState.HellScrapStar:
	            valueForScrap = valueToCountTo;
	            showTime = false;
                showCatTitleTime = false;
	            break;
	        case CountUpState.TimeGoalAppear:	            
                showCatTitleTime = false;
	            valueForScrap = valueToCountTo;
	            break;
            case CountUpState.TimeGoalCountUp:    
 	            timeForTime = (1.0f-(m_countUpTimer/m_countUpTimerMaxDuration))*valueForTime;
                valueForScrap = valueToCountTo;
                
                //make the sound that our counter is ticking up
                prev = m_catPlayerStatTime.Text;
                string timeStr = LevelCompletedScreen.ConvertSecondsToString(timeForTime);
                if (prev != timeStr)
                {
                    if (null != m_countUpClip)
                    {
                        AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                        source.PlayOneShot(m_countUpClip);
                    }
                }
                
                break;
	        case CountUpState.TimeNewBestTimeDelay:
	            timeForTime = valueForTime;
                valueForScrap = valueToCountTo;
                break;
            case CountUpState.Done:
	            timeForTime = valueForTime;
                valueForScrap = valueToCountTo;
                break;
            default:
	            Debug.LogError("Unknown/unsupported count up state encountered!");
                break;
        }

        //show scrap stats now
        if (showCatTitleHellScrap)
        {
            m_catTitleHellScrap.Hide(!showCatTitleHellScrap);
        }
        if (showCatTitleHellScrap)
        {
            m_catGoalHellScrap.Hide(!showCatTitleHellScrap);
            int goal = scrapGoal;
            string goalTxt = Language.Get("LevelCompleteTextGoal") + " " + goal.ToString();
            UIUtils.SetText(m_catGoalHellScrap, goalTxt);
        }

        //show your high score
        if (showCatTitleHellScrap)
        {
            bool showBest = false;

            switch (m_scrapHighScoreStatus)
            {
                case HighScoreStatus.NoneBefore:
                    showBest = false;
                    break;
                case HighScoreStatus.PreviousWasBetter:
                    showBest = true;
                    break;
                case HighScoreStatus.NewOneBetter:
                    showBest = true;
                    break;
                default:
                    Debug.LogError("Unknown/unsupported high score status!");
                    break;
            }

            if (showBest)
            {
                m_catBestScrap.Hide(!showBest);
                int best = m_previousBestScrap;
                string title = Language.Get("LevelCompleteTextBest") + best.ToString();
                UIUtils.SetText(m_catBestScrap, title);
            }
        }

        if (showGoalHellScrap)
        {
            m_catPlayerStatHellScrap.Hide(!showGoalHellScrap);
            int value = valueForScrap;
            string valueStr = value.ToString();
            UIUtils.SetText(m_catPlayerStatHellScrap, valueStr);
        }
        
        
        
        //show time stats now
        if (showCatTitleTime)
        {
            m_catTitleTime.Hide(!showCatTitleTime);            
        }
        if (showCatTitleTime)
        {
            //show your high score
            bool showBestTime = false;
            switch (m_timeHighScoreStatus)
            {
                case HighScoreStatus.NoneBefore:
                    showBestTime = false;
                    break;
                case HighScoreStatus.PreviousWasBetter:
                    showBestTime = true;
                    break;
                case HighScoreStatus.NewOneBetter:
                    showBestTime = true;
                    break;
                default:
                    Debug.LogError("Unknown/unsupported high score status!");
                    break;
            }

            if (showBestTime)
            {
                m_catBestTime.Hide(!showCatTitleTime);
                float bestTime = m_previousBestTime;
                string timeStr = Language.Get("LevelCompleteTextBest") + LevelCompletedScreen.ConvertSecondsToString(bestTime);
                UIUtils.SetText(m_catBestTime, timeStr);
            }            
        }
        if (showTime)
        {
            m_catPlayerStatTime.Hide(!showTime);
            float time = timeForTime;
            string timeStr = ConvertSecondsToString(time);
            UIUtils.SetText(m_catPlayerStatTime, timeStr);
        }      
    }

    
    //skip the annoying counting up process with one tap
    public override void SkipCountUpState()
    {
        SetCountUpState(CountUpState.Done);        
    }

}
