/*
 * Runs one level-select entry as nested, timer-driven state machines. The outer button runs the
 * normal dialog and, if the level has a hell level, the inferno dialog; each dialog fades or
 * slides its own parts (star sets, scrap totals). The parent screen supplies every duration and
 * color, so SetStats must run before any state that reads them, and OnUpdate must then be called
 * each frame with elapsed seconds; each OnUpdate passes dt down to its children before handling
 * its own state. Appearing runs Prepping, NormalButtonAppearing, optionally
 * InfernoButtonAppearing, then Idle; leaving reverses that order and ends at Hidden.
 */
using UnityEngine;

[AddComponentMenu("UI/Screen Elements/Level Select Button")]
public class LevelSelectButton : MonoBehaviour
{
	/// <summary>
	/// Only Prepping through NormalButtonDisappearing advance on their own in OnUpdate;
	/// WaitingForOthersToGoAway and DoneWaiting are entered and left only by outside callers.
	/// </summary>
	public enum State
	{
		Hidden,
		Prepping, // Waiting for the grid expansion animation to finish
		NormalButtonAppearing,
		InfernoButtonAppearing, // Only used if this is a level where it makes sense.
		Idle,
		InfernoButtonDisappearing,	// Only used if this is a level where it makes sense.
		NormalButtonDisappearing,	
		WaitingForOthersToGoAway, // The parent controls this one, since it needs to manage multi-expands at once.
		DoneWaiting,
	}

	/// <summary>
	/// Fades one star sprite in and out over the parent screen's star fade times: the filled sprite
	/// if the star was earned, else the empty one.
	/// </summary>
	[System.Serializable]
	public class StarSet
	{
		public SimpleSprite m_filledStar = null;
		public SimpleSprite m_emptyStar = null;
		
		/// <summary>
		/// Chooses which of the two sprites the fades act on; the other keeps whatever visibility
		/// SetAllHidden last gave it.
		/// </summary>
		bool m_bHasIt;
		LevelSelectScreen m_parentScreen;
		/// <summary>
		/// Seconds left in the current fade; OnUpdate derives alpha from it and changes state when
		/// it reaches zero.
		/// </summary>
		float m_timer;

		public enum State
		{
			Hidden,
			Appearing,
			Idle,
			Disappearing,
		}

		State m_currState = State.Hidden;

		public State GetState() { return m_currState; }

		/// <summary>
		/// Only sets up the start conditions of the new state; the timed moves between states
		/// happen in OnUpdate.
		/// </summary>
		public void SetState(State destState)
		{
			m_currState = destState;
			switch (m_currState)
			{
				case State.Hidden:
					HideAll();
					break;
				case State.Appearing:
					{
						// Only the chosen sprite is shown, and its alpha is set to zero with its
						// rgb kept, so the fade starts invisible. m_parentScreen must already be
						// set by SetStats.
						SimpleSprite mySprite = m_bHasIt ? m_filledStar : m_emptyStar; // CAREFUL: Could be null!
						mySprite.Hide(false);
						UIUtils.SetColor(mySprite, new Color(mySprite.color.r, mySprite.color.g, mySprite.color.b, 0.0f));
						m_timer = m_parentScreen.m_starFadeUpTime;
					}
					break;
				case State.Idle:
					break;
				case State.Disappearing:
					// Alpha is not reset here, so the fade starts from whatever value the last
					// frame wrote, which is 1 after Idle.
					m_timer = m_parentScreen.m_starFadeDownTime;
					break;
				default:
					Debug.LogError("Unknown/unspecified state encountered!");
					break;
			}
		}

		/// <summary>
		/// Alpha is derived from the clamped timer. For example, with a fade-up time of 0.5 and
		/// timer 0.5, one frame with dt 0.1 leaves 0.4 and gives alpha 1 - 0.4/0.5 = 0.2. Because
		/// the timer never drops below zero, alpha stays within 0..1.
		/// </summary>
		public void OnUpdate(float dt)
		{
			float alpha = 1.0f;

			switch (m_currState)
			{
				case State.Hidden:
					// Returns before writing a color, so a hidden star's sprite alpha is left
					// alone.
					return;
				case State.Appearing:
					m_timer = Mathf.Max(m_timer - dt, 0.0f);
					alpha = 1.0f - (m_timer / m_parentScreen.m_starFadeUpTime);

					// The switch to Idle happens in the same frame the timer reaches zero, and the
					// alpha written below is then exactly 1.
					if (m_timer <= 0.0f)
					{
						SetState(State.Idle);
					}
					break;
				case State.Idle:
					alpha = 1.0f;
					break;
				case State.Disappearing:
					{
						//Active part of function
						m_timer = Mathf.Max(m_timer - dt, 0.0f);
						alpha = (m_timer / m_parentScreen.m_starFadeDownTime);

						// Going Hidden hides both sprites. The alpha of 0 computed above is still
						// written afterward, but it does not make them visible.
						if (m_timer <= 0.0f)
						{
							SetState(State.Hidden);
						}
					}
					break;
				default:
					Debug.LogError("Unknown/unspecified state encountered!");
					break;
			}

			SimpleSprite mySprite = m_bHasIt ? m_filledStar : m_emptyStar; // CAREFUL: Could be null!
			UIUtils.SetColor(mySprite, new Color(mySprite.color.r, mySprite.color.g, mySprite.color.b, alpha));
		}

