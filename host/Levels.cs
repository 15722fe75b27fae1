// The playable levels, built in code as the editor placed them (blank art): level attributes, spawn point, main
// camera, the in-level HUD (GameScreen), floor and walls, scrap, checkpoints, glass, hazards, the level end, the
// music, and in LevelA every level element the scripts provide, laid out along x so that walking right reaches them
// in turn.
//
// Names (the map's stars list them): the first star's normal levels "LevelA", "LevelB", "LevelC", each with its
// inferno variant (name + "_Hell": flaming scrap, LevelEnd.m_isThisAHellLevel) and the star's bonus level "Bonus0"
// (BonusLevel, a timed run); a second star's "LevelD" and "LevelD_Hell" (treadmill levels); a third star's "LevelE"
// (a fire wall chases the player). The last level of a star has no next level.
//
// The floor's top is y = 0; the player's box is 1.2 tall, so he stands at y = 0.6. Hazards hang above the walkway
// (a jump under one kills), so in LevelA..LevelC, their inferno variants and LevelE holding right walks from the
// spawn point over every piece of scrap to the LevelEnd.
using System.Collections.Generic;
using UnityEngine;
using B = Host.Build;

namespace Host
{
	public static class Levels
	{
		class Spec
		{
			public string m_name;
			public string m_fancyName;
			public string m_number;
			public float m_parTime;
			public int[] m_scrap;			// the value of each piece placed, in order
			public bool m_hell;				// inferno variant: flaming scrap, hell results screen
			public string m_next;			// LevelEnd.m_levelToLoad
			public string m_hellLevel;		// LevelEnd.m_hellLevel
		}

		static readonly Spec[] s_specs =
		{
			Make("LevelA", "Training Yard", "1-1", 35.0f, Values(1, 1, 1, 1, 1, 1, 5, 1), false, "LevelB", "LevelA_Hell"),
			Make("LevelB", "Cargo Bay", "1-2", 15.0f, Values(1, 1, 1, 1, 1), false, "LevelC", "LevelB_Hell"),
			Make("LevelC", "Reactor Walk", "1-3", 15.0f, Values(1, 1, 1, 1, 1, 3), false, "", "LevelC_Hell"),
			Make("LevelA_Hell", "Training Yard Inferno", "1-1", 15.0f, Values(1, 1, 1, 1, 1, 1), true, "", ""),
			Make("LevelB_Hell", "Cargo Bay Inferno", "1-2", 15.0f, Values(1, 1, 1, 1, 1), true, "", ""),
			Make("LevelC_Hell", "Reactor Walk Inferno", "1-3", 15.0f, Values(1, 1, 1, 1, 1, 1), true, "", ""),
			Make("Bonus0", "Scrap Rush", "1-B", 30.0f, Repeat(20, 10), false, "", ""),
			Make("LevelD", "Conveyor", "2-1", 150.0f, Values(1, 1, 1, 1, 1, 1), false, "", "LevelD_Hell"),
			Make("LevelD_Hell", "Conveyor Inferno", "2-1", 150.0f, Values(1, 1, 1, 1, 1, 1), true, "", ""),
			Make("LevelE", "Firebreak", "3-1", 20.0f, Values(1, 1, 1, 1, 1), false, "", ""),
		};

		public static readonly List<string> Names = MakeNames();

		static List<string> MakeNames()
		{
			List<string> names = new List<string>();
			foreach (Spec spec in s_specs)
				names.Add(spec.m_name);
			return names;
		}

		// Game.m_levelInfos: one per level, the scrap count and value matching what the level places.
		public static Game.LevelInfo[] Infos()
		{
			Game.LevelInfo[] infos = new Game.LevelInfo[s_specs.Length];
			for (int i = 0; i < s_specs.Length; ++i)
			{
				Spec spec = s_specs[i];
				Game.LevelInfo info = new Game.LevelInfo();
				info.m_levelName = spec.m_name;
				info.m_numCollectablesInLevel = spec.m_scrap.Length;
				info.m_valueOfCollectablesInLevel = Sum(spec.m_scrap);
				info.m_parTimeInSeconds = spec.m_parTime;
				info.m_fancyNameOfGame = spec.m_fancyName;
				info.m_numericalLevelName = spec.m_number;
				info.m_youtubeURL = "http://www.youtube.com/watch?v=help-" + spec.m_name.ToLower();
				info.m_LocLookup = spec.m_name + "_Name";
				infos[i] = info;
			}
			return infos;
		}

		public static void Build(string name)
		{
			Spec spec = Find(name);
			if (spec == null)
			{
				Debug.LogError("no level named " + name);
				return;
			}
			switch (name)
			{
			case "LevelA":
				BuildLevelA(spec);
				break;
			case "Bonus0":
				BuildBonusLevel(spec);
				break;
			case "LevelD":
			case "LevelD_Hell":
				BuildTreadmillLevel(spec);
				break;
			case "LevelE":
				BuildChaseLevel(spec);
				break;
			default:
				BuildSmallLevel(spec);
				break;
			}
		}

		static Spec Find(string name)
		{
			foreach (Spec spec in s_specs)
				if (spec.m_name == name)
					return spec;
			return null;
		}

		static Spec Make(string name, string fancyName, string number, float parTime, int[] scrap, bool hell, string next, string hellLevel)
		{
			Spec spec = new Spec();
			spec.m_name = name;
			spec.m_fancyName = fancyName;
			spec.m_number = number;
			spec.m_parTime = parTime;
			spec.m_scrap = scrap;
			spec.m_hell = hell;
			spec.m_next = next;
			spec.m_hellLevel = hellLevel;
			return spec;
		}

		static int[] Values(params int[] values)
		{
			return values;
		}

		static int[] Repeat(int count, int value)
		{
			int[] values = new int[count];
			for (int i = 0; i < count; ++i)
				values[i] = value;
			return values;
		}

		static int Sum(int[] values)
		{
			int sum = 0;
			foreach (int v in values)
				sum += v;
			return sum;
		}

		// ---- the levels ----

