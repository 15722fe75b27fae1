// The "Framework/Game" prefab that Game.Instance() instantiates, built in code as the editor held it (blank art):
// Game with its PlayerSpawnManager and UIScreenManager (whose own AudioSource is the UI audio source), the GUI camera,
// the loading screen, OpenFeint's controller, and every screen and pop-up the UIScreenManager hands out but the
// in-level HUD (each level holds its own: Levels).
using UnityEngine;
using B = Host.Build;

namespace Host
{
	/// <summary>
	/// Builds the Game root in code. Each screen is a child object, stored in its UIScreenManager
	/// field, and most of its parts start hidden so the screen itself decides what to show.
	/// </summary>
	public static class GamePrefab
	{
		public static GameObject Build()
		{
			GameObject root = new GameObject("Game");
			Game game = root.AddComponent<Game>();		// [RequireComponent] adds PlayerSpawnManager and UIScreenManager (and its AudioSource)
			// The level list and the player prefab are built here once and held by Game and its
			// PlayerSpawnManager.
			game.m_levelInfos = Levels.Infos();
			root.GetComponent<PlayerSpawnManager>().m_playerPrefab = PlayerPrefab.Build();

			UIScreenManager ui = root.GetComponent<UIScreenManager>();
			ui.m_guiCamera = GuiCamera(root);

			// OpenFeint's controller is only added. Nothing here keeps a reference to it.
			B.Child<OpenFeintControllerBasic>("OpenFeint", root);
			// The loading screen is not stored in any UIScreenManager field. It lives on as a
			// child of the root.
			LoadingScreen(root);

			ui.m_pauseScreen = PauseScreen(root);
			// held inactive (its children are not): its Start would hide the HUD's D-pad, which only a level holds
			ui.m_controllerLayoutScreen = ControllerLayoutScreen(root);
			ui.m_controllerLayoutScreen.gameObject.active = false;
			ui.m_genericDialogScreen = GenericDialogBox(root);
			ui.m_feedbackDialogBox = FeedbackDialogBox(root);
			ui.m_nonModalPopUp = NonModalPopUp(root);
			// The tutorial pop-up gets no built parts of its own.
			ui.m_tutorialPopUp = B.Child<TutorialPopUp>("Tutorial Pop Up", root);
			ui.m_levelCompleteScreen_Normal = LevelCompletedNormal(root);
			ui.m_levelCompleteScreen_Hell = LevelCompletedHell(root);
			ui.m_levelCompleteScreen_Bonus = LevelCompletedBonus(root);
			return root;
		}

		static Camera GuiCamera(GameObject root)
		{
			Camera cam = B.Child<Camera>("GUI Camera", root);
			cam.orthographic = true;
			// Half the screen height makes one world unit one pixel: a screen 480 high gives a
			// size of 240, which spans 480 units. The clip planes take sprites on either side of
			// the camera.
			cam.orthographicSize = Screen.height / 2.0f;
			cam.nearClipPlane = -10.0f;
			cam.farClipPlane = 10.0f;
			return cam;
		}

		static void LoadingScreen(GameObject root)
		{
			LoadingScreen loading = B.Child<LoadingScreen>("Loading Screen", root);
			// A size of 800 by 480 fills the whole screen. The other sizes are boxes inside it.
			loading.m_background = Sized(B.Sprite("Loading Background", loading.gameObject), 800.0f, 480.0f);
			loading.m_image = Sized(B.Sprite("Loading Image", loading.gameObject), 128.0f, 128.0f);
			loading.m_text = B.Text("Loading", loading.gameObject, "Loading...");
		}

		// ---- pause ----