		/// <summary>
		/// Resets to Hidden, which hides both sprites. Every later Appearing or Disappearing reads
		/// the parent screen stored here.
		/// </summary>
		public void SetStats(bool bHasIt, LevelSelectScreen parentScreen)
		{
			m_bHasIt = bHasIt;
			m_parentScreen = parentScreen;
			SetState(State.Hidden);
		}

		public void HideAll() { SetAllHidden(true); }
		public void ShowAll() { SetAllHidden(false); }
		public void SetAllHidden(bool bHidden)
		{
			m_filledStar.Hide(bHidden);
			m_emptyStar.Hide(bHidden);
		}
	}

	/// <summary>
	/// Fades the scrap icon and totals text together, using the same timer scheme as StarSet but
	/// with the parent screen's stat fade times.
	/// </summary>
	[System.Serializable]
	public class ScrapTotalsSet
	{
		public SimpleSprite m_scrapIcon = null;
		public SpriteText m_totalsText = null;
		
		LevelSelectScreen m_parentScreen;
		float m_timer;
		bool m_bonusLevelButton = false;

		public enum State
		{
			Hidden,
			Appearing,
			Idle,
			Disappearing,
		}

		State m_currState = State.Hidden;

		public void HideAll() { SetAllHidden(true); }
		public void ShowAll() { SetAllHidden(false); }
		public void SetAllHidden(bool bHidden)
		{
			m_scrapIcon.Hide(bHidden);
			m_totalsText.Hide(bHidden);
		}

		/// <summary>
		/// Only stores references and sets the text; unlike StarSet it does not change state. A
		/// bonus button shows just the count, e.g. "7", while other buttons show "7 / 12".
		/// </summary>
		public void SetStats(int numFound, int total, LevelSelectScreen parentScreen, bool bonusLevelButton)
		{
            m_parentScreen = parentScreen;
			m_bonusLevelButton = bonusLevelButton;
			string displayVal = "";
			if ( m_bonusLevelButton )
			{
				displayVal = numFound.ToString();
			}
			else
			{
				displayVal = numFound.ToString() + " / " + total.ToString();
			}
			UIUtils.SetText(m_totalsText, displayVal);
		}

		public State GetState() { return m_currState; }

		/// <summary>
		/// Appearing shows both elements and sets their alpha to zero with rgb kept. Later alpha
		/// writes also keep rgb, so colors set from outside persist through fades.
		/// </summary>
		public void SetState(State destState)
		{
			m_currState = destState;
			switch (m_currState)
			{
				case State.Hidden:
					HideAll();
					break;
				case State.Appearing:
					m_scrapIcon.Hide(false);
					m_totalsText.Hide(false);
					UIUtils.SetColor(m_scrapIcon, new Color(m_scrapIcon.color.r, m_scrapIcon.color.g, m_scrapIcon.color.b, 0.0f));
					UIUtils.SetColor(m_totalsText, new Color(m_totalsText.color.r, m_totalsText.color.g, m_totalsText.color.b, 0.0f));
					m_timer = m_parentScreen.m_statFadeUpTime;
					break;
				case State.Idle:
					break;
				case State.Disappearing:
					m_timer = m_parentScreen.m_statFadeDownTime;
					break;
				default:
					Debug.LogError("Unknown/unspecified state encountered!");
					break;
			}
		}

		/// <summary>
		/// Same derivation as StarSet. For example, with a stat fade-down time of 0.4 and 0.1
		/// seconds left, alpha is 0.25 on both the icon and the text.
		/// </summary>
		public void OnUpdate(float dt)
		{
			float alpha = 1.0f;

			switch (m_currState)
			{
				case State.Hidden:
					return;
				case State.Appearing:
					m_timer = Mathf.Max(m_timer - dt, 0.0f);
					alpha = 1.0f - (m_timer/m_parentScreen.m_statFadeUpTime);

					if (m_timer <= 0.0f)
					{
						SetState(State.Idle);
					}
					break;
				case State.Idle:
					alpha = 1.0f;
					break;
				case State.Disappearing:
					{
						//Active part of function
						m_timer = Mathf.Max(m_timer - dt, 0.0f);
						alpha = (m_timer / m_parentScreen.m_statFadeDownTime);

						if (m_timer <= 0.0f)
						{
							SetState(State.Hidden);
						}
					}
					break;
				default:
					Debug.LogError("Unknown/unspecified state encountered!");
					break;
			}

			UIUtils.SetColor(m_scrapIcon, new Color(m_scrapIcon.color.r, m_scrapIcon.color.g, m_scrapIcon.color.b, alpha));
			UIUtils.SetColor(m_totalsText, new Color(m_totalsText.color.r, m_totalsText.color.g, m_totalsText.color.b, alpha));
		}
	}

