using System;
using UnityEngine;

//
[AddComponentMenu("UI/Screens/Title Screen")]
public class TitleScreen : UIScreen
{
	/// <summary>
	/// Full-screen overlay whose alpha is driven to cover or reveal the scene during the splash and
	/// space fades.
	/// </summary>
	public SimpleSprite m_fadeSprite;

	/// <summary>
	/// Shown behind the splash during LorleTecSplashFadeUp and hidden again once SpaceFadeIn
	/// updates.
	/// </summary>
	public SimpleSprite m_lorleTecBackdrop;
	/// <summary>
	/// Taken from the splash prefab instantiated in Start; stays null if that prefab holds no
	/// SimpleSprite.
	/// </summary>
	private SimpleSprite m_lorleTecSplashScreen;
	private SpriteText m_lorleTecSplashText;
	float m_splashTextFadeTimer;						//	fade-up timer - different from m_idleTimer
	
	/// <summary>
	/// Shared countdown reused by the splash, space and outline-idle states; each SetState entry
	/// reloads it with that state's duration.
	/// </summary>
	private float m_idleTimer;

	public SimpleSprite m_titleOutlineSprite;
	public SimpleSprite m_titleFilledInSprite;
	/// <summary>
	/// Used only by OutlineFadesIn, where the outline alpha is 1 minus this timer over
	/// m_outlineFadeInTime.
	/// </summary>
	private float m_outlineFadeInTimer;					//	Because sometimes you just want to make up your own words.
	
	public Transform m_titleTargetPos;
	/// <summary>
	/// Resting Y of the title outline, captured in Start before anything moves it; OutlineFadesIn
	/// snaps the title back here so each run of the intro starts from the same height.
	/// </summary>
	private float m_titleOrigPosY;
	/// <summary>
	/// Counts down during NameMoveUp and sets both the title's slide progress and the filled
	/// sprite's alpha.
	/// </summary>
	private float m_moveTimer;

	//
	public CaptionButton m_playButton;
	
	public CaptionButton m_optionsButton;
	/// <summary>
	/// Rolled out and in by the options button; its timings and sounds are set once in Start.
	/// </summary>
	public TickerTapeButtonStrip m_optionsButtonStrip;
	
	public CaptionButton m_socialButton;
	public TickerTapeButtonStrip m_socialButtonStrip;
	
	/// <summary>
	/// Toggle state 0 means sound on and 1 means muted, matching how ButtonsAppear sets it from the
	/// saved mute flag.
	/// </summary>
	public UIStateToggleBtn m_audioToggle;
	
	//
	private CreditsScreen m_creditsScreen;

	public UIButton m_shopButton;									//	Goes to the store.
	/// <summary>
	/// Only its Y is used: the shop button starts at this height and slides to the height it had in
	/// Start.
	/// </summary>
	public Transform m_shopOffscreenPos;
	/// <summary>
	/// Y captured in Start from the button's placed position and used as the slide destination in
	/// ShopButtonAppear.
	/// </summary>
	private float m_shopButtonDestYPos;
	/// <summary>
	/// Counts down from m_shopButtonMoveInTime during ShopButtonAppear.
	/// </summary>
	private float m_shopButtonTimer;

	//	Sounds
	public AudioClip m_tickerTapeRollOutSound;
	public AudioClip m_tickerTapeRollInSound;
	
	public AudioClip m_creditsButtonPressedSound;
	public AudioClip m_audioTogglePressedSound;
	public AudioClip m_deleteDataPressedSound;
	public AudioClip m_lorleTecPressedSound;
	public AudioClip m_facebookPressedSound;
	public AudioClip m_twitterPressedSound;
	
	public AudioClip m_startButtonPressedSound;
	
	//
	public SpriteText m_buildNumber;
	
	public SimpleSprite m_backdrop;
	public StoryScreen m_storyScreen;
	
	//
	public float m_splashFadeUpTime = 0.5f;
	/// <summary>
	/// The fade-up, fade-down and text fade-up times divide the matching timers in OnUpdate to give
	/// an alpha, so each must be above zero.
	/// </summary>
	public float m_splashIdleTime = 2.0f;
	public float m_splashFadeDownTime = 0.25f;
	public float m_splashTextFadeUpTime = 0.25f;

	public float m_spaceFadeInTime = 0.25f;										//	how fast underlying space fades in.
	public float m_spaceIdleTime = 0.5f;
	/// <summary>
	/// m_spaceFadeInTime, m_outlineFadeInTime, m_titleMoveToTargetTime and m_shopButtonMoveInTime
	/// are also divisors in OnUpdate's progress math.
	/// </summary>
	public float m_outlineFadeInTime = 0.5f;											//	how fast outline fades in.
	public float m_outlineAppearedIdleTime = 0.5f;										//	how long outline idles after it's done fading in.
	public float m_titleMoveToTargetTime = 0.35f;										//	time it takes the title to move from intermediate spot to final (n.b. this is all tied in with title's sound effect)
	
	public float m_buttonPrepDelayMax = 0.15f;									//	how long each button waits before starting it's riseTimer.  (Delay is staggered - first button waits the longest)
	public float m_buttonMaxScale = 1.5f;
	/// <summary>
	/// Passed with m_buttonMaxScale and m_buttonFallTimerMax to each CaptionButton and to both
	/// strips through SetStats.
	/// </summary>
	public float m_buttonRiseTimerMax = 0.15f;
	public float m_buttonFallTimerMax = 0.1f;
	/// <summary>
	/// The play button gets a prep delay of zero, so it starts rising before the options and social
	/// buttons.
	/// </summary>
	public float m_subButtonPrepDelay = 0.25f;											//	Less time that OptionsButton and SocialButton should wait, because they're small.

	public float m_tickerTimeToRollOut = 0.2f;
	public float m_tickerTimeToRollIn = 0.15f;			//	seconds taken to roll in and out.
			
	public float m_shopButtonMoveInTime = 0.5f;							//	how fast Shop Button moves into position.

	/// <summary>
	/// Written into the splash prefab's SpriteText in Start, then faded in during
	/// LorleTecSplashIdle.
	/// </summary>
	public string m_copyrightText = "Copyright 2011 Northwind Games, Inc.\nNorthwind Games and its logo are trademarks of Northwind Games, Inc.";

