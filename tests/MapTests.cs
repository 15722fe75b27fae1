/*
 * Plays the galaxy map and the level select through the Play helper, then checks the screen dump,
 * PlayerPrefs and scene objects. Each test seeds a save with ToMap, which calls Play.Fresh, sets
 * prefs and taps Play. It then waits with Until or Settled for a line of the dump before tapping
 * or asserting. Expected strings follow the dump's line forms, such as a "button Name \"Label\""
 * line or a "text   Key: value" line. A test that calls ToMap twice starts over on a second save.
 */
using Host;
using UnityEngine;
using Xunit;

// The galaxy map and the level select, played from the title's Play button.
public class MapTests
{
	// A save with the story seen and the map's first tip read, plus the given prefs (key, value pairs); then Play up to the map.
	static string ToMap(params object[] prefs)
	{
		Play.Fresh();
		PlayerPrefs.SetInt("TitleStoryShown", 1);
		PlayerPrefs.SetInt("planetSelect", 1);
		// The pairs are read as key then value. A string value goes to SetString, and any other
		// value is unboxed as int, so a long or a float throws InvalidCastException and an odd
		// count throws IndexOutOfRangeException. For example, ToMap("levelSelect", 1,
		// "CurrentGalaxyName", "North Galaxy") sets one int and one string.
		for (int i = 0; i < prefs.Length; i += 2)
		{
			if (prefs[i + 1] is string)
				PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
			else
				PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
		}
		Play.Do("frames 300", "tap Play");
		return Settled();
	}

	// Runs frames until the map stands idle or a tip is up on it.
	static string Settled()
	{
		// && binds tighter than ||, so this stops on either a dialog with a Single button or the
		// map whose Pause button line ends at the newline. The newline keeps a longer line, such
		// as one ending in " (disabled)", from matching.
		return Play.Until(s => s.StartsWith("screen: GenericDialogBox") && s.Contains("button Single") || s.StartsWith("screen: GalaxySelection") && s.Contains("button Pause\n"));
	}

	// Runs frames until a screen is up showing `text` (at most 30 seconds), and returns the screen.
	static string Until(string text)
	{
		// A dump that starts with "screen: (none)" does not count, even if it holds the text.
		return Play.Until(s => s.Contains(text) && !s.StartsWith("screen: (none)"));
	}

	static bool Hidden(string spriteName)
	{
		// GameObject.Find gives null for a name not in the scene, so a wrong sprite name ends in a
		// NullReferenceException rather than a false result.
		return GameObject.Find(spriteName).GetComponent<SimpleSprite>().IsHidden();
	}

	[Fact]
	public void AnOpenGalaxyIsFlownTo()
	{
		// Scrap set to MapScene.NorthGalaxyScrap opens the north galaxy, so the map comes up with
		// that galaxy's tip.
		ToMap("TotalValueOfCollectablesSecured", MapScene.NorthGalaxyScrap);
		Assert.Equal(Color.white, Game.Instance().GetUIScreenManager().m_genericDialogScreen.m_backdrop.color);	// a tip is not tinted
		Play.Do("tap OK");	// the tip for the galaxy just opened
		Until("button North\n");
		Play.Do("tap North", "frames 30");
		Assert.Equal("North Galaxy", PlayerPrefs.GetString("CurrentGalaxyName"));
		Vector3 anchor = GameObject.Find("North Galaxy ShipAnchor").transform.position;
		// Thirty frames after the tap, the ship is still more than 5 units from its anchor, so it
		// flies there rather than jumping.
		Assert.True((GameObject.Find("Spaceship").transform.position - anchor).magnitude > 5.0f);	// on its way

		string screen = Until("text   Planet2 Title: 2. Glacier");
		Assert.Contains("text   South Title: Home Galaxy", screen);
		Assert.DoesNotContain("Planet1", screen);
		Assert.True((Camera.mainCamera.transform.position - new Vector3(0.0f, 40.0f, -20.0f)).magnitude < 0.01f);
		Assert.Equal(GameObject.Find("North Galaxy CameraAnchor").transform.position, Camera.mainCamera.transform.position);	// right on its anchor
		Play.Do("frames 300");	// the ship comes in after the camera
		Assert.True((GameObject.Find("Spaceship").transform.position - anchor).magnitude < 1.5f);
	}

	[Fact]
	public void ALockedGalaxyTellsTheScrapMissingOrSendsToTheStore()
	{
		ToMap("TotalValueOfCollectablesSecured", 4);
		Play.Do("tap NorthLocked");
		string screen = Until("button Single \"OK\"");
		Assert.Contains("text   Title: Need More Scrap", screen);
		Assert.Contains("need 10 pieces of Scrap. You have 4 so far", screen);
		Play.Do("tap OK", "frames 30");
		Assert.Equal("Home Galaxy", PlayerPrefs.GetString("CurrentGalaxyName"));

		// The Outer Rim comes with its pack, whatever the scrap.
		Play.Do("tap South");
		screen = Until("button Tall0 \"Go to Store\"");
		Assert.Contains("text   Title: Galaxy Locked", screen);
		Play.Do("tap Go to Store");
		Assert.StartsWith("screen: StoreScreen", Until("screen: StoreScreen"));
		Assert.Equal("Home Galaxy", PlayerPrefs.GetString("CurrentGalaxyName"));
	}

