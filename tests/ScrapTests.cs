using UnityEngine;
using Xunit;

// Scrap, checkpoints, glass and death, played in the levels by walking right (`hold right`) and jumping.
public class ScrapTests
{
	static float X()
	{
		return Game.Instance().GetPlayerObject().transform.position.x;
	}

	// Holds right until the player is past x.
	static void WalkTo(float x)
	{
		for (int i = 0; i < 300 && X() < x; ++i)
			Play.Do("hold right 0.2");
	}

	// A power-up from the pause screen, as a player uses one.
	static void UsePowerUp(string toggle)
	{
		Play.Do("tap Pause", "frames 60", "tap " + toggle, "frames 30", "tap Yes", "frames 30", "tap Resume", "frames 60");
	}

	static string Where()
	{
		return Play.Do("where");
	}

	static bool Shown(string name)
	{
		return GameObject.Find(name).GetComponent<Collider>().enabled;
	}

	// Runs frames until the screen shows `text` (at most 20 seconds), and returns the screen.
	static string Until(string text)
	{
		string screen = Play.Screen();
		for (int i = 0; i < 60 && !screen.Contains(text); ++i)
		{
			Play.Do("frames 10");
			screen = Play.Screen();
		}
		return screen;
	}

	[Fact]
	public void WalkingIntoScrapCollectsItAndTheHudCountsItsValue()
	{
		Play.InLevel("LevelC");
		Assert.Contains("text   Scrap: 0\n", Play.Screen());
		WalkTo(4.5f);
		Assert.Contains("scrap: 1 of 8 (1 of 6 pieces)", Where());
		Assert.Contains("text   Scrap: 1\n", Play.Screen());
		Assert.False(Shown("Scrap1"));

		WalkTo(35.0f);		// the last piece is worth 3
		Assert.Contains("scrap: 8 of 8 (6 of 6 pieces)", Where());
		Assert.Contains("text   Scrap: 8\n", Play.Screen());
	}

	[Fact]
	public void TheMagnetPullsScrapInReachToThePlayer()
	{
		Play.InLevel("LevelA");
		UsePowerUp("Magnet");
		Assert.True(((HermesController)Game.Instance().GetPlayerController()).IsMagnetActivated());

		// stop 2.6 short of the first piece: it comes to the player
		WalkTo(2.3f);
		float x = X();
		Assert.True(x < 3.0f);
		Play.Do("frames 30");
		Assert.Equal(x, X());
		Assert.Contains("scrap: 1 of 12", Where());
		Assert.True(GameObject.Find("Scrap1").transform.position.x < 4.0f);
	}

	[Fact]
	public void WithTheScrapMultiplierEachPieceCountsTwice()
	{
		Play.InLevel("LevelA");
		UsePowerUp("ScrapBonus");
		WalkTo(5.5f);
		Assert.Contains("scrap: 2 of 12 (1 of 8 pieces)", Where());
		Assert.Contains("text   Scrap: 2\n", Play.Screen());
	}

	[Fact]
	public void ACheckpointBanksTheScrapMovesTheRespawnPointAndCuesItsMusic()
	{
		Play.InLevel("LevelA");
		AudioSource music = GameObject.Find("CheckpointMusic").GetComponent<AudioSource>();
		Assert.Equal(0.0f, music.volume);
		WalkTo(26.0f);
		Assert.Contains("scrap: 3 of 12 (3 of 8 pieces)", Where());
		Assert.Equal("SpawnPoint", Game.Instance().GetPlayerController().GetSpawnPoint().name);

		WalkTo(29.5f);
		Assert.Equal(GameObject.Find("Checkpoint1/RespawnPoint").transform, Game.Instance().GetPlayerController().GetSpawnPoint());
		Play.Do("frames 60");
		Assert.Equal(0.7f, music.volume);
		// the pieces since the start flew into the checkpoint
		foreach (string piece in new[] { "Scrap1", "Scrap2", "Scrap3" })
		{
			Transform t = GameObject.Find(piece).transform;
			Assert.True(Mathf.Abs(t.position.x - 29.0f) < 2.0f, piece + " at " + t.position);
			Assert.False(t.GetComponentInChildren<Renderer>().enabled);
		}
		Assert.Contains("scrap: 3 of 12 (3 of 8 pieces)", Where());
	}