	// Use this for initialization
	void Start ()
	{
		//	Make sure we don't see anything
		HideAll();
		
		//
		m_titleOrigPosY = m_titleOutlineSprite.transform.position.y;
		
		//
		m_shopButtonDestYPos = m_shopButton.transform.position.y;

		//	Set Button Stats
		m_optionsButtonStrip.SetStats(m_tickerTimeToRollOut, m_tickerTimeToRollIn, 0.0f, m_buttonMaxScale, m_buttonRiseTimerMax, m_buttonFallTimerMax,
									m_tickerTapeRollOutSound, m_tickerTapeRollInSound);
		// Both strips receive the same roll timings, scale and rise/fall times and the same roll
		// sounds.
		m_socialButtonStrip.SetStats(m_tickerTimeToRollOut, m_tickerTimeToRollIn, 0.0f, m_buttonMaxScale, m_buttonRiseTimerMax, m_buttonFallTimerMax,
									m_tickerTapeRollOutSound, m_tickerTapeRollInSound);

		//	Credits screen - will be pushed on top of our own when we're activated.
		m_creditsScreen = null;

		{
			// The credits prefab is instantiated once here and kept for OnCreditsButtonHit, which
			// pushes it atop this screen.
			string creditsResPath = "Framework/Credits Screen 4_3";
			GameObject creditsObject = (GameObject)Instantiate(Resources.Load(creditsResPath));
			// If the prefab is found but holds no CreditsScreen, m_creditsScreen stays null.
			if (null != creditsObject)
			{
				CreditsScreen creditsScreen = creditsObject.GetComponentInChildren<CreditsScreen>();
				if (null != creditsScreen)
				{
					m_creditsScreen = creditsScreen;
				}
			}
		}

		//	Splash logo
		m_lorleTecSplashScreen = null;
		// The suffix comes from GetSplashScreenSuffixForPlatform, so pad and non-pad devices load
		// different splash prefabs.
		string splashResPath = "Splash Screens/LorleTec/LorleTecSplashScreen" + GetSplashScreenSuffixForPlatform();
		GameObject splashObject = (GameObject)Instantiate(Resources.Load(splashResPath));
		if (null != splashObject)
		{
			SimpleSprite splashScreen = splashObject.GetComponentInChildren<SimpleSprite>();
			if (null != splashScreen)
			{
				m_lorleTecSplashScreen = splashScreen;
				// Kept hidden until LorleTecSplashFadeUp reveals it.
				m_lorleTecSplashScreen.Hide(true);
			}
			SpriteText splashText = splashObject.GetComponentInChildren<SpriteText>();
			if (null != splashText)
			{
				m_lorleTecSplashText = splashText;
				m_lorleTecSplashText.Text = m_copyrightText;
				m_lorleTecSplashText.Hide(true);
			}
		}

		//	Set to ourself (we're a child of the UIScreenManager game object, so we'll be found)
		Game.Instance().GetUIScreenManager().PushScreen(this);
		
		//
		if (Game.Instance().GetIsAmazonVersion())
		{
			// When Game reports this build variant, the whole shop button hierarchy is
			// deactivated; the state machine still passes through ShopButtonAppear afterward.
			m_shopButton.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Returns the suffix appended to the splash prefab path: one value when RFPlatform reports a
	/// pad device, the other for every other device.
	/// </summary>
	private string GetSplashScreenSuffixForPlatform()
	{
		if (RFPlatform.IsAndroidPad())
		{
			return "_iPad";
		}
		else
		{
			return "_iPhone_NonRetina";
		}
	}

	/// Came or went from top of stack
	/*virtual*/ public override void OnScreenStatusChange(UIScreen.eStatus activeStatus)
	{
		// Being pushed on and coming back on top both start the intro: the splash plays only while
		// Game's shown-splash flag is clear, and since that flag is set here as the splash begins,
		// every later activation jumps straight to SpaceFadeIn. Being popped off or covered hides
		// everything.
		switch (activeStatus)
		{
		case UIScreen.eStatus.IAmBackOnTop:
			if (Game.Instance().AlreadyShownSplashScreens()) 
			{
				SetState(State.SpaceFadeIn);
			}
			else
			{
				Game.Instance().SetShownSplashScreens(true);
				SetState(State.LorleTecSplashFadeUp);
			}
			break;
		case UIScreen.eStatus.IGotPushedOn:
			//Hide tapjoy banner if it's on for the back button
			TapJoyInterface tapjoyManager = Game.Instance().GetTapJoy();
			tapjoyManager.ShowBanner(false);
			
			if (Game.Instance().AlreadyShownSplashScreens()) 
			{
				SetState(State.SpaceFadeIn);
			}
			else
			{
				Game.Instance().SetShownSplashScreens(true);
				SetState(State.LorleTecSplashFadeUp);
			}
			break;
		case UIScreen.eStatus.IGotPoppedOff:
			SetState(State.HideForOtherScreen);
			break;
		case UIScreen.eStatus.SomeoneOnTopOfMe:
			SetState(State.HideForOtherScreen);
			break;
		}
	}

	//
	//
	private enum State
	{
		/// <summary>
		/// Intro steps in their usual running order; each timed state hands off to the next from
		/// OnUpdate, while HideForOtherScreen and GoToGalaxyMap are entered from outside that
		/// chain.
		/// </summary>
		LorleTecSplashFadeUp = 0,
		LorleTecSplashIdle,
		LorleTecSplashFadeDown,
		SpaceFadeIn,
		ViewOfSpace,
		OutlineFadesIn,
		OutlineIdle,
		NameMoveUp,
		/// <summary>
		/// Entered when NameMoveUp ends and the purchases manager reports the normal pack; its
		/// SetState entry moves on to ButtonsAppear at once, so it never stays current.
		/// </summary>
		LiteVersionReminder,
		ButtonsAppear,
		ShopButtonAppear,
		Idle,
		HideForOtherScreen,
		GoToGalaxyMap
	}
	
	/// <summary>
	/// Read by OnUpdate and QuitGameQuery; only SetState writes it.
	/// </summary>
	private State m_currState;
	/// <summary>
	/// Runs one-off entry actions for destState; per-frame progress lives in OnUpdate. m_currState
	/// is assigned first, so after a nested SetState call, such as the one LiteVersionReminder
	/// makes, the nested state is left current.
	/// </summary>
	private void SetState(State destState)
	{
		m_currState = destState;
		
		switch (m_currState)
		{
		case State.LorleTecSplashFadeUp:
			// HideAll runs before the overlay and splash are shown, so nothing from an earlier run
			// stays visible under the splash.
			HideAll();
			m_fadeSprite.Hide(false);
			m_lorleTecSplashScreen.Hide(false);
			// The overlay starts opaque; OnUpdate fades it out to reveal the splash.
			UIUtils.SetAlpha(m_fadeSprite, 1.0f);
			m_idleTimer = m_splashFadeUpTime;
			break;
		case State.LorleTecSplashIdle:
			// With the debugger on, this shows the resize controls and records the splash sprite
			// they act on.
			SetupForSplashDebug(m_lorleTecSplashScreen);
			m_idleTimer = m_splashIdleTime;
			m_lorleTecSplashText.Hide(false);
			// The text starts transparent and fades in over m_splashTextFadeUpTime, apart from the
			// idle duration.
			UIUtils.SetAlpha(m_lorleTecSplashText, 0.0f);
			m_splashTextFadeTimer = m_splashTextFadeUpTime;
			break;
		case State.LorleTecSplashFadeDown:
			// The debug controls are hidden as the fade-down begins, whether or not they were
			// shown.
			SetSplashDebugHidden(true);
			m_idleTimer = m_splashFadeDownTime;
			break;
		case State.SpaceFadeIn:
			// Same opaque-overlay start as the splash fade-up, but without the splash sprite.
			HideAll();
			m_fadeSprite.Hide(false);
			UIUtils.SetAlpha(m_fadeSprite, 1.0f);
			m_idleTimer = m_spaceFadeInTime;
		    break;
		case State.ViewOfSpace:
			// The overlay is fully transparent, so only space shows during the pause.
			UIUtils.SetAlpha(m_fadeSprite, 0.0f);
			m_idleTimer = m_spaceIdleTime;
			break;
		case State.OutlineFadesIn:
			Vector3 titlePos = m_titleOutlineSprite.transform.position;
			// Snaps the outline back to its Start Y, so the NameMoveUp slide always begins from
			// the same height even after an earlier run left it at the target.
			m_titleOutlineSprite.transform.position = new Vector3(titlePos.x, m_titleOrigPosY, titlePos.z);
			m_outlineFadeInTimer = m_outlineFadeInTime;
			m_titleOutlineSprite.Hide(false);
			UIUtils.SetAlpha(m_titleOutlineSprite, 0.0f);
			break;
		case State.OutlineIdle:
			m_idleTimer = m_outlineAppearedIdleTime;
		    break;
		    
		case State.NameMoveUp:
			m_moveTimer = m_titleMoveToTargetTime;
			m_titleFilledInSprite.Hide(false);
			// The filled title starts transparent and reaches full alpha exactly when the slide
			// ends, since both use the same progress value.
			UIUtils.SetAlpha(m_titleFilledInSprite, 0.0f);
			
			OpenFeintControllerBasic controller = OpenFeintControllerBasic.Instance();
			break;

		case State.LiteVersionReminder:

			SetState(State.ButtonsAppear);
			break;

		case State.ButtonsAppear:
			bool audioState = Game.Instance().GetSaveManager().GetMuteState();
			// A saved mute value of true maps to toggle state 1, the same mapping OnAudioToggleHit
			// reads back.
			m_audioToggle.SetToggleState((audioState == true) ? 1 : 0, true);
			
			// Each button is forced to Hidden before SetStats and PrepDelay, so its rise animation
			// restarts from the beginning.
			m_playButton.SetState(CaptionButton.State.Hidden);
			m_playButton.SetStats(0, m_buttonMaxScale, m_buttonRiseTimerMax, m_buttonFallTimerMax, true);
			m_playButton.SetState(CaptionButton.State.PrepDelay);

			m_optionsButton.SetState(CaptionButton.State.Hidden);
			m_socialButton.SetState(CaptionButton.State.Hidden);
			
			// The sub-buttons wait m_subButtonPrepDelay while the play button waits zero, which
			// staggers the pop-in.
			m_optionsButton.SetStats(m_subButtonPrepDelay, m_buttonMaxScale, m_buttonRiseTimerMax, m_buttonFallTimerMax, false);
			m_optionsButton.SetState(CaptionButton.State.PrepDelay);
			m_socialButton.SetStats(m_subButtonPrepDelay, m_buttonMaxScale, m_buttonRiseTimerMax, m_buttonFallTimerMax, false);
			m_socialButton.SetState(CaptionButton.State.PrepDelay);
			break;
			
		case State.ShopButtonAppear:
			//
			m_shopButtonTimer = m_shopButtonMoveInTime;
			
			//	Start it at the appropriate height, it slides out from there...
			Vector3 shopButtonPos = new Vector3(m_shopButton.transform.position.x, m_shopOffscreenPos.transform.position.y, m_shopButton.transform.position.z);
			// The button is placed at the offscreen height before it is shown, so it is never seen
			// at its final spot before sliding.
			m_shopButton.Hide(false);
			m_shopButton.transform.position = shopButtonPos;
			
			break;
			
		case State.Idle:
			// The build number appears automatically in Idle when developer features are on,
			// without the hidden press sequence.
			if (Game.DeveloperFeaturesEnabled())
			{
				SetBuildNumberStatus(BuildNumberStatus.Shown);
			}
			break;
			
		case State.GoToGalaxyMap:
			//	Delete our current star value (so galaxy select screen doesn't apply for a focus)
			PlayerPrefs.DeleteKey("CurrentStarName");
			
			//
			HideButtons();
			// Only the buttons are hidden; OnUpdate then waits in this state for the story screen
			// to leave the stack.
			break;

		case State.HideForOtherScreen:
			// A covered or popped screen keeps no visible parts; the next activation rebuilds them
			// through the intro states.
			HideAll();
			break;
			
		default:
			Debug.LogError("Unknown/unsupported state encountered!");
			break;
		}
	}
			
	///
	public override void OnUpdate(float uiDT)
	{
		//	Shared buttons
		m_playButton.OnUpdate(uiDT);

		// Buttons and strips advance every frame whatever the state, so their own delays and
		// animations run apart from the title's timers.
		m_optionsButton.OnUpdate(uiDT);
		m_optionsButtonStrip.OnUpdate(uiDT);

		m_socialButton.OnUpdate(uiDT);
		m_socialButtonStrip.OnUpdate(uiDT);

		//
		switch (m_currState)
		{
		case State.LorleTecSplashFadeUp:
			{
				// Checked on every frame of the fade-up; SetCamera is called only when a sprite's
				// camera differs from the manager's GUI camera.
				Camera guiCam = Game.Instance().GetUIScreenManager().GetGUICamera();
				if (m_lorleTecSplashScreen.camera != guiCam)
				{
					m_lorleTecSplashScreen.SetCamera(guiCam);
				}
				if (m_fadeSprite.camera != guiCam)
				{
					m_fadeSprite.SetCamera(guiCam);
				}

				m_fadeSprite.Hide(false);
				m_lorleTecBackdrop.Hide(false);
				// Clamped at zero so the alpha never goes negative and the <= 0 check is reached.
				m_idleTimer = Mathf.Max(0.0f, m_idleTimer - uiDT);
				// The overlay alpha falls from 1 to 0: with a 0.5 s fade-up and 0.2 s elapsed, the
				// timer is 0.3 and the alpha is 0.6.
				float fadeAlpha = m_idleTimer / m_splashFadeUpTime;
				UIUtils.SetAlpha(m_fadeSprite, fadeAlpha);
				if (m_idleTimer <= 0.0f)
				{
					SetState(State.LorleTecSplashIdle);
				}
			}
			break;
		case State.LorleTecSplashIdle:
			UpdateSplashDebug();
		
			m_idleTimer = Mathf.Max(0.0f, m_idleTimer - uiDT);
			m_splashTextFadeTimer = Mathf.Max(0.0f, m_splashTextFadeTimer - uiDT);
			// The text alpha rises from 0 to 1: with a 0.25 s text fade and 0.1 s elapsed, the
			// timer is 0.15 and the alpha is 0.4; once the timer clamps at zero the text stays
			// opaque.
			float textAlpha = 1.0f - (m_splashTextFadeTimer / m_splashTextFadeUpTime);
			UIUtils.SetAlpha(m_lorleTecSplashText, textAlpha);
 
			// The splash leaves only after the idle timer ends and, with the debugger on, only
			// after SplashDebugOKPressed has set the advance flag.
			if (m_idleTimer <= 0.0f)
			{
				bool doAct = true;
				
				if (m_useSplashDebugger)
				{
					doAct = m_splashDebugAdvance;
				}
				
				if (doAct)
				{
					SetState(State.LorleTecSplashFadeDown);
				}
			}
			break;
		case State.LorleTecSplashFadeDown:
			m_idleTimer = Mathf.Max(0.0f, m_idleTimer - uiDT);
			// The overlay now fades back in from 0 to 1: with 0.25 s and 0.1 s elapsed, the timer
			// is 0.15 and the alpha is 0.6.
			float glowAlpha = 1.0f - (m_idleTimer / m_splashFadeDownTime);
			UIUtils.SetAlpha(m_fadeSprite, glowAlpha);
			
			if (m_idleTimer <= 0.0f)
			{
				// The splash and its text are hidden only once the overlay fully covers them.
				m_lorleTecSplashScreen.Hide(true);
				m_lorleTecSplashText.Hide(true);

				//	Now start.
				SetState(State.SpaceFadeIn);
			}
			break;
			
		case State.SpaceFadeIn:
			m_lorleTecBackdrop.Hide(true);
			Camera backdropCam = Game.Instance().GetUIScreenManager().GetGUICamera();
			// The backdrop is moved onto the GUI camera only when it is on a different one.
			if (m_backdrop.camera != backdropCam)
			{
				m_backdrop.SetCamera(backdropCam);
			}
			
			m_idleTimer = Mathf.Max(m_idleTimer - uiDT, 0.0f);
			
			// Same opaque-to-clear fade as the splash fade-up, now revealing the space backdrop.
			float backAlpha = m_idleTimer / m_spaceFadeInTime;
			UIUtils.SetAlpha(m_fadeSprite, backAlpha);
			
			if (m_idleTimer <= 0.0f)
			{
				SetState(State.ViewOfSpace);
			}
			break;
		    
		case State.ViewOfSpace:
			m_idleTimer = Mathf.Max(m_idleTimer - uiDT, 0.0f);
			if (m_idleTimer <= 0.0f)
			{
				SetState(State.OutlineFadesIn);
			}
			break;

		case State.OutlineFadesIn:
			m_outlineFadeInTimer = Mathf.Max(m_outlineFadeInTimer - uiDT, 0.0f);
			
			// The outline alpha rises from 0 to 1 as the timer drains.
			float alpha = 1.0f - (m_outlineFadeInTimer / m_outlineFadeInTime);
			UIUtils.SetAlpha(m_titleOutlineSprite, alpha);

			if (m_outlineFadeInTimer <= 0.0f)
			{
				SetState(State.OutlineIdle);
			}
			break;

		case State.OutlineIdle:
			m_idleTimer = Mathf.Max(m_idleTimer - uiDT, 0.0f);
			if (m_idleTimer <= 0.0f)
			{
				SetState(State.NameMoveUp);
			}
			break;

		case State.NameMoveUp:
			//
			m_moveTimer = Mathf.Max(m_moveTimer - uiDT, 0.0f);
			float moveAlpha = 1.0f - m_moveTimer / m_titleMoveToTargetTime;
			
			// Source and destination share the current X and Z, so only Y moves: at a moveAlpha of
			// 0.5 the title sits halfway between m_titleOrigPosY and the target's Y.
			Vector3 src = new Vector3(m_titleOutlineSprite.transform.position.x, m_titleOrigPosY, m_titleOutlineSprite.transform.position.z);
			Vector3 dest = new Vector3(src.x, m_titleTargetPos.position.y, src.z);
			Vector3 inBetween = Vector3.Lerp(src, dest, moveAlpha);
			m_titleOutlineSprite.transform.position = inBetween;
			
			UIUtils.SetAlpha(m_titleFilledInSprite, moveAlpha);
			
			//
			if (m_moveTimer <= 0.0f)
			{
				// Both outcomes end in ButtonsAppear, since LiteVersionReminder forwards at once.
				if (Game.Instance().GetPurchasesManager().HasNormalPack())
				{
					SetState(State.LiteVersionReminder);
				}
				else
				{
					SetState(State.ButtonsAppear);
				}
			}
			break;

		case State.LiteVersionReminder:
			break;

		case State.ButtonsAppear:
			// The intro advances only when the play button, which has no prep delay, reports Idle;
			// the sub-buttons may still be animating.
			if (m_playButton.GetState() == CaptionButton.State.Idle)
			{
				SetState(State.ShopButtonAppear);
			}
			break;

		case State.ShopButtonAppear:
			//
			m_shopButtonTimer = Mathf.Max(m_shopButtonTimer - uiDT, 0.0f);
			
			// With a 0.5 s move time and 0.25 s left, the alpha is 0.5 and the button is halfway
			// from the offscreen Y to its Start Y.
			float shopButtonMoveAlpha = 1.0f - m_shopButtonTimer / m_shopButtonMoveInTime;
			
			//	We work off the constant x-pos from prefab
			Vector3 shopButtonSrc = new Vector3(m_shopButton.transform.position.x, m_shopOffscreenPos.transform.position.y, m_shopButton.transform.position.z);
			Vector3 shopButtonDest = new Vector3(shopButtonSrc.x, m_shopButtonDestYPos, shopButtonSrc.z);
			Vector3 shopButtonInBetween = Vector3.Lerp(shopButtonSrc, shopButtonDest, shopButtonMoveAlpha);
			m_shopButton.transform.position = shopButtonInBetween;

			//
			if (m_shopButtonTimer <= 0.0f)
			{
				SetState(State.Idle);
			}
			break;

		case State.Idle:
			break;

		case State.GoToGalaxyMap:
			// Polled every frame; the level is loaded only once the story screen is not on the
			// stack, so a story requested by OnPlayButtonHit plays out first.
			if (!Game.Instance().GetUIScreenManager().IsScreenOnStack(m_storyScreen))
			{
				Game.Instance().LoadLevel("GalaxySelectScreen");
			}
			break;

		case State.HideForOtherScreen:
			break;

		default:
			Debug.LogError("Unknown/unsupported state encountered!");
			break;
		}
	}

	///
	private void HideAll()
	{
		// Hides the debug controls, overlay, both title sprites, splash backdrop, build number and
		// all buttons; the splash sprite and its text are left to the splash states.
		SetSplashDebugHidden(true);

		//	Fade Sprite
		m_fadeSprite.Hide(true);
		
		//	Logo
		m_titleOutlineSprite.Hide(true);
		m_titleFilledInSprite.Hide(true);
		
		//	Splash logo
		m_lorleTecBackdrop.Hide(true);
		
		//	May or may not exist in prefab
		if (null != m_buildNumber)
		{
			// This also resets the hidden build-number sequence to its start.
			SetBuildNumberStatus(BuildNumberStatus.Hidden);
		}
		
		HideButtons();
	}
	
	///
	private void HideButtons()
	{
		//	Play Button
		m_playButton.SetState(CaptionButton.State.Hidden);
		// Each CaptionButton gets both its logical Hidden state and a visual hide; the strips only
		// have their state set.
		m_playButton.Hide(true);

		//	Options Button
		m_optionsButton.SetState(CaptionButton.State.Hidden);
		m_optionsButton.Hide(true);
		m_optionsButtonStrip.SetState(TickerTapeButtonStrip.State.Hidden);
		
		//	Social Button
		m_socialButton.Hide(true);
		m_socialButton.SetState(CaptionButton.State.Hidden);
		m_socialButtonStrip.SetState(TickerTapeButtonStrip.State.Hidden);
		
		//	Shop
		m_shopButton.Hide(true);
	}
	

	///
	/// Click Handlers
	///
	void OnPlayButtonHit()
	{
		//
		Game.Instance().GetUIScreenManager().PlayUIOneShot(m_startButtonPressedSound);
		
		//
		bool shouldFade = KickoffStory(false);
		// When RequestToShow reports that the story will show, everything is hidden behind an
		// opaque overlay; either way the screen then waits in GoToGalaxyMap.
		if (shouldFade == true)
		{
			HideAll();
			m_fadeSprite.Hide(false);
			UIUtils.SetAlpha(m_fadeSprite, 1.0f);
		}
		
		//
		SetState(State.GoToGalaxyMap);
	}

	/// <summary>
	/// Plays the start sound and pushes a newly instantiated store screen.
	/// </summary>
	void OnShopButtonHit()
	{
		Game.Instance().GetUIScreenManager().PlayUIOneShot(m_startButtonPressedSound);
		
		ShowStoreInterface();
	}
	
	void OnOptionsButtonHit()
	{
		// CloseOptionsTickerTape makes this same call when the strip is appearing or idle.
		m_optionsButtonStrip.OnActivate();
	}
	
	void OnSocialButtonHit()
	{
		m_socialButtonStrip.OnActivate();
	}

	void OnAudioToggleHit()
	{
		// Feeds this press into the hidden build-number sequence before the mute change.
		UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons.AudioToggle);

		int state = m_audioToggle.StateNum;					//	0 is on
		// Any nonzero state means mute; with state 1, doMute is true.
		bool doMute = !(0 == state);

		// The click plays before muting when sound is turned off and after unmuting when it is
		// turned on, so in both directions it falls on the unmuted side of the change.
		if (doMute)
		{
			Game.Instance().GetUIScreenManager().PlayUIOneShot(m_audioTogglePressedSound);
		}
				
		Game.Instance().GetSaveManager().SetMuteState(doMute);
		if (!doMute)
		{
			Game.Instance().GetUIScreenManager().PlayUIOneShot(m_audioTogglePressedSound);
		}
	}
	
	void OnCreditsButtonHit()
	{
		// A press reported as Invalid sends the hidden sequence back to Hidden.
		UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons.Invalid);
		Game.Instance().GetUIScreenManager().PlayUIOneShot(m_creditsButtonPressedSound);
		
		//	Push atop ourself.
		Game.Instance().GetUIScreenManager().PushScreen(m_creditsScreen);
	}
	