		// Every level element, left to right (x of each). On the walkway: WallLeft -6.5, spawn 0, Scrap1 5,
		// CameraZone 7..11 (CameraTrigger), Scrap2 12, GravityField 13..17, CameraZoneOff 24
		// (TriggerDisableCameraTrigger), Scrap3 26, Checkpoint1 29, PushField 33..35 (pushes up into the
		// DampeningWall ceiling, a VelocityDampeningWall), Repulsor 38.5..41.5 and Goo 45..48 (both act on a player
		// in the air: jump in them), Scrap4 51, Warp 54 (to WarpExit 60), Scrap5 62, Lift 66..68 (a MovingPlatform in
		// a gap of the floor), Launcher 74 (throws the player up along the upright Glass at 74.9, which breaks),
		// Scrap6 88, Scrap7 (worth 5) 90, Checkpoint2 112 (after the hanging hazards), SoundZone 124..126
		// (Sound_Trigger), Scrap8 150, EndScrap 153 (EndCollectable), LevelEnd 156, WallRight 160.5.
		// Over the walkway (a jump reaches them): Switch 3 (Interactable: touch it), AntigravityField 19..23 (y 1.6
		// up) under the BounceWall ceiling (SpecialWall), hanging hazards (DamagePlayerListener: a jump under one
		// kills) HazardBeam 97..101 (HazardGenerator), FireWall 105 (PulsatingFireWall), Spikes 109; Crate 117 (a
		// PhysicsFloater a jump knocks away). Higher up: Spinner 113 (RotatingPlatform), FloatingJunk 121
		// (NonPhysicsFloater), and the music and upkeep bay at y 4 from 127 to 147 (Ambience: Loop_Player, BeatLight and
		// LocalBeat: MetronomeSound, LocalMetronome, CheckpointMusic, LowTierDecor and HighTierDecor: performance
		// tiers, Sparks: EasyDisabler, Sign: Animation2D, SparkBurst: AutoDestructingParticleSystem, PopUpJunk:
		// ScaleInAndOutMeshes, JunkPile: CombineMeshScript). The level's Music (Metronome) plays from the start.
		static void BuildLevelA(Spec spec)
		{
			Transform spawn = Basics(new Vector3(0.0f, 0.7f, 0.0f), true);

			Solid("Floor", -7.0f, 66.0f);
			Solid("Floor2", 68.0f, 161.0f);
			Walls(161.0f);

			int scrap = 0;

			// a world object to touch
			GameObject switchLight = B.Obj("SwitchLight", null, new Vector3(3.0f, 4.5f, 0.0f));
			switchLight.AddComponent<SwitchLight>();
			GameObject switchObject = LevelParts.Block("Switch", null, new Vector3(3.0f, 3.2f, 0.0f), new Vector3(1.2f, 1.2f, 1.2f), false, true);
			Interactable interactable = switchObject.AddComponent<Interactable>();
			interactable.m_AvailableForm = Interactable.eInteractableForm.All;
			interactable.m_stateChangeListeners = new GameObject[] { switchLight };

			Scrap(spec, ref scrap, new Vector3(5.0f, 0.6f, 0.0f));

			// the camera pulls back while the player is in this zone, until CameraZoneOff turns the zone off
			GameObject cameraZone = LevelParts.Block("CameraZone", null, new Vector3(9.0f, 3.0f, 0.0f), new Vector3(4.0f, 6.0f, 2.0f), false, false);
			CameraTrigger cameraTrigger = cameraZone.AddComponent<CameraTrigger>();
			cameraTrigger.m_newCameraSettings = LevelParts.Framing(12.0f, 3.0f);

			Scrap(spec, ref scrap, new Vector3(12.0f, 0.6f, 0.0f));

			GameObject gravity = LevelParts.Block("GravityField", null, new Vector3(15.0f, 2.5f, 0.0f), new Vector3(4.0f, 5.0f, 2.0f), false, true);
			GravityField gravityField = gravity.AddComponent<GravityField>();
			gravityField.m_changeGravityTo = 40.0f;
			gravityField.m_changeJumpHeightTo = 0.75f;

			// over the walkway: a jump into it turns gravity off, the player drifts up, bounces off the BounceWall
			// (a SpecialWall) above it and drifts back down out of it
			GameObject antigravity = LevelParts.Block("AntigravityField", null, new Vector3(21.0f, 3.3f, 0.0f), new Vector3(4.0f, 3.4f, 2.0f), false, true);
			antigravity.AddComponent<AntigravityField>();
			GameObject bounceWall = LevelParts.Block("BounceWall", null, new Vector3(21.0f, 5.25f, 0.0f), new Vector3(5.0f, 0.5f, 4.0f), true, true);
			bounceWall.AddComponent<SpecialWall>();

			GameObject cameraZoneOff = LevelParts.Block("CameraZoneOff", null, new Vector3(24.0f, 2.0f, 0.0f), new Vector3(1.0f, 4.0f, 2.0f), false, false);
			cameraZoneOff.AddComponent<TriggerDisableCameraTrigger>().m_DisableThisTrigger = cameraTrigger;

			Scrap(spec, ref scrap, new Vector3(26.0f, 0.6f, 0.0f));
			Checkpoint("Checkpoint1", 29.0f);

			// pushes up, into the ceiling that takes the speed out of a bounce
			GameObject push = LevelParts.Block("PushField", null, new Vector3(34.0f, 2.0f, 0.0f), new Vector3(2.0f, 4.0f, 2.0f), false, true);
			PushField pushField = push.AddComponent<PushField>();
			pushField.m_pushAmount = 2.0f;
			pushField.m_soundEffects = new PushField.SoundEffects();
			pushField.m_soundEffects.m_whileEncompassed = LevelParts.Sound("Push Sound", push);
			DampeningWall(new Vector3(34.0f, 6.25f, 0.0f), new Vector3(4.0f, 0.5f, 2.0f));

			PlaceRepulsor(new Vector3(40.0f, 1.0f, 0.0f), 1.5f);
			PlaceGoo(new Vector3(45.0f, 0.6f, 0.0f), new Vector3(48.0f, 0.6f, 0.0f));
			Scrap(spec, ref scrap, new Vector3(51.0f, 0.6f, 0.0f));

			GameObject warpExit = B.Obj("WarpExit", null, new Vector3(60.0f, 0.7f, 0.0f));
			GameObject warp = LevelParts.Block("Warp", null, new Vector3(54.0f, 1.0f, 0.0f), new Vector3(1.0f, 2.0f, 2.0f), false, true);
			warp.AddComponent<Warp>().m_warpExit = warpExit.transform;

			Scrap(spec, ref scrap, new Vector3(62.0f, 0.6f, 0.0f));
			PlaceLift(67.0f);
			PlaceLauncher(74.0f);
			// an upright pane just past the launcher: the launch throws the player up along it fast enough to break it
			LevelParts.GlassPane("Glass", null, new Vector3(74.9f, 3.0f, 0.0f), new Vector3(0.3f, 6.0f, 2.0f));

			Scrap(spec, ref scrap, new Vector3(88.0f, 0.6f, 0.0f));
			Scrap(spec, ref scrap, new Vector3(90.0f, 0.6f, 0.0f));

			HazardBeam(new Vector3(97.0f, 2.6f, 0.0f), new Vector3(101.0f, 2.6f, 0.0f));
			GameObject fireWall = LevelParts.Hazard("FireWall", null, new Vector3(105.0f, 2.8f, 0.0f), new Vector3(1.0f, 1.0f, 2.0f));
			fireWall.AddComponent<PulsatingFireWall>();
			LevelParts.Hazard("Spikes", null, new Vector3(109.0f, 2.7f, 0.0f), new Vector3(1.5f, 0.6f, 2.0f));
			Checkpoint("Checkpoint2", 112.0f);

			GameObject spinner = LevelParts.Block("Spinner", null, new Vector3(113.0f, 5.0f, 0.0f), new Vector3(3.0f, 0.3f, 2.0f), true, true);
			RotatingPlatform rotating = spinner.AddComponent<RotatingPlatform>();
			rotating.m_speed = 20.0f;
			rotating.m_axis = new Vector3(0.0f, 0.0f, 1.0f);
			rotating.m_startAngles = new Vector3(0.0f, 0.0f, 10.0f);
			rotating.m_endAngles = new Vector3(0.0f, 0.0f, 60.0f);

			// a crate floating above the walkway: a jump under it knocks it up
			GameObject crate = LevelParts.Block("Crate", null, new Vector3(117.0f, 2.4f, 0.0f), new Vector3(0.8f, 0.8f, 0.8f), true, true);
			Rigidbody crateBody = crate.AddComponent<Rigidbody>();
			crateBody.mass = 2.0f;
			PhysicsFloater floater = crate.AddComponent<PhysicsFloater>();
			floater.m_lockToZAxis = true;
			floater.m_rotationRate = new Vector3(0.0f, 0.0f, 0.5f);

			GameObject junk = B.Obj("FloatingJunk", null, new Vector3(121.0f, 3.5f, 0.0f));
			junk.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
			junk.AddComponent<MeshRenderer>();
			NonPhysicsFloater drift = junk.AddComponent<NonPhysicsFloater>();
			drift.m_moveDirection = new Vector3(0.0f, 0.05f, 0.0f);
			drift.m_rotationRate = new Vector3(0.0f, 0.0f, 20.0f);
			drift.m_minRandomDirection = new Vector3(-0.02f, 0.0f, 0.0f);
			drift.m_maxRandomDirection = new Vector3(0.02f, 0.02f, 0.0f);

			SoundAndUpkeepBay(124.0f);

			Scrap(spec, ref scrap, new Vector3(150.0f, 0.6f, 0.0f));
			EndScrap(new Vector3(153.0f, 0.6f, 0.0f));
			End(spec, 156.0f, spawn, null);
		}

