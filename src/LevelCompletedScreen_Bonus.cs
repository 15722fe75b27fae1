using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This screen gets shown usually after we complete a bonus level
/// </summary>
[AddComponentMenu("UI/Screens/LevelCompletedScreen_Bonus")]
public class LevelCompletedScreen_Bonus : LevelCompletedScreen
{
    public SpriteText m_catTitleBonusScrap;
    public SpriteText m_catPlayerStatBonusScrap;
    
    public SpriteText m_catTitleHighScore;
    public SpriteText m_catPlayerStatHighScore;
    
    protected float m_countUpTimer;
    protected float m_countUpTimerMaxDuration;
    
    protected enum CountUpState
    {
        BonusScrapTitleAppear = 0,
        BonusScrapCountUp,
        NewHighScoreAppear,
        Done
    }
    protected CountUpState m_countUpState;
    
    
    public float m_countUpDelayMax = 0.15f;
    public float m_countUpScrapMin = 0.25f; //min number of seconds we take to count up
    public float m_countUpScrapRate = 50.0f; // 1 seconds for every X amount of scrap, its about 50 scrap per second seems to be good enough rate
    public float m_countUpScrapMax = 2.0f;  // 2 seconds is pretty long, even when with a ton of scrap
    
    
    //the best scrap for this level before we played, used for UI purpose
    private HighScoreStatus m_scrapHighScoreStatus;
    private int m_scoreForThisLevel = 0;
    private int m_previousBestScrap = 0;
    
    public FlashingText m_newHighScoreIndicator;
    public AudioClip m_highScoreClip;
    public float m_newHighScoreAppearDelayMax = 0.35f;
    
