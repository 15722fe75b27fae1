/*
 * Walks the title screen's menus by taps and checks their effect on the engine, the loaded scene
 * and the saved prefs. It covers the audio mute across a restart, the credits, and the story pages
 * and when Play shows them. It also covers deleting progress behind two questions, the social
 * buttons and the back key's quit question. OptionsOpen is the usual start.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
	// The title settled (splash and buttons done), with the options strip rolled out.
	static void OptionsOpen()
	{
		// Options needs 30 frames to roll out before its buttons take taps.
		Play.Do("frames 300", "tap Options", "frames 30");
	}

	[Fact]
	public void AudioToggleMutesAndANewStartComesUpMuted()
	{
		Play.Fresh();
		OptionsOpen();
		Play.Do("tap Audio");
		// Muting sets the listener volume to 0 at once and saves AudioMuted as 1. After the
		// restart the volume is already 0 before any tap.
		Assert.Equal(0.0f, AudioListener.volume);
		Assert.Contains("AudioMuted = 1", Play.Do("prefs"));

		Play.Restart();
		Assert.Equal(0.0f, AudioListener.volume);
		OptionsOpen();
		// State 1 shows as muted. A second tap brings the volume back to 1 and saves 0.
		Assert.Contains("toggle Audio state 1", Play.Screen());
		Play.Do("tap Audio");
		Assert.Equal(1.0f, AudioListener.volume);
		Assert.Contains("AudioMuted = 0", Play.Do("prefs"));
	}

	[Fact]
	public void CreditsScrollAndResumeBringsTheTitleBack()
	{
		Play.Fresh();
		OptionsOpen();
		Play.Do("tap Credits", "frames 10");
		Assert.StartsWith("screen: CreditsScreen", Play.Screen());
		Play.Do("tap Resume");	// still appearing: the tap is ignored
		Assert.StartsWith("screen: CreditsScreen", Play.Screen());

		// 250 frames bring the scroll to its end, position 1, where the last line shows.
		Play.Do("frames 250");
		CreditsScreen credits = (CreditsScreen)Object.FindObjectOfType(typeof(CreditsScreen));
		Assert.Equal(1.0f, credits.m_scrollList.ScrollPosition);
		Assert.Contains("Thanks for playing!", Play.Screen());

		Play.Do("tap Resume", "frames 5");
		string screen = Play.Screen();
		Assert.StartsWith("screen: TitleScreen", screen);
		Assert.DoesNotContain("Credits Line", screen);
	}

	[Fact]
	public void StoryShowsItsPagesOneAfterAnotherThenTheTitle()
	{
		Play.Fresh();
		OptionsOpen();
		Play.Do("tap Story");
		// Each page shows after 40 frames and Skip moves on. Skip on page 3 ends the story and the
		// title scene loads again.
		for (int page = 1; page <= 3; ++page)
		{
			Play.Do("frames 40");
			string screen = Play.Screen();
			Assert.StartsWith("screen: StoryScreen", screen);
			Assert.Contains("(story, page " + page + " of 3)", screen);
			Play.Do("tap Skip");
		}
		Play.Do("frames 40");
		Assert.StartsWith("screen: TitleScreen", Play.Screen());
		Assert.Equal("TitleScreen", Application.loadedLevelName);
	}

	[Fact]
	public void ATapWhileAPictureFadesUpShowsItClearWithItsText()
	{
		Play.Fresh();
		OptionsOpen();
		// Skip while the first picture still fades up keeps page 1 and sets the fade sprite's
		// alpha to 0.
		Play.Do("tap Story", "frames 5", "tap Skip", "frames 1");
		Assert.Contains("(story, page 1 of 3)", Play.Screen());
		Assert.Equal(0.0f, GameObject.Find("Story Fade").GetComponent<SimpleSprite>().color.a);
	}

	[Fact]
	public void PlayOnAFirstRunShowsTheStoryThenTheMap()
	{
		Play.Fresh();
		// On a first run Play shows the story. 600 frames let it run through on its own and load
		// the map.
		Play.Do("frames 300", "tap Play", "frames 10");
		Assert.StartsWith("screen: StoryScreen", Play.Screen());
		Play.Do("frames 600");
		Assert.Equal("GalaxySelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void OnceTheStoryWasSeenEvenThroughItsButtonPlayGoesStraightToTheMap()
	{
		Play.Fresh();
		OptionsOpen();
		// Seeing the story through its button, then restarting, is enough for Play to load the map
		// within 3 frames.
		Play.Do("tap Story", "frames 600");
		Play.Restart();
		Play.Do("frames 300", "tap Play", "frames 3");
		Assert.False(Game.Instance().GetUIScreenManager().GetTopScreen() is StoryScreen);
		Assert.Equal("GalaxySelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void DeleteProgressYesYesClearsItAndShowsTheNotice()
	{
		Play.Fresh();
		OptionsOpen();
		// Muting first shows that the delete keeps the mute setting.
		Play.Do("tap Audio");
		PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", 120);
		// Delete needs two Yes answers, with "Are You Sure?" as the second question.
		Play.Do("tap Delete", "frames 30", "tap Yes", "frames 30", "tap Yes", "frames 30");
		Assert.Contains("Progress Deleted", Play.Screen());
		string prefs = Play.Do("prefs");
		Assert.DoesNotContain("TotalValueOfCollectablesSecured", prefs);
		Assert.Contains("AudioMuted = 1", prefs);	// the mute setting is kept
		Play.Do("tap OK", "frames 30");
		Assert.StartsWith("screen: TitleScreen", Play.Screen());
	}

	[Fact]
	public void DeleteProgressNoAtEitherStepKeepsIt()
	{
		Play.Fresh();
		OptionsOpen();
		PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", 120);
		// No at the first question returns to the title, so the strip must be opened again.
		Play.Do("tap Delete", "frames 30", "tap No", "frames 30");
		Assert.StartsWith("screen: TitleScreen", Play.Screen());
		Play.Do("tap Options", "frames 30", "tap Delete", "frames 30", "tap Yes", "frames 30");
		Assert.Contains("Are You Sure?", Play.Screen());
		Play.Do("tap No", "frames 30");
		Assert.StartsWith("screen: TitleScreen", Play.Screen());
		Assert.Contains("TotalValueOfCollectablesSecured = 120", Play.Do("prefs"));
	}

	[Fact]
	public void SocialCrystalOpensTheDashboardTheOthersOnlySound()
	{
		Play.Fresh();
		Play.Do("frames 300", "tap Social", "frames 30");
		// Only Crystal opens the dashboard. The other three taps must each find a shown button and
		// open no URL.
		Assert.Contains("OpenFeint: dashboard opened", Play.Do("tap Crystal"));
		string output = Play.Do("tap Facebook", "tap Twitter", "tap Company");
		Assert.DoesNotContain("no shown button", output);
		Assert.DoesNotContain("open URL", output);
	}

	[Fact]
	public void BackKeyAsksToQuitNoReturnsYesEnds()
	{
		Play.Fresh();
		Play.Do("frames 300", "back", "frames 30");
		Assert.Contains("Do you want to quit the game?", Play.Screen());
		Play.Do("tap No", "frames 30");
		Assert.StartsWith("screen: TitleScreen", Play.Screen());
		Assert.False(Engine.QuitRequested);
		Play.Do("back", "frames 30", "tap Yes");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void BackKeyDuringTheSplashAsksNothing()
	{
		Play.Fresh();
		// Back during the splash shows no question and requests no quit.
		Play.Do("back", "frames 5");
		Assert.StartsWith("screen: TitleScreen", Play.Screen());
		Assert.False(Engine.QuitRequested);
	}
}
