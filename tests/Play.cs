// Starts the game through the host's own setup, with saved progress in a temporary file, and plays typed commands.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static readonly string s_dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	// A first start on a new phone: nothing saved.
	public static void Fresh()
	{
		Directory.CreateDirectory(s_dir);
		foreach (string file in Directory.GetFiles(s_dir))
			File.Delete(file);
		Restart();
	}

	// A new start of the program, keeping what was saved.
	public static void Restart()
	{
		Directory.CreateDirectory(s_dir);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(s_dir, "prefs.txt"));
		Environment.SetEnvironmentVariable("SAVE_SERVER_FILE", Path.Combine(s_dir, "saves.txt"));
		string port = Environment.GetEnvironmentVariable("TEST_SAVE_SERVER_PORT") ?? "18765";
		Environment.SetEnvironmentVariable("SAVE_SERVER_PORT", port);
		Environment.SetEnvironmentVariable("WWW_HOST_MAP", "savegames.example=127.0.0.1:" + port);
		Engine.Out = TextWriter.Null;
		GameHost.Boot();
	}

	// Runs the commands as a player types them; returns what they printed.
	public static string Do(params string[] commands)
	{
		string output = "";
		foreach (string command in commands)
			output += GameHost.Run(command);
		return output;
	}

	// Boots to the title, then loads a level through the game's own Game.LoadLevel, as the level select does,
	// and runs the frames until the player has control.
	public static void InLevel(string level, bool fresh = true)
	{
		if (fresh)
			Fresh();
		else
			Restart();
		Do("frames 300");
		SavedToWeb();
		Game.Instance().LoadLevel(level);
		Do("frames 120");
	}

	// Runs frames, letting the save server answer in between, until `done` (at most 10 seconds).
	public static void Until(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); ++i)
		{
			Thread.Sleep(10);
			Do("frames 1");
		}
		Assert.True(done());
	}

	// Waits until SaveToWeb has finished talking to the save server, so that what it prints lands before a test reads the output.
	public static void SavedToWeb()
	{
		FieldInfo state = typeof(SaveToWeb).GetField("m_State", BindingFlags.Instance | BindingFlags.NonPublic);
		Until(() => state.GetValue(Game.Instance().GetSaveToWeb()).ToString() == "Idle");
	}

	// Runs frames until the screen passes `done` (at most 30 seconds), and returns the screen.
	public static string Until(Func<string, bool> done)
	{
		string screen = Screen();
		for (int i = 0; i < 90 && !done(screen); ++i)
		{
			Do("frames 10");
			screen = Screen();
		}
		return screen;
	}

	public static string Screen()
	{
		return GameHost.Run("screen");
	}
}