		static PauseScreen PauseScreen(GameObject root)
		{
			PauseScreen pause = B.Child<PauseScreen>("Pause Screen", root);
			GameObject go = pause.gameObject;
			pause.m_fadeOutSprite = Sized(B.Sprite("Fade", go), 800.0f, 480.0f);
			pause.m_backdrop = Sized(B.Sprite("Backdrop", go), 400.0f, 300.0f);
			// These parts start hidden and wait for the pause screen to show them.
			pause.m_levelTitle = Hidden(B.Text("Level", go, ""));
			pause.m_resumeButton = Hidden(B.Button("Resume", go, pause, "OnResumeButtonHit"));
			pause.m_resumeButton.spriteText = B.Text("Resume Caption", pause.m_resumeButton.gameObject, "Resume");
			pause.m_resumeButton.Hide(true);

			pause.m_retryButton = HiddenCaption(go, pause, "Retry", "OnRetryButtonHit", "Retry");
			pause.m_controllerLayoutButton = HiddenCaption(go, pause, "Controls", "OnControllerLayoutButtonHit", "Controls");
			pause.m_youtubeButton = HiddenCaption(go, pause, "Help", "OnYoutubeButtonHit", "Help Video");
			pause.m_mapButton = HiddenCaption(go, pause, "Map", "OnMapButtonHit", "Galaxy Map");
			pause.m_titleScreenButton = HiddenCaption(go, pause, "Title", "OnReturnToTitleScreenButtonHit", "Title Screen");
			pause.m_quitGameButton = HiddenCaption(go, pause, "Quit", "OnQuitGameButtonHit", "Quit");
			pause.m_muteInGameButton = CaptionToggle("Mute", go, pause, "OnAudioToggleButtonHit", "Sound");
			// Both toggles are named "Mute", so "tap Mute" hits whichever shown one comes first.
			pause.m_muteInGalaxySelectButton = CaptionToggle("Mute", go, pause, "OnAudioToggleButtonHit", "Sound");

			pause.m_powerUpMagnet = PowerUp("Magnet", go, pause, "OnPowerUpHit_Magnet", "Magnet");
			pause.m_powerUpFFBreaker = PowerUp("FieldBreaker", go, pause, "OnPowerUpHit_ForceField", "Force Field Breaker");
			pause.m_powerUpScrapBonus = PowerUp("ScrapBonus", go, pause, "OnPowerUpHit_ScrapBonus", "Scrap Multiplier");
			pause.m_powerUpInvincibility = PowerUp("Invincibility", go, pause, "OnPowerUpHit_Invincibility", "Invincibility");

			// shown only when Game.DeveloperFeaturesEnabled()
			pause.m_DEVONLY_totallyStuckButton = Hidden(B.Button("Stuck", go, pause, "OnImStuckButtonHit"));
			pause.m_DEVONLY_toggleHUDButton = Hidden(B.Button("ToggleHUD", go, pause, "OnToggleHUDButtonHit"));
			return pause;
		}

		static PauseScreen.PowerUpIcon PowerUp(string name, GameObject parent, PauseScreen pause, string method, string caption)
		{
			// The icon, the count and the caption are children of the toggle. Each starts hidden,
			// and the toggle is hidden as well.
			PauseScreen.PowerUpIcon icon = new PauseScreen.PowerUpIcon();
			icon.m_toggleButton = B.Toggle(name, parent, pause, method);
			icon.m_toggleButton.Hide(true);
			icon.m_icon = Hidden(B.Sprite(name + " Icon", icon.m_toggleButton.gameObject));
			icon.m_quantity = Hidden(B.Text(name + " Count", icon.m_toggleButton.gameObject, "x0"));
			icon.m_caption = Hidden(B.Text(name + " Caption", icon.m_toggleButton.gameObject, caption));
			return icon;
		}

		// ---- control layout ----

		static ControllerLayoutScreen ControllerLayoutScreen(GameObject root)
		{
			ControllerLayoutScreen screen = B.Child<ControllerLayoutScreen>("Controller Layout Screen", root);
			GameObject go = screen.gameObject;
			screen.m_fadeSprite = Hidden(Sized(B.Sprite("Fade", go), 800.0f, 480.0f));
			screen.m_backButton = Hidden(B.Button("Back", go, screen, "OnGoBackButtonHit"));
			// The screen placement component is added to the back button.
			screen.m_backButton.gameObject.AddComponent<EZScreenPlacement>();
			screen.m_nextPrevPanel = Panel("Previous/Next Panel", go);
			B.Button("Previous", screen.m_nextPrevPanel.gameObject, screen, "OnPrevButtonHit");
			B.Button("Next", screen.m_nextPrevPanel.gameObject, screen, "OnNextButtonHit");
			screen.m_layoutName = B.Text("Layout", screen.m_nextPrevPanel.gameObject, "");
			// The whole panel, with its buttons and its text, is made inactive. GameHost's Shown
			// check then finds none of them until the panel is activated.
			screen.m_nextPrevPanel.gameObject.SetActiveRecursively(false);
			// The tilt holder is a plain object that carries only its text.
			screen.m_tiltObject = new ControllerLayoutScreen.TwistyTilt();
			screen.m_tiltObject.m_text = Hidden(B.Text("Tilt", go, "Tilt!"));
			return screen;
		}