		// LevelB, LevelC and the inferno variants: floor, scrap, a checkpoint, glass, hanging hazards and the end.
		// Scrap at x = 4, 10, 16, ...; Checkpoint1 25; Spikes 31 (hanging); Glass 38 (ceiling); FireWall 44
		// (hanging, inferno only); LevelEnd 50.
		static void BuildSmallLevel(Spec spec)
		{
			Transform spawn = Basics(new Vector3(0.0f, 0.7f, 0.0f), true);
			Solid("Floor", -7.0f, 56.0f);
			Walls(56.0f);

			int scrap = 0;
			for (int i = 0; i < spec.m_scrap.Length; ++i)
				Scrap(spec, ref scrap, new Vector3(4.0f + 6.0f * i, 0.6f, 0.0f));

			Checkpoint("Checkpoint1", 25.0f);
			LevelParts.Hazard("Spikes", null, new Vector3(31.0f, 2.7f, 0.0f), new Vector3(2.0f, 0.6f, 2.0f));
			LevelParts.GlassPane("Glass", null, new Vector3(38.0f, 2.4f, 0.0f), new Vector3(3.0f, 0.3f, 2.0f));
			if (spec.m_hell)
			{
				GameObject fireWall = LevelParts.Hazard("FireWall", null, new Vector3(44.0f, 2.8f, 0.0f), new Vector3(1.0f, 1.0f, 2.0f));
				fireWall.AddComponent<PulsatingFireWall>();
			}
			End(spec, 50.0f, spawn, null);
		}

		// The star's bonus level: a timed run (BonusLevel) over a floor full of scrap, ended by the clock.
		// Scrap every 3 units from x = 3 to 60 (20 pieces worth 10 each).
		static void BuildBonusLevel(Spec spec)
		{
			Transform spawn = Basics(new Vector3(0.0f, 0.7f, 0.0f), true);
			Solid("Floor", -7.0f, 71.0f);
			Walls(71.0f);

			int scrap = 0;
			for (int i = 0; i < spec.m_scrap.Length; ++i)
				Scrap(spec, ref scrap, new Vector3(3.0f + 3.0f * i, 0.6f, 0.0f));

			BonusLevel bonus = B.Obj("BonusLevel", null).AddComponent<BonusLevel>();
			bonus.m_bonusLevelTime = 30.0f;
			bonus.m_startingSpawnPoint = spawn;
			bonus.m_leaderboardID = 1306900;
		}