	void OnStoryButtonHit()
	{
		// Passes true, where OnPlayButtonHit passes false; the returned value is not used here.
		KickoffStory(true);			//	Force the show.
	}
	
	/// <summary>
	/// First of two confirmation dialogs; save data is cleared only when Yes is chosen in both.
	/// </summary>
	void OnDeleteButtonHit()
	{
		Game.Instance().GetUIScreenManager().PlayUIOneShot(m_deleteDataPressedSound);
		
		UIScreenManager screenManager = Game.Instance().GetUIScreenManager();
		// The manager holds one shared dialog that is reconfigured on each use, so the title,
		// captions and delegates of any earlier dialog are overwritten here.
		GenericDialogBox dialog_first = screenManager.m_genericDialogScreen;
		
		dialog_first.SetTitleText(Language.Get("DeleteProgress"));
		dialog_first.SetBodyText(Language.Get("DeleteProgressText"));
		
		dialog_first.SetLayoutType(GenericDialogBox.ButtonLayout.TwinSmall);
		dialog_first.SetTinting(GenericDialogBox.Tinting.Warning);
		
		CaptionButton button0 = dialog_first.GetButtonForIndex(0);
		button0.m_caption.Text = Language.Get("YesText");
		CaptionButton button1 = dialog_first.GetButtonForIndex(1);
		button1.m_caption.Text = Language.Get("NoText");
		
		dialog_first.SetButton0Delegate(DeleteDialogFirstYes);
		dialog_first.SetButton1Delegate(DeleteDialogFirstNo);
		
		screenManager.PushScreen(dialog_first);
	}
	
