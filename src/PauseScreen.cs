/*
 * Runs a pause menu that animates in through a fixed sequence: the screen darkens, a backdrop and
 * resume button stretch open, then mode-specific buttons pop in one after another before input is
 * accepted. SetState sets up each phase, and OnUpdate advances the timers with the UI delta it is
 * given and moves to the next phase when a timer runs out. OnScreenStatusChange restarts the
 * sequence when the screen is pushed or uncovered, and hides everything when it is covered or
 * popped. The nested PowerUpIcon class drives the four power-up slots. Each slot reconfigures the
 * screen manager's one shared dialog box on every press and hooks its own methods in as button
 * delegates.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

[AddComponentMenu("UI/Screens/PauseScreen")]
public class PauseScreen : UIScreen
{
	//---------------------------------
	// MEMBERS
	public float m_backdropAppearTime = 0.25f;
	/// <summary>
	/// The backdrop grows vertically from zero to its authored height during BoxAppear.
	/// </summary>
	public SimpleSprite m_backdrop;
	float m_backdropTimer;
	
	public float m_fadeOutMaxTime = 0.15f;
	/// <summary>
	/// This is the final alpha of the black overlay. With 0.15 s and 0.6, the overlay reaches 0.3
	/// when 0.075 s remain.
	/// </summary>
	public float m_fadeOutMaxAlpha = 0.6f;
	public SimpleSprite m_fadeOutSprite;
	/// <summary>
	/// Holds the backdrop's width and height, read just before it is collapsed in BoxAppear; its y
	/// value is the target height of the grow animation.
	/// </summary>
	Vector2 m_backdropOrigScale;
	/// <summary>
	/// Counts down from m_fadeOutMaxTime to 0 during FadingOut and is clamped so it never goes
	/// negative.
	/// </summary>
	float m_fadeOutTimer;
	
	/// <summary>
	/// Which of these buttons appear depends on m_currMode; each one is given a start delay that
	/// grows in steps of m_buttonAppearDelay.
	/// </summary>
	public CaptionButton m_retryButton;
	public CaptionButton m_mapButton;
	/// <summary>
	/// There are two mute toggles, one for each mode, and each is preset from the save manager's
	/// mute flag before it appears.
	/// </summary>
	public CaptionToggleButton m_muteInGameButton;
	public CaptionToggleButton m_muteInGalaxySelectButton;
	public CaptionButton m_titleScreenButton;
	public CaptionButton m_quitGameButton;
	public CaptionButton m_controllerLayoutButton;
	public CaptionButton m_youtubeButton;
	
	/// <summary>
	/// Shows the level number and the display name on two lines; its alpha fades from 0 to 1 over
	/// m_titleFadeUpTime during ButtonsAppear.
	/// </summary>
	public SpriteText m_levelTitle;
	public float m_titleFadeUpTime = 0.25f;
	float m_titleFadeTimer;
	
	/// <summary>
	/// The resume button stretches open in step with the backdrop rather than taking part in the
	/// staggered button animation.
	/// </summary>
	public UIButton m_resumeButton;
	Vector2 m_resumeButtonOrigScale;
	
	/// <summary>
	/// This is the gap between the start delays of consecutive buttons. With 0.1, the five in-game
	/// buttons start at 0, 0.1, 0.2, 0.3 and 0.4 s.
	/// </summary>
	public float m_buttonAppearDelay	= 0.1f;
	/// <summary>
	/// These three values are passed unchanged to each button's SetStats; the button classes decide
	/// how to use them.
	/// </summary>
	public float m_buttonMaxScale		= 1.5f;
	public float m_buttonRiseTimeMax	= 0.25f;
	public float m_buttonFallTimeMax	= 0.15f;
	
	/// <summary>
	/// Serializable so the inspector can assign the widgets. The private item type is not
	/// serialized, so HideAll assigns it in code.
	/// </summary>
	[Serializable]
	public  class PowerUpIcon
	{
		/// <summary>
		/// Hidden hides every widget, Inactive shows them with toggle state 0, and Active shows
		/// them with toggle state 1.
		/// </summary>
		public enum State
		{
			Hidden,
			Inactive,
			Active
		}
		
		//---------------------------------
		// MEMBERS
		public UIStateToggleBtn			m_toggleButton;
		public SimpleSprite				m_icon;
		public SpriteText				m_quantity;
		public SpriteText				m_caption;
		/// <summary>
		/// Assigned only through SetItemType. Every lookup below switches on it, and an unexpected
		/// value logs an error.
		/// </summary>
		InventoryItem.EItemType			m_itemType;
		State							m_state;
		
		//---------------------------------
		// METHODS
		public State GetState()
		{
			return m_state;
		}
		
		/// <summary>
		/// Formats the live inventory count as "x" followed by the number; a count of 3 gives "x3".
		/// </summary>
		void UpdateQuantity()
		{
			int itemCount = GetQuantity();
			string txt = "x" + itemCount.ToString();
			m_quantity.Text = txt;
		}
		
		/// <summary>
		/// Reads from the inventory manager on every call, so the count is never cached.
		/// </summary>
		int GetQuantity()
		{
			int itemCount 				= Game.Instance().GetInventoryManager().GetItemCount(m_itemType);
			
			return itemCount;
		}
		
		/// <summary>
		/// Picks Active or Inactive from the player's actual power-up state, so this method never
		/// leaves the icon Hidden.
		/// </summary>
		public void Appear()
		{
			bool enabled = IsActivated();
			SetState(enabled ? State.Active : State.Inactive);
		}
		
		/// <summary>
		/// Maps the item type to the matching HermesController query; an unsupported type logs an
		/// error and reports false.
		/// </summary>
		public bool IsActivated()
		{
			bool result = false;
			HermesController hc = Game.Instance().GetPlayerObject().GetComponent< HermesController >();
			
			switch(m_itemType) {
				case InventoryItem.EItemType.ForceFieldBreaker:	result = hc.IsForceFieldBreakerActivated();	break;
				case InventoryItem.EItemType.Invincibility:		result = hc.IsInvinicibilityActivated();	break;
				case InventoryItem.EItemType.Magnet:			result = hc.IsMagnetActivated();			break;
				case InventoryItem.EItemType.ScrapMultiplier:	result = hc.IsScrapMultiplierActivated();	break;
				default:
					Debug.LogError("Unknown/unsupported item type encountered!");
					break;
			}
			
			return result;
		}
		
		/// <summary>
		/// Returns the localized ability name, or an empty string for an unsupported type.
		/// </summary>
		public string GetAbilityName()
		{
			string result = string.Empty;
			
			switch(m_itemType) {
				case InventoryItem.EItemType.ForceFieldBreaker:	result = Language.Get("AbilityNameForceFieldDisruptor");	break;
				case InventoryItem.EItemType.Invincibility:		result = Language.Get("AbilityNameInvincibility");			break;
				case InventoryItem.EItemType.Magnet:			result = Language.Get("AbilityNameMagnet");					break;
				case InventoryItem.EItemType.ScrapMultiplier:	result = Language.Get("AbilityNameScrapMultiplier");		break;
				default:
					Debug.LogError("Unknown/unsupported item type encountered!");
					break;
			}
			return result;
		}
		
		/// <summary>
		/// Returns the localized usage description, or an empty string for an unsupported type.
		/// </summary>
		public string GetAbilityDescription()
		{
			string result = string.Empty;
			
			switch(m_itemType) {
				case InventoryItem.EItemType.ForceFieldBreaker:	result = Language.Get("ForceFieldBreakerUseDescription");	break;
				case InventoryItem.EItemType.Invincibility:		result = Language.Get("InvincibilityUserDescription");		break;
				case InventoryItem.EItemType.Magnet:			result = Language.Get("MagnetUserDescription");				break;
				case InventoryItem.EItemType.ScrapMultiplier:	result = Language.Get("ScrapMultiplierUserDescription");	break;
				default:
					Debug.LogError("Unknown/unsupported item type encountered!");
					break;
			}
			
			return result;
		}
		
		/// <summary>
		/// Each branch rewrites the title, body, layout, captions and delegates of the one shared
		/// generic dialog before pushing it, because that dialog keeps whatever an earlier caller
		/// set.
		/// </summary>
		public void OnButtonPressed()
		{
			switch(m_state) {
				// Presses on a hidden icon do nothing.
				case State.Hidden:
					break;
					
				case State.Active:
				{
					UIScreenManager uiManager = Game.Instance().GetUIScreenManager();
					GenericDialogBox genericBox	= uiManager.m_genericDialogScreen;
					genericBox.SetTitleText(Language.Get("AbilityAlreadyActiveTitle"));
					string msg	= GetAbilityName() + " " + Language.Get("AbilityAlreadyActive");
					genericBox.SetBodyText(msg);
					genericBox.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
					CaptionButton button 	= genericBox.GetButtonForIndex(0);
					button.m_caption.Text	= Language.Get("OK");
					// Clears button 0's delegate so a handler left by an earlier configuration of
					// the shared dialog does not fire.
					genericBox.SetButton0Delegate(null);
					uiManager.PushScreen(genericBox);
					
					// Forces the toggle back to state 1 so the icon still shows as active after
					// the press.
					m_toggleButton.SetToggleState(1, true);
				}
					break;
				
				case State.Inactive:
				{
					// check and see if another power-up is already active
					// if so...send an appropriate dialog box
					HermesController hc = Game.Instance().GetPlayerController() as HermesController;
					// While any power-up is running, the dialog only explains the ability and
					// offers a single acknowledge button.
					if(hc.IsAnyPowerupActive()) {
						UIScreenManager uiManager = Game.Instance().GetUIScreenManager();
						GenericDialogBox genericBox	= uiManager.m_genericDialogScreen;
						string title				= GetAbilityName();	
						genericBox.SetTitleText(title);
						
						string msg					= GetAbilityDescription();
						msg							+= "\n" + Language.Get("AbilityAlreadyActiveBodyExtended");
						genericBox.SetBodyText(msg);
						genericBox.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
						CaptionButton button		= genericBox.GetButtonForIndex(0);
						button.m_caption.Text		= Language.Get("OKText");
						genericBox.SetButton0Delegate(null);
						uiManager.PushScreen(genericBox);
					}
					else {
						// else...send "choose yes or no" dialog
						int qty						= GetQuantity();
						// True when at least one of this item is owned. With zero owned, the body
						// asks the player to buy one and Yes opens the store instead of using the
						// item.
						bool bWantToUse				= qty > 0;
						UIScreenManager uiManager	= Game.Instance().GetUIScreenManager();
						GenericDialogBox genericBox	= uiManager.m_genericDialogScreen;
						string title				= GetAbilityName();	
						genericBox.SetTitleText(title);
						
						string msg					= GetAbilityDescription();
						if(bWantToUse) {
							msg						+= "\n" + Language.Get("AbilityUseBodyExtended");
						}
						else {
							msg						+= "\n" + Language.Get("AbilityPurchaseRequest");
						}
						
						genericBox.SetBodyText(msg);
						// The two-button layout uses button 0 for Yes and button 1 for No.
						genericBox.SetLayoutType(GenericDialogBox.ButtonLayout.TwinSmall);
						CaptionButton button		= genericBox.GetButtonForIndex(0);
						button.m_caption.Text		= Language.Get("YesText");
						CaptionButton buttonNo		= genericBox.GetButtonForIndex(1);
						buttonNo.m_caption.Text		= Language.Get("NoText");
						if(bWantToUse) {
							genericBox.SetButton0Delegate(this.WantToUseYesDelegate);
						}
						else {
							genericBox.SetButton0Delegate(this.GoToStoreDelegate);
						}
						// No always goes through WantToUseNoDelegate, which rebuilds the icon from
						// the real state.
						genericBox.SetButton1Delegate(this.WantToUseNoDelegate);
						uiManager.PushScreen(genericBox);
					}
				}
					break;
				default:
					Debug.LogError("Unknown/unsupported state encountered!");
					break;
			}
		}
		
		/// <summary>
		/// The button index is ignored; Appear resets the toggle and quantity to match the player's
		/// actual state.
		/// </summary>
		public void WantToUseNoDelegate(int buttonIndex)
		{
			Appear();
		}
		
		/// <summary>
		/// Hands activation to the game screen's handler for this item. Appear runs last so the
		/// icon is rebuilt from whatever state the use call left.
		/// </summary>
		public void WantToUseYesDelegate(int buttonIndex)
		{
			Game game					= Game.Instance();
			GameScreen gameScreen		= game.GetUIScreenManager().m_gameScreen;
			switch(m_itemType) {
				case InventoryItem.EItemType.ForceFieldBreaker:
					gameScreen.OnUseForceFieldBreaker();
					break;
				case InventoryItem.EItemType.Invincibility:
					gameScreen.OnUseInvincibility();
					break;
				case InventoryItem.EItemType.Magnet:
					gameScreen.OnUseMagnet();
					break;
				case InventoryItem.EItemType.ScrapMultiplier:
					gameScreen.OnUseScrapMultiplier();
					break;
				default:
					Debug.LogError("Unknown/unsupported item type encountered!");
					break;
			}
			
			Appear();
		}
		
		/// <summary>
		/// Instantiates the store prefab from the Resources path on every call and pushes its
		/// StoreScreen component.
		/// </summary>
		public void GoToStoreDelegate(int buttonIndex)
		{
			UnityEngine.GameObject go 	= (UnityEngine.GameObject)UnityEngine.Object.Instantiate( UnityEngine.Resources.Load( "Framework/StoreScreen" ) );
			
			Game game 					= Game.Instance();
			UIScreenManager uiManager 	= game.GetUIScreenManager();
			StoreScreen storeScreen		= go.GetComponent<StoreScreen>();
			uiManager.PushScreen(storeScreen);
		}
		
		/// <summary>
		/// Stores the state and then applies visibility. Inactive and Active both refresh the
		/// quantity text as well.
		/// </summary>
		public void SetState(State destState)
		{
			m_state = destState;
			
			switch(m_state) {
				case State.Hidden:
					m_toggleButton.Hide(true);
					m_icon.Hide(true);
					m_quantity.Hide(true);
					m_caption.Hide(true);
					break;
				case State.Inactive:
					m_toggleButton.Hide(false);
					m_icon.Hide(false);
					m_quantity.Hide(false);
					m_caption.Hide(false);
					m_toggleButton.SetToggleState(0, true);
					UpdateQuantity();
					break;
				case State.Active:
					m_toggleButton.Hide(false);
					m_icon.Hide(false);
					m_quantity.Hide(false);
					m_caption.Hide(false);
					m_toggleButton.SetToggleState(1, true);
					UpdateQuantity();
					break;
				default:
					Debug.LogError("Unknown/unsupported state encountered!");
					break;
			}
		}
		
		public InventoryItem.EItemType GetItemType()
		{
			return m_itemType;
		}
		
		/// <summary>
		/// Must run before any lookup that switches on the item type; HideAll calls it for all four
		/// slots.
		/// </summary>
		public void SetItemType(InventoryItem.EItemType invType)
		{
			m_itemType = invType;
		}
		
	}	// END of class
	
	/// <summary>
	/// The item type of each slot is bound in HideAll, which fixes which power-up each field
	/// represents.
	/// </summary>
	public PowerUpIcon m_powerUpFFBreaker;
	public PowerUpIcon m_powerUpInvincibility;
	public PowerUpIcon m_powerUpMagnet;
	public PowerUpIcon m_powerUpScrapBonus;
	
	/// <summary>
	/// These developer buttons may be left unassigned, so every use checks them for null first.
	/// </summary>
	public UIButton m_DEVONLY_cheatButton;
	public UIButton m_DEVONLY_clearAllDataButton;
	public UIButton m_DEVONLY_clearThisLevelDataButton;
	public UIButton m_DEVONLY_padLayoutSwapButton;
	public UIButton m_DEVONLY_totallyStuckButton;
	public UIButton m_DEVONLY_startCrystalStandardUi;
	public UIButton m_DEVONLY_toggleHUDButton;
	
	/// <summary>
	/// The screen always moves through these states in declaration order: FadingOut, BoxAppear,
	/// ButtonsAppear, then Idle.
	/// </summary>
	private enum State
	{
		FadingOut,
		BoxAppear,
		ButtonsAppear,
		
		Idle,
	}
	
	public enum PauseScreenMode
	{
		InGame,
		GalaxySelection,
	}
	
	/// <summary>
	/// The mode must be set before ButtonsAppear begins, because that phase reads it, as do the
	/// back button and the audio toggle.
	/// </summary>
	PauseScreenMode m_currMode;
	State m_currState;
	
	//---------------------------------
	// METHODS	
	
	public void SetPauseScreenMode(PauseScreenMode mode)
	{
		m_currMode	= mode;		
	}
	
	public PauseScreenMode GetPauseScreenMode()
	{
		return m_currMode;
	}
	
	//---------------------------------
	// BEHAVIOR

	// Use this for initialization
	void Start ()
	{
		// Hides everything and binds the power-up item types before the screen is first shown.
		HideAll();
		
		// On the build variant Game flags here, the power-up toggles are deactivated entirely
		// rather than just hidden.
		if(Game.Instance().GetIsAmazonVersion()) {
			m_powerUpFFBreaker.m_toggleButton.gameObject.SetActiveRecursively(false);
			m_powerUpInvincibility.m_toggleButton.gameObject.SetActiveRecursively(false);
			m_powerUpMagnet.m_toggleButton.gameObject.SetActiveRecursively(false);
			m_powerUpScrapBonus.m_toggleButton.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Runs at Start, on entering FadingOut, and when the screen is covered or popped. It leaves
	/// every caption and toggle button in its Hidden state.
	/// </summary>
	void HideAll()
	{
		m_backdrop.Hide(true);
		m_fadeOutSprite.Hide(true);
		m_retryButton.Hide(true);
		m_mapButton.Hide(true);
		m_muteInGalaxySelectButton.Hide(true);
		m_muteInGameButton.Hide(true);
		m_resumeButton.Hide(true);
		m_controllerLayoutButton.Hide(true);
		m_youtubeButton.Hide(true);
		
		m_levelTitle.Hide(true);
		
		m_retryButton.SetState(CaptionButton.State.Hidden);
		m_mapButton.SetState(CaptionButton.State.Hidden);
		m_controllerLayoutButton.SetState(CaptionButton.State.Hidden);
		m_youtubeButton.SetState(CaptionButton.State.Hidden);
		m_titleScreenButton.SetState(CaptionButton.State.Hidden);
		m_quitGameButton.SetState(CaptionButton.State.Hidden);
		m_muteInGameButton.SetState(CaptionToggleButton.State.Hidden);
		m_muteInGalaxySelectButton.SetState(CaptionToggleButton.State.Hidden);
		
		m_powerUpFFBreaker.SetItemType(InventoryItem.EItemType.ForceFieldBreaker);
		m_powerUpFFBreaker.SetState(PauseScreen.PowerUpIcon.State.Hidden);
		m_powerUpInvincibility.SetItemType(InventoryItem.EItemType.Invincibility);
		m_powerUpInvincibility.SetState(PauseScreen.PowerUpIcon.State.Hidden);
		m_powerUpMagnet.SetItemType(InventoryItem.EItemType.Magnet);
		m_powerUpMagnet.SetState(PauseScreen.PowerUpIcon.State.Hidden);
		m_powerUpScrapBonus.SetItemType(InventoryItem.EItemType.ScrapMultiplier);
		m_powerUpScrapBonus.SetState(PauseScreen.PowerUpIcon.State.Hidden);
		
		// The developer buttons are optional, so each is hidden only if it is assigned.
		if(null != m_DEVONLY_cheatButton) {
			m_DEVONLY_cheatButton.Hide(true);
		}
		if(null != m_DEVONLY_clearAllDataButton) {
			m_DEVONLY_clearAllDataButton.Hide(true);
		}
		if(null != m_DEVONLY_clearThisLevelDataButton) {
			m_DEVONLY_clearThisLevelDataButton.Hide(true);
		}
		if(null != m_DEVONLY_padLayoutSwapButton) {
			m_DEVONLY_padLayoutSwapButton.Hide(true);
		}
		if(null != m_DEVONLY_totallyStuckButton) {
			m_DEVONLY_totallyStuckButton.Hide(true);
		}
		if(null != m_DEVONLY_startCrystalStandardUi) {
			m_DEVONLY_startCrystalStandardUi.Hide(true);
		}
		if(null != m_DEVONLY_toggleHUDButton) {
			m_DEVONLY_toggleHUDButton.Hide(true);
		}
	}

	/// <summary>
	/// Each case only sets up the starting conditions of its phase; OnUpdate advances the phase and
	/// calls this method again with the next state.
	/// </summary>
	void SetState(State destState)
	{
		m_currState = destState;
		
		switch(m_currState)
		{
			case State.FadingOut:
				// Resetting everything first means a re-push or an uncover replays the whole intro
				// from scratch.
				HideAll();
				// The HUD toggle needs developer features; the stuck button also needs the level's
				// m_controlsHud flag.
				if(Game.DeveloperFeaturesEnabled()) {
					if(null != m_DEVONLY_toggleHUDButton) {
						m_DEVONLY_toggleHUDButton.Hide(false);
					}
					if(LevelAttributes.Instance().m_controlsHud && (null != m_DEVONLY_totallyStuckButton)) {
						m_DEVONLY_totallyStuckButton.Hide(false);
					}
				}
				
				// The overlay starts as fully transparent black with the timer full, so the fade
				// begins at alpha 0.
				m_fadeOutTimer	= m_fadeOutMaxTime;
				m_fadeOutSprite.Hide(false);
				m_fadeOutSprite.SetColor(new Color(0, 0, 0, 0));
				break;
			
			case State.BoxAppear:
				m_backdropTimer	= m_backdropAppearTime;
				m_backdrop.Hide(false);
				
				// Captures the authored size before collapsing the height to 0, so OnUpdate knows
				// what height to grow back to.
				m_backdropOrigScale.x = m_backdrop.width;
				m_backdropOrigScale.y = m_backdrop.height;
				
				UIUtils.SetSize(m_backdrop, m_backdrop.width, 0f);
				
				m_resumeButton.Hide(false);
				m_resumeButtonOrigScale.x = m_resumeButton.width;
				m_resumeButtonOrigScale.y = m_resumeButton.height;
				
				UIUtils.SetSize(m_resumeButton, m_resumeButton.width, 0f);
				break;
			
			case State.ButtonsAppear:
				// Accumulates one m_buttonAppearDelay per button so the buttons appear in
				// sequence.
				float currDelay = 0.0f;
				switch(m_currMode) {
					case PauseScreenMode.InGame:
						string fancyName = Game.Instance().GetLevelFancyName(Application.loadedLevelName);
						// A CompareTo result of 0 means the display name is empty, so the raw
						// scene name is shown instead.
						if(0 == fancyName.CompareTo(string.Empty)) {
							fancyName = Application.loadedLevelName;
						}
						string currLevelNum = Game.Instance().GetNumericalLevelName(Application.loadedLevelName);
						m_levelTitle.Text = currLevelNum + "\n" + fancyName;
						m_levelTitle.Hide(false);
						
						m_titleFadeTimer 	= m_titleFadeUpTime;
						// Starts the title fully transparent; OnUpdate raises its alpha during
						// this phase.
						UIUtils.SetAlpha(m_levelTitle, 0f);
						
						// Each button gets its stats first, is made visible, and then enters
						// PrepDelay to wait out its start delay.
						m_retryButton.SetStats(currDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false);
						m_retryButton.Hide(false);
						m_retryButton.SetState(CaptionButton.State.PrepDelay);
						currDelay += m_buttonAppearDelay;
						
						m_controllerLayoutButton.SetStats(currDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false);
						m_controllerLayoutButton.Hide(false);
						m_controllerLayoutButton.SetState(CaptionButton.State.PrepDelay);
						currDelay += m_buttonAppearDelay;
						
						m_youtubeButton.SetStats(currDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false);
						m_youtubeButton.Hide(false);
						m_youtubeButton.SetState(CaptionButton.State.PrepDelay);
						currDelay += m_buttonAppearDelay;
						
						// Toggle state 1 means muted and 0 means not muted; the toggle is set
						// before the button appears.
						if(Game.Instance().GetSaveManager().GetMuteState()) {
							m_muteInGameButton.m_button.SetToggleState(1, true);
						}
						else {
							m_muteInGameButton.m_button.SetToggleState(0, true);
						}
						m_muteInGameButton.SetStats(currDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false);
						m_muteInGameButton.Hide(false);
						m_muteInGameButton.SetState(CaptionToggleButton.State.PrepDelay);
						currDelay += m_buttonAppearDelay;
						
						m_mapButton.SetStats(currDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false);
						m_mapButton.Hide(false);
						m_mapButton.SetState(CaptionButton.State.PrepDelay);
						currDelay += m_buttonAppearDelay;
						
						// The power-up icons show at once with no delay, and the Idle check below
						// does not wait for them.
						m_powerUpFFBreaker.Appear();
						m_powerUpInvincibility.Appear();
						m_powerUpMagnet.Appear();
						m_powerUpScrapBonus.Appear();
						break;
						
					// In galaxy selection mode, the title screen, mute and quit buttons start at
					// 0, 0.1 and 0.2 s.
					case PauseScreenMode.GalaxySelection:
						m_titleScreenButton.SetStats(currDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false);
						m_titleScreenButton.Hide(false);
						m_titleScreenButton.SetState(CaptionButton.State.PrepDelay);
						currDelay += m_buttonAppearDelay;
						
						if(Game.Instance().GetSaveManager().GetMuteState()) {
							m_muteInGalaxySelectButton.m_button.SetToggleState(1, true);
						}
						else {
							m_muteInGalaxySelectButton.m_button.SetToggleState(0, true);
						}
						m_muteInGalaxySelectButton.SetStats(currDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false);
						m_muteInGalaxySelectButton.Hide(false);
						m_muteInGalaxySelectButton.SetState(CaptionToggleButton.State.PrepDelay);
						currDelay += m_buttonAppearDelay;
						
						m_quitGameButton.SetStats(currDelay, m_buttonMaxScale, m_buttonRiseTimeMax, m_buttonFallTimeMax, false);
						m_quitGameButton.Hide(false);
						m_quitGameButton.SetState(CaptionButton.State.PrepDelay);
						currDelay += m_buttonAppearDelay;
						break;
						
					default:
						Debug.LogError("Unknown/unsupported pause screen mode encountered!");
						break;
				}
				break;
			
			case State.Idle:
				break;
				
			default:
				break;
		}
	}

	/// <summary>
	/// Timers are clamped at 0, so each progress value t runs from 0 to 1. Every caption button is
	/// ticked after the switch, whatever the state.
	/// </summary>
	public override void OnUpdate (float uiDT)
	{
		switch(m_currState)
		{
			case State.FadingOut:
			{
				m_fadeOutTimer		= Mathf.Max(m_fadeOutTimer - uiDT, 0);
				// Worked example with a 0.15 s fade and a first frame of 0.05 s: the timer drops
				// to 0.1, t = 1 - 0.1/0.15 ≈ 0.333, and the alpha is 0.2. m_fadeOutMaxTime must be
				// greater than zero.
				float t				= 1 - m_fadeOutTimer / m_fadeOutMaxTime;
				float a 			= Mathf.Lerp(0, m_fadeOutMaxAlpha, t); 
				Color c				= new Color(0, 0, 0, a);
				
				m_fadeOutSprite.SetColor(c);
				
				// The next phase is set up on the same frame the timer reaches 0.
				if(m_fadeOutTimer <= 0) {
					SetState(State.BoxAppear);
				}
			}
				break;
				
			case State.BoxAppear:
			{
				m_backdropTimer		= Mathf.Max(m_backdropTimer - uiDT, 0);
				// With a 0.25 s appear time and 0.1 s left, t is 0.6 and the backdrop is 0.6 of
				// its captured height. m_backdropAppearTime must be greater than zero.
				float t				= 1 - m_backdropTimer / m_backdropAppearTime;
				float h				= t * m_backdropOrigScale.y;
				
				UIUtils.SetSize(m_backdrop, m_backdrop.width, h);
				
				// The resume button grows with the same t so the two finish together.
				float hButton		= t * m_resumeButtonOrigScale.y;
				UIUtils.SetSize(m_resumeButton, m_resumeButton.width, hButton);
				
				if(m_backdropTimer <= 0) {
					SetState(State.ButtonsAppear);
				}
			}
				break;
				
			case State.ButtonsAppear:
			{
				// Starts false, so an unknown mode never reaches Idle.
				bool bAllButtonsIdle = false;
				
				switch(m_currMode) {
					case PauseScreenMode.GalaxySelection:
						bAllButtonsIdle = 	(m_quitGameButton.GetState() == CaptionButton.State.Idle) &&
											(m_titleScreenButton.GetState() == CaptionButton.State.Idle) &&
											(m_muteInGalaxySelectButton.GetState() == CaptionToggleButton.State.Idle);
						break;
						
					case PauseScreenMode.InGame:
					{
						m_titleFadeTimer	= Mathf.Max(0, m_titleFadeTimer - uiDT);
						// The title's alpha equals t, moving from 0 to 1 over m_titleFadeUpTime,
						// which must be greater than zero.
						float t				= 1 - m_titleFadeTimer/m_titleFadeUpTime;
						UIUtils.SetAlpha(m_levelTitle, t);
						
						// In-game mode also waits for the title fade to finish before going Idle.
						bAllButtonsIdle 	= 	(m_retryButton.GetState() == CaptionButton.State.Idle) &&
												(m_mapButton.GetState() == CaptionButton.State.Idle) &&
												(m_muteInGameButton.GetState() == CaptionToggleButton.State.Idle) &&
												(m_controllerLayoutButton.GetState() == CaptionButton.State.Idle) &&
												(m_youtubeButton.GetState() == CaptionButton.State.Idle) &&
												(m_titleFadeTimer <= 0);
						}
						break;
						
					default:
						Debug.LogError("Unknown/unsupported pause screen mode!");
						break;
				}	
				
				// Reaching Idle is what unlocks the Idle-guarded button handlers below.
				if(bAllButtonsIdle) {
					SetState(State.Idle);
				}
			}
				break;
			
			case State.Idle:
				break;
				
			default:
				break;
		}
		
		// All eight buttons are ticked every frame, including hidden ones and those of the other
		// mode, so their own delay and pop animations keep advancing.
		m_titleScreenButton.OnUpdate(uiDT);
		m_quitGameButton.OnUpdate(uiDT);
		m_retryButton.OnUpdate(uiDT);
		m_mapButton.OnUpdate(uiDT);
		m_controllerLayoutButton.OnUpdate(uiDT);
		m_youtubeButton.OnUpdate(uiDT);
		m_muteInGameButton.OnUpdate(uiDT);
		m_muteInGalaxySelectButton.OnUpdate(uiDT);
		
		// The shared non-modal popup is ticked here on every frame this screen updates.
		Game.Instance().GetUIScreenManager().m_nonModalPopUp.OnUpdate(uiDT);
	}
	
	/// <summary>
	/// Being pushed or uncovered restarts the intro, while being covered or popped hides
	/// everything; any other status is ignored.
	/// </summary>
	public override void OnScreenStatusChange(UIScreen.eStatus activeStatus)
	{
		switch(activeStatus)
		{
			case UIScreen.eStatus.IAmBackOnTop:
				SetState(State.FadingOut);
				break;
			case UIScreen.eStatus.IGotPushedOn:
				SetState(State.FadingOut);
				break;
			case UIScreen.eStatus.SomeoneOnTopOfMe:
				HideAll();
				break;
			case UIScreen.eStatus.IGotPoppedOff:
				HideAll();
				break;
		}
	}
	
	/// <summary>
	/// These navigation handlers act only in Idle, so presses during the intro are ignored. Each
	/// pops this screen before loading a scene.
	/// </summary>
	public void OnMapButtonHit()
	{
		if(m_currState == State.Idle) {
			Game game = Game.Instance();
			game.GetUIScreenManager().PopScreen();
			game.LoadLevel("GalaxySelectScreen");
		}
	}
	
	public void OnRetryButtonHit()
	{
		if(m_currState == State.Idle) {
			Game game = Game.Instance();
			
			// Retry skips the story and reloads the current scene by its name.
			game.SetShouldSkipStory(true);
			game.GetUIScreenManager().PopScreen();
			game.LoadLevel(Application.loadedLevelName);
		}
	}
	
	public void OnResumeButtonHit()
	{
		if(m_currState == State.Idle) {
			Game game = Game.Instance();
			game.GetUIScreenManager().PopScreen();
		}
	}
	
	public void OnReturnToTitleScreenButtonHit()
	{
		if(m_currState == State.Idle) {
			Game game = Game.Instance();
			game.GetUIScreenManager().PopScreen();
			game.LoadLevel("TitleScreen");
		}
	}
	
	public void OnQuitGameButtonHit()
	{
		// Quitting is also limited to the Idle state.
		if(m_currState == State.Idle) {
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Not gated on Idle. A toggle state of 0 means sound is on, and any other value saves muted;
	/// for example, StateNum 1 calls SetMuteState(true).
	/// </summary>
	public void OnAudioToggleButtonHit()
	{
		int state = 0;
		switch(m_currMode) {
			case PauseScreenMode.GalaxySelection:
				state = m_muteInGalaxySelectButton.m_button.StateNum;
				break;
			
			case PauseScreenMode.InGame:
				state = m_muteInGameButton.m_button.StateNum;
				break;
			
			default:
				Debug.LogError("Unknown/unsupported mode encountered!");
				break;
		}
		
		bool bNotMuted = 0 == state;
		Game.Instance().GetSaveManager().SetMuteState(!bNotMuted);
	}
	
	public void OnUnlockCheatButtonHit()
	{
		// Requires developer features and an assigned button. It writes collectable totals, then
		// sets the three star flags for this level and for every level returned by
		// GetLevelsInThisStar.
		if(Game.DeveloperFeaturesEnabled() && (null != m_DEVONLY_cheatButton)) {
			Debug.Log("CHEATER!");
			PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", 9999);
			PlayerPrefs.SetInt("TotalValueOfFlamingCollectablesSecured", 1000);
			// Star keys are the level name followed by a fixed suffix, the same keys that
			// OnClearThisLevelDataButtonHit resets to 0.
			PlayerPrefs.SetInt(Application.loadedLevelName + "CompletedStar", 1);
			PlayerPrefs.SetInt(Application.loadedLevelName + "CollectablesStar", 1);
			PlayerPrefs.SetInt(Application.loadedLevelName + "TimeStar", 1);
			
			List< string > siblingLevels = Game.Instance().GetLevelsInThisStar();
			foreach(string nextLevel in siblingLevels) {
				PlayerPrefs.SetInt(nextLevel + "CompletedStar", 1);
				PlayerPrefs.SetInt(nextLevel + "CollectablesStar", 1);
				PlayerPrefs.SetInt(nextLevel + "TimeStar", 1);
			}
		}
	}
	
	public void OnToggleHUDButtonHit()
	{
		// Only toggles the HUD when developer features are on and a game screen exists.
		if(Game.DeveloperFeaturesEnabled() && (null != m_DEVONLY_toggleHUDButton)) {
			Debug.Log("Toggling HUD visibility!");
			GameScreen game = Game.Instance().GetUIScreenManager().m_gameScreen;
			if(null != game) {
				game.ToggleHUDVisible();
			}
		}
	}
	
	public void OnClearAllDataButtonHit()
	{
		// Wipes all save data through the save manager.
		if(Game.DeveloperFeaturesEnabled() && (null != m_DEVONLY_clearAllDataButton)) {
			Debug.Log("CLEARED ALL DATA!");
			Game.Instance().GetSaveManager().ClearSaveData();
		}
	}
	
	public void OnClearThisLevelDataButtonHit()
	{
		// Resets collectables progress and sets this level's three star flags back to 0.
		if(Game.DeveloperFeaturesEnabled() && (null != m_DEVONLY_clearThisLevelDataButton)) {
			Debug.Log("CLEARED THIS LEVEL DATA!");
			Game.Instance().GetCollectablesManager().ResetSaveProgress();
			PlayerPrefs.SetInt(Application.loadedLevelName + "CompletedStar", 0);
			PlayerPrefs.SetInt(Application.loadedLevelName + "TimeStar", 0);
			PlayerPrefs.SetInt(Application.loadedLevelName + "CollectablesStar", 0);
		}
	}
	
	public void OnSwapPadLayoutButtonHit()
	{
	}
	
	/// <summary>
	/// Only with developer features enabled: logs the player's position to four decimals if the
	/// logger is active, then shows the feedback dialog.
	/// </summary>
	public void OnImStuckButtonHit()
	{
		if(Game.DeveloperFeaturesEnabled()) {
			Debug.Log("PLAYER WAS TOTALLY STUCK!");
			
			Transform playerTransform	= Game.Instance().GetPlayerObject().transform;
			if(!Gamelogger.LoggerDisabled()) { 
				Gamelogger.Log("PlayerStuck", playerTransform.position.ToString("0.0000") );	
			}
			
			UIScreenManager uiManager	= Game.Instance().GetUIScreenManager();
			FeedbackDialogBox fdb 		= uiManager.m_feedbackDialogBox;
			// The return delegate is set before the push so the dialog can send the player back to
			// galaxy selection.
			fdb.SetReturnDelegate(this.ImStuckDialogReturnToGalaxyScreen);
			uiManager.PushScreen(uiManager.m_feedbackDialogBox);
		}
	}
	
	/// <summary>
	/// Used as the feedback dialog's return delegate; it loads the galaxy select scene.
	/// </summary>
	void ImStuckDialogReturnToGalaxyScreen() {
		Game game 					= Game.Instance();
		game.LoadLevel("GalaxySelectScreen");
	}
			
	/// <summary>
	/// Not gated on Idle. The pause screen pops itself and then pushes the layout screen, so it is
	/// removed rather than covered.
	/// </summary>
	public void OnControllerLayoutButtonHit()
	{
		Game game 					= Game.Instance();
		UIScreenManager uiManager 	= game.GetUIScreenManager();	
		
		uiManager.PopScreen();
		uiManager.PushScreen(uiManager.m_controllerLayoutScreen);
	}
	
	public void OnYoutubeButtonHit()
	{
		// An empty per-level link falls back to a fixed video link, and the link is opened only
		// when the network is reachable.
		string videoUrl		= Game.Instance().GetYoutubeURLForLevelName(Application.loadedLevelName);
		if(videoUrl.Equals(string.Empty)) {
			videoUrl		= "http://www.youtube.com/watch?v=oHg5SJYRHA0";
		}
		if(iPhoneSettings.internetReachability != iPhoneNetworkReachability.NotReachable) {
			Application.OpenURL(videoUrl);
		}
	}
	
	/*
		Overrides from UIScreen
	*/
	public override bool PausesGame()
	{
		// Reports to the screen system that this screen pauses the game.
		return true;
	}
	
	public override bool HandleSystemEvent(SystemEvent evt)
	{
		// The exact-type match means subclasses of the back-button event are not handled. Back
		// acts as Map in game and as Title in galaxy selection.
		if(typeof(SystemEvent_BackButtonPressed) == evt.GetType()) {
			switch(m_currMode) {
				case PauseScreenMode.InGame:
					OnMapButtonHit();
					break;
				
				case PauseScreenMode.GalaxySelection:
					OnReturnToTitleScreenButtonHit();
					break;
				
				default:
					Debug.LogError("Unknown/unsupported mode encountered!");
					break;
			}
			
			// Back is reported as handled even outside Idle, where the called handler does
			// nothing.
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Each of these four forwards a press to its PowerUpIcon, which decides what to show from its
	/// state.
	/// </summary>
	public void OnPowerUpHit_ForceField()
	{
		m_powerUpFFBreaker.OnButtonPressed();
	}
	
	public void OnPowerUpHit_Invincibility()
	{
		m_powerUpInvincibility.OnButtonPressed();
	}
	
	public void OnPowerUpHit_Magnet()
	{
		m_powerUpMagnet.OnButtonPressed();
	}
	
	public void OnPowerUpHit_ScrapBonus()
	{
		m_powerUpScrapBonus.OnButtonPressed();
	}
	
}	// END of class PauseScreen