		// ---- dialogs ----

		static GenericDialogBox GenericDialogBox(GameObject root)
		{
			GenericDialogBox box = B.Child<GenericDialogBox>("Dialog Box", root);
			GameObject go = box.gameObject;
			box.m_fullscreenFade = Hidden(Sized(B.Sprite("Fade", go), 800.0f, 480.0f));
			box.m_backdrop = Hidden(Sized(B.Sprite("Backdrop", go), 400.0f, 260.0f));
			// An invisible button named "Outside" catches taps beside the box.
			box.m_giantInvisibleInputEatingButton = Hidden(B.Button("Outside", go, box, "OnInvisibleButtonHit"));
			box.m_titleText = Hidden(B.Text("Title", go, ""));
			box.m_bodyText = Hidden(B.Text("Body", go, ""));
			// the caption of each is set by whoever opens the dialog
			box.m_buttonSingleSmall = HiddenCaption(go, box, "Single", "OnButton0Hit", "OK");
			box.m_buttonTwinSmall0 = HiddenCaption(go, box, "Twin0", "OnButton0Hit", "Yes");
			box.m_buttonTwinSmall1 = HiddenCaption(go, box, "Twin1", "OnButton1Hit", "No");
			box.m_buttonTwinLargeVertical0 = HiddenCaption(go, box, "Tall0", "OnButton0Hit", "");
			box.m_buttonTwinLargeVertical1 = HiddenCaption(go, box, "Tall1", "OnButton1Hit", "");
			box.m_buttonTripleLargeVertical0 = HiddenCaption(go, box, "Triple0", "OnButton0Hit", "");
			box.m_buttonTripleLargeVertical1 = HiddenCaption(go, box, "Triple1", "OnButton1Hit", "");
			box.m_buttonTripleLargeVertical2 = HiddenCaption(go, box, "Triple2", "OnButton2Hit", "");
			box.m_buttonQuadSmall0 = HiddenCaption(go, box, "Quad0", "OnButton0Hit", "");
			box.m_buttonQuadSmall1 = HiddenCaption(go, box, "Quad1", "OnButton1Hit", "");
			box.m_buttonQuadSmall2 = HiddenCaption(go, box, "Quad2", "OnButton2Hit", "");
			box.m_buttonQuadSmall3 = HiddenCaption(go, box, "Quad3", "OnButton3Hit", "");
			box.m_buttonCancel = HiddenCaption(go, box, "Cancel", "OnCancelButtonHit", "Cancel");
			return box;
		}

		static FeedbackDialogBox FeedbackDialogBox(GameObject root)
		{
			FeedbackDialogBox box = B.Child<FeedbackDialogBox>("Feedback Box", root);
			GameObject go = box.gameObject;
			box.m_fullscreenFade = Hidden(Sized(B.Sprite("Fade", go), 800.0f, 480.0f));
			box.m_backdrop = Hidden(Sized(B.Sprite("Backdrop", go), 400.0f, 300.0f));
			box.m_giantInvisibleInputEatingButton = Hidden(B.Button("Outside", go, box, "OnInvisibleButtonHit"));
			box.m_titleText = Hidden(B.Text("Title", go, "How was this level?"));
			box.m_funTitle = Hidden(B.Text("Fun Title", go, "Fun"));
			box.m_funStars = Stars("Fun", go, box, "FunStar");
			box.m_difficultyTitle = Hidden(B.Text("Difficulty Title", go, "Difficulty"));
			box.m_difficultyStars = Stars("Difficulty", go, box, "DifficultyStar");
			// The comments field is a text field, hidden like the rest.
			box.m_commentsBox = B.Child<UITextField>("Comments", go);
			box.m_commentsBox.Hide(true);
			box.m_buttonSend = HiddenCaption(go, box, "Send", "OnSendButtonHit", "Send");
			box.m_buttonCancel = HiddenCaption(go, box, "Cancel", "OnCancelButtonHit", "Cancel");
			box.m_sendingText = Hidden(B.Text("Sending", go, "Sending..."));
			return box;
		}