	[Fact]
	public void AStarWhoseThresholdIsMetBreaksItsLockOnceAndOpens()
	{
		// Scrap set to MapScene.Planet2Scrap meets the star's threshold while the save is already
		// in the north galaxy, so the map opens with the New Planet tip.
		ToMap("TotalValueOfCollectablesSecured", MapScene.Planet2Scrap, "galaxyUnlock", 1, "levelSelect", 1, "CurrentGalaxyName", "North Galaxy");
		string screen = Until("text   Title: New Planet");
		Assert.Contains("button Planet2Locked (disabled)", screen);
		Play.Do("tap OK");
		screen = Until("button Planet2\n");
		Assert.True(Hidden("Planet2 Lock"));
		Assert.True(Hidden("Planet2 Meter"));
		// Once the lock breaks, the threshold is stored under the planet's STAR_LASTSEENVAL_ key.
		// The second start below shows neither a tip nor a lock.
		Assert.Equal(MapScene.Planet2Scrap, PlayerPrefs.GetInt("STAR_LASTSEENVAL_Glacier"));

		Play.Do("tap Planet2");
		screen = Until("button Back \"Back\"");
		Assert.StartsWith("screen: LevelSelectScreen", screen);
		Assert.Contains("button Level1 \"2 - 1\"", screen);

		// Next time the planet is simply open: no lock, no tip.
		Play.Restart();
		Play.Do("frames 300", "tap Play");
		screen = Settled();
		Assert.Contains("button Planet2\n", screen);
		Assert.DoesNotContain("New Planet", screen);
	}

	[Fact]
	public void ALockedStarShowsItsProgressAndTellsWhatItLacks()
	{
		ToMap("TotalValueOfCollectablesSecured", 15, "galaxyUnlock", 1, "CurrentGalaxyName", "North Galaxy");
		Until("button Planet2Locked\n");
		Assert.False(Hidden("Planet2 Lock"));
		// 15 of the 20 scrap, counted from the galaxy's 10: the meter is half full.
		Assert.Equal(1.0f, GameObject.Find("Planet2 Meter").GetComponent<SimpleSprite>().width, 3);
		Play.Do("tap Planet2Locked");
		string screen = Until("button Single \"OK\"");
		Assert.Contains("need 20 pieces of Scrap. You have 15 so far", screen);
		Play.Do("tap OK");
		Assert.StartsWith("screen: GalaxySelection", Until("screen: GalaxySelection"));

		// A planet whose galaxy's pack is not bought (a save left in the Outer Rim) asks for the store.
		ToMap("CurrentGalaxyName", "Outer Rim");
		Play.Do("tap Planet3");
		screen = Until("button Tall0 \"Go to Store\"");
		Assert.Contains("text   Title: Planet Locked", screen);
		Assert.Contains("Outer Rim Pack", screen);
		Play.Do("tap Go to Store");
		Assert.StartsWith("screen: StoreScreen", Until("screen: StoreScreen"));
	}

	[Fact]
	public void APlanetListsItsLevelsAndATapLoadsOneBehindTheLoadingScreen()
	{
		// LevelA has its completion and time stars and 7 of its 12 scrap. Its row therefore shows
		// two filled stars and an empty scrap star.
		ToMap("LevelACompletedStar", 1, "LevelATimeStar", 1, "LevelAValueOfCollectablesSecured", 7, "levelSelect", 1);
		Play.Do("tap Planet1");
		Until("text   Title: Choose a Level");
		Play.Do("tap OK");
		string screen = Until("button Back \"Back\"");
		Assert.StartsWith("screen: LevelSelectScreen", screen);
		Assert.Contains("text   Level1 Scrap: 7 / 12", screen);
		Assert.Contains("text   Level2 Scrap: 0 / 5", screen);
		Assert.Contains("button Level3 \"1 - 3\"", screen);
		Assert.DoesNotContain("Bonus", screen);
		foreach (string star in new[] { "CompletedStar filled", "TimeStar filled", "ScrapStar empty" })
			Assert.Contains("  star Level1 " + star + "\n", screen);

		Play.Do("tap 1 - 2");
		// Waits at most 300 frames for the scene to change. On that frame the loading text is
		// still up, and one frame later it is gone.
		for (int i = 0; i < 300 && Application.loadedLevelName != "LevelB"; ++i)
			Play.Do("frames 1");
		Assert.Equal("LevelB", Application.loadedLevelName);
		Assert.Contains("Loading...", Play.Screen());
		Play.Do("frames 1");
		screen = Play.Screen();
		Assert.DoesNotContain("Loading...", screen);
		Assert.StartsWith("screen: GameScreen", screen);
	}

