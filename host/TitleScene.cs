// The "TitleScreen" scene, built in code as the editor held it (blank art): the main camera, the title screen with
// its buttons, button strips, sprites and sounds, the story screen with its frames, and the scene's LevelAttributes
// (no player). OpenFeint's controller lives on the "Framework/Game" prefab (GamePrefab), which every scene reaches.
using UnityEngine;
using B = Host.Build;

namespace Host
{
	public static class TitleScene
	{
		// PlayerPrefs key the story screen sets once shown: Play shows the story on a first run only.
		public const string StoryShownKey = "TitleStoryShown";

		public static void Build()
		{
			GameObject cameraObj = B.MenuScene(new Vector3(0.0f, 0.0f, -10.0f));
			cameraObj.AddComponent<AudioListener>();

			StoryScreen story = MakeStory();
			MakeTitle(story);
		}

		static void MakeTitle(StoryScreen story)
		{
			GameObject go = B.Obj("TitleScreen", null);
			TitleScreen title = go.AddComponent<TitleScreen>();

			title.m_backdrop = Sprite("Space", go, 800.0f, 480.0f);
			title.m_lorleTecBackdrop = Sprite("Splash Backdrop", go, 800.0f, 480.0f);
			title.m_fadeSprite = Sprite("Fade", go, 800.0f, 480.0f);
			title.m_titleOutlineSprite = Sprite("Title Outline", go, 512.0f, 128.0f);
			title.m_titleFilledInSprite = Sprite("Title Filled", title.m_titleOutlineSprite.gameObject, 512.0f, 128.0f);
			title.m_titleTargetPos = B.Obj("Title Target", go, new Vector3(0.0f, 140.0f, 0.0f)).transform;

			title.m_playButton = B.Caption("Play", B.Obj("Play Spot", go, new Vector3(0.0f, -40.0f, 0.0f)), title, "OnPlayButtonHit", "Play");

			title.m_optionsButton = B.Caption("Options", B.Obj("Options Spot", go, new Vector3(-300.0f, -180.0f, 0.0f)), title, "OnOptionsButtonHit", "Options");
			GameObject optionsTape = B.Obj("Options Tape", go, new Vector3(-300.0f, -60.0f, 0.0f));
			title.m_audioToggle = B.Toggle("Audio", optionsTape, title, "OnAudioToggleHit");
			CaptionToggleButton audio = new CaptionToggleButton();
			audio.m_button = title.m_audioToggle;
			audio.m_caption = B.Text("Audio Caption", title.m_audioToggle.gameObject, "Audio On/Off");
			title.m_optionsButtonStrip = Strip(optionsTape, new CaptionButton[] {
				B.Caption("Credits", optionsTape, title, "OnCreditsButtonHit", "Credits"),
				B.Caption("Story", optionsTape, title, "OnStoryButtonHit", "Story"),
				B.Caption("Delete", optionsTape, title, "OnDeleteButtonHit", "Delete Progress"),
			}, new CaptionToggleButton[] { audio });

			title.m_socialButton = B.Caption("Social", B.Obj("Social Spot", go, new Vector3(300.0f, -180.0f, 0.0f)), title, "OnSocialButtonHit", "Social");
			GameObject socialTape = B.Obj("Social Tape", go, new Vector3(300.0f, -60.0f, 0.0f));
			title.m_socialButtonStrip = Strip(socialTape, new CaptionButton[] {
				B.Caption("Crystal", socialTape, title, "OnCrystalButtonHit", "OpenFeint"),
				B.Caption("Facebook", socialTape, title, "OnFacebookButtonHit", "Facebook"),
				B.Caption("Twitter", socialTape, title, "OnTwitterButtonHit", "Twitter"),
				B.Caption("Company", socialTape, title, "OnLorleTecButtonHit", "Company"),
			}, new CaptionToggleButton[0]);

			// the shop button slides up from below the screen to where the editor placed it
			title.m_shopButton = B.Button("Shop", B.Obj("Shop Spot", go, new Vector3(300.0f, 160.0f, 0.0f)), title, "OnShopButtonHit");
			title.m_shopButton.spriteText = B.Text("Shop Caption", title.m_shopButton.gameObject, "Shop");
			title.m_shopOffscreenPos = B.Obj("Shop Offscreen", go, new Vector3(300.0f, 320.0f, 0.0f)).transform;

			title.m_buildNumber = B.Text("Build Number", go, "");

			title.m_storyScreen = story;

			title.m_tickerTapeRollOutSound = B.Clip();
			title.m_tickerTapeRollInSound = B.Clip();
			title.m_creditsButtonPressedSound = B.Clip();
			title.m_audioTogglePressedSound = B.Clip();
			title.m_deleteDataPressedSound = B.Clip();
			title.m_lorleTecPressedSound = B.Clip();
			title.m_facebookPressedSound = B.Clip();
			title.m_twitterPressedSound = B.Clip();
			title.m_startButtonPressedSound = B.Clip();
		}

		// A ticker tape (its sprite rolls out to full height) holding its buttons.
		static TickerTapeButtonStrip Strip(GameObject tape, CaptionButton[] buttons, CaptionToggleButton[] toggles)
		{
			TickerTapeButtonStrip strip = new TickerTapeButtonStrip();
			strip.m_tapeSprite = Sprite("Tape", tape, 64.0f, 256.0f);
			strip.m_captionButtons = buttons;
			strip.m_captionToggles = toggles;
			return strip;
		}

		// The story: pages of a picture and a line of text each; a tap anywhere ("Skip") moves it on.
		static StoryScreen MakeStory()
		{
			GameObject go = B.Obj("StoryScreen", null);
			StoryScreen story = go.AddComponent<StoryScreen>();
			story.m_alwaysShow = false;
			story.m_playerPrefString = StoryShownKey;
			story.m_backdropSprite = Sprite("Story Backdrop", go, 800.0f, 480.0f);
			story.m_fadeSprite = Sprite("Story Fade", go, 800.0f, 480.0f);
			story.m_invisibleButton = B.Button("Skip", go, story, "OnInvisibleButtonHit");
			story.m_invisibleButton.SetSize(800.0f, 480.0f);

			story.m_storyFrames = new StoryFrame[3];
			for (int i = 0; i < story.m_storyFrames.Length; ++i)
			{
				StoryFrame frame = new StoryFrame();
				GameObject page = B.Obj("Story Page " + (i + 1), go);
				frame.m_backdrop = Sprite("Picture", page, 800.0f, 480.0f);
				frame.m_textList = new SpriteText[] { B.Text("Story Text " + (i + 1), page, "(story, page " + (i + 1) + " of 3)") };
				story.m_storyFrames[i] = frame;
			}
			return story;
		}

		static SimpleSprite Sprite(string name, GameObject parent, float width, float height)
		{
			SimpleSprite sprite = B.Sprite(name, parent);
			sprite.width = width;
			sprite.height = height;
			return sprite;
		}
	}
}
