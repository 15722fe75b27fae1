/*
 * Drives the pause screen in LevelA and on the galaxy map with Play commands. It checks the screen
 * dump, the "prefs" and "where" outputs, and player, pad and inventory state. Paused taps Pause
 * and waits 60 frames before reading the dump, so the screen's buttons are in before a test taps
 * them. ToMap seeds the story and first-tip prefs and polls for the idle map. WithSetting sets one
 * environment variable around an action, which tests use to change screen width or network reach.
 */
using System;
using UnityEngine;
using Xunit;

// The pause screen (in a level and on the galaxy map), the control layout, power-ups and the help video.
public class PauseTests
{
	// The pause screen, pushed by the HUD's (or the map's) Pause button, once its buttons have come in.
	static string Paused()
	{
		Play.Do("tap Pause", "frames 60");
		return Play.Screen();
	}

	static HermesController Player()
	{
		return Game.Instance().GetPlayerObject().GetComponent<HermesController>();
	}

	static float PlayerX()
	{
		return Game.Instance().GetPlayerObject().transform.position.x;
	}

	// A save with the story and the map's first tip seen; Play up to the map, standing idle.
	static void ToMap()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("TitleStoryShown", 1);
		PlayerPrefs.SetInt("planetSelect", 1);
		Play.Do("frames 300", "tap Play");
		// Polls in steps of 10 frames, at most 600 in all, for the map with a bare Pause button
		// line. If the map never comes, the loop just ends and the test's own checks fail.
		for (int i = 0; i < 60 && !(Play.Screen().StartsWith("screen: GalaxySelection") && Play.Screen().Contains("button Pause\n")); ++i)
			Play.Do("frames 10");
	}

	static void WithSetting(string name, string value, Action action)
	{
		// The earlier value may be null, and setting null back deletes the variable. A setting
		// that was absent is therefore absent again, even if the action throws.
		string before = Environment.GetEnvironmentVariable(name);
		Environment.SetEnvironmentVariable(name, value);
		try
		{
			action();
		}
		finally
		{
			Environment.SetEnvironmentVariable(name, before);
		}
	}

	[Fact]
	public void PausingStopsPlayResumeGoesOnRetryReloadsAndMapLeaves()
	{
		Play.InLevel("LevelA");
		Play.Do("hold right 1");
		string screen = Paused();
		// "where" is read once the game is paused and again after a second of holding right. Equal
		// text means neither the player nor the level's clock moved.
		string where = Play.Do("where");
		Assert.StartsWith("screen: PauseScreen  [LevelA]", screen);
		Assert.Contains("text   Level: 1-1 / Training Yard", screen);
		foreach (string button in new[] { "Resume", "Retry", "Controls", "Help", "Map" })
			Assert.Contains("button " + button + " ", screen);
		Assert.DoesNotContain("button Title", screen);
		Play.Do("hold right 1");
		Assert.Equal(where, Play.Do("where"));		// nothing moves and the level's clock stands

		Play.Do("tap Resume", "frames 2");
		Assert.StartsWith("screen: GameScreen", Play.Screen());
		float x = PlayerX();
		Play.Do("hold right 0.5");
		Assert.True(PlayerX() > x + 1.0f, "walked on to " + PlayerX());

		Paused();
		Play.Do("tap Retry", "frames 150");
		Assert.StartsWith("screen: GameScreen  [LevelA]", Play.Screen());
		// After Retry and 150 frames the level is reloaded: the player is back at x 0 and no scrap
		// is counted.
		Assert.Equal(0.0f, PlayerX());
		Assert.Contains("scrap: 0 of 12", Play.Do("where"));

		Paused();
		Play.Do("tap Map", "frames 30");
		Assert.Equal("GalaxySelectScreen", Application.loadedLevelName);
		Assert.DoesNotContain("screen: PauseScreen", Play.Screen());
	}

	[Fact]
	public void TheBackKeyLeavesForTheMapInALevelOnlyOnceThePauseScreenIsUp()
	{
		Play.InLevel("LevelA");
		// Both steps run with no frame between, so the back key comes while the pause screen is
		// still arriving.
		Play.Do("tap Pause", "back");		// still coming in: the key is not taken
		Assert.StartsWith("screen: PauseScreen  [LevelA]", Play.Screen());
		Play.Do("frames 60", "back", "frames 30");
		Assert.Equal("GalaxySelectScreen", Application.loadedLevelName);
	}

	[Fact]
	public void OnTheMapThePauseScreenGoesToTheTitleByButtonOrBackKeyAndQuits()
	{
		ToMap();
		string screen = Paused();
		Assert.StartsWith("screen: PauseScreen  [GalaxySelectScreen]", screen);
		Assert.Contains("button Title \"Title Screen\"", screen);
		Assert.Contains("button Quit \"Quit\"", screen);
		Assert.DoesNotContain("button Retry", screen);
		Play.Do("tap Title", "frames 200");
		Assert.StartsWith("screen: TitleScreen  [TitleScreen]", Play.Screen());

		Play.Do("tap Play", "frames 200");
		Paused();
		Play.Do("back", "frames 200");
		Assert.StartsWith("screen: TitleScreen  [TitleScreen]", Play.Screen());

		Play.Do("tap Play", "frames 200");
		Paused();
		// Quit only shows in the output and sets Engine.QuitRequested; the test goes on to check
		// that flag.
		Assert.Contains("quit", Play.Do("tap Quit"));
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void TheMuteButtonsSaveTheMuteStateInALevelAndOnTheMap()
	{
		Play.InLevel("LevelA");
		// Marked read so the map's first tip does not cover the pause screen after Map is tapped.
		PlayerPrefs.SetInt("planetSelect", 1);		// the map's first tip read
		Paused();
		Play.Do("tap Mute");
		Assert.Contains("AudioMuted = 1", Play.Do("prefs"));
		Assert.Equal(0.0f, AudioListener.volume);
		Play.Do("tap Resume", "frames 2");
		Assert.Contains("toggle Mute state 1", Paused());	// shown as saved

		Play.Do("tap Map", "frames 200");
		Assert.Contains("toggle Mute state 1", Paused());
		Play.Do("tap Mute");
		Assert.Contains("AudioMuted = 0", Play.Do("prefs"));
		Assert.Equal(1.0f, AudioListener.volume);
	}

	[Fact]
	public void TheControlLayoutIsChosenSavedAndFollowedByTheHud()
	{
		Play.InLevel("LevelA");
		// The pad is taken before pausing and checked again after Back, so the chosen layout must
		// show on this same pad object.
		GameScreen.DPad pad = Game.Instance().GetUIScreenManager().m_gameScreen.GetDPad();
		Paused();
		Play.Do("tap Controls", "frames 10");
		Assert.StartsWith("screen: ControllerLayoutScreen", Play.Screen());
		Assert.Contains("text   Layout: Classic", Play.Screen());
		Play.Do("tap Next");
		Assert.Contains("text   Layout: Lefty", Play.Screen());
		Assert.Contains("ControlScheme = 1", Play.Do("prefs"));

		// Back goes on with play (the pause screen was popped to open the layouts), with the chosen layout's buttons.
		Play.Do("tap Back", "frames 30");
		Assert.StartsWith("screen: GameScreen", Play.Screen());
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(pad.m_controlsLayouts[1].m_leftButton.IsHidden());
		Assert.True(pad.m_controlsLayouts[0].m_leftButton.IsHidden());

		// the next start comes back with it
		Play.InLevel("LevelA", false);
		pad = Game.Instance().GetUIScreenManager().m_gameScreen.GetDPad();
		Assert.Equal(1, pad.GetControlLayoutIndex());
		Assert.False(pad.m_controlsLayouts[1].m_jumpButton.IsHidden());
		Assert.True(pad.m_controlsLayouts[0].m_jumpButton.IsHidden());
	}

	[Fact]
	public void TheLayoutsStepRoundAndSkipThoseNotForThisDevice()
	{
		Play.InLevel("LevelA");
		Paused();
		Play.Do("tap Controls", "frames 10", "tap Previous");
		// Previous from Classic wraps to the last layout, Tilt, and choosing Tilt switches the
		// game's tilt scheme at once.
		Assert.Contains("text   Layout: Tilt", Play.Screen());	// round from the first to the last
		Assert.True(Game.Instance().IsInTiltControlScheme());
		Play.Do("tap Next");
		Assert.Contains("text   Layout: Classic", Play.Screen());
		// In order the layouts are Classic, Lefty, Split and Tilt. At the default width Split is
		// skipped both ways, so Classic goes to Lefty then Tilt, and Previous from Tilt lands on
		// Lefty.
		Play.Do("tap Next", "tap Next");
		Assert.Contains("text   Layout: Tilt", Play.Screen());	// a phone skips the tablets' Split layout
		Play.Do("tap Previous");
		Assert.Contains("text   Layout: Lefty", Play.Screen());

		// A width of 1280 makes Split available, so Next from Lefty now stops on it and saves
		// scheme 2. WithSetting then puts the width back.
		WithSetting("SCREEN_WIDTH", "1280", () =>
		{
			Play.Do("tap Next");
			Assert.Contains("text   Layout: Split", Play.Screen());
			Assert.Contains("ControlScheme = 2", Play.Do("prefs"));
		});
	}

	[Fact]
	public void PowerUpsUseOneItemEachFromThePauseScreenAndTheHud()
	{
		Play.InLevel("LevelA");
		InventoryManager inventory = Game.Instance().GetInventoryManager();
		// Adding one makes two, so the save started with one magnet.
		inventory.AddItem(InventoryItem.EItemType.Magnet, 1);		// as a purchase would
		Assert.Contains("text   Magnet Count: x2", Paused());
		Play.Do("tap Magnet", "frames 30");
		Assert.Contains("Use one now?", Play.Screen());
		Play.Do("tap Yes", "frames 30");
		Assert.True(Player().IsMagnetActivated());
		Assert.Contains("text   Magnet Count: x1", Play.Screen());
		// A new manager reads the saved count, so the use was saved at once and not only in
		// memory.
		InventoryManager saved = new InventoryManager();
		saved.Init();
		Assert.Equal(1, saved.GetItemCount(InventoryItem.EItemType.Magnet));

		// an active one is not used again
		Play.Do("tap Magnet", "frames 30");
		Assert.Contains("text   Body: Magnet is already active.", Play.Screen());
		Play.Do("tap OK", "frames 5");
		Assert.Contains("text   Magnet Count: x1", Play.Screen());

		// the HUD's button uses one of each that is not running yet
		Play.Do("tap Resume", "frames 2", "tap UsePowerUps");
		HermesController player = Player();
		Assert.True(player.IsForceFieldBreakerActivated() && player.IsScrapMultiplierActivated() && player.IsInvinicibilityActivated());
		Assert.Equal(1, inventory.GetItemCount(InventoryItem.EItemType.Magnet));
		foreach (InventoryItem.EItemType type in new[] { InventoryItem.EItemType.ForceFieldBreaker, InventoryItem.EItemType.ScrapMultiplier, InventoryItem.EItemType.Invincibility })
			Assert.Equal(0, inventory.GetItemCount(type));
		string screen = Paused();
		Assert.Contains("text   Invincibility Count: x0", screen);
		Assert.Contains("toggle Invincibility state 1", screen);
	}

	[Fact]
	public void WithNoneLeftAPowerUpOffersTheStoreAndOnlyOneRunsAtATime()
	{
		Play.InLevel("LevelA");
		InventoryManager inventory = Game.Instance().GetInventoryManager();
		inventory.RemoveItem(InventoryItem.EItemType.ForceFieldBreaker, 1);
		Paused();
		Play.Do("tap FieldBreaker", "frames 30");
		Assert.Contains("You have none left. Get more in the store?", Play.Screen());
		Play.Do("tap No", "frames 5");
		Assert.StartsWith("screen: PauseScreen", Play.Screen());
		Assert.False(Player().IsForceFieldBreakerActivated());
		Play.Do("tap FieldBreaker", "frames 30", "tap Yes", "frames 30");
		Assert.StartsWith("screen: StoreScreen", Play.Screen());
		Play.Do("tap Back", "frames 60");
		Assert.StartsWith("screen: PauseScreen", Play.Screen());

		// while one runs, another is refused and not used
		Play.Do("tap ScrapBonus", "frames 30", "tap Yes", "frames 30");
		Assert.True(Player().IsScrapMultiplierActivated());
		Play.Do("tap Invincibility", "frames 30");
		Assert.Contains("Only one boost can run at a time", Play.Screen());
		Play.Do("tap OK", "frames 5");
		Assert.False(Player().IsInvinicibilityActivated());
		Assert.Equal(1, inventory.GetItemCount(InventoryItem.EItemType.Invincibility));
	}

	[Fact]
	public void HelpOpensTheLevelsVideoWhenTheNetworkIsThere()
	{
		Play.InLevel("LevelA");
		Paused();
		Assert.Contains("open URL http://www.youtube.com/watch?v=help-levela", Play.Do("tap Help"));
		// With NETWORK_REACHABLE set to 0, no URL is opened and the pause screen stays up.
		WithSetting("NETWORK_REACHABLE", "0", () => Assert.DoesNotContain("open URL", Play.Do("tap Help")));
		Assert.StartsWith("screen: PauseScreen", Play.Screen());
	}
}