		// Five star buttons "Fun1".."Fun5" wired to FunStar0..FunStar4.
		static StarRatingStrip Stars(string name, GameObject parent, MonoBehaviour target, string method)
		{
			StarRatingStrip strip = new StarRatingStrip();
			strip.m_starButtons = new StarRatingStrip.StarButton[5];
			for (int i = 0; i < 5; ++i)
			{
				StarRatingStrip.StarButton star = new StarRatingStrip.StarButton();
				// Names count from 1 and methods from 0: "Fun1" calls FunStar0.
				star.m_button = Hidden(B.Button(name + (i + 1), parent, target, method + i));
				star.m_emptyIcon = Hidden(B.Sprite(name + (i + 1) + " Empty", star.m_button.gameObject));
				// The icon names end in "Empty" or "Filled", not "Star Empty", so GameHost's
				// screen listing does not show them as stars.
				star.m_filledIcon = Hidden(B.Sprite(name + (i + 1) + " Filled", star.m_button.gameObject));
				strip.m_starButtons[i] = star;
			}
			return strip;
		}

		static NonModalPopUp NonModalPopUp(GameObject root)
		{
			NonModalPopUp popUp = B.Child<NonModalPopUp>("Notice", root);
			popUp.gameObject.AddComponent<EZScreenPlacement>();
			popUp.m_backdrop = Hidden(Sized(B.Sprite("Notice Backdrop", popUp.gameObject), 400.0f, 60.0f));
			popUp.m_message = Hidden(B.Text("Notice", popUp.gameObject, ""));
			return popUp;
		}

		// ---- results ----

		// What the three results screens share: fade, dialog, titles, the button bar and its layouts.
		static void Results(LevelCompletedScreen screen)
		{
			// The parts every results screen shares are made here. Each builder then adds the
			// texts that only its own screen has.
			GameObject go = screen.gameObject;
			screen.m_fadeSprite = Hidden(Sized(B.Sprite("Fade", go), 800.0f, 480.0f));
			screen.m_dialogBG = Hidden(Sized(B.Sprite("Dialog", go), 500.0f, 360.0f));
			screen.m_levelTitle = Hidden(B.Text("Level", go, ""));
			// The level title moves from the start spot to the end spot, 50 units lower.
			screen.m_levelTitleStartLoc = B.Obj("Title Start", go, new Vector3(0.0f, 200.0f, 0.0f)).transform;
			screen.m_levelTitleEndLoc = B.Obj("Title End", go, new Vector3(0.0f, 150.0f, 0.0f)).transform;
			screen.m_levelNumber = Hidden(B.Text("Level Number", go, ""));
			screen.m_buttonBar = Hidden(Sized(B.Sprite("Button Bar", go), 500.0f, 60.0f));
			screen.m_mapButton = HiddenCaption(go, screen, "Map", "OnMapButtonHit", "Galaxy Map");
			screen.m_retryButton = HiddenCaption(go, screen, "Retry", "OnRetryButtonHit", "Retry");
			screen.m_nextButton = HiddenCaption(go, screen, "Next", "OnNextLevelButtonHit", "Next Level");
			screen.m_hellButton = HiddenCaption(go, screen, "Inferno", "OnHellButtonHit", "Inferno Level");
			screen.m_buttonLayout1 = Anchors(go, 1);
			screen.m_buttonLayout2 = Anchors(go, 2);
			screen.m_buttonLayout3 = Anchors(go, 3);
			screen.m_buttonLayout4 = Anchors(go, 4);
			// Buttons that start hidden: an invisible skip button and the stats button.
			screen.m_invisibleSkipButton = Hidden(B.Button("Skip", go, screen, "OnInvisibleButtonHit"));
			screen.m_DEVONLY_SendMetricsToRF = Hidden(B.Button("SendStats", go, screen, "OnHitSendStatsButton"));
			// Blank clips fill every sound field the screens play.
			screen.m_buttonBarSlideInClip = B.Clip();
		}

