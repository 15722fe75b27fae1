using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

// Music on the beat, the level's sounds, the performance tiers and the visual upkeep, in LevelA's sound and upkeep
// bay (x 124..147) and through a whole run.
public class AudioTests
{
	// A scene object by name, active or not.
	static GameObject Obj(string name)
	{
		foreach (GameObject go in Engine.SceneObjects())
			if (go.name == name)
				return go;
		return null;
	}

	static AudioSource Source(string name)
	{
		return Obj(name).GetComponent<AudioSource>();
	}

	// The title settled, then LevelA loaded as the level select does: the scene is built, nothing has run yet.
	static void JustLoaded()
	{
		Play.Fresh();
		Play.Do("frames 300");
		Game.Instance().LoadLevel("LevelA");
		Play.Do("frames 1");
	}

	// The music's time (to the tenth of a second) at each frame where one of the sources started over, for two seconds.
	static Dictionary<string, SortedSet<double>> BeatsHeard(params string[] names)
	{
		AudioSource music = Source("Music");
		Dictionary<string, SortedSet<double>> heard = new Dictionary<string, SortedSet<double>>();
		Dictionary<string, float> last = new Dictionary<string, float>();
		foreach (string name in names)
		{
			heard[name] = new SortedSet<double>();
			last[name] = Source(name).time;
		}
		for (int i = 0; i < 60; ++i)
		{
			Play.Do("frames 1");
			foreach (string name in names)
			{
				AudioSource source = Source(name);
				if (source.isPlaying && source.time < last[name])
					heard[name].Add(Math.Round(music.time, 1));
				last[name] = source.isPlaying ? source.time : float.MaxValue;
			}
		}
		return heard;
	}

	[Fact]
	public void TheMusicKeepsTheBeatAndTheBeatSoundsPlayOnTheirBeats()
	{
		Play.InLevel("LevelA");
		Assert.True(Source("Music").isPlaying);
		Dictionary<string, SortedSet<double>> heard = BeatsHeard("BeatLight", "LocalBeat", "CheckpointMusic");
		// the one-second track is a measure at 240 a minute: beats 1 and 3 fall at 0 and 0.5 s
		Assert.Equal(new double[] { 0.0, 0.5 }, heard["BeatLight"]);
		// every eighth of the local tempo (100 a minute: 0.3 s), the measure started again by the level's
		Assert.Equal(new double[] { 0.0, 0.3, 0.6, 0.9 }, heard["LocalBeat"]);
		// the checkpoint music plays on every downbeat, silent until a checkpoint is reached, then for 15 seconds
		Assert.Equal(new double[] { 0.0 }, heard["CheckpointMusic"]);
		Assert.Equal(0.0f, Source("CheckpointMusic").volume);
		Play.Do("hold right 6");
		Assert.True(Game.Instance().GetPlayerObject().transform.position.x > 29.0f);	// past Checkpoint1
		Assert.Equal(0.7f, Source("CheckpointMusic").volume);
		Play.Do("frames 450");
		Assert.Equal(0.0f, Source("CheckpointMusic").volume);
	}

	// Runs frames until the source has played for at least `seconds`; its volume then (0 to 1 of its own).
	static float VolumeAfter(AudioSource source, float seconds)
	{
		for (int i = 0; i < 300 && !(source.isPlaying && source.time >= seconds); ++i)
			Play.Do("frames 1");
		return source.volume / 0.8f;
	}