		// A treadmill level: the floor (three segments) runs left under the player, obstacles (crates, flames,
		// glass) and scrap come in from the right, and after two minutes the LevelEnd does. Falling off the back
		// into the Pit kills (and, on a treadmill, reloads the level). FrontWall keeps the player near x = 0.
		static void BuildTreadmillLevel(Spec spec)
		{
			Transform spawn = Basics(new Vector3(0.0f, 0.7f, 0.0f), true);

			GameObject root = B.Obj("Treadmill", null, Vector3.zero);
			Treadmill treadmill = root.AddComponent<Treadmill>();
			treadmill.m_hellVersion = spec.m_hell;

			treadmill.m_meshPairArray = new GameObject[3];
			for (int i = 0; i < 3; ++i)
			{
				GameObject segment = B.Obj("Segment" + (i + 1), root, new Vector3(6.0f * i, 0.0f, 0.0f));
				LevelParts.Block("Floor", segment, new Vector3(0.0f, -0.5f, 0.0f), new Vector3(6.0f, 1.0f, 4.0f), true, true);
				treadmill.m_meshPairArray[i] = segment;
			}

			// the pools wait out of sight below the level until the treadmill brings them in at x = 18
			treadmill.m_allPossibleObstacles = new GameObject[12];
			for (int i = 0; i < 12; ++i)
			{
				GameObject obstacle = B.Obj("Obstacle" + (i + 1), root, new Vector3(-60.0f - 2.0f * i, -30.0f, 0.0f));
				switch (i % 3)
				{
				case 0:
					LevelParts.Block("Crate", obstacle, new Vector3(0.0f, 0.5f, 0.0f), new Vector3(1.0f, 1.0f, 2.0f), true, true);
					break;
				case 1:
					LevelParts.Hazard("Flames", obstacle, new Vector3(0.0f, 0.4f, 0.0f), new Vector3(1.0f, 0.8f, 2.0f));
					break;
				default:
					LevelParts.GlassPane("Glass", obstacle, new Vector3(0.0f, 0.6f, 0.0f), new Vector3(0.5f, 1.2f, 2.0f));
					break;
				}
				treadmill.m_allPossibleObstacles[i] = obstacle;
			}

			int scrap = 0;
			treadmill.m_allPossibleCollectables = new GameObject[spec.m_scrap.Length];
			for (int i = 0; i < spec.m_scrap.Length; ++i)
			{
				Collectable piece = Scrap(spec, ref scrap, new Vector3(-60.0f - 2.0f * i, -20.0f, 0.0f));
				piece.transform.parent = root.transform;
				treadmill.m_allPossibleCollectables[i] = piece.gameObject;
			}

			LevelEnd end = End(spec, 0.0f, spawn, root);
			end.transform.localPosition = new Vector3(-90.0f, -30.0f, 0.0f);
			treadmill.m_levelEnd = end.gameObject;

			LevelParts.Block("FrontWall", null, new Vector3(4.5f, 5.0f, 0.0f), new Vector3(1.0f, 10.0f, 4.0f), true, false);
			LevelParts.Hazard("Pit", null, new Vector3(0.0f, -10.0f, 0.0f), new Vector3(80.0f, 4.0f, 4.0f));
			Checkpoint("Checkpoint1", -1.5f);
		}

		// A fire wall (MovingFireWall) comes from far behind and chases the player to the end.
		// FireWall starts at x = -90; scrap at 8, 16, 24, 32, 48; Checkpoint1 40; Glass 56 (ceiling); LevelEnd 75.
		static void BuildChaseLevel(Spec spec)
		{
			Transform spawn = Basics(new Vector3(0.0f, 0.7f, 0.0f), true);
			Solid("Floor", -7.0f, 81.0f);
			Walls(81.0f);

			GameObject fireWall = LevelParts.Hazard("FireWall", null, new Vector3(-90.0f, 4.0f, 0.0f), new Vector3(2.0f, 8.0f, 4.0f));
			fireWall.AddComponent<MovingFireWall>().m_direction = MovingFireWall.EFireWallDirection.LeftToRight;

			int scrap = 0;
			float[] xs = { 8.0f, 16.0f, 24.0f, 32.0f, 48.0f };
			for (int i = 0; i < spec.m_scrap.Length; ++i)
				Scrap(spec, ref scrap, new Vector3(xs[i % xs.Length] + 2.0f * (i / xs.Length), 0.6f, 0.0f));

			Checkpoint("Checkpoint1", 40.0f);
			LevelParts.GlassPane("Glass", null, new Vector3(56.0f, 2.4f, 0.0f), new Vector3(3.0f, 0.3f, 2.0f));
			End(spec, 75.0f, spawn, null);
		}

		// ---- what every level has ----

		// LevelAttributes, the spawn point, the main camera and the music; returns the spawn point.
		static Transform Basics(Vector3 spawnAt, bool controlsHud)
		{
			GameObject spawn = B.Obj("SpawnPoint", null, spawnAt);
			SpawnPoint spawnPoint = spawn.AddComponent<SpawnPoint>();
			spawnPoint.m_spawnPointName = "Start";
			spawnPoint.m_useCameraOffsets = true;
			spawnPoint.m_cameraOffset = new Vector3(0.0f, 1.5f, -9.0f);

			LevelAttributes attributes = B.Obj("LevelAttributes", null).AddComponent<LevelAttributes>();
			attributes.m_spawnPlayer = true;
			attributes.m_defaultSpawnPoint = spawn.transform;
			attributes.m_controlsHud = controlsHud;

			// the in-level HUD (its Awake asks Game.Instance() for the saved control scheme and looks for the BonusLevel)
			GameScreen(null);

			GameObject cameraObject = B.Obj("Main Camera", null, spawnAt + new Vector3(0.0f, 1.5f, -9.0f));
			cameraObject.tag = "MainCamera";
			cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<AudioListener>();
			CameraScrolling scrolling = cameraObject.AddComponent<CameraScrolling>();
			scrolling.m_cameraSettings = LevelParts.Framing(9.0f, 1.5f);
			scrolling.m_useIntroCamera = true;
			scrolling.m_timeOnIntroCamera = 1.5f;
			scrolling.m_useOutroCamera = true;
			scrolling.m_timeOnOutroCamera = 2.0f;

			// the level's music: the Metronome keeps the beat from it (the blank track lasts a second: one measure at 240)
			GameObject music = B.Obj("Music", null, spawnAt + new Vector3(0.0f, 8.0f, 0.0f));
			music.AddComponent<AudioSource>().clip = B.Clip();
			music.AddComponent<Metronome>().m_BeatsPerMinute = 240;

			return spawn.transform;
		}

		// A floor from x0 to x1, its top at y = 0.
		static GameObject Solid(string name, float x0, float x1)
		{
			return LevelParts.Block(name, null, new Vector3((x0 + x1) * 0.5f, -0.5f, 0.0f), new Vector3(x1 - x0, 1.0f, 4.0f), true, true);
		}

		// The walls at both ends of a level whose floor runs from x = -7 to x1.
		static void Walls(float x1)
		{
			LevelParts.Block("WallLeft", null, new Vector3(-6.5f, 5.0f, 0.0f), new Vector3(1.0f, 10.0f, 4.0f), true, true);
			LevelParts.Block("WallRight", null, new Vector3(x1 - 0.5f, 5.0f, 0.0f), new Vector3(1.0f, 10.0f, 4.0f), true, true);
		}

		// The next piece of the level's scrap (its value from the spec), named Scrap1, Scrap2, ...
		static Collectable Scrap(Spec spec, ref int index, Vector3 position)
		{
			int value = spec.m_scrap[index];
			++index;
			return LevelParts.Scrap("Scrap" + index, null, position, value, spec.m_hell);
		}