	[Fact]
	public void DyingOnAHazardRespawnsAtTheCheckpointLosingWhatWasNotBanked()
	{
		Play.InLevel("LevelA");
		WalkTo(98.0f);		// past Checkpoint1, the launcher breaks the glass on the way
		Assert.False(Shown("Glass"));
		Assert.False(Shown("Scrap4"));
		Assert.Contains("scrap: 11 of 12 (7 of 8 pieces)", Where());

		Play.Do("hold jump 0.6", "frames 30");		// up into the hazard beam
		string where = Where();
		Assert.Contains("player: 29.00 0.60", where);
		Assert.Contains("scrap: 3 of 12 (3 of 8 pieces)", where);
		Assert.Contains("deaths: 1", where);
		Assert.True(Shown("Glass"));
		Assert.True(Shown("Scrap4"));
		Assert.Contains("text   Scrap: 3\n", Play.Screen());

		// the death counts toward the saved total when the level is left
		Play.Do("tap Pause", "frames 60", "tap Retry");
		Until("screen: GameScreen");
		Assert.Contains("TotalPlayerDeaths = 1", Play.Do("prefs"));
		Assert.Contains("deaths: 0", Where());
	}

	[Fact]
	public void GlassBreaksOnlyOnAHardHitOrWithTheFieldBreaker()
	{
		Play.InLevel("LevelB");
		WalkTo(37.5f);
		AudioSource tap = GameObject.Find("Glass/Tap Sound").GetComponent<AudioSource>();
		Play.Do("hold jump 0.6");		// a jump into the ceiling pane is too soft: it only taps
		Assert.True(tap.isPlaying);
		Assert.True(Shown("Glass"));

		UsePowerUp("FieldBreaker");
		Play.Do("hold jump 0.6");
		Assert.False(Shown("Glass"));
		Assert.False(GameObject.Find("Glass").GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void ALaterCheckpointKeepsTheGlassBrokenBeforeIt()
	{
		Play.InLevel("LevelA");
		WalkTo(113.0f);
		Assert.False(Shown("Glass"));
		Assert.Equal(GameObject.Find("Checkpoint2/RespawnPoint").transform, Game.Instance().GetPlayerController().GetSpawnPoint());

		// back under the spikes and up into them
		for (int i = 0; i < 100 && X() > 109.3f; ++i)
			Play.Do("hold left 0.1");
		Play.Do("hold jump 0.6", "frames 30");
		string where = Where();
		Assert.Contains("deaths: 1", where);
		Assert.Contains("player: 112.00 0.60", where);
		Assert.False(Shown("Glass"));
	}

	// Plays the level to its end and waits for the results.
	static void Finish(string level)
	{
		Play.InLevel(level, false);
		WalkTo(51.0f);
		Until("button Map \"Galaxy Map\"");
	}

	[Fact]
	public void LeavingALevelAddsOnlyTheScrapAboveItsBestToTheTotal()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("LevelBValueOfCollectablesSecured", 3);
		PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", 10);
		Finish("LevelB");
		string prefs = Play.Do("prefs");
		Assert.Contains("LevelBValueOfCollectablesSecured = 5", prefs);
		Assert.Contains("TotalValueOfCollectablesSecured = 12", prefs);
		Assert.Contains("LevelBNumCollectablesSecured = 5", prefs);
	}

	[Fact]
	public void ABestNotBeatenAddsNothingAndInfernoScrapHasItsOwnTotal()
	{
		Play.Fresh();
		PlayerPrefs.SetInt("LevelBValueOfCollectablesSecured", 9);
		PlayerPrefs.SetInt("TotalValueOfCollectablesSecured", 10);
		Finish("LevelB");
		string prefs = Play.Do("prefs");
		Assert.Contains("LevelBValueOfCollectablesSecured = 9", prefs);
		Assert.Contains("TotalValueOfCollectablesSecured = 10", prefs);

		Finish("LevelB_Hell");
		prefs = Play.Do("prefs");
		Assert.Contains("LevelB_HellValueOfCollectablesSecured = 5", prefs);
		Assert.Contains("TotalValueOfFlamingCollectablesSecured = 5", prefs);
		Assert.Contains("TotalValueOfCollectablesSecured = 10", prefs);
	}
}