	[Fact]
	public void AmbienceFadesItsStartAndLoopInAndTheLoopOutUnderItsEnd()
	{
		JustLoaded();
		AudioSource start = Source("Start"), loop = Source("Loop"), end = Source("End");
		Assert.InRange(VolumeAfter(start, 0.5f), 0.4f, 0.5f);	// linear fade in over a second
		Assert.False(loop.isPlaying);							// a second's delay
		Assert.InRange(VolumeAfter(loop, 0.5f), 0.16f, 0.25f);	// squared fade in over a second
		Assert.Equal(0.8f, start.volume);
		Assert.False(end.isPlaying);							// six seconds' delay
		Assert.Equal(0.0f, VolumeAfter(end, 0.0f));				// silent as it starts
		Assert.InRange(VolumeAfter(end, 0.25f), 0.16f, 0.25f);	// squared fade in over half a second
		VolumeAfter(end, 0.9f);
		Assert.InRange(loop.volume / 0.8f, 0.5f, 0.6f);			// the loop's linear fade out over two seconds, with the end at full
		Assert.Equal(0.8f, end.volume);
		Assert.True(loop.isPlaying);
		Play.Do("frames 100");									// faded out, the loop plays to its end and stops
		Assert.False(loop.loop);
		Assert.False(loop.isPlaying);
	}

	[Fact]
	public void ASequenceGroupWithNoClipsPlaysItsSourcesOwnClip()
	{
		Play.InLevel("LevelA");
		AudioPackage jump = Game.Instance().GetPlayerObject().GetComponent<HermesController>().m_soundEffects.m_playerJump;
		AudioSource source = jump.GetComponent<AudioSource>();
		source.clip = jump.m_audioGroups[0].m_clipList[0];
		jump.m_audioGroups[0].m_type = AudioGroup.EClipPickerType.kClipPickerType_Sequence;
		jump.m_audioGroups[0].m_clipList = new AudioClip[0];
		string output = Play.Do("hold jump 0.3");
		Assert.DoesNotContain("ERROR", output);
		Assert.True(source.isPlaying);
	}

	[Fact]
	public void TheSoundZoneAndTheGravityMusicPlayForThePlayerAndTheTitlesMuteSilencesThem()
	{
		Play.Fresh();
		Play.Do("frames 300", "tap Options", "frames 30", "tap Audio");
		Game.Instance().LoadLevel("LevelA");
		Play.Do("frames 120", "hold right 20");
		AudioSource zone = Source("SoundZone");
		Sound_Trigger trigger = zone.GetComponent<Sound_Trigger>();
		Assert.False(zone.isPlaying);
		for (int i = 0; i < 60 && !zone.isPlaying; ++i)
			Play.Do("hold right 0.05");
		// the enter sound (then the stay sound, once) as he walks in at x 124, its volume and pitch varied a little
		Assert.True(zone.isPlaying);
		Assert.Contains(zone.clip, new List<AudioClip>(trigger.m_On_Enter.m_clipList).Concat(trigger.m_On_Stay.m_clipList));
		Assert.InRange(zone.volume, 0.9f, 1.0f);
		Assert.InRange(zone.pitch, 0.95f, 1.05f);
		Play.Do("hold right 1");
		Assert.True(zone.isPlaying);
		Assert.Contains(zone.clip, trigger.m_On_Exit.m_clipList);	// the exit sound as he walks out at x 126

		AudioSource gravityMusic = Source("Gravity Music");
		Assert.False(gravityMusic.isPlaying);
		Play.Do("hold inertia 0.3");
		Assert.True(gravityMusic.isPlaying);
		Assert.True(Source("Music").isPlaying);
		Assert.Equal(0.0f, AudioListener.volume);	// all of it muted
	}