	[Fact]
	public void LevelSelectGatesInfernoAndBonusAndGoesBack()
	{
		ToMap("levelSelect", 1, "LevelACompletedStar", 1, "LevelBCompletedStar", 1, "LevelCCompletedStar", 1, "Bonus0BonusScore", 9, "pressBack", 1);
		Play.Do("tap Planet1");
		string screen = Until("button Back \"Back\"");
		Assert.Contains("button Bonus \"Bonus Level\"", screen);
		Assert.Contains("text   Bonus Scrap: 9", screen);

		// The inferno levels want their pack.
		Play.Do("tap Inferno1");
		screen = Until("button Tall1 \"Not Yet\"");
		Assert.Contains("text   Title: Inferno Levels Locked", screen);
		Play.Do("tap Not Yet");
		screen = Until("button Back \"Back\"");
		Assert.StartsWith("screen: LevelSelectScreen", screen);
		// Not Yet only closes the dialog: no level is loaded and the map scene stays.
		Assert.Equal("GalaxySelectScreen", Application.loadedLevelName);

		Play.Do("tap Back");
		screen = Until("button Pause\n");
		Assert.StartsWith("screen: GalaxySelection", screen);
		Assert.Contains("button Planet1\n", screen);

		// With one level of the planet not finished there is no bonus level.
		ToMap("levelSelect", 1, "LevelACompletedStar", 1, "LevelCCompletedStar", 1);
		Play.Do("tap Planet1");
		Assert.DoesNotContain("Bonus", Until("button Back \"Back\""));
	}

	[Fact]
	public void TheShipLeavesAPlanetWhereverItStandsAndTheMapComesBack()
	{
		ToMap("levelSelect", 1);
		// The cast happens in the foreach, so every object found must be a Star. Planet1 is moved
		// to an unusual spot before the tap, so the ship's return starts from there.
		foreach (Star star in Object.FindObjectsOfType(typeof(Star)))
			if (star.name == "Planet1")
				star.transform.position = new Vector3(-4.0f, 3.3f, 0.0f);
		Play.Do("tap Planet1");
		Until("button Back \"Back\"");
		Play.Do("tap Back");
		string screen = Until("button Planet1\n");
		Assert.StartsWith("screen: GalaxySelection", screen);
		Assert.Contains("button Planet1\n", screen);
		Assert.False(GameObject.Find("Spaceship").GetComponent<Spaceship>().IsRetuningFromPlanet());
	}

	[Fact]
	public void BackFromALevelReopensItsPlanet()
	{
		ToMap("levelSelect", 1);
		Play.Do("tap Planet1");
		Until("button Back \"Back\"");
		Play.Do("tap 1 - 1");
		Until("screen: GameScreen");
		Play.Do("frames 60", "tap Pause");
		Until("button Map \"Galaxy Map\"");
		Play.Do("frames 150", "tap Galaxy Map");
		string screen = Until("button Back \"Back\"");
		Assert.StartsWith("screen: LevelSelectScreen", screen);
		Assert.Contains("button Level1 \"1 - 1\"", screen);
	}

	[Fact]
	public void TheTotalsButtonShowsNormalAndInfernoScrap()
	{
		string screen = ToMap("TotalValueOfCollectablesSecured", 3, "TotalValueOfFlamingCollectablesSecured", 2);
		Assert.Contains("text   ScrapTotals Scrap: 3", screen);
		Assert.Contains("text   ScrapTotals Inferno: 2", Until("ScrapTotals Inferno"));
		Play.Do("tap Totals");
		screen = Until("text   Title: Scrap Totals");
		Assert.Contains("You have collected 2 pieces of Inferno scrap and 3 pieces of normal scrap.", screen);
		Play.Do("tap OK");
		Assert.StartsWith("screen: GalaxySelection", Until("screen: GalaxySelection"));
	}

	[Fact]
	public void BackOnTheMapPausesAndBackAgainReturnsToTheTitle()
	{
		ToMap();
		Play.Do("tap Pause");
		string screen = Until("button Resume \"Resume\"");
		Assert.StartsWith("screen: PauseScreen", screen);
		Play.Do("frames 150", "tap Resume");
		Assert.StartsWith("screen: GalaxySelection", Until("screen: GalaxySelection"));

		// The back key on the map opens the pause screen just as the Pause button does. A second
		// press after 150 frames goes to the title.
		Play.Do("back");
		Assert.StartsWith("screen: PauseScreen", Until("screen: PauseScreen"));
		Play.Do("frames 150", "back");
		screen = Until("button Play \"Play\"");
		Assert.StartsWith("screen: TitleScreen", screen);
		Assert.Equal("TitleScreen", Application.loadedLevelName);
	}
}