	/// <summary>
	/// The dialog box widens from zero to its original width, then the title and child sets fade
	/// in, then it waits in Idle. Leaving reverses this: content fades out, then the box narrows to
	/// zero.
	/// </summary>
	[System.Serializable]
	public class NormalLevelButton
	{
		public enum State
		{
			Hidden,
			DialogAppear,
			ContentAppear,
			Idle,
			ContentDisappear,
			DialogDisappear,
		}

		/// <summary>
		/// Receives taps through ButtonDelegate; it is made visible only on entering Idle and
		/// hidden again on ContentDisappear.
		/// </summary>
		public UIButton m_invisibleButton;
		public SimpleSprite m_dialogBox;
		public SimpleSprite m_dialogBoxSelected;
		public SpriteText m_levelTitle;
		public StarSet m_levelCompleteStars;
		public StarSet m_scrapStars;
		public StarSet m_timeStars;
		public ScrapTotalsSet m_scrapTotals;
		
		LevelSelectScreen m_parentScreen;
		LevelSelectButton m_parentButton;
		string m_levelName;
		/// <summary>
		/// Width and height of the dialog box, recorded on DialogAppear; OnUpdate sizes the box as
		/// a fraction of this width.
		/// </summary>
		Vector2 m_origScale;
		float m_timer;
		bool m_bonusLevelButton = false;

		bool m_levelUnlocked = false;

		State m_currState = State.Hidden;

		public string GetLevelName() { return m_levelName; }

		void UpdateLevelLock()
		{
			m_levelUnlocked = true;
		}

		public void SetPreviousLevelNames(string[] previousLevelNames)
		{
		}

		public void HideAll() { SetAllHidden(true); }
		public void ShowAll() { SetAllHidden(false); }

		/// <summary>
		/// Acts only on a tap, only while the outer button is Idle and the level is flagged
		/// unlocked. It swaps the box for its selected version, then reports the level name to the
		/// parent screen with false as the third argument.
		/// </summary>
		void ButtonDelegate(ref POINTER_INFO ptr)
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			{
				if (m_parentButton.GetState() == LevelSelectButton.State.Idle && m_levelUnlocked)
				{
					m_dialogBox.Hide(true);
					m_dialogBoxSelected.Hide(false);
					m_parentScreen.OnLevelSelectButtonHit(m_levelName, m_parentButton, false);
				}
            }
		}

		public void SetAllHidden(bool bHidden)
		{
			m_invisibleButton.Hide(bHidden);
			m_dialogBox.Hide(bHidden);
			m_dialogBoxSelected.Hide(bHidden);
			m_levelTitle.Hide(bHidden);
			m_levelCompleteStars.SetAllHidden(bHidden);
			m_scrapStars.SetAllHidden(bHidden);
			m_timeStars.SetAllHidden(bHidden);
			m_scrapTotals.SetAllHidden(bHidden);
        }
		/// <summary>
		/// Each star set resets to Hidden through its SetStats; the scrap totals only get new text.
		/// </summary>
		public void SetStats(string titleStr, string levelName, bool bCompletedStar, bool bScrapStar, bool bTimeStar, int normalScrapFound, int normalScrapTotal, LevelSelectScreen parentScreen, LevelSelectButton parentButton, bool bonusLevelButton)
		{
            m_parentScreen = parentScreen;
			m_parentButton = parentButton;
			m_levelName = levelName;
			m_levelTitle.Text = titleStr;
			m_bonusLevelButton = bonusLevelButton;

			m_levelCompleteStars.SetStats(bCompletedStar, parentScreen);
			m_scrapStars.SetStats(bScrapStar, parentScreen);
			m_timeStars.SetStats(bTimeStar, parentScreen);
			m_scrapTotals.SetStats(normalScrapFound, normalScrapTotal, parentScreen, bonusLevelButton);
		}

		public State GetState() { return m_currState; }