	[Fact]
	public void TheDevicesProcessorsSetTheTierThatTurnsDecorOff()
	{
		try
		{
			foreach (string processors in new[] { "1", "2", "4" })
			{
				Environment.SetEnvironmentVariable("PROCESSOR_COUNT", processors);
				Play.InLevel("LevelA");
				string tiers = PerformanceManager.Instance.PerformanceLevel + " " + Obj("LowTierDecor").active + " " + Obj("HighTierDecor").active;
				Assert.Equal(processors == "1" ? "kLow False False" : processors == "2" ? "kMedium True False" : "kHigh True True", tiers);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("PROCESSOR_COUNT", null);
		}
	}

	[Fact]
	public void TheLevelsPropsScaleCombineAndBurstOnceAtTheStart()
	{
		JustLoaded();
		Play.Do("frames 45");	// scaled in (1 s), sitting at full size (1 s)
		Assert.Equal(0.4f, Obj("Junk1").transform.localScale.x);
		Assert.NotNull(Obj("SparkBurst"));
		GameObject pile = Obj("JunkPile");
		Assert.False(Obj("Piece1").active);	// combined into the pile's own new mesh
		Assert.False(Obj("Piece3").active);
		Assert.True(pile.active);
		Assert.NotNull(pile.GetComponent<MeshFilter>().mesh);
		// a piece keeps its place in the pile (0, -0.2), which the pile's own transform then puts in the world
		List<CombineInstance> merged = (List<CombineInstance>)typeof(Mesh).GetField("combined", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pile.GetComponent<MeshFilter>().mesh);
		Assert.True((merged[merged.Count - 1].transform.MultiplyPoint(Vector3.zero) - new Vector3(0.0f, -0.2f, 0.0f)).magnitude < 0.001f);

		Play.Do("frames 60");	// scaled out; the burst's particles are done
		Assert.Equal(0.0f, Obj("Junk2").transform.localScale.x);
		Assert.Null(Obj("SparkBurst"));
		Assert.Null(Obj("Burst"));
	}

	[Fact]
	public void SparksComeOnWhenSeenAndGoOffWhenNotAndTheSignAnimatesWhileSeen()
	{
		Play.InLevel("LevelA");
		GameObject emitter = Obj("SparkEmitter"), sound = Obj("Spark Sound");
		Animation2D sign = Obj("Sign").GetComponent<Animation2D>();
		Assert.False(emitter.active);
		Assert.False(sound.active);
		Play.Do("hold right 22");	// the camera reaches the bay
		Assert.True(emitter.active);
		Assert.True(sound.active);
		Play.Do("hold right 0.5");
		Vector2 offset = sign.offset;
		Play.Do("frames 3");
		Assert.NotEqual(offset, sign.offset);

		Play.Do("hold right 5");	// the camera has moved on
		Assert.False(emitter.active);
		Assert.False(sound.active);
		offset = sign.offset;
		Play.Do("frames 3");
		Assert.Equal(offset, sign.offset);
	}

	[Fact]
	public void AWholeRunAnimatesThePlayerAndPrintsNoError()
	{
		string output = "";
		Play.Fresh();
		foreach (string tip in new[] { "TitleStoryShown", "planetSelect", "levelSelect", "pressBack" })
			PlayerPrefs.SetInt(tip, 1);
		output += Play.Do("frames 300", "tap Play", "frames 200", "tap Planet1", "frames 100", "tap 1 - 1", "frames 300");
		Assert.StartsWith("screen: GameScreen  [LevelA]", Play.Screen());
		Animation animation = Game.Instance().GetPlayerObject().GetComponent<Animation>();
		Func<string> playing = () =>
		{
			foreach (AnimationState state in animation)
				if (state.enabled)
					return state.name;
			return "";
		};
		Assert.Equal("idle", playing());
		// what the player holds, looked at while he holds it
		Func<string, string, string> holding = (input, button) =>
		{
			if (input != null) Input.SetAxis(input, 1.0f); else Input.SetButton(button, true);
			output += Play.Do("frames 10");
			string name = playing();
			if (input != null) Input.SetAxis(input, 0.0f); else Input.SetButton(button, false);
			return name;
		};
		Assert.Equal("run", holding("Horizontal", null));
		Assert.StartsWith("jump", holding(null, "Jump"));
		Assert.Equal("inertia", holding(null, "Inertia"));
		output += Play.Do("frames 60", "hold right 40", "frames 300");
		Assert.StartsWith("screen: LevelCompletedScreen_Normal  [LevelA]", Play.Screen());
		// the map then opens the galaxy this scrap pays for: its lock shatters and the ship flies there
		output += Play.Do("tap Map", "frames 400", "tap Back", "frames 100", "tap OK", "frames 100", "tap North", "frames 300");
		Assert.Contains("text   Planet2 Title: 2. Glacier", Play.Screen());
		Assert.DoesNotContain("ERROR", output);
	}
}
