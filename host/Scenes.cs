// The scenes that Application.LoadLevel names, built in code as the editor held them (blank art).
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
	public static class Scenes
	{
		// The build's scene list: the first one is loaded at start.
		public static readonly List<string> Names = MakeNames();

		static List<string> MakeNames()
		{
			List<string> names = new List<string> { "TitleScreen", "GalaxySelectScreen" };
			names.AddRange(Levels.Names);
			return names;
		}

		public static void Build(string name)
		{
			if (name == "TitleScreen")
				TitleScene.Build();
			else if (name == "GalaxySelectScreen")
				MapScene.Build();
			else if (Levels.Names.Contains(name))
				Levels.Build(name);
			else
				Debug.LogError("no scene named " + name);
		}
	}

	// The prefabs that Resources.Load asks for, under their paths.
	public static class Prefabs
	{
		public static void Register()
		{
			Engine.RegisterPrefab("Framework/Game", GamePrefab.Build);
			FrameworkPrefabs.Register();
		}
	}
}