		public void SetState(State destState)
		{
			m_currState = destState;
			switch (m_currState)
			{
				// Forcing the children to Hidden as well stops their OnUpdate from writing alpha
				// while the dialog is gone.
				case State.Hidden:
					HideAll();
					m_levelCompleteStars.SetState(StarSet.State.Hidden);
					m_scrapStars.SetState(StarSet.State.Hidden);
					m_timeStars.SetState(StarSet.State.Hidden);
					m_scrapTotals.SetState(ScrapTotalsSet.State.Hidden);
					break;
				case State.DialogAppear:
					m_dialogBox.Hide(false);
					// The full size is recorded before the width is set to zero; the height is
					// kept, so the box grows only sideways.
					m_origScale.x = m_dialogBox.width;
					m_origScale.y = m_dialogBox.height;
					UIUtils.SetSize(m_dialogBox, 0.0f, m_origScale.y);
					m_timer = m_parentScreen.m_normalDialogAppearTime;
					break;
				case State.ContentAppear:
					// The tap handler is attached here, but the invisible button stays hidden
					// until Idle, so taps cannot arrive mid-fade.
					UpdateLevelLock();
					m_invisibleButton.SetInputDelegate(ButtonDelegate);
					// A bonus button leaves its stars Hidden; only the scrap totals and title fade
					// in.
					if (!m_bonusLevelButton)
					{
						m_levelCompleteStars.SetState(StarSet.State.Appearing);
						m_scrapStars.SetState(StarSet.State.Appearing);
						m_timeStars.SetState(StarSet.State.Appearing);
					}
					m_scrapTotals.SetState(ScrapTotalsSet.State.Appearing);
					m_levelTitle.Hide(false);
					UIUtils.SetColor(m_levelTitle, new Color(m_levelTitle.color.r, m_levelTitle.color.g, m_levelTitle.color.b, 0.0f));			
					m_timer = m_parentScreen.m_normalDialogContentFadeUpTime;
					break;
				case State.Idle:
					m_invisibleButton.Hide(false);
					break;
				case State.ContentDisappear:
					// Hiding the tap target first blocks selection while content fades out.
					m_invisibleButton.Hide(true);
					m_levelCompleteStars.SetState(StarSet.State.Disappearing);
					m_scrapStars.SetState(StarSet.State.Disappearing);
					m_timeStars.SetState(StarSet.State.Disappearing);
					m_scrapTotals.SetState(ScrapTotalsSet.State.Disappearing);
					m_timer = m_parentScreen.m_normalDialogContentFadeDownTime;
					break;
				case State.DialogDisappear:
					m_timer = m_parentScreen.m_normalDialogDisappearTime;
					break;
				default:
					Debug.LogError("Unknown/unspecified state encountered!");
					break;
			}
		}

