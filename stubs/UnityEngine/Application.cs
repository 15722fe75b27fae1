// Stand-in for the Unity engine's Application: level loading through the host's scene builder, URLs, quitting.
namespace UnityEngine
{
	public sealed class Application
	{
		internal static string s_level = "";
		internal static bool s_loading;

		public static NetworkReachability internetReachability
		{
			get
			{
				return Engine.Setting("NETWORK_REACHABLE", "1") == "0"
					? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return s_loading; } }
		public static string loadedLevelName { get { return s_level; } }

		// Takes effect at the end of the frame (Engine.Frame).
		public static void LoadLevel(string name)
		{
			if (Engine.SceneNames.Count > 0 && !Engine.SceneNames.Contains(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Engine.s_pendingLoad = name;
			s_loading = true;
		}

		public static void OpenURL(string url) { Engine.Out.WriteLine("open URL " + url); }

		public static void Quit()
		{
			Engine.Out.WriteLine("quit");
			Engine.QuitRequested = true;
		}
	}
}