	void DeleteDialogFirstNo(int buttonIndex)
	{
		UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons.Invalid);
		// Declining at either step rolls the options strip back through CloseOptionsTickerTape.
		CloseOptionsTickerTape(buttonIndex);
	}
	
	void DeleteDialogFirstYes(int buttonIndex)
	{
		// Yes on the first dialog is the opening step of the hidden build-number sequence.
		UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons.DeleteYes);
		
		//
		Game.Instance().GetUIScreenManager().PlayUIOneShot(m_deleteDataPressedSound);
		
		//
		UIScreenManager screenManager = Game.Instance().GetUIScreenManager();
		GenericDialogBox dialog_second = screenManager.m_genericDialogScreen;
		
		dialog_second.SetTitleText(Language.Get("Seriously"));
		dialog_second.SetBodyText(Language.Get("SeriouslyText"));
		
		dialog_second.SetLayoutType(GenericDialogBox.ButtonLayout.TwinSmall);
		dialog_second.SetTinting(GenericDialogBox.Tinting.Warning);
		
		CaptionButton button0 = dialog_second.GetButtonForIndex(0);
		button0.m_caption.Text = Language.Get("YesText");
		CaptionButton button1 = dialog_second.GetButtonForIndex(1);
		button1.m_caption.Text = Language.Get("NoText");
		
		dialog_second.SetButton0Delegate(DeleteDialogSecondYes);
		dialog_second.SetButton1Delegate(DeleteDialogSecondNo);
	
		// Pushed from inside the first dialog's button handler, reusing the same dialog object.
		screenManager.PushScreen(dialog_second);
		
	}
	
	void DeleteDialogSecondNo(int buttonIndex)
	{
		// No on the second dialog is the DeleteNo step of the sequence, so Yes then No advances it
		// twice without touching save data.
		UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons.DeleteNo);
		CloseOptionsTickerTape(buttonIndex);
	}
	
	void DeleteDialogSecondYes(int buttonIndex)
	{
		UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons.Invalid);
		
		//
		Game.Instance().GetSaveManager().ClearSaveData();
		
		//
		UIScreenManager screenManager = Game.Instance().GetUIScreenManager();
		GenericDialogBox dialog_last = screenManager.m_genericDialogScreen;
		
		dialog_last.SetTitleText(Language.Get("ResetData"));
		dialog_last.SetBodyText(Language.Get("ResetDataText"));
		
		dialog_last.SetLayoutType(GenericDialogBox.ButtonLayout.SingleSmall);
		dialog_last.SetTinting(GenericDialogBox.Tinting.Warning);
		
		CaptionButton button = dialog_last.GetButtonForIndex(0);
		button.m_caption.Text = Language.Get("OKText");
		dialog_last.SetButton0Delegate(CloseOptionsTickerTape);

		screenManager.PushScreen(dialog_last);
	}
	
	void CloseOptionsTickerTape(int buttonIndex)
	{
		// Sends OnActivate only while the strip is appearing or idle; in every other state nothing
		// is done.
		switch (m_optionsButtonStrip.GetState())
		{
		case TickerTapeButtonStrip.State.ButtonsAppearing:
		case TickerTapeButtonStrip.State.Idle:
			m_optionsButtonStrip.OnActivate();
			break;
		}
	}
	
	void OnCrystalButtonHit()
	{
		// Opens the dashboard of the controller singleton.
		OpenFeintControllerBasic controller = OpenFeintControllerBasic.Instance();
		controller.OpenDashboard();
	}
	
	void OnFacebookButtonHit()
	{
		UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons.Invalid);
		Game.Instance().GetUIScreenManager().PlayUIOneShot(m_facebookPressedSound);
	}
	
	void OnLorleTecButtonHit()
	{
		UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons.Invalid);
		Game.Instance().GetUIScreenManager().PlayUIOneShot(m_lorleTecPressedSound);
	}
	
	void OnTwitterButtonHit()
	{
		UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons.Invalid);
		Game.Instance().GetUIScreenManager().PlayUIOneShot(m_twitterPressedSound);
	}
	
	//	Hidden Code Support
	//
	private enum BuildNumberCodeButtons
	{
		/// <summary>
		/// Presses that take part in the sequence; every other handled press reports Invalid.
		/// </summary>
		Invalid = 0,
		
		DeleteYes,
		DeleteNo,
		AudioToggle
	}
	
	/// <summary>
	/// Progress through a seven-press sequence: Delete Yes, Delete No, audio toggle, Delete Yes,
	/// Delete No, audio toggle, audio toggle.
	/// </summary>
	private enum BuildNumberStatus
	{
		Hidden = 0,

		DeleteYes1,
		DeleteNo1,
		Audio1,
		
		DeleteYes2,
		DeleteNo2,
		Audio2,
		
		Shown
	}
	
	/// <summary>
	/// Also reset to Hidden by HideAll whenever a build-number text exists.
	/// </summary>
	private BuildNumberStatus m_buildNumberStatus;
	/// <summary>
	/// destState defaults to Hidden, so any press other than the next expected one, Invalid
	/// included, restarts the sequence, while Shown stays once reached. Example: after Yes, No and
	/// audio, a Yes press gives DeleteYes2, but an audio press there returns to Hidden.
	/// </summary>
	private void UpdateForHiddenCodeOnButtonPress(BuildNumberCodeButtons code)
	{
		BuildNumberStatus destState = BuildNumberStatus.Hidden;
		
		switch (m_buildNumberStatus)
		{
		case BuildNumberStatus.Hidden:
			{
				if (code == BuildNumberCodeButtons.DeleteYes)
				{
					destState = BuildNumberStatus.DeleteYes1;
				}
				break;
			}
		case BuildNumberStatus.DeleteYes1:
			{
				if (code == BuildNumberCodeButtons.DeleteNo)
				{
					destState = BuildNumberStatus.DeleteNo1;
				}
				break;
			}
		case BuildNumberStatus.DeleteNo1:
			{
				if (code == BuildNumberCodeButtons.AudioToggle)
				{
					destState = BuildNumberStatus.Audio1;
				}
				break;
			}
		case BuildNumberStatus.Audio1:
			{
				if (code == BuildNumberCodeButtons.DeleteYes)
				{
					destState = BuildNumberStatus.DeleteYes2;
				}
				break;
			}
		case BuildNumberStatus.DeleteYes2:
			{
				if (code == BuildNumberCodeButtons.DeleteNo)
				{
					destState = BuildNumberStatus.DeleteNo2;
				}
				break;
			}
		case BuildNumberStatus.DeleteNo2:
			{
				if (code == BuildNumberCodeButtons.AudioToggle)
				{
					destState = BuildNumberStatus.Audio2;
				}
				break;
			}
		case BuildNumberStatus.Audio2:
			{
				if (code == BuildNumberCodeButtons.AudioToggle)
				{
					destState = BuildNumberStatus.Shown;
				}
				break;
			}
		case BuildNumberStatus.Shown:
			{
				destState = BuildNumberStatus.Shown;
				break;
			}
		default:
			{
				Debug.LogError("Unknown/unsupported build num status encountered!");
				break;
			}
		}
		
		SetBuildNumberStatus(destState);
	}
	
	/// <summary>
	/// Only Hidden and Shown change what is displayed; the in-between steps just record progress.
	/// </summary>
	private void SetBuildNumberStatus(BuildNumberStatus destState)
	{
		m_buildNumberStatus = destState;
		
		switch (m_buildNumberStatus)
		{
		case BuildNumberStatus.Hidden:
			if (null != m_buildNumber)
			{
				m_buildNumber.Hide(true);
			}
		    break;

		case BuildNumberStatus.DeleteYes1:
			break;
		case BuildNumberStatus.DeleteNo1:
			break;
		case BuildNumberStatus.Audio1:
			break;
		    
		case BuildNumberStatus.DeleteYes2:
			break;
		case BuildNumberStatus.DeleteNo2:
			break;
		case BuildNumberStatus.Audio2:
			break;
		    
		case BuildNumberStatus.Shown:
			if (null != m_buildNumber)
			{
				// The text is rebuilt from Game's build version each time Shown is set.
				string display = "Build: " + Game.Instance().GetBuildVersion();
				m_buildNumber.Text = display;
				m_buildNumber.Hide(false);
			}
			break;

		default:
			Debug.LogError("Unknown/unsupported build num status encountered!");
			break;
		}
	}

	///
	///
	private bool KickoffStory(bool bForceShow)
	{	//	Returns TRUE if it should start big camera fean (e.g. showed story rather than navigating to galaxy map)
		// Returns RequestToShow's result unchanged; OnPlayButtonHit takes true to mean the story
		// will play and the overlay should cover the screen.
		return m_storyScreen.RequestToShow(bForceShow);
	}
	
	///
	/// Receives all system messages.
	/*virtual*/ public override bool HandleSystemEvent(SystemEvent evt)
	{
		// Only the back-button event is acted on; false is returned for every event.
		System.Type eventType = evt.GetType();

		if (eventType == typeof(SystemEvent_BackButtonPressed))
		{
			QuitGameQuery();
		}
		return false;
	}
	
	private void QuitGameQuery()
	{
		// The quit dialog is suppressed during the three splash states. States with no case here,
		// HideForOtherScreen among them, reach default, which logs an error and shows nothing.
		bool bProceed = true;
		switch (m_currState)
		{
		case State.LorleTecSplashFadeUp:
			bProceed = false;				//	No query if this is up.
			break;
		case State.LorleTecSplashIdle:
			bProceed = false;				//	No query if this is up.
			break;
		case State.LorleTecSplashFadeDown:
			bProceed = false;				//	No query if this is up.
			break;
		case State.SpaceFadeIn:
			break;
		case State.ViewOfSpace:
			break;
		case State.OutlineFadesIn:
			break;
		case State.OutlineIdle:
			break;
		case State.NameMoveUp:
			break;
		case State.ButtonsAppear:
			break;
		case State.ShopButtonAppear:
			break;
		case State.Idle:
			break;
		case State.GoToGalaxyMap:
			break;
			
		default:
			Debug.LogError("Unknown/unsupported state encountered!");
			bProceed = false;
			break;
		}
		
		if (bProceed == false)
			return;

		UIScreenManager screenManager = Game.Instance().GetUIScreenManager();
		// Same shared dialog object as the delete flow, reconfigured with quit text and handlers.
		GenericDialogBox dialog_quit = screenManager.m_genericDialogScreen;
		
		dialog_quit.SetTitleText(Language.Get("QuitDialog"));
		dialog_quit.SetBodyText(Language.Get("QuitDialogText"));
		
		dialog_quit.SetLayoutType(GenericDialogBox.ButtonLayout.TwinSmall);
		dialog_quit.SetTinting(GenericDialogBox.Tinting.Warning);

		CaptionButton button0 = dialog_quit.GetButtonForIndex(0);
		button0.m_caption.Text = Language.Get("YesText");
		CaptionButton button1 = dialog_quit.GetButtonForIndex(1);
		button1.m_caption.Text = Language.Get("NoText");
		
		dialog_quit.SetButton0Delegate(QuitDialogYes);
		dialog_quit.SetButton1Delegate(QuitDialogNo);
		
		screenManager.PushScreen(dialog_quit);
	}
	
	void QuitDialogYes(int buttonIndex)
	{
		// Yes ends the application.
		Application.Quit();
	}
	
	void QuitDialogNo(int buttonIndex)
	{
		//	Do Nothing.  (GenericDialogBox will dismiss itself)
	}

	///
	/// Landscape Splash Only
	///
	private void SetupForSplashDebug(SimpleSprite splashScreen)
	{
		// Does nothing unless m_useSplashDebugger is set.
		if (m_useSplashDebugger)
		{
			SetSplashDebugHidden(false);
			m_splashDebugAdvance = false;
			m_splashDebugSprite = splashScreen;
		}
	}

	/// <summary>
	/// When set, LorleTecSplashIdle shows resize controls and waits for SplashDebugOKPressed before
	/// fading down.
	/// </summary>
	public bool m_useSplashDebugger;
	
	/// <summary>
	/// Cleared when the debugger is set up and set by SplashDebugOKPressed; read only in
	/// LorleTecSplashIdle.
	/// </summary>
	private bool m_splashDebugAdvance;
	/// <summary>
	/// The sprite the X and Y buttons resize; assigned only by SetupForSplashDebug.
	/// </summary>
	private SimpleSprite m_splashDebugSprite;

	public UIButton m_splashDebugXPlusButton;
	public UIButton m_splashDebugXMinusButton;
	/// <summary>
	/// Amount added to or taken from the sprite width per press; the Y step does the same for
	/// height.
	/// </summary>
	public float m_splashDebugXStep = 0.25f;
	
	public UIButton m_splashDebugYPlusButton;
	public UIButton m_splashDebugYMinusButton;
	
	public float m_splashDebugYStep = 0.25f;
	
	
	public SpriteText m_splashDebugWidthText;
	public SpriteText m_splashDebugHeightText;
	
	public UIButton m_splashDebugOKButton;
	
	/// <summary>
	/// Each control is optional and skipped when unassigned, so the prefab may leave out any of
	/// them.
	/// </summary>
	private void SetSplashDebugHidden(bool hidden)
	{
		if (null != m_splashDebugXPlusButton)
		{
			m_splashDebugXPlusButton.Hide(hidden);
		}
		if (null != m_splashDebugXMinusButton)
		{
			m_splashDebugXMinusButton.Hide(hidden);
		}
		if (null != m_splashDebugYPlusButton)
		{
			m_splashDebugYPlusButton.Hide(hidden);
		}
		if (null != m_splashDebugYMinusButton)
		{
			m_splashDebugYMinusButton.Hide(hidden);
		}
		if (null != m_splashDebugWidthText)
		{
			m_splashDebugWidthText.Hide(hidden);
		}
		if (null != m_splashDebugHeightText)
		{
			m_splashDebugHeightText.Hide(hidden);
		}
		if (null != m_splashDebugOKButton)
		{
			m_splashDebugOKButton.Hide(hidden);
		}
	}

	/// <summary>
	/// Runs on each idle frame while the debugger is on and shows the sprite's current size.
	/// </summary>
	private void UpdateSplashDebug()
	{
		if (m_useSplashDebugger)
		{
			float width = m_splashDebugSprite.width;
			float height = m_splashDebugSprite.height;
			
			string widthString = "Width: " + width.ToString();
			string heightString = "Height: " + height.ToString();
			
			// Each text is reassigned only when its formatted value changes.
			if (widthString != m_splashDebugWidthText.Text)
			{
				m_splashDebugWidthText.Text = widthString;
			}
			if (heightString != m_splashDebugHeightText.Text)
			{
				m_splashDebugHeightText.Text = heightString;
			}
		}
	}
	
	public void SplashDebugOKPressed()
	{
		Debug.Log("OK!");
		
		m_splashDebugAdvance = true;
	}
	
	public void OnXMinusHit()
	{
		float width = m_splashDebugSprite.width;
		// The height is kept and only the width shrinks by m_splashDebugXStep, with no lower limit
		// applied here.
		m_splashDebugSprite.SetSize(width - m_splashDebugXStep, m_splashDebugSprite.height);
	}
	
	public void OnXPlusHit()
	{
		float width = m_splashDebugSprite.width;
		m_splashDebugSprite.SetSize(width + m_splashDebugXStep, m_splashDebugSprite.height);
	}
	
	public void OnYMinusHit()
	{
		float height = m_splashDebugSprite.height;
		m_splashDebugSprite.SetSize(m_splashDebugSprite.width, height - m_splashDebugYStep);
	}
	
	public void OnYPlusHit()
	{
		float height = m_splashDebugSprite.height;
		m_splashDebugSprite.SetSize(m_splashDebugSprite.width, height + m_splashDebugYStep);
	}

	//	Store Reminder
	private void ShowStoreReminder()
	{
		//	No fancy transition in/sound.
		SetState(State.ButtonsAppear);
		
		//	Only remind them once per 'song'
		if (!Game.Instance().AlreadyShownFrontEndBuyPrompt())
		{
			// ButtonsAppear is entered first; the shown-prompt flag is set before the dialog, so
			// the reminder appears only while Game reports the flag clear.
			Game.Instance().SetShownFrontEndBuyPrompt(true);
			
			UIScreenManager screenManager = Game.Instance().GetUIScreenManager();
			GenericDialogBox dialog = screenManager.m_genericDialogScreen;
			
			// These texts are literal here, not looked up through Language.Get as in the other
			// dialogs.
			dialog.SetTitleText("Go to Inertia Shop?");
			dialog.SetBodyText("Thank you for playing the free Lite version!  Would you like to go to the store to purchase the full version?");
			
			dialog.SetLayoutType(GenericDialogBox.ButtonLayout.TwinLargeVertical);
			dialog.SetTinting(GenericDialogBox.Tinting.Warning);
			
			CaptionButton button0 = dialog.GetButtonForIndex(0);
			button0.m_caption.Text = "Inertia Shop!";
			CaptionButton button1 = dialog.GetButtonForIndex(1);
			button1.m_caption.Text = "Not Yet...";
			
			dialog.SetButton0Delegate(StoreReminderGoToShop);
			dialog.SetButton1Delegate(StoreReminderNotNow);

			screenManager.PushScreen(dialog);
		}
	}
	
	private void StoreReminderGoToShop(int buttonIndex)
	{
		ShowStoreInterface();
	}
	
	private void StoreReminderNotNow(int buttonIndex)
	{
		//	Nothing to do but let dialog clear and leave us as is.
	}
	
	/// <summary>
	/// Each call loads and instantiates a new store screen from Resources and pushes its
	/// StoreScreen component.
	/// </summary>
	private void ShowStoreInterface()
	{
		GameObject storeObj = (GameObject)Instantiate(Resources.Load("Framework/StoreScreen"));
		Game.Instance().GetUIScreenManager().PushScreen(storeObj.GetComponent<StoreScreen>());
	}
}