		// Where the bar's buttons stand when it holds `count` of them.
		static Transform[] Anchors(GameObject parent, int count)
		{
			GameObject layout = B.Obj("Button Layout " + count, parent);
			Transform[] anchors = new Transform[count];
			for (int i = 0; i < count; ++i)
			{
				// The buttons are centred on x = 0 and spaced 100 apart: three give -100, 0 and
				// 100, two give -50 and 50. All stand at y = -160.
				float x = (i - (count - 1) / 2.0f) * 100.0f;
				anchors[i] = B.Obj("Anchor " + i, layout, new Vector3(x, -160.0f, 0.0f)).transform;
			}
			return anchors;
		}

		static LevelCompletedScreen_Normal LevelCompletedNormal(GameObject root)
		{
			LevelCompletedScreen_Normal screen = B.Child<LevelCompletedScreen_Normal>("Results Screen", root);
			Results(screen);
			GameObject go = screen.gameObject;
			screen.m_catTitleLevelComplete = Hidden(B.Text("Level Complete", go, "Level Complete!"));
			screen.m_catTitleScrap = Hidden(B.Text("Scrap Title", go, "Scrap"));
			screen.m_catPlayerStatScrap = Hidden(B.Text("Scrap", go, ""));
			screen.m_catGoalScrap = Hidden(B.Text("Scrap Goal", go, ""));
			screen.m_catBestScrap = Hidden(B.Text("Scrap Best", go, ""));
			screen.m_newHighScoreScrap = Flashing(go, "New High Score", "New high score!");
			screen.m_catTitleTime = Hidden(B.Text("Time Title", go, "Time"));
			screen.m_catPlayerStatTime = Hidden(B.Text("Time", go, ""));
			screen.m_catGoalTime = Hidden(B.Text("Time Goal", go, ""));
			screen.m_catBestTime = Hidden(B.Text("Time Best", go, ""));
			screen.m_newBestTime = Flashing(go, "New Best Time", "New best time!");
			// These names end in "Star Filled" and "Star Empty", which is what GameHost's screen
			// listing looks for.
			screen.m_completedStar = Star(go, "Completed Star");
			screen.m_collectablesStar = Star(go, "Scrap Star");
			screen.m_timeBeatStar = Star(go, "Time Star");
			screen.m_highScoreClip = B.Clip();
			screen.m_countUpClip = B.Clip();
			screen.m_badgeAwardClip = B.Clip();
			return screen;
		}

		static LevelCompletedScreen_Hell LevelCompletedHell(GameObject root)
		{
			LevelCompletedScreen_Hell screen = B.Child<LevelCompletedScreen_Hell>("Inferno Results Screen", root);
			Results(screen);
			GameObject go = screen.gameObject;
			screen.m_catTitleHellScrap = Hidden(B.Text("Inferno Scrap Title", go, "Inferno Scrap"));
			screen.m_catPlayerStatHellScrap = Hidden(B.Text("Inferno Scrap", go, ""));
			screen.m_catGoalHellScrap = Hidden(B.Text("Inferno Scrap Goal", go, ""));
			// Shares the object name "Scrap Best" with the normal results screen, but it sits
			// under a different parent.
			screen.m_catBestScrap = Hidden(B.Text("Scrap Best", go, ""));
			screen.m_newHighScoreScrap = Flashing(go, "New High Score", "New high score!");
			screen.m_catTitleTime = Hidden(B.Text("Time Title", go, "Time"));
			screen.m_catPlayerStatTime = Hidden(B.Text("Time", go, ""));
			screen.m_catBestTime = Hidden(B.Text("Time Best", go, ""));
			screen.m_newBestTime = Flashing(go, "New Best Time", "New best time!");
			screen.m_hellScrapStar = Star(go, "Inferno Scrap Star");
			screen.m_countUpClip = B.Clip();
			screen.m_highScoreClip = B.Clip();
			screen.m_badgeAwardClip = B.Clip();
			return screen;
		}

