// Stand-in for small Unity engine types: attributes, Screen, SystemInfo, iPhoneSettings, enums, Random, yield instructions, KeyCode.
using System;
using System.Collections;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenuAttribute : Attribute
	{
		public AddComponentMenuAttribute(string menuName) { }
	}

	// AddComponent adds the required component first when it is missing.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	// A private field that Instantiate copies.
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public sealed class Screen
	{
		public static int width { get { return int.Parse(Engine.Setting("SCREEN_WIDTH", "800")); } }
		public static int height { get { return int.Parse(Engine.Setting("SCREEN_HEIGHT", "480")); } }
	}

	public sealed class SystemInfo
	{
		public static int processorCount { get { return int.Parse(Engine.Setting("PROCESSOR_COUNT", "2")); } }
		public static string deviceModel { get { return Engine.Setting("DEVICE_MODEL", "StandIn"); } }
		public static string deviceUniqueIdentifier { get { return Engine.Setting("DEVICE_ID", "standin-device-0001"); } }
	}

	public sealed class iPhoneSettings
	{
		public static iPhoneNetworkReachability internetReachability
		{
			get
			{
				return Engine.Setting("NETWORK_REACHABLE", "1") == "0"
					? iPhoneNetworkReachability.NotReachable : iPhoneNetworkReachability.ReachableViaWiFiNetwork;
			}
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum iPhoneNetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaWiFiNetwork }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, Menu = 319
	}

	// Seeded the same way every run (and by Engine.Reset), so runs repeat.
	public sealed class Random
	{
		static System.Random s_random = new System.Random(12345);

		internal static void Reset() { s_random = new System.Random(12345); }

		public static float value { get { return (float)s_random.NextDouble(); } }

		public static float Range(float min, float max) { return min + (max - min) * (float)s_random.NextDouble(); }

		public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
	}

	public sealed class WaitForSeconds
	{
		internal float m_seconds;

		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame
	{
	}

	// A running coroutine (Engine steps it); yielding one waits until it ends.
	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done;
		internal int m_frame;           // frame of the last step
		internal bool m_endOfFrame;     // waits for WaitForEndOfFrame
		internal float m_until;         // WaitForSeconds: resume at this Time.time
		internal Coroutine m_waitFor;

		internal Coroutine() { }
	}
}
