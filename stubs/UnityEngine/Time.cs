// Stand-in for the Unity engine's Time: advanced by Engine.Frame by a fixed step.
namespace UnityEngine
{
	public sealed class Time
	{
		static float s_time, s_deltaTime, s_realtime, s_levelStart;
		static float s_timeScale = 1f;
		static float s_fixedDeltaTime = 0.02f;

		public static float deltaTime { get { return s_deltaTime; } }
		public static float time { get { return s_time; } }
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static float timeSinceLevelLoad { get { return s_time - s_levelStart; } }
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value; } }
		public static float fixedDeltaTime { get { return s_fixedDeltaTime; } set { s_fixedDeltaTime = value; } }

		internal static void Advance()
		{
			s_deltaTime = Engine.FixedStep * s_timeScale;
			s_time += s_deltaTime;
			// realtimeSinceStartup also moves by the fixed step, not by the wall clock as in
			// Unity.
			s_realtime += Engine.FixedStep;
		}

		internal static void LevelLoaded() { s_levelStart = s_time; }

		internal static void Reset()
		{
			s_time = s_deltaTime = s_realtime = s_levelStart = 0f;
			s_timeScale = 1f;
			s_fixedDeltaTime = 0.02f;
		}
	}
}