		static SetCheckpoint Checkpoint(string name, float x)
		{
			GameObject go = B.Obj(name, null, new Vector3(x, 0.0f, 0.0f));
			BoxCollider box = B.Box(go, new Vector3(1.0f, 4.0f, 2.0f), true);
			box.center = new Vector3(0.0f, 2.0f, 0.0f);
			GameObject beacon = B.Obj("Beacon", go, new Vector3(0.0f, 2.0f, 0.0f));
			beacon.transform.localScale = new Vector3(0.3f, 4.0f, 0.3f);
			beacon.AddComponent<MeshRenderer>();
			GameObject respawn = B.Obj("RespawnPoint", go, new Vector3(0.0f, 0.7f, 0.0f));
			SetCheckpoint checkpoint = go.AddComponent<SetCheckpoint>();
			checkpoint.m_spawnPoint = respawn.transform;
			return checkpoint;
		}

		static LevelEnd End(Spec spec, float x, Transform spawn, GameObject parent)
		{
			GameObject go = B.Obj("LevelEnd", parent, new Vector3(x, 0.0f, 0.0f));
			BoxCollider box = B.Box(go, new Vector3(1.0f, 4.0f, 2.0f), true);
			box.center = new Vector3(0.0f, 2.0f, 0.0f);
			GameObject badge = B.Obj("Badge", go, new Vector3(0.0f, 2.5f, 0.0f));
			badge.AddComponent<MeshRenderer>();
			LevelEnd end = go.AddComponent<LevelEnd>();
			end.m_levelToLoad = spec.m_next;
			end.m_hellLevel = spec.m_hellLevel;
			end.m_startingSpawnPoint = spawn;
			end.m_isThisAHellLevel = spec.m_hell;
			end.m_levelEndBadge = badge;
			end.m_soundEffects = new LevelEnd.SoundEffects();
			end.m_soundEffects.m_levelEndNoise = LevelParts.Sound("End Sound", go);
			return end;
		}

		// ---- the in-level HUD ----

		static GameScreen GameScreen(GameObject root)
		{
			GameScreen hud = B.Child<GameScreen>("Game Screen", root);
			GameObject go = hud.gameObject;

			UIPanel pausePanel = GamePrefab.Panel("Pause Panel", go);
			hud.m_pausePanel = pausePanel;
			hud.m_pauseButton = B.Button("Pause", pausePanel.gameObject, hud, "OnPauseButtonHit");

			UIPanel scrapPanel = GamePrefab.Panel("Scrap Panel", go);
			hud.m_scrapPanel = scrapPanel;
			hud.m_scrapBackdrop = B.Sprite("Scrap Backdrop", scrapPanel.gameObject);
			hud.m_scrapIcon = B.Sprite("Scrap Icon", scrapPanel.gameObject);
			hud.m_scrapCurrAmount = B.Text("Scrap", scrapPanel.gameObject, "0");
			hud.m_scrapDivider = B.Text("Scrap Divider", scrapPanel.gameObject, "/");
			hud.m_scrapTotalAmount = B.Text("Scrap Total", scrapPanel.gameObject, "0");

			UIPanel timePanel = GamePrefab.Panel("Time Panel", go);
			hud.m_timePanel = timePanel;
			hud.m_bonusLevelIndicator = new GameScreen.BonusLevelIndicator();
			hud.m_bonusLevelIndicator.m_backdrop = B.Sprite("Time Backdrop", timePanel.gameObject);
			hud.m_bonusLevelIndicator.m_timerText = GamePrefab.Hidden(B.Text("Time Left", timePanel.gameObject, ""));
			hud.m_bonusLevelIndicator.m_finalCountdownText = GamePrefab.Hidden(B.Text("Countdown", timePanel.gameObject, ""));

			hud.m_consumablesEnabled = true;
			UIPanel usePanel = GamePrefab.Panel("Power-Up Panel", go);
			hud.m_useConsumablePanel = usePanel;
			hud.m_useConsumableButton = B.Button("UsePowerUps", usePanel.gameObject, hud, "OnUseConsumableHit");

			// hidden until the HUD brings them in
			pausePanel.gameObject.SetActiveRecursively(false);
			scrapPanel.gameObject.SetActiveRecursively(false);
			timePanel.gameObject.SetActiveRecursively(false);
			usePanel.gameObject.SetActiveRecursively(false);

			hud.m_fadeOutSprite = GamePrefab.Sized(B.Sprite("Fade", go), 800.0f, 480.0f);
			hud.m_levelIntroText = GamePrefab.Hidden(B.Text("Level Name", go, ""));

			// the control layouts: a D-pad on either side, a split one for tablets only, and tilt with jump/inertia buttons
			GameObject controls = B.Obj("Controls", go);
			hud.m_DPad = new GameScreen.DPad();
			hud.m_DPad.m_controlsLayouts = new GameScreen.DPad.ControlsLayout[]
			{
				Layout(controls, hud, "Classic", true, true, true, false, true),
				Layout(controls, hud, "Lefty", true, true, false, false, true),
				Layout(controls, hud, "Split", true, true, false, false, false),
				Layout(controls, hud, "Tilt", false, true, false, true, true),
			};

			TouchPad(go);
			return hud;
		}

		static GameScreen.DPad.ControlsLayout Layout(GameObject controls, GameScreen hud, string name, bool arrows, bool actions, bool isDefault, bool tilt, bool onPhones)
		{
			GameObject parent = B.Obj(name + " Layout", controls);
			GameScreen.DPad.ControlsLayout layout = new GameScreen.DPad.ControlsLayout();
			layout.m_layoutName = name;
			layout.m_usableOnPC = true;
			layout.m_usableOnIPhone = onPhones;
			layout.m_usableOnIPad = true;
			layout.m_usableOnAndroidPhone = onPhones;
			layout.m_usableOnAndroidTablet = true;
			layout.m_defaultPCLayout = isDefault;
			layout.m_defaultIPhoneLayout = isDefault;
			layout.m_defaultIPadLayout = isDefault;
			layout.m_defaultAndroidPhoneLayout = isDefault;
			layout.m_defaultAndroidTabletLayout = isDefault;
			layout.m_usesTilt = tilt;
			if (arrows)
			{
				layout.m_leftButton = GamePrefab.Hidden(B.Button("Left", parent, hud, "OnLeftButtonHit"));
				layout.m_rightButton = GamePrefab.Hidden(B.Button("Right", parent, hud, "OnRightButtonHit"));
			}
			if (actions)
			{
				layout.m_jumpButton = GamePrefab.Hidden(B.Button("Jump", parent, hud, "OnJumpButtonHit"));
				layout.m_inertiaButton = GamePrefab.Hidden(B.Button("Inertia", parent, hud, "OnInertiaButtonHit"));
			}
			return layout;
		}

