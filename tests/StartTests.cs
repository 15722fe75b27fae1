/*
 * Checks the game's start through the Play command driver. A clean boot must reach the title with
 * its four buttons and every manager and service the Game hands out. A run of taps on the options
 * strip must reveal the build number. Unknown or malformed commands must print their use without
 * stopping the run.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void BootsToTheTitleWithItsButtonsAndEveryManager()
	{
		Play.Fresh();
		// 300 frames let the splash and the button animations finish before the screen is read.
		Play.Do("frames 300");
		string screen = Play.Screen();
		Assert.StartsWith("screen: TitleScreen", screen);
		foreach (string button in new[] { "Play", "Options", "Social", "Shop" })
			Assert.Contains("button " + button, screen);
		Game game = Game.Instance();
		Assert.NotNull(game.GetSaveManager());
		Assert.NotNull(game.GetPurchasesManager());
		Assert.NotNull(game.GetInventoryManager());
		Assert.NotNull(game.GetCollectablesManager());
		Assert.NotNull(game.GetUnlockablesManager());
		Assert.NotNull(game.GetAchievementsManager());
		Assert.True(game.GetStoreKit());
		Assert.True(game.GetTapJoy());
		Assert.True(game.GetPlayerSpawnManager());
	}

	[Fact]
	public void TheBuildNumberShowsAfterTheTitlesHiddenTapCode()
	{
		Play.Fresh();
		Play.Do("frames 300");
		// Each run answers Yes and then No, so the second question keeps progress. The code is
		// this run with the strip as opened, then after one Audio tap, then two Audio taps.
		string[] deleteYesNo = { "tap Delete", "frames 30", "tap Yes", "frames 30", "tap No", "frames 30" };
		Play.Do("tap Options", "frames 30");
		Play.Do(deleteYesNo);
		Play.Do("tap Options", "frames 30", "tap Audio", "frames 10");
		Play.Do(deleteYesNo);
		// The build line is still hidden here, so only the final two-tap step reveals it.
		Assert.DoesNotContain("Build", Play.Screen());
		Play.Do("tap Options", "frames 30", "tap Audio", "frames 10", "tap Audio", "frames 10");
		Assert.Contains("Build: " + Game.Instance().GetBuildVersion(), Play.Screen());
	}

	[Fact]
	public void AWrongCommandPrintsItsUseAndGoesOn()
	{
		Play.Fresh();
		string output = Play.Do("fly away", "frames x");
		Assert.Contains("unknown or malformed command: fly away", output);
		Assert.Contains("unknown or malformed command: frames x", output);
		Assert.Contains("hold INPUT SECONDS", output);
		// A good command after the bad ones runs with no error, so the driver keeps going.
		Assert.DoesNotContain("ERROR", Play.Do("frames 10"));
	}
}
