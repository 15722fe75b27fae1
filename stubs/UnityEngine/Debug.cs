// Stand-in for the Unity engine's Debug: log lines go to Engine.Out.
namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine(message == null ? "Null" : message.ToString()); }

		public static void LogError(object message) { Engine.Out.WriteLine("ERROR: " + (message == null ? "Null" : message.ToString())); }
	}
}