    public AudioClip m_countUpClip;
    
    
    //setting all the stuff to hidden or visible based on a new state
    protected override void SetState(State destState)
    {
        base.SetState(destState);
        switch (m_currState)
        {
            case State.FadeDown:
                //handled by the base class
                break;
            case State.OpeningUp:
                //handle by the base class               
                break;
            case State.FadingTitleIn:
                //handle by the base class
	            break;
            case State.CountingUp:
                SetCountUpState(CountUpState.BonusScrapTitleAppear);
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
            	//handle by the base class
	            break;
            default:
	            Debug.LogError("Unknown/unsupported state encountered!");
	            break;
        }
    }
    
    
    //hide all of the text elements
    protected override void HideAll()
    {
        base.HideAll();
        
        m_catTitleBonusScrap.Hide(true);
        m_catPlayerStatBonusScrap.Hide(true);
        
        m_catTitleHighScore.Hide(true);
        m_catPlayerStatHighScore.Hide(true);
        
        m_newHighScoreIndicator.SetState(FlashingText.State.Hidden);
    }

    
    protected override void SaveStats()
    {
        
        m_scoreForThisLevel = Game.Instance().GetCollectablesManager().GetValueOfRecievedCollectables();
        
        
        //grab high score or save the new one
        m_previousBestScrap = 0;
        string scrapString = Application.loadedLevelName + "BonusScore";
        
        if( PlayerPrefs.HasKey(scrapString) == false)
        {
            //the player has never reached this goal before so just save the new one
            m_scrapHighScoreStatus = HighScoreStatus.NoneBefore;
            
            //save the new one
            PlayerPrefs.SetInt(scrapString, m_scoreForThisLevel );

        }
        else
        {
            //grab the previous one
            m_previousBestScrap = PlayerPrefs.GetInt( scrapString );
            
            //see if its better
            if (m_scoreForThisLevel > m_previousBestScrap)
            {
                m_scrapHighScoreStatus = HighScoreStatus.NewOneBetter;
                //save the new one
                PlayerPrefs.SetInt(scrapString, m_scoreForThisLevel );
            }
            else
            {
                m_scrapHighScoreStatus = HighScoreStatus.PreviousWasBetter;
            }

        }

        if (m_scoreForThisLevel > m_previousBestScrap)
        {
            int change = m_scoreForThisLevel - m_previousBestScrap;                       
            PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", PlayerPrefs.GetInt("TotalValueOfCollectablesSecured") + change);

            int total = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured") + PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");
            OpenFeintControllerBasic.Instance().SubmitHighScore(total, string.Empty, "YOUR_LEADERBOARD_ID", true);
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
            case CountUpState.BonusScrapTitleAppear:
		        m_countUpTimer = m_countUpDelayMax;
		        break;
            case CountUpState.BonusScrapCountUp:

		        //how fast we count scrap depends upon how much we got, don't wanna take forever
		        float scrapCountTime = m_scoreForThisLevel / m_countUpScrapRate;
		        float clampedScrapCountTime = Mathf.Clamp(scrapCountTime, m_countUpScrapMin, m_countUpScrapMax);
		
                m_countUpTimerMaxDuration = clampedScrapCountTime;
                m_countUpTimer = m_countUpTimerMaxDuration;
		        break;
		        
	        case CountUpState.NewHighScoreAppear:
 	            if( m_scoreForThisLevel > m_previousBestScrap)
 	            {
 	                //NEW HIGH SCORE
 	                
                    //high score sound       
                    if (null != m_highScoreClip)
                    {
                        AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                        source.PlayOneShot(m_highScoreClip );
                    }                           
                    
                    m_countUpTimer = m_newHighScoreAppearDelayMax;                
                    m_newHighScoreIndicator.SetState(FlashingText.State.FlashingUp);
   	            }
                else
                {
                    //Nothing new
                    SetCountUpState(CountUpState.Done);	               
	            }
	            break;
	        case CountUpState.Done:
		        //we may be already done before if the goal wasn't reached etc
		        switch (m_scrapHighScoreStatus)
        		{
		                case HighScoreStatus.NoneBefore:
		                    //skip this shiz
		                    break;
                        case HighScoreStatus.PreviousWasBetter:
                                //show the prev high score //nahhh show it for new since its too much text
		                   
		                    break;
                        case HighScoreStatus.NewOneBetter:
                            if (m_newHighScoreIndicator.GetState() == FlashingText.State.Hidden)
                            {
                                m_newHighScoreIndicator.SetState(FlashingText.State.FlashingUp);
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
    
    
    
    
    public override void OnUpdate(float uiDT)
    {
        base.OnUpdate(uiDT);
        m_newHighScoreIndicator.OnUpdate(uiDT);
    }
    
    protected override bool DoCountUp( float dt)
    {    
        switch (m_countUpState)
        {
            case CountUpState.BonusScrapTitleAppear:

		        m_countUpTimer -= dt;
		        if (m_countUpTimer <= 0.0f)
		        {
		            SetCountUpState( CountUpState.BonusScrapCountUp );
		        }
		        break;
            case CountUpState.BonusScrapCountUp:
                    
                m_countUpTimer -= dt;
		        if (m_countUpTimer <= 0.0f)
		        {
		            SetCountUpState(CountUpState.NewHighScoreAppear);
		        }
		        break;
            case CountUpState.NewHighScoreAppear:
                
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


    protected override void RenderBodyText()
    {
        
        //the init values used, which get changed
        bool showCatTitleBonusScrap = true;
        int countupBonusScrap = m_scoreForThisLevel;

        
        //render out all of the count up goals
        switch (m_countUpState)
        {
            case CountUpState.BonusScrapTitleAppear:
                showCatTitleBonusScrap = true;
                countupBonusScrap = 0;
                break;
            case CountUpState.BonusScrapCountUp:
                showCatTitleBonusScrap = true;
                countupBonusScrap = (int)((1.0f - (m_countUpTimer / m_countUpTimerMaxDuration)) * m_scoreForThisLevel);

                //make the sound that our counter is ticking up
                //check if the number has changed
                string prev = m_catPlayerStatBonusScrap.Text;
                string newOne = countupBonusScrap.ToString();
                if (prev != newOne)
                {
                    if (null != m_countUpClip)
                    {
                        AudioSource source = Game.Instance().GetUIScreenManager().GetUIAudioSource();
                        source.PlayOneShot(m_countUpClip);
                    }
                }


                break;
            case CountUpState.NewHighScoreAppear:
                break;
            case CountUpState.Done:
                break;
            default:
                Debug.LogError("Unknown/unsupported count up state!");
                break;
        }


        //show scrap stats now
        if (showCatTitleBonusScrap)
        {
            m_catTitleBonusScrap.Hide(false);
            m_catPlayerStatBonusScrap.Hide(false);
            UIUtils.SetText(m_catPlayerStatBonusScrap, countupBonusScrap.ToString());
        }


        //show your high score
        bool showCatTitleHighScore = false;
        switch (m_scrapHighScoreStatus)
        {
            case HighScoreStatus.NoneBefore:
                showCatTitleHighScore = false;
                break;
            case HighScoreStatus.PreviousWasBetter:
                showCatTitleHighScore = true;
                break;
            case HighScoreStatus.NewOneBetter:
                showCatTitleHighScore = true;
                break;
            default:
                Debug.LogError("Unknown/unsupported high score status!");
                break;
        }

        if (showCatTitleHighScore)
        {
            m_catTitleHighScore.Hide(false);
            int best = m_previousBestScrap;
            string title = Language.Get("LevelCompleteTextBest") + best.ToString();
            UIUtils.SetText(m_catTitleHighScore, title);
        }

             
    }

    
    public override void SkipCountUpState()
    {
        //skip the annoying counting up process with one tap
        SetCountUpState(CountUpState.Done);        
    }

    protected override string GetLevelNumText()
    {
        return string.Empty;
    }
    
}