		// The older touch pad (GUITexture buttons with hit boxes) that stayed on the HUD.
		static void TouchPad(GameObject hud)
		{
			TouchDPad pad = B.Child<TouchDPad>("Touch Pad", hud);
			TouchDPad.eDirection[] kinds = { TouchDPad.eDirection.Left, TouchDPad.eDirection.Right, TouchDPad.eDirection.Jump, TouchDPad.eDirection.Inertia };
			float[] xs = { 0.05f, 0.2f, 0.7f, 0.85f };
			pad.m_buttons = new TouchDPad.DPadButton[kinds.Length];
			for (int i = 0; i < kinds.Length; ++i)
			{
				GameObject b = B.Obj("Touch " + kinds[i], pad.gameObject, new Vector3(xs[i], 0.05f, 0.0f));
				b.AddComponent<GUITexture>().pixelInset = new Rect(0.0f, 0.0f, 64.0f, 64.0f);
				b.AddComponent<ButtonHitBox>();
				pad.m_buttons[i] = new TouchDPad.DPadButton();
				pad.m_buttons[i].buttonType = kinds[i];
				pad.m_buttons[i].gameObject = b;
			}
		}

		// ---- LevelA's elements ----

		static void DampeningWall(Vector3 center, Vector3 size)
		{
			GameObject go = B.Obj("DampeningWall", null, center);
			B.Box(go, size, false);
			// the wall's art: a frame holding the mesh and its railings (VelocityDampeningWall fits them to the wall)
			GameObject frame = B.Obj("Frame", go);
			GameObject mesh = B.Obj("Mesh", frame);
			foreach (string part in new string[] { "Deaccelerator", "RailingLeft", "RailingRight", "FrontRailing", "BackRailing" })
				B.Obj(part, mesh).AddComponent<MeshRenderer>();
			VelocityDampeningWall wall = go.AddComponent<VelocityDampeningWall>();
			wall.m_dampeningAmount = 0.8f;
			wall.m_soundEffects = new VelocityDampeningWall.SoundEffects();
			wall.m_soundEffects.m_wallHitNoise = LevelParts.Sound("Hit Sound", go);
		}

		// An orb that pushes the player away from its centre while he is inside its field.
		static void PlaceRepulsor(Vector3 center, float radius)
		{
			GameObject orb = B.Obj("Repulsor", null, center);
			B.Obj("Orb Explosion", orb).AddComponent<ParticleEmitter>();
			B.Obj("Glow", orb).AddComponent<ParticleEmitter>();
			GameObject field = B.Obj("Field", orb);
			SphereCollider sphere = field.AddComponent<SphereCollider>();
			sphere.radius = radius;
			sphere.isTrigger = true;
			Repulsor repulsor = field.AddComponent<Repulsor>();
			repulsor.m_maxRepulseForce = 2.0f;
			repulsor.m_soundEffects = new Repulsor.SoundEffects();
			repulsor.m_soundEffects.m_whileEncompassed = LevelParts.Sound("Hum", orb);
		}

		// A sticky strand between two anchors at walking height.
		static void PlaceGoo(Vector3 from, Vector3 to)
		{
			GameObject goo = B.Obj("Goo", null, (from + to) * 0.5f);
			B.Obj("AnchorStart", goo, from - goo.transform.position).AddComponent<LineRenderer>();
			B.Obj("AnchorEnd", goo, to - goo.transform.position).AddComponent<LineRenderer>();
			GameObject strand = B.Obj("Strand", goo);
			B.Box(strand, Vector3.one, true);
			strand.AddComponent<GooTrigger>();
			goo.AddComponent<Goo>();
		}

		// A lift in a gap of the floor: a MovingPlatform between flush with the floor and one unit down.
		static void PlaceLift(float x)
		{
			GameObject top = B.Obj("LiftTop", null, new Vector3(x, -0.03f, 0.0f));
			GameObject bottom = B.Obj("LiftBottom", null, new Vector3(x, -1.15f, 0.0f));
			GameObject lift = LevelParts.Block("Lift", null, top.transform.position, new Vector3(2.0f, 0.3f, 4.0f), true, true);
			MovingPlatform platform = lift.AddComponent<MovingPlatform>();
			platform.m_startPosition = top.transform;
			platform.m_endPosition = bottom.transform;
			platform.m_smoothing = 2.0f;
			platform.m_closenessToTurnaround = 0.1f;
			platform.m_waitFor = 1.0f;
			LevelParts.Block("LiftShaft", null, new Vector3(x, -2.0f, 0.0f), new Vector3(2.0f, 1.0f, 4.0f), true, true);
		}

		// Launches the player up and to the right (its trigger is turned 30 degrees).
		static void PlaceLauncher(float x)
		{
			GameObject launcher = B.Obj("Launcher", null, new Vector3(x, 0.0f, 0.0f));
			GameObject tube = B.Obj("FX_Tube", launcher);
			B.Obj("LauncherRing", tube, new Vector3(0.0f, 0.1f, 0.0f)).AddComponent<MeshRenderer>();
			GameObject particles = B.Obj("Particles", launcher);
			particles.AddComponent<ParticleEmitter>();
			particles.AddComponent<ParticleAnimator>();
			GameObject trigger = B.Obj("Trigger", launcher, new Vector3(0.0f, 0.5f, 0.0f));
			trigger.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -30.0f);
			B.Box(trigger, Vector3.one, true);
			Launcher launch = trigger.AddComponent<Launcher>();
			launch.m_pushPower = 16.0f;
			launch.m_soundEffects = new Launcher.SoundEffects();
			launch.m_soundEffects.m_whileEncompassed = LevelParts.Sound("Launch Sound", launcher);
		}

		// Two emitters facing each other with a deadly beam between them (HazardGenerator fits the beam).
		static void HazardBeam(Vector3 from, Vector3 to)
		{
			GameObject generator = B.Obj("HazardBeam", null, (from + to) * 0.5f);
			B.Obj("EmitterA", generator, from - generator.transform.position).AddComponent<ParticleEmitter>();
			B.Obj("EmitterB", generator, to - generator.transform.position).AddComponent<ParticleEmitter>();
			GameObject beam = B.Obj("Beam", generator);
			B.Box(beam, Vector3.one, true);
			beam.AddComponent<MeshRenderer>();
			beam.AddComponent<DamagePlayerListener>();
			generator.AddComponent<HazardGenerator>().m_particleMoveSpeed = 2.0f;
		}

