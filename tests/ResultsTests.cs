/*
 * Plays whole levels through the host and checks what finishing them shows and saves: the results
 * screen text, stars and bests in PlayerPrefs, unlock notices, the bonus level offer, and the
 * lines printed for achievements and leaderboards. The helpers wait on the printed screen rather
 * than on fixed frame counts. Until polls until a text shows, Results waits for the Retry button,
 * FromMap reaches a level through the title, galaxy and level select, and Notices gathers each
 * notice in turn. Play.Fresh deletes the save files, so tests seed prefs after it and then start
 * again with fresh false to keep them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Finishing a level: the results screens, stars and bests saved, unlocks, the bonus level, achievements, leaderboards.
public class ResultsTests
{
	/// <summary>
	/// Play.Until gives up after 90 steps of 10 frames and returns the last screen anyway, so a
	/// text that never shows fails a later assertion, not this call.
	/// </summary>
	static string Until(string text)
	{
		return Play.Until(s => s.Contains(text));
	}

	// Runs frames until a results screen has counted up and shows its buttons.
	static string Results()
	{
		Until("button Retry \"Retry\"");
		// The extra 30 frames let the screen settle after Retry appears, so callers can read the
		// returned screen without polling again.
		Play.Do("frames 30");
		return Play.Screen();
	}

	// Plays a level as a player: the map (its tips already read), the planet, the level's button; the prefs come first.
	static void FromMap(string levelButton, params object[] prefs)
	{
		// The seeded values go in after Fresh, because Fresh wipes the save files before it boots.
		Play.Fresh();
		foreach (string tip in new[] { "TitleStoryShown", "planetSelect", "levelSelect", "galaxyUnlock", "pressBack" })
			PlayerPrefs.SetInt(tip, 1);
		// The prefs come as name, value pairs: ("TotalValueOfCollectablesSecured", 9,
		// "LevelBCompletedStar", 1) sets two ints. Each value must be a boxed int for the cast,
		// and an odd count would index past the end.
		for (int i = 0; i < prefs.Length; i += 2)
			PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
		Play.Do("frames 300", "tap Play");
		// The screen name alone is not enough, so the wait is also for the Pause button to be
		// listed before the next tap.
		Play.Until(s => s.StartsWith("screen: GalaxySelection") && s.Contains("button Pause\n"));
		Play.Do("tap Planet1");
		Play.Until(s => s.StartsWith("screen: LevelSelectScreen") && s.Contains("button Back \"Back\""));
		Play.Do("tap " + levelButton);
		Until("screen: GameScreen");
		Play.Do("frames 120");
	}

	// The notices the results screen shows, in the order they come up, until none is left.
	static List<string> Notices()
	{
		List<string> notices = new List<string>();
		// This runs a fixed 200 polls of 5 frames (1000 frames) instead of stopping at the first
		// screen without a notice, so notices that come one after another with gaps between them
		// are all caught.
		for (int i = 0; i < 200; ++i)
		{
			// Substring(17) drops the 17-character prefix "  text   Notice: ". A line equal to the
			// last one recorded is skipped, so a notice seen over many polls counts once, while
			// the same notice returning after a different one is recorded again.
			foreach (string line in Play.Screen().Split('\n'))
				if (line.StartsWith("  text   Notice: ") && (notices.Count == 0 || notices[notices.Count - 1] != line.Substring(17)))
					notices.Add(line.Substring(17));
			Play.Do("frames 5");
		}
		return notices;
	}

	[Fact]
	public void ANormalLevelCountsUpScrapAndTimeAwardsThreeStarsSavesThemAndGoesOn()
	{
		FromMap("1 - 1");
		Play.Do("hold right 40");
		string screen = Results();
		Assert.StartsWith("screen: LevelCompletedScreen_Normal  [LevelA]", screen);
		foreach (string text in new[] { "Level: Training Yard", "Level Number: 1-1", "Level Complete: Level Complete!", "Scrap: 12",
			"Scrap Goal: Goal: 12", "Time Goal: Goal: 00:35" })
			Assert.Contains("text   " + text + "\n", screen);
		Assert.DoesNotContain("Best", screen);
		foreach (string button in new[] { "Map \"Galaxy Map\"", "Retry \"Retry\"", "Next \"Next Level\"", "Inferno \"Inferno Level\"" })
			Assert.Contains("button " + button, screen);
		foreach (string star in new[] { "Completed Star", "Scrap Star", "Time Star" })
			Assert.Contains("  star " + star + " filled\n", screen);

		// The saved keys say CollectablesStar where the results screen says Scrap Star and the
		// level select says ScrapStar.
		foreach (string star in new[] { "CompletedStar", "TimeStar", "CollectablesStar" })
			Assert.Equal(1, PlayerPrefs.GetInt("LevelA" + star));
		Assert.Equal(12, PlayerPrefs.GetInt("LevelABestScore"));
		// The par time is 35 seconds (see the level figures test), so a saved best in 25..35 also
		// earns the time star.
		Assert.InRange(PlayerPrefs.GetFloat("LevelABestTime"), 25.0f, 35.0f);
		// Formatting the saved float with the screen's own converter keeps the check independent
		// of how the time is rounded for display.
		Assert.Contains("text   Time: " + LevelCompletedScreen.ConvertSecondsToString(PlayerPrefs.GetFloat("LevelABestTime")) + "\n", screen);

		// The level select shows what was saved.
		Play.Do("tap Map");
		screen = Play.Until(s => s.StartsWith("screen: LevelSelectScreen") && s.Contains("button Back \"Back\""));
		Assert.StartsWith("screen: LevelSelectScreen", screen);
		Assert.Contains("text   Level1 Scrap: 12 / 12", screen);
		foreach (string star in new[] { "CompletedStar", "TimeStar", "ScrapStar" })
			Assert.Contains("  star Level1 " + star + " filled\n", screen);

		// Retry plays it again; Next goes on to the next level.
		Play.Do("tap 1 - 1");
		Until("screen: GameScreen");
		Play.Do("frames 120", "hold right 40");
		Results();
		Play.Do("tap Retry", "frames 60");
		Assert.Equal("LevelA", Application.loadedLevelName);
		Assert.StartsWith("screen: GameScreen", Play.Screen());
		Play.Do("frames 60", "hold right 40");
		Results();
		Play.Do("tap Next", "frames 60");
		Assert.Equal("LevelB", Application.loadedLevelName);
	}

	[Fact]
	public void ABestIsKeptUntilBeatenAndAStarOnceEarnedStaysSaved()
	{
		// Too slow for the time star (par 35 and a second's grace): it is not earned.
		Play.InLevel("LevelA");
		// At 30 frames a second, the 300 idle frames add 10 seconds, turning a 29-second run into
		// 39. That is past par 35 plus the one second of grace.
		Play.Do("hold right 20", "frames 300", "hold right 25");
		string screen = Results();
		Assert.Contains("text   Time: 00:39\n", screen);
		Assert.Contains("  star Time Star empty\n", screen);
		Assert.DoesNotContain("star Time Star filled", screen);
		Assert.Equal(0, PlayerPrefs.GetInt("LevelATimeStar"));
		float slow = PlayerPrefs.GetFloat("LevelABestTime");

		// Faster: a new best time, told and saved; the old best is shown beside it.
		Play.Do("tap Retry", "frames 120", "hold right 40");
		screen = Results();
		Assert.Contains("text   New Best Time: New best time!\n", screen);
		Assert.Contains("text   Time Best: Best: 00:39\n", screen);
		Assert.DoesNotContain("New high score", screen);
		Assert.Contains("text   Scrap Best: Best: 12\n", screen);
		Assert.True(PlayerPrefs.GetFloat("LevelABestTime") < slow - 5.0f);
		Assert.Equal(1, PlayerPrefs.GetInt("LevelATimeStar"));
		float best = PlayerPrefs.GetFloat("LevelABestTime");

		// Slow again: the old best stands, and the time star earned before stays, shown faded.
		Play.Do("tap Retry", "frames 120", "hold right 20", "frames 300", "hold right 25");
		screen = Results();
		Assert.DoesNotContain("New best time", screen);
		// The best shown is the fast 00:29 run, not the 00:39 just played.
		Assert.Contains("text   Time Best: Best: 00:29\n", screen);
		Assert.Equal(best, PlayerPrefs.GetFloat("LevelABestTime"));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelATimeStar"));
		Assert.Contains("  star Time Star filled faded\n", screen);
	}

	[Fact]
	public void TheLevelFiguresFollowWhatALevelReportsAndAnUnknownLevelGetsDefaults()
	{
		// LevelZ is a name no level reports, so it gets the defaults: par 0, no collectables and
		// an empty fancy name. Setting collectables records both count and value. For LevelA the
		// 12 scrap are overridden with 9 and 20, while its par stays 35.
		Play.Fresh();
		Game game = Game.Instance();
		Assert.False(game.HasBonusLevel());		// no star chosen yet
		Assert.Equal(0.0f, game.GetParTimeInLevel("LevelZ"));
		Assert.Equal(0, game.GetNumCollectablesInLevel("LevelZ"));
		game.SetNumCollectablesInLevel("LevelZ", 4, 9);
		Assert.Equal(4, game.GetNumCollectablesInLevel("LevelZ"));
		Assert.Equal(9, game.GetValueOfCollectablesInLevel("LevelZ"));
		Assert.Equal("", game.GetLevelFancyName("LevelZ"));
		game.SetNumCollectablesInLevel("LevelA", 9, 20);
		Assert.Equal(9, game.GetNumCollectablesInLevel("LevelA"));
		Assert.Equal(20, game.GetValueOfCollectablesInLevel("LevelA"));
		Assert.Equal(35.0f, game.GetParTimeInLevel("LevelA"));
	}

	[Fact]
	public void TheSkipButtonEndsTheCountUpAtOnce()
	{
		Play.InLevel("LevelA");
		Play.Do("hold right 40");
		Until("text   Level Complete: Level Complete!");
		// Tapping and reading the screen in one Do call shows the final time and scrap with no
		// extra frames, so the count-up must already be over.
		string screen = Play.Do("tap Skip", "screen");
		Assert.Contains("text   Time: 00:29\n", screen);
		Assert.Contains("text   Scrap: 12\n", screen);
	}

	[Fact]
	public void AnInfernoLevelWantsItsPackThenShowsInfernoScrapAndItsStarSaved()
	{
		Play.InLevel("LevelA");
		Play.Do("hold right 40");
		Results();
		Play.Do("tap Inferno");
		// Without the pack, Inferno opens a locked dialog, and the run waits for its second tall
		// button.
		string screen = Until("button Tall1 \"Not Yet\"");
		Assert.Contains("text   Title: Inferno Levels Locked", screen);
		Assert.Contains("button Tall0 \"Go to Store\"", screen);
		Play.Do("tap Not Yet", "frames 30");
		Assert.StartsWith("screen: LevelCompletedScreen_Normal", Play.Screen());
		Assert.Equal("LevelA", Application.loadedLevelName);

		// With the pack (bought earlier: test-side save) the button plays the inferno variant.
		PlayerPrefs.SetInt("GameChunkBought" + (int)PurchaseManager.GameChunk.eInfernoPack, 1);
		Play.InLevel("LevelA", false);
		Play.Do("hold right 40");
		Results();
		Play.Do("tap Inferno", "frames 120");
		Assert.Equal("LevelA_Hell", Application.loadedLevelName);
		Play.Do("hold right 30");
		screen = Results();
		Assert.StartsWith("screen: LevelCompletedScreen_Hell  [LevelA_Hell]", screen);
		foreach (string text in new[] { "Level: Training Yard Inferno", "Inferno Scrap Title: Inferno Scrap", "Inferno Scrap: 6", "Inferno Scrap Goal: Goal: 6", "Time: 00:11" })
			Assert.Contains("text   " + text + "\n", screen);
		Assert.DoesNotContain("button Next", screen);
		Assert.DoesNotContain("button Inferno", screen);
		Assert.Contains("  star Inferno Scrap Star filled\n", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("LevelA_HellCollectablesStar"));
		Assert.Equal(6, PlayerPrefs.GetInt("LevelA_HellBestScore"));
		// Inferno scrap goes into its own total: the flaming total is 6, and the normal total
		// stays at the 12 from the earlier LevelA run.
		Assert.Equal(6, PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured"));
		Assert.Equal(12, PlayerPrefs.GetInt("TotalValueOfCollectablesSecured"));
	}

	[Fact]
	public void ScrapBankedOpensAGalaxyAndAPlanetInOrderAndTheLastLevelOfAStarOffersItsBonusLevel()
	{
		// 9 scrap so far: the North Galaxy (10) wants 1 more, Glacier (20) 11 more; LevelA brings 12.
		FromMap("1 - 1", "TotalValueOfCollectablesSecured", 9, "LevelBCompletedStar", 1, "LevelCCompletedStar", 1);
		Play.Do("hold right 27");
		// Cinder is reported completed because LevelB and LevelC were seeded as completed and
		// LevelA finishes the set.
		Assert.Equal(new[] { "Galaxy unlocked: North Galaxy", "Planet unlocked: Glacier", "Planet completed: Cinder", "Inferno level unlocked!" }, Notices());
		// After Notices' 1000 frames no notice is left, and the bonus dialog has taken the results
		// screen's place.
		Assert.DoesNotContain("Notice", Play.Screen());

		string screen = Play.Screen();
		Assert.StartsWith("screen: GenericDialogBox", screen);
		Assert.Contains("text   Title: Bonus Level Unlocked", screen);
		Play.Do("tap Yes", "frames 60");
		Assert.Equal("Bonus0", Application.loadedLevelName);
	}

	[Fact]
	public void ScrapThatMeetsAThresholdExactlyTellsItsUnlock()
	{
		// 8 scrap so far: Glacier (20) wants exactly the 12 that LevelA brings.
		FromMap("1 - 1", "TotalValueOfCollectablesSecured", 8, "LevelBCompletedStar", 1);
		Play.Do("hold right 27");
		// 8 plus 12 is exactly 20: reaching Glacier's threshold, not only passing it, unlocks it.
		// With LevelC not seeded as completed, no planet-completed notice appears.
		Assert.Equal(new[] { "Galaxy unlocked: North Galaxy", "Planet unlocked: Glacier", "Inferno level unlocked!" }, Notices());
	}

	[Fact]
	public void EachUnlockIsToldOnceAndNoBonusIsOfferedBeforeTheStarIsDone()
	{
		FromMap("1 - 1", "TotalValueOfCollectablesSecured", 9, "LevelBCompletedStar", 1);
		Play.Do("hold right 27");
		Assert.Equal(new[] { "Galaxy unlocked: North Galaxy", "Planet unlocked: Glacier", "Inferno level unlocked!" }, Notices());
		Assert.StartsWith("screen: LevelCompletedScreen_Normal", Play.Screen());

		// The same scrap again is no new scrap, and the inferno level is open already: nothing more to tell.
		Play.Do("tap Retry", "frames 120", "hold right 27");
		// Even with a fresh reading of all 1000 frames, the same 12 scrap add nothing to the
		// total.
		Assert.Empty(Notices());
		Assert.StartsWith("screen: LevelCompletedScreen_Normal", Play.Screen());
	}

	[Fact]
	public void TheBonusLevelRunsOnTheClockThenShowsItsScoreSavedAndSentToItsLeaderboard()
	{
		Play.InLevel("Bonus0");
		// Twelve seconds of walking collect 200 in value. The 450 frames after it (15 seconds at
		// 30 a second) let the bonus clock run out.
		string output = Play.Do("hold right 12");
		Assert.Equal(200, Game.Instance().GetCollectablesManager().GetValueOfRecievedCollectables());
		Assert.StartsWith("screen: GameScreen", Play.Screen());
		// The "0:" prefix holds while less than a minute of bonus time is left.
		Assert.Contains("text   Time Left: 0:", Play.Screen());		// the HUD counts the bonus time down
		output += Play.Do("frames 450");
		string screen = Results();
		Assert.StartsWith("screen: LevelCompletedScreen_Bonus  [Bonus0]", screen);
		Assert.Contains("text   Bonus Scrap: 200\n", screen);
		Assert.Contains("text   New High Score: New high score!\n", screen);
		Assert.DoesNotContain("button Next", screen);
		Assert.Contains("OpenFeint: score 200 to leaderboard 1306900", output);
		Assert.Contains("OpenFeint: achievement 1306322 unlocked", output);
		Assert.Equal(200, PlayerPrefs.GetInt("Bonus0BonusScore"));
		Assert.Equal(200, PlayerPrefs.GetInt("TotalValueOfCollectablesSecured"));

		// A lower score: the best stands and shows, the total does not grow.
		Play.Do("tap Retry", "frames 60", "hold right 2", "frames 600");
		screen = Results();
		Assert.Contains("text   High Score: Best: 200\n", screen);
		Assert.DoesNotContain("New high score", screen);
		Assert.Equal(200, PlayerPrefs.GetInt("Bonus0BonusScore"));
		Assert.Equal(200, PlayerPrefs.GetInt("TotalValueOfCollectablesSecured"));
	}

	[Fact]
	public void FinishingLevelAWithoutDyingEarnsItsAchievementOnceDyingDoesNot()
	{
		Play.InLevel("LevelA");
		string output = Play.Do("hold right 40");
		Results();
		Assert.Contains("OpenFeint: achievement 1306272 unlocked", output);
		output = Play.Do("tap Retry", "frames 120", "hold right 40");
		Results();
		Assert.DoesNotContain("achievement", output);

		// The service remembers it across a restart of the program.
		Play.InLevel("LevelA", false);
		output = Play.Do("hold right 40");
		Results();
		Assert.DoesNotContain("achievement", output);

		Play.InLevel("LevelA");
		// The jump after 17 seconds of walking costs a life, and the death count confirms it
		// before the level is finished.
		output = Play.Do("hold right 17", "hold jump 0.3", "frames 60");
		Assert.Equal(1, Game.Instance().GetNumPlayerDeaths());
		output += Play.Do("hold right 30");
		Results();
		Assert.DoesNotContain("achievement", output);
	}

	[Fact]
	public void AchievementsFollowTheSavedResults()
	{
		// Lifetime scrap must pass 168 (not reach it); the lost stars collector wants every one of its levels'
		// scrap stars, its badge collector their time stars too.
		string[] others = { "Quil_LevelE", "ZorLevelD", "Quil_LevelG", "LevelC", "LevelB", "BramLevelG", "BramLevelD", "Quil_LevelI", "BramLevelK", "TovLevelE" };
		Play.Fresh();
		// 156 plus LevelA's 12 makes 168, which only reaches the lifetime threshold. The second
		// run starts from 157, making 169, which passes it.
		PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", 156);
		foreach (string level in others)
			PlayerPrefs.SetInt(level + "CollectablesStar", 1);
		Play.InLevel("LevelA", false);
		string output = Play.Do("hold right 40");
		Results();
		Assert.Contains("OpenFeint: achievement 1306442 unlocked", output);
		Assert.DoesNotContain("1306482", output);
		Assert.DoesNotContain("1306512", output);

		foreach (string level in others)
			PlayerPrefs.SetInt(level + "TimeStar", 1);
		PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", 157);
		// Resetting LevelA's secured value makes its 12 scrap count as new again; otherwise a
		// repeat run would add nothing to the total.
		PlayerPrefs.SetInt("LevelAValueOfCollectablesSecured", 0);
		Play.InLevel("LevelA", false);
		output = Play.Do("hold right 40");
		Results();
		Assert.Contains("OpenFeint: achievement 1306482 unlocked", output);
		Assert.Contains("OpenFeint: achievement 1306512 unlocked", output);
		Assert.DoesNotContain("1306522", output);
	}

	[Fact]
	public void TheMapSendsTheGlobalTotalsOnceEveryLevelIsBeaten()
	{
		string[] normal = { "LevelA", "LevelB", "LevelC", "LevelD", "LevelE" };
		string[] hell = { "LevelA_Hell", "LevelB_Hell", "LevelC_Hell", "LevelD_Hell" };
		Play.Fresh();
		PlayerPrefs.SetInt("TitleStoryShown", 1);
		PlayerPrefs.SetInt("TotalPlayerDeaths", 7);
		foreach (string level in normal)
		{
			PlayerPrefs.SetInt(level + "CompletedStar", 1);
			PlayerPrefs.SetFloat(level + "BestTime", 20.2f);
		}
		// Every inferno level but the last gets a best time, so the first visit to the map has a
		// gap and sends no totals.
		for (int i = 0; i < hell.Length - 1; ++i)
			PlayerPrefs.SetFloat(hell[i] + "BestTime", 10.1f);
		string output = Play.Do("frames 300", "tap Play", "frames 300");
		// The level checked is the loaded scene's name, which differs from the GalaxySelection
		// screen name the other tests wait for.
		Assert.Equal("GalaxySelectScreen", Application.loadedLevelName);
		Assert.DoesNotContain("leaderboard 959", output);

		PlayerPrefs.SetFloat("LevelD_HellBestTime", 10.1f);
		Play.Restart();
		output = Play.Do("frames 300", "tap Play", "frames 300");
		// The score sent is the sum of the best times: 5 × 20.2 = 101 plus 4 × 10.1 = 40.4 gives
		// 141.4, sent as 141. The deaths leaderboard gets the seeded 7.
		Assert.Contains("OpenFeint: score 141 to leaderboard 959866", output);
		Assert.Contains("OpenFeint: score 7 to leaderboard 959876", output);
	}
}