		static LevelCompletedScreen_Bonus LevelCompletedBonus(GameObject root)
		{
			LevelCompletedScreen_Bonus screen = B.Child<LevelCompletedScreen_Bonus>("Bonus Results Screen", root);
			Results(screen);
			GameObject go = screen.gameObject;
			screen.m_catTitleBonusScrap = Hidden(B.Text("Bonus Scrap Title", go, "Bonus Scrap"));
			screen.m_catPlayerStatBonusScrap = Hidden(B.Text("Bonus Scrap", go, ""));
			screen.m_catTitleHighScore = Hidden(B.Text("High Score", go, ""));
			screen.m_catPlayerStatHighScore = Hidden(B.Text("High Score Value", go, ""));
			// The bonus screen has no stars. Only its high score flashes.
			screen.m_newHighScoreIndicator = Flashing(go, "New High Score", "New high score!");
			screen.m_highScoreClip = B.Clip();
			screen.m_countUpClip = B.Clip();
			return screen;
		}

		static LevelCompletedScreen.StarIcon Star(GameObject parent, string name)
		{
			LevelCompletedScreen.StarIcon star = new LevelCompletedScreen.StarIcon();
			// Both icons get a width above zero, which the screen listing needs before it prints a
			// star.
			star.m_filled = Hidden(Sized(B.Sprite(name + " Filled", parent), 64.0f, 64.0f));
			star.m_empty = Hidden(Sized(B.Sprite(name + " Empty", parent), 64.0f, 64.0f));
			return star;
		}

		static FlashingText Flashing(GameObject parent, string name, string text)
		{
			// Only the text is set. It starts hidden like the rest.
			FlashingText flashing = new FlashingText();
			flashing.m_text = Hidden(B.Text(name, parent, text));
			return flashing;
		}

		// ---- small builders ----

		// A panel that the screens bring in and dismiss, placed on the GUI camera.
		internal static UIPanel Panel(string name, GameObject parent)
		{
			// The screen placement component is added to the panel.
			UIPanel panel = B.Child<UIPanel>(name, parent);
			panel.gameObject.AddComponent<EZScreenPlacement>();
			return panel;
		}

		/// <summary>
		/// Takes the parent before the name, unlike Build.Caption. The wrapper hides both button
		/// and caption.
		/// </summary>
		static CaptionButton HiddenCaption(GameObject parent, MonoBehaviour target, string name, string method, string caption)
		{
			CaptionButton c = B.Caption(name, parent, target, method, caption);
			c.Hide(true);
			return c;
		}

		static CaptionToggleButton CaptionToggle(string name, GameObject parent, MonoBehaviour target, string method, string caption)
		{
			// Unlike Build.Caption, the caption is not set as the toggle's spriteText. It is only
			// a child, hidden through the wrapper.
			CaptionToggleButton c = new CaptionToggleButton();
			c.m_button = B.Toggle(name, parent, target, method);
			c.m_caption = B.Text(name + " Caption", c.m_button.gameObject, caption);
			c.Hide(true);
			return c;
		}

		/// <summary>
		/// Returns the same sprite so calls can be nested inside a field assignment.
		/// </summary>
		internal static SimpleSprite Sized(SimpleSprite sprite, float width, float height)
		{
			sprite.width = width;
			sprite.height = height;
			return sprite;
		}

		internal static SimpleSprite Hidden(SimpleSprite sprite)
		{
			// Each Hidden overload hides and returns its argument, so a build call can be wrapped
			// in place.
			sprite.Hide(true);
			return sprite;
		}

		internal static SpriteText Hidden(SpriteText text)
		{
			text.Hide(true);
			return text;
		}

		internal static UIButton Hidden(UIButton button)
		{
			button.Hide(true);
			return button;
		}
	}
}