		static void EndScrap(Vector3 position)
		{
			GameObject go = B.Obj("EndScrap", null, position);
			SphereCollider sphere = go.AddComponent<SphereCollider>();
			sphere.radius = 0.4f;
			sphere.isTrigger = true;
			GameObject mesh = B.Obj("Mesh", go);
			mesh.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
			mesh.AddComponent<MeshRenderer>();
			EndCollectable end = go.AddComponent<EndCollectable>();
			end.m_soundEffects = new EndCollectable.SoundEffects();
			end.m_soundEffects.m_collectNoise = LevelParts.Sound("Collect Sound", go);
		}

		// The music on the beat, the sounds and the visual upkeep, above the walkway from x0 on.
		static void SoundAndUpkeepBay(float x0)
		{
			// plays its sounds when the player enters, stays and leaves
			GameObject zone = LevelParts.Block("SoundZone", null, new Vector3(x0 + 1.0f, 2.0f, 0.0f), new Vector3(2.0f, 4.0f, 2.0f), false, false);
			zone.AddComponent<AudioSource>();
			Sound_Trigger soundTrigger = zone.AddComponent<Sound_Trigger>();
			soundTrigger.m_On_Enter = LevelParts.Group("Enter", AudioGroup.EClipPickerType.kClipPickerType_Random, 2);
			soundTrigger.m_On_Exit = LevelParts.Group("Exit", AudioGroup.EClipPickerType.kClipPickerType_Sequence, 2);
			soundTrigger.m_On_Stay = LevelParts.Group("Stay", AudioGroup.EClipPickerType.kClipPickerType_Shuffle, 3);
			soundTrigger.Is_One_Shot_On_Stay = true;
			Random_Volume_Pitch randomVolume = zone.GetComponent<Random_Volume_Pitch>();
			randomVolume.audioVolumeRandomness = 0.1f;
			randomVolume.audioPitchRandomness = 0.05f;

			// start, loop and end sounds with their fades
			GameObject ambience = B.Obj("Ambience", null, new Vector3(x0 + 3.0f, 4.0f, 0.0f));
			Loop_Player loopPlayer = ambience.AddComponent<Loop_Player>();
			loopPlayer.start = Source("Start", ambience);
			loopPlayer.delayTimeStart = 0.0f;
			loopPlayer.fadeInTimeStart = 1.0f;
			loopPlayer.startCurveIn = CurveType.Linear;
			loopPlayer.loop = Source("Loop", ambience);
			loopPlayer.delayTimeLoop = 1.0f;
			loopPlayer.fadeInTimeLoop = 1.0f;
			loopPlayer.loopCurveIn = CurveType.Squared;
			loopPlayer.fadeOutTimeLoop = 2.0f;
			loopPlayer.loopCurveOut = CurveType.Linear;
			loopPlayer.end = Source("End", ambience);
			loopPlayer.delayTimeEnd = 6.0f;
			loopPlayer.fadeInTimeEnd = 0.5f;
			loopPlayer.endCurveIn = CurveType.Squared;

			// on the level's beat: the first and third quarter of each measure
			GameObject beatLight = B.Obj("BeatLight", null, new Vector3(x0 + 5.0f, 4.0f, 0.0f));
			beatLight.AddComponent<AudioSource>().clip = B.Clip();
			beatLight.AddComponent<MeshRenderer>();
			MetronomeSound beatSound = beatLight.AddComponent<MetronomeSound>();
			beatSound.m_RelevantBeats = OnMetronome.ERelevantBeats.Quarter;
			beatSound.m_MeasuresPerPeriod = 1;
			beatSound.m_TriggerBeats = "1,3";

			// on a local tempo until it matches the level's (every eighth)
			GameObject localBeat = B.Obj("LocalBeat", null, new Vector3(x0 + 7.0f, 4.0f, 0.0f));
			localBeat.AddComponent<AudioSource>().clip = B.Clip();
			LocalMetronome localMetronome = localBeat.AddComponent<LocalMetronome>();
			localMetronome.m_StartingBeatsPerMinute = 100;
			MetronomeSound localSound = localBeat.AddComponent<MetronomeSound>();
			localSound.m_RelevantBeats = OnMetronome.ERelevantBeats.Eighth;
			localSound.m_MeasuresPerPeriod = 1;
			localSound.m_TriggerBeats = "";
			localSound.m_LocalMetronome = localMetronome;

			// the checkpoint music: turned up for a while when a checkpoint is reached
			GameObject checkpointMusic = B.Obj("CheckpointMusic", null, new Vector3(x0 + 9.0f, 6.0f, 0.0f));
			AudioSource checkpointSource = checkpointMusic.AddComponent<AudioSource>();
			checkpointSource.clip = B.Clip();
			checkpointSource.volume = 0.0f;
			CheckpointMusic checkpointBeat = checkpointMusic.AddComponent<CheckpointMusic>();
			checkpointBeat.m_RelevantBeats = OnMetronome.ERelevantBeats.Whole;
			checkpointBeat.m_MeasuresPerPeriod = 1;
			checkpointBeat.m_TriggerBeats = "";
			checkpointBeat.m_Volume = 0.7f;

			// performance tiers: off on low (the first), off below high (the second)
			Decor("LowTierDecor", new Vector3(x0 + 11.0f, 4.0f, 0.0f)).AddComponent<DeactivateOnLowPerformance>();
			Decor("HighTierDecor", new Vector3(x0 + 13.0f, 4.0f, 0.0f)).AddComponent<DeactivateOnLowMediumPerformance>();

			// effects on only while seen
			GameObject sparks = Decor("Sparks", new Vector3(x0 + 15.0f, 4.0f, 0.0f));
			B.Obj("SparkEmitter", sparks).AddComponent<ParticleEmitter>();
			LevelParts.Sound("Spark Sound", sparks);
			sparks.AddComponent<EasyDisabler>();

			// a sprite-sheet animation stepped while seen
			GameObject sign = Decor("Sign", new Vector3(x0 + 17.0f, 4.0f, 0.0f));
			Animation2D animation = sign.AddComponent<Animation2D>();
			animation.colCount = 4;
			animation.rowCount = 4;
			animation.totalCells = 8;
			animation.fps = 10;

			// a burst that removes itself once its particles are gone
			GameObject burst = B.Obj("SparkBurst", null, new Vector3(x0 + 19.0f, 4.0f, 0.0f));
			GameObject burstParticles = B.Obj("Burst", burst);
			burstParticles.AddComponent<ParticleEmitter>().emit = false;
			burstParticles.AddComponent<ParticleAnimator>().autodestruct = true;
			burst.AddComponent<AutoDestructingParticleSystem>();

			// junk that scales in, sits, and scales out
			GameObject popUp = B.Obj("PopUpJunk", null, new Vector3(x0 + 21.0f, 4.0f, 0.0f));
			Piece("Junk1", popUp, new Vector3(-0.4f, 0.0f, 0.0f));
			Piece("Junk2", popUp, new Vector3(0.4f, 0.0f, 0.0f));
			ScaleInAndOutMeshes scaler = popUp.AddComponent<ScaleInAndOutMeshes>();
			scaler.m_timeForScaleIn = 1.0f;
			scaler.m_timeSittingAtMaxScale = 1.0f;
			scaler.m_timeForScaleOut = 1.0f;

			// a pile whose pieces are combined into one mesh
			GameObject pile = B.Obj("JunkPile", null, new Vector3(x0 + 23.0f, 4.0f, 0.0f));
			pile.AddComponent<MeshRenderer>();
			pile.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			Piece("Piece1", pile, new Vector3(-0.3f, 0.0f, 0.0f));
			Piece("Piece2", pile, new Vector3(0.3f, 0.2f, 0.0f));
			Piece("Piece3", pile, new Vector3(0.0f, -0.2f, 0.0f));
			pile.AddComponent<CombineMeshScript>();
		}