		/// <summary>
		/// Children advance before this dialog's own state is handled, so the Idle and Hidden
		/// checks below see this frame's progress. contentAlpha applies only to the title, and
		/// barWidthFrac only to the box width.
		/// </summary>
		public void OnUpdate(float dt)
		{
			m_levelCompleteStars.OnUpdate(dt);
			m_scrapStars.OnUpdate(dt);
			m_timeStars.OnUpdate(dt);
			m_scrapTotals.OnUpdate(dt);
			
			float contentAlpha = 1.0f;
			float barWidthFrac = 1.0f;

			switch (m_currState)
			{
				case State.Hidden:
					return;
				case State.DialogAppear:
					contentAlpha = 0.0f;
					m_timer = Mathf.Max(m_timer - dt, 0.0f);
					// For example, with an appear time of 0.25 and 0.15 seconds left, the fraction
					// is 0.4, so the box is 40% of its recorded width.
					barWidthFrac = 1.0f - (m_timer/m_parentScreen.m_normalDialogAppearTime);
					if (m_timer <= 0.0f)
					{
						SetState(State.ContentAppear);
					}
					break;
				case State.ContentAppear:
					m_timer = Mathf.Max(m_timer - dt, 0.0f);
					contentAlpha = 1.0f - (m_timer / m_parentScreen.m_normalDialogContentFadeUpTime);

					if (m_timer <= 0.0f)
					{
						// && binds tighter than ||, so a bonus button needs only its own timer,
						// while others also wait for all four children to reach Idle. Until then
						// the state stays ContentAppear with the timer held at zero.
						if ( m_bonusLevelButton
						     || m_levelCompleteStars.GetState() == StarSet.State.Idle 
						     && m_scrapStars.GetState() == StarSet.State.Idle 
						     && m_timeStars.GetState() == StarSet.State.Idle 
						     && m_scrapTotals.GetState() == ScrapTotalsSet.State.Idle)
						{
							SetState(State.Idle);
						}
					}
					break;
				case State.Idle:
					contentAlpha = 1.0f;
					break;
				case State.ContentDisappear:
					m_timer = Mathf.Max(m_timer - dt, 0.0f);
					contentAlpha = (m_timer / m_parentScreen.m_normalDialogContentFadeDownTime);

					if (m_timer <= 0.0f)
					{
						// Same grouping as the appear check: a bonus button leaves on its own
						// timer; others wait until all four children are Hidden.
						if (m_bonusLevelButton 
						    || m_levelCompleteStars.GetState() == StarSet.State.Hidden 
						    && m_scrapStars.GetState() == StarSet.State.Hidden 
						    && m_timeStars.GetState() == StarSet.State.Hidden 
						    && m_scrapTotals.GetState() == ScrapTotalsSet.State.Hidden)
						{
							SetState(State.DialogDisappear);
						}
					}
					break;
				case State.DialogDisappear:
					contentAlpha = 0.0f;
					m_timer = Mathf.Max(m_timer - dt, 0.0f);
					barWidthFrac = (m_timer / m_parentScreen.m_normalDialogDisappearTime);

					if (m_timer <= 0.0f)
					{
						// The width is restored to full before hiding, because the next
						// DialogAppear records the box's current width as its original; a zero
						// width would be recorded as zero.
						barWidthFrac = 1.0f;
						SetState(State.Hidden);
					}
					break;
				default:
					Debug.LogError("Unknown/unspecified state encountered!");
					break;
			}
		
			// Title alpha and box width are written every frame in all states except Hidden,
			// including Idle.
			UIUtils.SetColor(m_levelTitle, new Color(m_levelTitle.color.r, m_levelTitle.color.g, m_levelTitle.color.b, contentAlpha));
			float myWidth = barWidthFrac * m_origScale.x;
			UIUtils.SetSize(m_dialogBox, myWidth, m_origScale.y);
		}
	}

	/// <summary>
	/// Slides m_parentObj vertically from the outer button's y to its own resting y, then fades in
	/// the scrap totals. Leaving fades them out and slides back, and the object ends up at its
	/// resting y again.
	/// </summary>
	[System.Serializable]
	public class InfernoLevelButton
	{
		public enum State
		{
			Hidden,
			DialogAppear,
			ContentAppear,
			Idle,
			ContentDisappear,
			DialogDisappear,
		}

		public Transform m_parentObj;
		public UIButton m_invisibleButton;
		public SimpleSprite m_dialogBox;
		public SimpleSprite m_dialogBoxSelected;
		public ScrapTotalsSet m_scrapTotals;
		
		string m_hellLevelName;
		LevelSelectScreen m_parentScreen;
		LevelSelectButton m_parentButton;
		float m_timer;
		/// <summary>
		/// Both are recorded on each DialogAppear; the end is wherever m_parentObj is when
		/// DialogAppear begins.
		/// </summary>
		float m_startYPos;
		float m_endYPos;
		/// <summary>
		/// Holds the totalNumStars value passed from the outer SetStats; it is read only through
		/// GetNumBadges.
		/// </summary>
		int m_numBadges;

		State m_currState = State.Hidden;

		public void HideAll() { SetAllHidden(true); }
		public void ShowAll() { SetAllHidden(false); }
		public void SetAllHidden(bool bHidden)
		{
			m_invisibleButton.Hide(bHidden);
			m_dialogBox.Hide(bHidden);
			m_dialogBoxSelected.Hide(bHidden);
			m_scrapTotals.SetAllHidden(bHidden);
		}

		/// <summary>
		/// On a tap while the outer button is Idle, it checks the purchases manager. Without the
		/// inferno pack it fills in and pushes the shared generic dialog; with it, it selects this
		/// box and reports the hell level name with true.
		/// </summary>
		void ButtonDelegate(ref POINTER_INFO ptr)
		{
			if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			{
				if (m_parentButton.GetState() == LevelSelectButton.State.Idle)
                {
					if (!Game.Instance().GetPurchasesManager().HasInfernoPack())
					{
						// Two vertical buttons normally, and three when developer features are
						// enabled, the third being wired to InfernoCheatDelegate.
						GenericDialogBox.ButtonLayout buttonLayout3 = GenericDialogBox.ButtonLayout.TwinLargeVertical;
						if (Game.DeveloperFeaturesEnabled())
						{
							buttonLayout3 = GenericDialogBox.ButtonLayout.TripleLargeVertical;
						}
						UIScreenManager uiManager = Game.Instance().GetUIScreenManager();
						GenericDialogBox dialogBox = uiManager.m_genericDialogScreen;
						dialogBox.SetLayoutType(buttonLayout3);
						string titleText = Language.Get("InfernoLevelsNotPurchased");
						dialogBox.SetTitleText(titleText);
						string bodyText = Language.Get("InfernoLevelsNotPurchasedText");
						dialogBox.SetBodyText(bodyText);
						dialogBox.SetTinting(GenericDialogBox.Tinting.Warning);
						dialogBox.SetButton0Delegate(InfernoGoToStoreDelegate);
						dialogBox.SetButton1Delegate(InfernoNotUnlockedDialogDelegate);
						if (Game.DeveloperFeaturesEnabled())
						{
							dialogBox.SetButton2Delegate(InfernoCheatDelegate);
						}
						// Captions are assigned after the layout is set, so the loop covers
						// exactly that layout's buttons: index 0 store, 1 not yet, any other the
						// developer label.
						int numButtons = dialogBox.GetNumButtonsForLayout();
						for (int theButtonIndex = 0; theButtonIndex < numButtons; ++theButtonIndex)
						{
							CaptionButton theButton = dialogBox.GetButtonForIndex(theButtonIndex);
							if (theButtonIndex == 0)
							{
								theButton.m_caption.Text = Language.Get("GoToStore");
							}
							else if (theButtonIndex == 1)
							{
								theButton.m_caption.Text = Language.Get("NotYet");
							}
							else
							{
								theButton.m_caption.Text = "DEV CHEAT";
							}
						}

						uiManager.PushScreen(dialogBox);
					}
					else
					{
						m_dialogBox.Hide(true);
						m_dialogBoxSelected.Hide(false);
						m_parentScreen.OnLevelSelectButtonHit(m_hellLevelName, m_parentButton, true);
					}
                }
			}
		}

		void InfernoGoToStoreDelegate(int buttonIndex)
		{
			// Instantiates the store prefab loaded from Resources and pushes its StoreScreen
			// component as a new screen.
			GameObject storeScreen = (GameObject)GameObject.Instantiate(Resources.Load("Framework/StoreScreen"));
			Game.Instance().GetUIScreenManager().PushScreen(storeScreen.GetComponent<StoreScreen>());
		}

		public void InfernoNotUnlockedDialogDelegate(int buttonIndex)
		{
			// Recolors the box and totals with the parent screen's cannot-go colors; it opens or
			// closes no screens itself.
			SetInfernoBoxColors(m_parentScreen.m_infernoBGColorCannotGo, m_parentScreen.m_infernoTotalsColorCannotGo);
		}

		public void InfernoCheatDelegate(int buttonIndex)
		{
			// Takes the same path as a tap with the pack owned.
			m_dialogBox.Hide(true);
			m_dialogBoxSelected.Hide(false);
			m_parentScreen.OnLevelSelectButtonHit(m_hellLevelName, m_parentButton, true);
		}

		/// <summary>
		/// Passes false as the bonus flag, so the totals always show found / total.
		/// </summary>
		public void SetStats(string hellLevelName, int hellScrapFound, int hellScrapTotal, LevelSelectScreen parentScreen, LevelSelectButton parentButton, int numBadges)
		{
			m_parentScreen = parentScreen;
			m_parentButton = parentButton;
			m_numBadges = numBadges;
            bool bShouldBeClickable = true;

			m_hellLevelName = hellLevelName;
			m_scrapTotals.SetStats(hellScrapFound, hellScrapTotal, parentScreen, false);

			Color myColorBox = bShouldBeClickable ? m_parentScreen.m_infernoBGColorCanGo : m_parentScreen.m_infernoBGColorCannotGo;
			Color myColorScraps = bShouldBeClickable ? m_parentScreen.m_infernoTotalsColorCanGo : m_parentScreen.m_infernoTotalsColorCannotGo;
            SetInfernoBoxColors(myColorBox, myColorScraps);
		}

		/// <summary>
		/// Full colors are written, including alpha; later fades keep these rgb values and replace
		/// only alpha.
		/// </summary>
		void SetInfernoBoxColors(Color dialogColor, Color totalsColor)
		{
			UIUtils.SetColor(m_dialogBox, dialogColor);
			UIUtils.SetColor(m_scrapTotals.m_scrapIcon, totalsColor);
			UIUtils.SetColor(m_scrapTotals.m_totalsText, totalsColor);
            
		}

		public int GetNumBadges() { return m_numBadges; }

		public State GetState() { return m_currState; }

		public void SetState(State destState)
		{
			m_currState = destState;
			switch (m_currState)
			{
				case State.Hidden:
					HideAll();
					m_scrapTotals.SetState(ScrapTotalsSet.State.Hidden);
					break;
				case State.DialogAppear:
					// The tap handler is attached on each appear; the invisible button stays
					// hidden until Idle.
					m_invisibleButton.SetInputDelegate(ButtonDelegate);
					m_dialogBox.Hide(false);
					// The start is the outer button's world y and the end is the resting y; the
					// object is then moved to the start so it slides out from the button.
					m_startYPos = m_parentButton.transform.position.y;
					m_endYPos = m_parentObj.position.y;
					m_parentObj.transform.position = new Vector3(m_parentObj.position.x, m_startYPos, m_parentObj.position.z);
					m_timer = m_parentScreen.m_infernoDialogSlideInTime;
					break;
				case State.ContentAppear:
					m_scrapTotals.SetState(ScrapTotalsSet.State.Appearing);
					m_timer = m_parentScreen.m_infernoDialogContentFadeUpTime;
					break;
				case State.Idle:
					m_invisibleButton.Hide(false);
					break;
				case State.ContentDisappear:
					m_invisibleButton.Hide(true);
					m_scrapTotals.SetState(ScrapTotalsSet.State.Disappearing);
					m_timer = m_parentScreen.m_infernoDialogContentFadeDownTime;
					break;
				case State.DialogDisappear:
					m_timer = m_parentScreen.m_infernoDialogSlideBackTime;
					break;
				default:
					Debug.LogError("Unknown/unspecified state encountered!");
					break;
			}
		}

		public void OnUpdate(float dt)
		{
			// Runs even while Hidden, since the totals fade independently of this dialog's slide.
			m_scrapTotals.OnUpdate(dt); //Needed for fade-in.

			switch (m_currState)
			{
				case State.Hidden:
					break;
				case State.DialogAppear:
					{
						m_timer = Mathf.Max(m_timer - dt, 0.0f);
						// For example, with a slide time of 0.3 and 0.1 seconds left, inFrac is
						// about 0.667, placing the object two-thirds of the way from start to end.
						float inFrac = 1.0f - (m_timer / m_parentScreen.m_infernoDialogSlideInTime);
						float yVal = Mathf.Lerp(m_startYPos, m_endYPos, inFrac);
						m_parentObj.transform.position = new Vector3(m_parentObj.position.x, yVal, m_parentObj.position.z);

						if (m_timer <= 0.0f)
						{
							SetState(State.ContentAppear);
						}
						break;
					}
				case State.ContentAppear:
					m_timer = Mathf.Max(m_timer - dt, 0.0f);
					// Idle requires both this dialog's fade timer and the totals' own fade to
					// finish.
					if (m_timer <= 0.0f && m_scrapTotals.GetState() == ScrapTotalsSet.State.Idle)
					{
						SetState(State.Idle);
					}
					break;
				case State.Idle:
					break;
				case State.ContentDisappear:
					m_timer = Mathf.Max(m_timer - dt, 0.0f);

					if (m_timer <= 0.0f  && m_scrapTotals.GetState() == ScrapTotalsSet.State.Hidden)
					{
						SetState(State.DialogDisappear);
					}
					break;
				case State.DialogDisappear:
					{
						m_timer = Mathf.Max(m_timer - dt, 0.0f);
						float outFrac = 1.0f - (m_timer / m_parentScreen.m_infernoDialogSlideBackTime);
						// The lerp endpoints are reversed, so the object moves from its resting y
						// back toward the button's y.
						float yVal = Mathf.Lerp(m_endYPos, m_startYPos, outFrac);
						m_parentObj.transform.position = new Vector3(m_parentObj.position.x, yVal, m_parentObj.position.z);

						if (m_timer <= 0.0f)
						{
							// Snapping back to the resting y lets the next DialogAppear record it
							// again as the end position.
							m_parentObj.transform.position = new Vector3(m_parentObj.position.x, m_endYPos, m_parentObj.position.z);							
							SetState(State.Hidden);
						}
					}
					break;
				default:
					Debug.LogError("Unknown/unspecified state encountered!");
					break;
			}
		}
	}

	public InfernoLevelButton m_infernoLevelButton;
	public NormalLevelButton m_normalLevelButton;

	/// <summary>
	/// Decides whether the inferno stage runs on both appear and disappear.
	/// </summary>
	private bool m_bHasHellLevel;
	private bool m_bCanGoToHell;
	/// <summary>
	/// Delay before the normal dialog appears; it is copied into m_timer each time Prepping is
	/// entered.
	/// </summary>
	private float m_prepTime;
	private float m_timer;
	private LevelSelectScreen m_parentScreen;
	Vector3 m_startLoc;
	Vector3 m_endLoc;

	State m_currState = State.Hidden;

	public void HideAll() { SetAllHidden(true); }
	public void ShowAll() { SetAllHidden(false); }

	public LevelSelectScreen GetParentScreen() { return m_parentScreen; }

	public bool CanGoToHell() { return m_bCanGoToHell; }

	public void SetAllHidden(bool bHidden)
	{
		m_normalLevelButton.SetAllHidden(bHidden);
		m_infernoLevelButton.SetAllHidden(bHidden);
	}

	/// <summary>
	/// Hides every element of both dialogs when the component starts.
	/// </summary>
	void Start()
	{
		HideAll();
	}

	public State GetState() { return m_currState; }

	public void SetState(State destState)
	{
		m_currState = destState;
		switch (m_currState)
		{
			case State.Hidden:
				// Entering Hidden cascades into both dialogs, resetting them and their children to
				// Hidden.
				HideAll();
				m_normalLevelButton.SetState(NormalLevelButton.State.Hidden);
				m_infernoLevelButton.SetState(InfernoLevelButton.State.Hidden);
				break;
			case State.Prepping:
				m_timer = m_prepTime;
				break;
			case State.NormalButtonAppearing:
				m_normalLevelButton.SetState(NormalLevelButton.State.DialogAppear);
				break;
			case State.InfernoButtonAppearing:
				m_infernoLevelButton.SetState(InfernoLevelButton.State.DialogAppear);
				break;
			case State.Idle:
				break;
			case State.InfernoButtonDisappearing:
				// The inferno dialog starts leaving from ContentDisappear, since after Idle it has
				// no earlier stage to run. Without a hell level the call recurses, so the state
				// ends as NormalButtonDisappearing.
				if (m_bHasHellLevel)
				{
					m_infernoLevelButton.SetState(InfernoLevelButton.State.ContentDisappear);
				}
				else
				{
					SetState(State.NormalButtonDisappearing);
				}
				break;
			case State.NormalButtonDisappearing:
				m_normalLevelButton.SetState(NormalLevelButton.State.ContentDisappear);
				break;
			case State.WaitingForOthersToGoAway:
				break;
			case State.DoneWaiting:
				break;
			default:
				Debug.LogError("Unknown/unspecified state encountered!");
				break;
		}
	}

	public void OnUpdate(float dt)
	{
		// Both dialogs advance first, so the state checks below react in the same frame a dialog
		// finishes.
		m_normalLevelButton.OnUpdate(dt);
		m_infernoLevelButton.OnUpdate(dt);

		switch (m_currState)
		{
			case State.Hidden:
				break;
			case State.Prepping:
				// The timer is not clamped here, so any overshoot past zero is dropped when the
				// normal dialog starts.
				m_timer -= dt;
				if (m_timer <= 0.0f)
				{
					SetState(State.NormalButtonAppearing);
				}
				break;
			case State.NormalButtonAppearing:
				// Waits for the normal dialog's whole appear sequence, then chains into the
				// inferno stage or straight to Idle.
				if (m_normalLevelButton.GetState() == NormalLevelButton.State.Idle)
				{
					if (m_bHasHellLevel)
					{
						SetState(State.InfernoButtonAppearing);
					}
					else
					{
						SetState(State.Idle);
					}
				}
				break;
			case State.InfernoButtonAppearing:
				if (m_infernoLevelButton.GetState() == InfernoLevelButton.State.Idle)
				{
					SetState(State.Idle);
				}
				break;
			case State.Idle:
				break;
			case State.InfernoButtonDisappearing:
				// Without a hell level there is nothing to wait for, so the move to
				// NormalButtonDisappearing is immediate.
				bool CanDisappearFromInferno = true;
				if (m_bHasHellLevel)
				{
					CanDisappearFromInferno = (m_infernoLevelButton.GetState() == InfernoLevelButton.State.Hidden);
				}
				if (CanDisappearFromInferno)
				{
					SetState(State.NormalButtonDisappearing);
				}
				break;
			case State.NormalButtonDisappearing:
				// Hidden is reached only after the normal dialog has fully narrowed and hidden
				// itself.
				if (m_normalLevelButton.GetState() == NormalLevelButton.State.Hidden)
				{
					SetState(State.Hidden);
				}
				break;
			case State.WaitingForOthersToGoAway:
				break;
			case State.DoneWaiting:
				break;
			default:
				Debug.LogError("Unknown/unspecified state encountered!");
				break;
		}
	}

	public void SetPrepTime(float prepTime)
	{
		m_prepTime = prepTime;
	}

	/// <summary>
	/// Sends the level name, stars and normal scrap counts to the normal dialog, and the hell level
	/// name, hell scrap counts and totalNumStars (as a badge count) to the inferno dialog; both use
	/// this button as their parent.
	/// </summary>
	public void SetStats(string titleStr, string levelName, string hellLevelName, bool bCompletedStar, bool bScrapStar, bool bTimeStar, int totalNumStars, bool bHasHellLevel, int normalScrapFound, int normalScrapTotal, int hellScrapFound, int hellScrapTotal, LevelSelectScreen parentScreen, bool bonusLevelButton)
	{
		m_parentScreen = parentScreen;
		m_bHasHellLevel = bHasHellLevel;
        m_bCanGoToHell = true;
		m_normalLevelButton.SetStats(titleStr, levelName, bCompletedStar, bScrapStar, bTimeStar, normalScrapFound, normalScrapTotal, parentScreen, this, bonusLevelButton);
		m_infernoLevelButton.SetStats(hellLevelName, hellScrapFound, hellScrapTotal, parentScreen, this, totalNumStars);
	}
}
