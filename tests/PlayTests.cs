using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

// Playing a level: the start, the controls, the camera, the level elements and touching a world object.
public class PlayTests
{
	// The player's position from `where` (x, y).
	static Vector2 At()
	{
		string line = Line(Play.Do("where"), "player: ");
		string[] xyz = line.Split(' ');
		return new Vector2(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture));
	}

	// The camera's distance behind the player's plane, from `where`.
	static float CameraDistance()
	{
		string[] xyz = Line(Play.Do("where"), "camera: ").Split(' ');
		return -float.Parse(xyz[2], CultureInfo.InvariantCulture);
	}

	static string Line(string output, string start)
	{
		foreach (string line in output.Split('\n'))
			if (line.StartsWith(start))
				return line.Substring(start.Length).Trim();
		return "";
	}

	static int Deaths()
	{
		return int.Parse(Line(Play.Do("where"), "deaths: "));
	}

	static HermesController Player()
	{
		return Game.Instance().GetPlayerObject().GetComponent<HermesController>();
	}

	[Fact]
	public void StartingALevelSpawnsThePlayerShowsTheSavedControlsAndRunsTheClock()
	{
		Play.InLevel("LevelA");
		Assert.Equal(new Vector2(0.0f, 0.6f), At());		// the spawn point, standing on the floor
		string screen = Play.Screen();
		Assert.StartsWith("screen: GameScreen  [LevelA]", screen);
		foreach (string button in new[] { "Pause", "Left", "Right", "Jump", "Inertia" })
			Assert.Contains("button " + button + "\n", screen);
		float time = Game.Instance().GetTimeInLevel();
		Assert.InRange(time, 3.0f, 4.5f);		// counted from the level's start, not the boot
		Play.Do("frames 30");
		Assert.Equal(time + 1.0f, Game.Instance().GetTimeInLevel(), 2);

		// The saved tilt scheme: the HUD has no arrows, only jump and inertia.
		PlayerPrefs.SetInt("ControlScheme", 3);
		Play.InLevel("LevelA", false);
		screen = Play.Screen();
		Assert.Contains("button Jump\n", screen);
		Assert.Contains("button Inertia\n", screen);
		Assert.DoesNotContain("button Left", screen);
		Assert.DoesNotContain("button Right", screen);
	}

	// Counts the level start and exit messages that reach its object.
	class MessageCount : MonoBehaviour
	{
		public int m_starts;
		public int m_exits;
		void OnLevelStart(int level) { ++m_starts; }
		void LevelExit() { ++m_exits; }
	}

	[Fact]
	public void ALevelsStartAndExitReachAnObjectInsideAnotherOnce()
	{
		Play.InLevel("LevelA");
		// the Game's OpenFeint object, kept from level to level, is a child of the Game's
		MessageCount count = Game.Instance().GetComponentInChildren<OpenFeintControllerBasic>().gameObject.AddComponent<MessageCount>();
		Game.Instance().LoadLevel("LevelB");
		Play.Do("frames 120");
		Assert.Equal("LevelB", Application.loadedLevelName);
		Assert.Equal(1, count.m_exits);
		Assert.Equal(1, count.m_starts);
	}

	[Fact]
	public void TheKeysWalkJumpAndInertiaTurnsGravityOff()
	{
		Play.InLevel("LevelA");
		Play.Do("hold right 1");
		Vector2 p = At();
		Assert.True(p.x > 4.0f && p.y == 0.6f, "walked right to " + p);
		Play.Do("hold left 0.5");
		Assert.True(At().x < p.x - 1.0f, "walked back left to " + At());

		Play.Do("hold jump 0.3");
		Assert.True(At().y > 2.0f, "jumped to " + At());
		Play.Do("frames 30");
		Assert.Equal(0.6f, At().y);		// landed back on the floor

		// A longer hold jumps higher: at the same moment after the take-off, higher than a short tap.
		Play.Do("hold jump 0.05", "frames 10");
		float tap = At().y;
		Play.Do("frames 30", "hold jump 0.4");
		Assert.True(At().y > tap + 0.5f, "held to " + At() + ", tapped to " + tap);
		Play.Do("frames 30");

		// Gravity off in the air: the jump's rise carries on instead of falling back.
		Play.Do("hold jump 0.1", "hold inertia 1");
		Assert.True(At().y > 6.0f, "floated up to " + At());
		Play.Do("frames 60");
		Assert.Equal(0.6f, At().y);
	}

	[Fact]
	public void TheHudButtonsMoveThePlayerAndTheTiltSchemeSteersByTilting()
	{
		Play.InLevel("LevelA");
		Play.Do("hold Right 1");
		Vector2 p = At();
		Assert.True(p.x > 4.0f, "the Right button walked to " + p);
		Play.Do("hold Left+Jump 0.3");
		Vector2 q = At();
		Assert.True(q.x < p.x && q.y > 1.5f, "Left and Jump together: " + q);
		Play.Do("frames 30");

		// Choosing the tilt scheme: the keys' axis and the arrows are gone, tilting the phone walks.
		Play.Do("tap Pause", "frames 30", "tap Controls", "frames 30", "tap Previous", "tap Back", "frames 30");
		Assert.DoesNotContain("button Right", Play.Screen());
		p = At();
		Play.Do("hold right 1");
		Assert.Equal(p, At());
		Play.Do("hold tilt 1 0.5");
		Assert.True(At().x > p.x + 4.0f, "tilted right to " + At());
		p = At();
		Play.Do("hold tilt 1 -0.5");
		Assert.True(At().x < p.x - 4.0f, "tilted left to " + At());
		Assert.Contains("ControlScheme = 3", Play.Do("prefs"));
	}

	[Fact]
	public void TheCameraDropsInWithThePlayerFollowsHimAndAZoneReframesIt()
	{
		Play.Fresh();
		Play.Do("frames 300");
		Game.Instance().LoadLevel("LevelA");
		Play.Do("frames 10");
		Assert.True(At().y > 1.5f, "the player drops in: " + At());
		Assert.Equal(1.0f, CameraDistance(), 2);		// the intro camera, close up
		Play.Do("frames 150");
		Assert.InRange(CameraDistance(), 8.0f, 9.0f);	// pulled back to the level's framing

		Play.Do("hold right 1.3");							// into CameraZone (x 7..11)
		Play.Do("frames 60");
		Assert.InRange(CameraDistance(), 11.5f, 12.0f);
		Vector3 camera = Camera.main.transform.position;
		Assert.Equal(At().x, camera.x, 0);					// and it follows the player
		Play.Do("hold right 1", "frames 60");				// out of it again
		Assert.InRange(CameraDistance(), 9.0f, 9.5f);

		// Past CameraZoneOff (x 24) the zone is off: walking back through it leaves the framing as it is.
		Play.Do("hold right 2", "hold left 2.6");
		Assert.InRange(At().x, 7.0f, 11.0f);
		Play.Do("frames 60");
		Assert.InRange(CameraDistance(), 8.9f, 9.1f);
	}

	[Fact]
	public void TouchingTheSwitchTurnsItOnWhileTouchedAndTellsItsListeners()
	{
		Play.InLevel("LevelA");
		Play.Do("frames 150");		// the camera settled: the Switch (x 3, y 3.2) is at about (540, 290) on the screen
		Assert.Equal("SwitchLight: On\nSwitchLight: Off\n", Play.Do("touch 540 290 0.5"));
		Assert.Equal("", Play.Do("touch 100 100 0.5"));		// nothing there

		// a finger on the phone's screen: held (stationary, then moved) it keeps the Switch on until it is lifted
		Vector2 at = new Vector2(540, 290);
		Input.SetTouches(new Touch(0, at, TouchPhase.Began));
		string held = Play.Do("frames 1");
		Input.SetTouches(new Touch(0, at, TouchPhase.Stationary));
		held += Play.Do("frames 10");
		Input.SetTouches(new Touch(0, at, TouchPhase.Moved));
		held += Play.Do("frames 5");
		Assert.Equal("SwitchLight: On\n", held);
		Input.SetTouches(new Touch(0, at, TouchPhase.Ended));
		Assert.Equal("SwitchLight: Off\n", Play.Do("frames 1"));
		Input.SetTouches();
	}

	// From the spawn point to x 36.5, past the PushField, standing.
	static readonly string[] PastThePushField = { "hold right 4.5", "hold right 0.5", "hold right 0.5", "hold right 0.5", "frames 30" };

	[Fact]
	public void FieldsChangeGravityAndCeilingsSendThePlayerBack()
	{
		// GravityField (x 13..17): heavier gravity, a lower jump (2.5 high outside it at that moment).
		Play.InLevel("LevelA");
		Play.Do("hold right 2.2", "hold jump 0.05", "frames 5");
		Assert.InRange(At().y, 0.6f, 2.0f);

		// AntigravityField (x 19..23, from y 1.6 up): gravity off, he rises at the jump's speed, bounces off the
		// BounceWall (a SpecialWall) as fast, and falls back once out of the field.
		Play.InLevel("LevelA");
		Play.Do("hold right 3", "hold jump 0.2", "frames 5");
		float rise = Player().GetInertialVelocity().y;
		Assert.True(rise > 5.0f && At().y > 3.5f, "rising at " + rise + " at " + At());
		Play.Do("frames 5");
		Assert.Equal(-rise, Player().GetInertialVelocity().y, 3);
		Play.Do("frames 30");
		Assert.Equal(0.6f, At().y);

		// Under the DampeningWall (x 32..36, a VelocityDampeningWall): a float with gravity off comes back at 0.8
		// of the speed it hit the wall with.
		Play.InLevel("LevelA");
		Play.Do("hold right 4.5", "hold right 0.45", "hold jump 0.1");
		float up = Player().GetInertialVelocity().y;
		Play.Do("hold inertia 1");
		Assert.Equal(-0.8f * up, Player().m_jump.m_inertialPush.y, 3);
	}

	[Fact]
	public void PushersGooWarpLiftAndLauncherMoveThePlayer()
	{
		Play.InLevel("LevelA");
		Play.Do("hold right 4.5", "hold right 0.5", "hold right 0.5");
		Assert.True(At().y > 4.0f, "the PushField (x 33..35) pushed him up to " + At());
		Play.Do("hold right 0.5", "frames 30", "hold right 0.5", "hold right 0.2", "hold jump 0.2", "frames 30");
		Assert.True(At().x < 30.0f, "the Repulsor (x 38.5..41.5) threw him back to " + At());

		// Drifting with gravity off at 1.2 a second he would reach x 46; the Goo (x 45..48) yanks him on.
		Play.InLevel("LevelA");
		Play.Do(PastThePushField);
		Play.Do("hold right 0.5", "hold right 0.5", "hold right 0.3", "hold right+inertia 3");
		Assert.True(At().x > 47.5f, "the Goo pulled him to " + At());
		// Half a second's walk from x 51.7 ends past the Warp (x 54), at its exit (x 60).
		Play.Do("frames 30", "hold right 0.5");
		Assert.InRange(At().x, 51.0f, 53.0f);
		Play.Do("hold right 0.5");
		Assert.InRange(At().x, 60.0f, 61.0f);

		// The Lift (x 66..68) carries him down into its shaft and back up; the Launcher (x 74) throws him up
		// along the Glass, which breaks.
		Play.InLevel("LevelA");
		Play.Do(PastThePushField);
		Play.Do("hold right 3", "hold right 0.6", "hold right 1", "frames 65");
		Assert.True(At().y < 0.0f, "in the lift shaft: " + At());
		Play.Do("frames 55");
		Assert.True(At().y > 0.0f, "lifted back up: " + At());
		Play.Do("hold right 1.5", "frames 30");
		Assert.True(At().x > 74.0f && At().y > 4.0f, "launched to " + At());
		Assert.False(GameObject.Find("Glass").GetComponent<Collider>().enabled);
	}

	[Fact]
	public void AFloaterIsKnockedAwayAndHazardsAndFireWallsKill()
	{
		Play.InLevel("LevelA");
		Play.Do(PastThePushField);
		Play.Do("hold right 3", "hold right 0.6", "hold right 1", "frames 120", "hold right 1.5", "frames 30", "hold right 3", "hold right 2", "hold right 1.68");
		Assert.InRange(At().x, 116.5f, 117.5f);
		Transform crate = GameObject.Find("Crate").transform;		// a PhysicsFloater hanging over the walkway
		Play.Do("hold jump 0.3", "frames 10");
		Assert.True(crate.position.y > 3.0f, "the jump knocked the crate up to " + crate.position);

		// Back under the HazardBeam (x 97..101): a jump into it kills; he comes back at Checkpoint2 (x 112).
		Play.Do("frames 30", "hold left 2.6");
		Assert.Equal(0, Deaths());
		Play.Do("hold jump 0.3", "frames 30");
		Assert.Equal(1, Deaths());
		Assert.Equal(new Vector2(112.0f, 0.6f), At());

		// LevelE's fire wall comes from far behind and burns a player who waits.
		Play.InLevel("LevelE");
		Assert.Equal(0, Deaths());
		Play.Do("frames 90");
		Assert.True(Deaths() >= 1);
		Assert.True(GameObject.Find("FireWall").transform.position.x > 0.0f);
	}

	[Fact]
	public void TheTreadmillCarriesThePlayerBackAndAFallRestartsTheLevel()
	{
		Play.InLevel("LevelD");
		float x = At().x;
		Play.Do("frames 60");
		Assert.True(At().x < x - 1.5f, "carried back from " + x + " to " + At());
		Play.Do("frames 300");		// off the back of the belt, into the Pit: on a treadmill the level starts over
		Assert.InRange(Game.Instance().GetTimeInLevel(), 0.0f, 5.0f);
		Assert.True(At().x > x - 1.5f, "back at the start: " + At());
	}

	// Each life (a fall restarts the level) the treadmill brings in its six pieces of scrap one at a time, each drawn
	// at random from those still waiting: the last piece of the list must not always wait for all the others.
	[Fact]
	public void TheTreadmillDrawsItsScrapFromAllThatIsWaiting()
	{
		Play.InLevel("LevelD");
		List<List<string>> lives = new List<List<string>>();
		Treadmill treadmill = null;
		for (int frame = 0; frame < 30 * 60; ++frame)
		{
			Play.Do("frames 1");
			Treadmill now = (Treadmill)Object.FindObjectOfType(typeof(Treadmill));
			if (now != null && now != treadmill)
			{
				treadmill = now;
				lives.Add(new List<string>());
			}
			foreach (Collectable piece in Object.FindObjectsOfType(typeof(Collectable)))
				if (piece.transform.position.x > 17.0f && piece.transform.position.y > -10.0f && !lives[lives.Count - 1].Contains(piece.name))
					lives[lives.Count - 1].Add(piece.name);
		}
		string seen = string.Join(" | ", lives.ConvertAll(life => string.Join(" ", life)));
		Assert.True(lives.Count >= 3, seen);
		Assert.True(lives.Exists(life => life.IndexOf("Scrap6") >= 0 && life.IndexOf("Scrap6") < 5), seen);
	}

	// A spinner that swings between 0 and 60 degrees turns back at 0, where its angle wraps round to 360.
	[Fact]
	public void ASpinnerStartingAtZeroSwingsBackAtIt()
	{
		Play.InLevel("LevelA");
		RotatingPlatform spinner = GameObject.Find("Spinner").GetComponent<RotatingPlatform>();
		spinner.m_startAngles = Vector3.zero;
		for (int step = 0; step < 24; ++step)
		{
			Play.Do("frames 15");
			float z = spinner.transform.eulerAngles.z;
			Assert.True(z < 65.0f || z > 355.0f, "the spinner has turned to " + z);
		}
	}

	// Scrap that scrolls past without being taken goes back to wait, so a long life keeps getting scrap after
	// all six pieces have come once.
	[Fact]
	public void TheTreadmillBringsBackTheScrapThatScrolledPast()
	{
		Play.InLevel("LevelD_Hell");
		Treadmill treadmill = null;
		int arrivals = 0, most = 0;
		HashSet<string> coming = new HashSet<string>();
		for (int step = 0; step < 120; ++step)
		{
			Play.Do("hold right+jump 0.5");
			Treadmill now = (Treadmill)Object.FindObjectOfType(typeof(Treadmill));
			if (now != treadmill)
			{
				treadmill = now;
				arrivals = 0;
				coming.Clear();
			}
			foreach (Collectable piece in Object.FindObjectsOfType(typeof(Collectable)))
			{
				if (piece.transform.position.x <= 14.0f || piece.transform.position.y <= -10.0f)
					coming.Remove(piece.name);
				else if (coming.Add(piece.name))
					most = Mathf.Max(most, ++arrivals);
			}
		}
		Assert.True(most > 6, "the most scrap that came in one life: " + most);
	}

	// A strand or a beam whose far end lies up to the left: its collider is turned along it, not mirrored.
	[Fact]
	public void AStrandOrBeamRunningUpToTheLeftHasItsColliderAlongIt()
	{
		Play.InLevel("LevelA");
		foreach (string name in new[] { "Goo", "HazardBeam" })
		{
			GameObject copy = (GameObject)Object.Instantiate(GameObject.Find(name));
			Transform start = copy.transform.GetChild(0), end = copy.transform.GetChild(1), box = copy.transform.GetChild(2);
			end.position = start.position + new Vector3(-3.0f, 4.0f, 0.0f);
			Play.Do("frames 1");
			Assert.True((box.up - new Vector3(-0.6f, 0.8f, 0.0f)).magnitude < 0.001f, name + "'s collider points along " + box.up);
		}
	}

	// A fire wall coming from the right speeds up while the player is far ahead of it, to its left.
	[Fact]
	public void AFireWallFromTheRightSpeedsUpWhileThePlayerIsFarAhead()
	{
		Play.InLevel("LevelA");
		GameObject wall = new GameObject("FireWallFromTheRight");
		wall.transform.position = new Vector3(At().x + 30.0f, 0.6f, 0.0f);
		wall.AddComponent<MovingFireWall>().m_direction = MovingFireWall.EFireWallDirection.RightToLeft;
		Play.Do("frames 30");
		Assert.True(wall.transform.position.x < At().x + 20.0f, "in a second the wall came to " + wall.transform.position);
	}

	// A player prefab with no intro effect still plays its intro, without errors.
	[Fact]
	public void APlayerWithNoIntroEffectStillPlaysTheIntro()
	{
		Play.Fresh();
		Play.Do("frames 300");
		Play.SavedToWeb();
		Game.Instance().GetComponent<PlayerSpawnManager>().m_playerPrefab.GetComponent<HermesPlayerAnimation>().m_introEffect = null;
		Game.Instance().LoadLevel("LevelA");
		string output = Play.Do("frames 10");
		Assert.DoesNotContain("null", output);
		Assert.True(Player().IsPlayingIntro());
		bool intro = false;
		foreach (AnimationState state in Player().animation)
			intro |= state.enabled && state.name.EndsWith("Intro");
		Assert.True(intro);
	}
}