		static AudioSource Source(string name, GameObject parent)
		{
			AudioSource source = B.Child<AudioSource>(name, parent);
			source.clip = B.Clip();
			source.volume = 0.8f;
			return source;
		}

		static GameObject Decor(string name, Vector3 position)
		{
			GameObject go = B.Obj(name, null, position);
			go.AddComponent<MeshRenderer>();
			return go;
		}

		// A small mesh (MeshFilter with its mesh, MeshRenderer).
		static void Piece(string name, GameObject parent, Vector3 localPosition)
		{
			GameObject piece = B.Obj(name, parent, localPosition);
			piece.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
			piece.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			piece.AddComponent<MeshRenderer>();
		}
	}

	// Small builders for the level content and the player prefab.
	public static class LevelParts
	{
		// An object at center scaled to size (its box collider and its renderer's box are that size):
		// solid or a trigger, visible (a MeshRenderer) or not.
		public static GameObject Block(string name, GameObject parent, Vector3 center, Vector3 size, bool solid, bool visible)
		{
			GameObject go = B.Obj(name, parent, center);
			go.transform.localScale = size;
			B.Box(go, Vector3.one, !solid);
			if (visible)
				go.AddComponent<MeshRenderer>();
			return go;
		}

		// A visible trigger that kills the player on touch.
		public static GameObject Hazard(string name, GameObject parent, Vector3 center, Vector3 size)
		{
			GameObject go = Block(name, parent, center, size, false, true);
			go.AddComponent<DamagePlayerListener>();
			return go;
		}

		// Breakable glass (a solid pane) with its sounds.
		public static Glass GlassPane(string name, GameObject parent, Vector3 center, Vector3 size)
		{
			GameObject go = Block(name, parent, center, size, true, true);
			Glass glass = go.AddComponent<Glass>();
			glass.m_maxHp = 2;
			glass.m_curHp = 2;
			glass.m_breakingMagnitude = 10.0f;
			glass.m_soundEffects = new Glass.SoundEffects();
			glass.m_soundEffects.m_glassTap = Sound("Tap Sound", go);
			glass.m_soundEffects.m_glassTakeDamage = Sound("Damage Sound", go);
			glass.m_soundEffects.m_glassBreak = Sound("Break Sound", go);
			return glass;
		}

		// A piece of scrap: a trigger with its mesh, its collect sound and the magnet's wider trigger.
		public static Collectable Scrap(string name, GameObject parent, Vector3 position, int value, bool flaming)
		{
			GameObject go = B.Obj(name, parent, position);
			SphereCollider sphere = go.AddComponent<SphereCollider>();
			sphere.radius = 0.4f;
			sphere.isTrigger = true;
			GameObject mesh = B.Obj("Mesh", go);
			float size = value > 1 ? 0.7f : 0.5f;
			mesh.transform.localScale = new Vector3(size, size, size);
			mesh.AddComponent<MeshRenderer>();
			if (flaming)
				B.Obj("Flames", go).AddComponent<ParticleEmitter>();
			GameObject magnet = B.Obj("Magnet", go);
			SphereCollider reach = magnet.AddComponent<SphereCollider>();
			reach.radius = 2.5f;
			reach.isTrigger = true;
			magnet.AddComponent<MagnetCollider>();
			Collectable collectable = go.AddComponent<Collectable>();
			collectable.m_collectablesValue = value;
			collectable.m_isFlamingJunk = flaming;
			collectable.m_soundEffects = new Collectable.SoundEffects();
			collectable.m_soundEffects.m_collectNoise = Sound("Collect Sound", go);
			return collectable;
		}

		// A sound: a child with an AudioSource and an AudioPackage of one group (one clip).
		public static AudioPackage Sound(string name, GameObject parent)
		{
			GameObject go = B.Obj(name, parent);
			AudioPackage package = go.AddComponent<AudioPackage>();		// [RequireComponent] adds AudioSource and Random_Volume_Pitch
			package.m_audioGroups = new AudioGroup[] { Group(name, AudioGroup.EClipPickerType.kClipPickerType_Random, 1) };
			return package;
		}

		public static AudioGroup Group(string name, AudioGroup.EClipPickerType type, int clips)
		{
			AudioGroup group = new AudioGroup();
			group.m_name = name;
			group.m_type = type;
			group.m_clipList = new AudioClip[clips];
			for (int i = 0; i < clips; ++i)
				group.m_clipList[i] = B.Clip();
			return group;
		}

		// Camera settings at a distance behind the target and a height above it, looking straight ahead.
		public static CameraSettings Framing(float distance, float height)
		{
			CameraSettings settings = new CameraSettings();
			settings.m_distance = distance;
			settings.m_heightOffset = height;
			settings.m_xOffset = 0.0f;
			settings.m_useLookahead = false;
			settings.m_springiness = 2.0f;
			settings.m_maxGoalPositionDelta = 5.0f;
			return settings;
		}
	}

	// Level content: the light that LevelA's Switch drives (one of its m_stateChangeListeners); it says what it is told.
	public class SwitchLight : MonoBehaviour
	{
		void OnInteractableStateChange(Interactable.iInteractableMessageData data)
		{
			Engine.Out.WriteLine(name + ": " + ((Interactable.InteractableStateChange)data).m_destState);
		}
	}
}
