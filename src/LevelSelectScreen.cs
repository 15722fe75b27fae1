/*
 * Runs a level-picking screen for one Star. When pushed or back on top, it fills the level buttons
 * from the star's level data and saved PlayerPrefs progress, then shows them one after another in
 * a random order. A level press or a back press hides the other buttons and the back button. The
 * screen then either loads the chosen level or pops itself. SetState starts each phase and
 * OnUpdate advances it; OnUpdate also ticks every level button, the nested BackButton and the
 * screen manager's non-modal pop-up. Every loop over levels goes through GetButtonForIndex, which
 * maps a level's position to a fixed button slot.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("UI/Screens/Level Select Screen")]
public class LevelSelectScreen : UIScreen 
{
	#region Public data members
	// Public Inspector properties
	public LevelSelectButton[] m_levelSelectButtons;
	public BackButton m_backButton;
	public AudioClip m_screenAppearSound; // If any
	public AudioClip m_screenGoBackSound; // If any
	public AudioClip m_normalLevelButtonPressedSound; // If any
	public AudioClip m_infernoLevelButtonPressedSound; // If any
	public float m_starFadeUpTime = 0.15f;
	public float m_starFadeDownTime = 0.15f;
	public float m_statFadeUpTime = 0.15f;
	public float m_statFadeDownTime = 0.15f;
	public float m_titleFadeUpTime = 0.15f;
	public float m_titleFadeDownTime = 0.15f;
	/// <summary>
	/// Added to the prep time of each next button when the screen appears, so the buttons arrive
	/// one after another.
	/// </summary>
	public float m_delayBetweenAppearances = 0.05f;
	public float m_normalDialogAppearTime = 0.25f;
	public float m_normalDialogDisappearTime = 0.25f;
	public float m_normalDialogContentFadeUpTime = 0.15f;
	public float m_normalDialogContentFadeDownTime = 0.15f;	
	public float m_infernoDialogSlideInTime = 0.15f;
	public float m_infernoDialogSlideBackTime = 0.15f;
	public float m_infernoDialogContentFadeUpTime = 0.15f;
	public float m_infernoDialogContentFadeDownTime = 0.15f;
	public Color m_infernoBGColorCanGo = Color.red;
	public Color m_infernoBGColorCannotGo = Color.grey;
	public Color m_infernoTotalsColorCanGo = Color.red;
	public Color m_infernoTotalsColorCannotGo = Color.grey;
	#endregion

	#region Local datatypes
    /// <summary>
    /// Slot indices into m_levelSelectButtons. GetButtonForIndex chooses among them by how many
    /// buttons the star needs.
    /// </summary>
    enum ButtonLayoutOrder
    {
		Button0_0 = 0,
        Button1_0 = 1,
        Button2_0 = 2,
        Button0_1 = 3,
        Button1_1 = 4,
        Button2_1 = 5,
        Button1a_1 = 6,
        Button2a_1 = 7
    }
	/// <summary>
	/// Presses are acted on only in Idle. Appear ends when every shown button is Idle, and
	/// WaitingToHideButtons ends when all but the chosen button are Hidden. WaitingToMoveButton
	/// lasts one update before LoadLevel.
	/// </summary>
	enum State
	{
		Appear,
		Idle,
		WaitingToHideButtons,
		WaitingToMoveButton,
		LoadLevel,
		GoBack
	}
	/// <summary>
	/// Fades the back button and its label in and out together. The control is switched on only in
	/// Idle: Hidden and FadingDown switch it off, and FadingUp leaves it as it was.
	/// </summary>
	[System.Serializable]
	public class BackButton
	{
		public enum State
		{
			Hidden,
			FadingUp,
			Idle,
			FadingDown,
		}
		// Public Inspector properties
		public float m_fadeUpTime = 0.25f;
		public float m_fadeDownTime = 0.25f;
		public UIButton m_button;
		public SpriteText m_text;
		// Private data
		private float m_timer;
		private State m_currState;
		// Public methods
		public void SetAllHidden (bool bHidden)
		{
			m_button.Hide(bHidden);
			m_text.Hide(bHidden);
		}
		public void SetState (State destState)
		{
			m_currState = destState;
			switch (m_currState)
			{
			case State.Hidden:
				SetAllHidden (true);
				m_button.controlIsEnabled = false;
				break;
			case State.FadingUp:
				// Force correct camera mode
				EZScreenPlacement csp = m_button.GetComponent <EZScreenPlacement>();
				Camera guiCam = Game.Instance().GetUIScreenManager().GetGUICamera();
				if (csp.renderCamera != guiCam)
				{
					csp.SetCamera(guiCam);
				}
				// Prepare for the fade
				SetAllHidden (false);
				UIUtils.SetAlpha (m_button, 0.0f);
				UIUtils.SetAlpha (m_text, 0.0f);
				m_timer = m_fadeUpTime;
				break;
			case State.Idle:
				m_button.controlIsEnabled = true;
				break;
			case State.FadingDown:
				// Switched off before the fade so the button cannot be pressed while it
				// disappears.
				m_button.controlIsEnabled = false;
				m_timer = m_fadeDownTime;
				break;
			default:
				Debug.LogError ("Unknown/unsupported state encountered!");
				break;
			}
		}
		public void OnUpdate (float dt)
		{
			float alpha = 0.0f;
			switch (m_currState)
			{
			case State.Hidden:
				return; // early out, no change
			case State.FadingUp:
				m_timer = Mathf.Max (m_timer - dt, 0.0f);
				// With m_fadeUpTime at 0.25, being 0.1 s in leaves 0.15 on the timer, which gives
				// an alpha of 0.4.
				alpha = 1.0f - (m_timer / m_fadeUpTime);
				if (m_timer <= 0.0f)
				{
					SetState (State.Idle);
				}
				break;
			case State.Idle:
				alpha = 1.0f;
				break;
			case State.FadingDown:
				m_timer = Mathf.Max (m_timer - dt, 0.0f);
				alpha = (m_timer / m_fadeDownTime);
				if (m_timer <= 0.0f)
				{
					SetState (State.Hidden);
				}
				break;
			default:
				Debug.LogError ("Unknown/unsupported state encountered!");
				break;
			}
			UIUtils.SetAlpha (m_button, alpha);
			UIUtils.SetAlpha (m_text, alpha);
		}
	}
	#endregion

	#region Local data members
	/// <summary>
	/// Set through SetStar and cleared on pop. SetupButtons, SetState, HasBonusLevelReady and
	/// GetButtonForIndex read it without a null check.
	/// </summary>
	private Star m_star;
	private string m_levelToLoad;
	/// <summary>
	/// Cleared on Appear and on a back press. A null value here sends the hide sequence to GoBack
	/// instead of LoadLevel.
	/// </summary>
	private LevelSelectButton m_levelLoadButton;
	private GalaxySelection m_galaxySelection;
	private State m_currState;
	#endregion
	
	#region MonoBehaviour overloads
	void Start ()
	{
		m_backButton.SetAllHidden (true);
		// An object named GalaxySelectScreen with a GalaxySelection component must exist when
		// Start runs; OnBackButtonHit uses it.
		m_galaxySelection = GameObject.Find ("GalaxySelectScreen").GetComponent <GalaxySelection>();
	}
	#endregion
	
	#region Public methods
	public void SetStar (Star star)
	{
		m_star = star;
	}
	public override void OnScreenStatusChange(UIScreen.eStatus activeStatus)
	{
		switch (activeStatus)
		{
		// Returning on top rebuilds the buttons and replays the appearance exactly as a fresh push
		// does.
		case eStatus.IAmBackOnTop:
			if (null == m_star)
			{
				Debug.LogError ("Level Select Screen Pushed without a valid Star!");
			}
			else
			{
				SetupButtons ();
			}
			SetState (State.Appear);
			break;
		case eStatus.IGotPushedOn:
			if (null == m_star)
			{
				Debug.LogError ("Level Select Screen Pushed without a valid Star!");
			}
			else
			{
				SetupButtons ();
			}
			SetState (State.Appear);
			break;
		case eStatus.IGotPoppedOff:
			// Clearing the star makes OnUpdate stop ticking the level buttons.
			SetStar (null);
			foreach (LevelSelectButton button in m_levelSelectButtons)
			{
				button.HideAll();
			}
			m_backButton.SetState (BackButton.State.Hidden);
			break;
		// Hides everything but keeps m_star, so coming back on top can rebuild the same star's
		// buttons.
		case eStatus.SomeoneOnTopOfMe:
			foreach (LevelSelectButton button in m_levelSelectButtons)
			{
				button.HideAll();
			}
			m_backButton.SetState (BackButton.State.Hidden);
			break;
		}
	}
	#endregion
	
	#region Local methods
	void SetState (State destState)
	{
		m_currState = destState;
		switch (m_currState)
		{
		case State.Appear:
			Game.Instance().GetUIScreenManager().PlayUIOneShot (m_screenAppearSound);
			m_levelToLoad = string.Empty;
			m_levelLoadButton = null;
			// One button per level, plus one for a ready bonus level.
			int numButtonsToAppear = m_star.m_levelData.Length;
			if (HasBonusLevelReady())
			{
				++numButtonsToAppear;
			}
			ArrayList buttonIndices = new ArrayList();
			for (int i = 0; i < numButtonsToAppear; ++i)
			{
				buttonIndices.Add(i);
			}
			// Shuffle a number of times
			for (int numShuffles = 0; numShuffles < 10; ++numShuffles)
			{
				// The integer Random.Range excludes its upper bound, so both picks are valid
				// positions. Ten swaps mix the order but do not guarantee that every button moves.
				int i = Random.Range (0, numButtonsToAppear);
				int j = Random.Range (0, numButtonsToAppear);
				if (i != j)
				{
					int temp = (int)buttonIndices [i];
					buttonIndices [i] = buttonIndices [j];
					buttonIndices [j] = temp;
				}
			}
			// Now setup our animation/prep times
			float prepTime = 0.0f; // first one starts appearing right away!
			// With a 0.05 s delay and four buttons, the buttons in shuffled order get prep times
			// of 0, 0.05, 0.10 and 0.15.
			for (int i = 0; i < numButtonsToAppear; ++i)
			{
				int index = (int)buttonIndices [i];
				LevelSelectButton button = GetButtonForIndex(index);
				button.SetPrepTime (prepTime);
				button.SetState (LevelSelectButton.State.Prepping);
				// Adjust our prepTime for the next button in the list
				prepTime += m_delayBetweenAppearances;
			}
			break;
		case State.Idle:
			Debug.Log("seeing: " + Language.Get ("LevelSelectTutorial"));
			Game.Instance().GetUIScreenManager().m_tutorialPopUp.RequestGenericTutorial(
				Language.Get ("LevelSelectTutorial"),
				Language.Get ("LevelSelectTutorialText"),
				"levelSelect",false);
			
			if(Game.Instance().IsBonusLevelUnlocked())
			{
				Game.Instance().GetUIScreenManager().m_tutorialPopUp.RequestGenericTutorial(
					Language.Get ("SelectingPlanetsTutorial"),
					Language.Get ("SelectingPlanetsTutorialText"),
					"pressBack",false);
			}
			// The back button fades up only once every level button is idle.
			m_backButton.SetState (BackButton.State.FadingUp);
			break;
		case State.WaitingToHideButtons:
			m_backButton.SetState (BackButton.State.FadingDown);
			int numButtonsWaiting = m_star.m_levelData.Length;
			if (HasBonusLevelReady ())
			{
				++numButtonsWaiting;
			}
			// After a level press, the chosen button waits while the others disappear. After a
			// back press, m_levelLoadButton is null, so every button disappears.
			for (int i = 0; i < numButtonsWaiting; ++i)
			{
				LevelSelectButton button = GetButtonForIndex(i);
				if (button == m_levelLoadButton)
				{
					button.SetState (LevelSelectButton.State.WaitingForOthersToGoAway);
				}
				else
				{
					button.SetState(LevelSelectButton.State.InfernoButtonDisappearing);
				}
			}
			break;
		case State.WaitingToMoveButton:
			break;
		case State.LoadLevel:
			// m_levelToLoad was set by OnLevelSelectButtonHit before the hide sequence began.
			Game.Instance().LoadLevel (m_levelToLoad);
			break;
		case State.GoBack:
			Game.Instance().GetUIScreenManager().PopScreen();
			break;
		default:
			Debug.LogError ("Unknown/unsupported state encountered!");
			break;
		}
	}
	/// <summary>
	/// Fills each needed slot with a label, level names, star flags and collectable counts. It then
	/// gives every slot the names of the slots before it, and finally sets up the bonus button if
	/// one is ready.
	/// </summary>
	void SetupButtons ()
	{
		// Clear all buttons
		foreach (LevelSelectButton button in m_levelSelectButtons)
		{
			button.HideAll();
		}
		// Setup the non-bonus buttons for the current star
		int numNonBonusButtons = m_star.m_levelData.Length;
		for (int i = 0; i < numNonBonusButtons; ++i)
		{
			LevelSelectButton button = GetButtonForIndex(i);
			// For world 2 at loop index 2, the label is "2 - 3".
			string buttonName = m_star.m_worldNumber.ToString() + " - " + (i + 1).ToString();
			Star.LevelData levelData = m_star.m_levelData[i];
			string levelToLoad = levelData.m_levelToLoad;
			string hellToLoad = levelData.m_hellLevelToLoad;
			int numLevelStars = 0;
			bool bHasCompletedStar = false, bHasCollectablesStar = false, bHasTimeStar = false;
			// Note: the stars default to not unlocked (false) when this check comes back 0 (or anything other than 1)
			if (PlayerPrefs.GetInt (levelToLoad + "CompletedStar") == 1)
			{
				bHasCompletedStar = true;
				++numLevelStars;
			}
			if (PlayerPrefs.GetInt (levelToLoad + "TimeStar") == 1)
			{
				bHasTimeStar = true;
				++numLevelStars;
			}
			if (PlayerPrefs.GetInt (levelToLoad + "CollectablesStar") == 1)
			{
				bHasCollectablesStar = true;
				++numLevelStars;
			}
			// Inferno data is used only when the level names an inferno level and the purchase
			// manager's inferno pack check returns true. Otherwise the inferno ring counts stay 0.
			bool bIsHellUnlocked = (hellToLoad.CompareTo(string.Empty) != 0)
				&& Game.Instance().GetPurchasesManager().GetIsChunkAvailableForPurchase (PurchaseManager.GameChunk.eInfernoPack);
			int normalRingsSecured = PlayerPrefs.GetInt (levelToLoad + "ValueOfCollectablesSecured");
			int normalRingsPossible = Game.Instance().GetValueOfCollectablesInLevel (levelToLoad);
			int hellRingsSecured = 0, hellRingsPossible = 0;
			if (bIsHellUnlocked)
			{
				hellRingsSecured = PlayerPrefs.GetInt (hellToLoad + "ValueOfCollectablesSecured");
				hellRingsPossible = Game.Instance().GetValueOfCollectablesInLevel (hellToLoad);
			}
			button.SetStats (buttonName, levelToLoad, hellToLoad, bHasCompletedStar, bHasCollectablesStar, bHasTimeStar,
				numLevelStars, bIsHellUnlocked, normalRingsSecured, normalRingsPossible, hellRingsSecured, hellRingsPossible,
				this, false);
		} // end i loop
		// Setup our prev level names
		for (int i = 0; i < m_levelSelectButtons.Length; ++i)
		{
			System.Collections.Generic.List <string> prevLevelNames = new System.Collections.Generic.List <string> ();
			for (int j = 0; j < i; ++j)
			{
				string levelToLoad = m_levelSelectButtons[j].m_normalLevelButton.GetLevelName();
				if (levelToLoad != null)
				{
					prevLevelNames.Add (levelToLoad);
				}
			}
			m_levelSelectButtons[i].m_normalLevelButton.SetPreviousLevelNames (prevLevelNames.ToArray ());
		}
		// Check for the bonus button, and if so, setup its text data
		if (HasBonusLevelReady())
		{
			// Always put at the farthest possible place (end of the list)
			LevelSelectButton button = GetButtonForIndex(numNonBonusButtons);
			// The saved bonus score is passed as the secured count. The button gets no stars,
			// empty inferno data and true as the last argument.
			int numSecuredCollectables = PlayerPrefs.GetInt (m_star.m_bonusLevelName + "BonusScore");
			button.SetStats (Language.Get ("BonusLevel"), m_star.m_bonusLevelName, string.Empty, false, false, false,
				0, false, numSecuredCollectables, 0, 0, 0, this,
				true);
		}
	}
	/// <summary>
	/// A bonus button is needed only when the star names a bonus level and the game reports bonus
	/// levels as unlocked. Each button count in this class adds one for it.
	/// </summary>
	bool HasBonusLevelReady ()
	{
		return ( (m_star.m_bonusLevelName.CompareTo(string.Empty) != 0)
			&& (Game.Instance().IsBonusLevelUnlocked()) );
	}
	/// <summary>
	/// Positions 0 to 2 map straight to slots 0 to 2; the rest depend on the total. With 4 buttons,
	/// position 3 uses slot 4. With 5, positions 3 and 4 use slots 6 and 7. With 6, positions 3 to
	/// 5 use slots 3 to 5. A position at or past the total, or above 5, returns null and logs an
	/// error.
	/// </summary>
	LevelSelectButton GetButtonForIndex (int index)
	{
		int numTotalButtons = m_star.m_levelData.Length;
		if (HasBonusLevelReady())
		{
			++numTotalButtons;
		}
		if (index >= numTotalButtons)
		{
			Debug.LogError ("Invalid level index request!");
			return null;
		}
		// Assume the level data is semantically correct - the more complex the layout order (more levels = -, 1, 2, 3, bonus),
		// the more weird the layout of the pathways between these
		if (index < (int)ButtonLayoutOrder.Button0_1)
		{
			return m_levelSelectButtons[index];
		}
		switch ((ButtonLayoutOrder)index)
		{
		case ButtonLayoutOrder.Button0_1:
			// Careful - with only 3 levels, they're used 0, 1, 2
			if (numTotalButtons == 4)
			{
				return m_levelSelectButtons[(int)ButtonLayoutOrder.Button1_1];
			}
			else if (numTotalButtons == 5)
			{
				return m_levelSelectButtons[(int)ButtonLayoutOrder.Button1a_1];
			}
			return m_levelSelectButtons[(int)ButtonLayoutOrder.Button0_1];
		case ButtonLayoutOrder.Button1_1:
			// Careful - only time this makes sense is when there are 5 levels total!!
			if (numTotalButtons == 5)
			{
				return m_levelSelectButtons[(int)ButtonLayoutOrder.Button2a_1];
			}
			return m_levelSelectButtons[(int)ButtonLayoutOrder.Button1_1];
		case ButtonLayoutOrder.Button2_1:
			return m_levelSelectButtons[(int)ButtonLayoutOrder.Button2_1];
		default:
			Debug.LogError ("Unknown/unsupported index encountered!");
			return null;
		}
	}
	#endregion

	#region From UIScreen
    public override void OnUpdate(float uiDT)
	{
		// The back button and the pop-up update even with no star; the level buttons need a star
		// to know how many exist.
		m_backButton.OnUpdate (uiDT);
		if (null != m_star)
		{
			int numForUpdate = m_star.m_levelData.Length;
			if (HasBonusLevelReady())
			{
				++numForUpdate;
			}
			for (int i = 0; i < numForUpdate; ++i)
			{
				LevelSelectButton button = GetButtonForIndex(i);
				button.OnUpdate (uiDT);
			}
			switch (m_currState)
			{
			case State.Appear:
				bool bAllButtonsIdle = true;
				for (int i = 0; i < numForUpdate; ++i)
				{
					LevelSelectButton button = GetButtonForIndex(i);
					if (button.GetState() != LevelSelectButton.State.Idle)
					{
						bAllButtonsIdle = false;
						break;
					}
				}
				// The screen moves to Idle only once every shown button is Idle.
				if (bAllButtonsIdle)
				{
					SetState (State.Idle);
				}
				break;
			case State.Idle:
				break;
			case State.WaitingToHideButtons:
				bool bAllButtonsHidden = true;
				for (int i = 0; i < numForUpdate; ++i)
				{
					LevelSelectButton button = GetButtonForIndex(i);
					// The chosen button is skipped because it waits in WaitingForOthersToGoAway
					// rather than hiding.
					if ((button != m_levelLoadButton) && (button.GetState() != LevelSelectButton.State.Hidden))
					{
						bAllButtonsHidden = false;
						break;
					}
				}
				if (bAllButtonsHidden)
				{
					if (null == m_levelLoadButton)
					{
						SetState (State.GoBack);
					}
					else
					{
						SetState (State.WaitingToMoveButton);
					}
				}
				break;
			case State.WaitingToMoveButton:
				// This gives exactly one update in WaitingToMoveButton before the level loads.
				SetState (State.LoadLevel);
				break;
			case State.LoadLevel:
				break;
			default:
				Debug.LogError ("Unknown/unsupported state encountered!");
				break;
			}
		}
		// Update our non-modal popup as well
		if ((Game.Instance() != null) && (Game.Instance().GetUIScreenManager() != null)
				&& (Game.Instance().GetUIScreenManager().m_nonModalPopUp != null))
		{
			Game.Instance().GetUIScreenManager().m_nonModalPopUp.OnUpdate (uiDT);
		}
	}
	#endregion
	
	#region Local methods - responding to input
	/// <summary>
	/// Has no state check of its own, though HandleSystemEvent calls it only from Idle. Clearing
	/// the load target makes the hide sequence end in GoBack.
	/// </summary>
	public void OnBackButtonHit ()
	{
		Game.Instance().GetUIScreenManager().PlayUIOneShot (m_screenGoBackSound);
		m_levelToLoad = string.Empty;
		m_levelLoadButton = null;
		m_galaxySelection.DeactivateStar();
		SetState (State.WaitingToHideButtons);
	}
	public void OnLevelSelectButtonHit (string levelName, LevelSelectButton button, bool bIsInfernoButton)
	{
		// Presses during Appear or the hide sequence are ignored, so only the first press after
		// the buttons settle is acted on.
		if (m_currState == State.Idle)
		{
			AudioClip soundToUse = (bIsInfernoButton ? m_infernoLevelButtonPressedSound : m_normalLevelButtonPressedSound);
			Game.Instance().GetUIScreenManager().PlayUIOneShot (soundToUse);
			m_levelToLoad = levelName;
			m_levelLoadButton = button;
			SetState (State.WaitingToHideButtons);
		}
	}
	#endregion
	
	/// <summary>
	/// Acts on a back-button event only in Idle, and returns false for every event.
	/// </summary>
	public override bool HandleSystemEvent (SystemEvent evt)
	{
		System.Type evtType = evt.GetType();
		if (evtType == typeof (SystemEvent_BackButtonPressed))
		{
			bool bIsValidBackscreen = false;
			switch (m_currState)
			{
			case State.Appear:
				break;
			case State.Idle:
				bIsValidBackscreen = true;
				break;
			case State.WaitingToHideButtons:
				break;
			case State.WaitingToMoveButton:
				break;
			case State.LoadLevel:
				break;
			default:
				bIsValidBackscreen = false;
				Debug.LogError ("Unknown/unsupported state encountered!");
				break;
			}
			if (bIsValidBackscreen)
			{
				this.OnBackButtonHit ();
			}
		}
		return false;
	}
}
