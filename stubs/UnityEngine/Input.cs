// Stand-in for the Unity engine's Input: holds what the host sets; Down/Up edges are computed once a frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		static readonly HashSet<string> s_buttonsSet = new HashSet<string>(), s_buttons = new HashSet<string>(), s_buttonsBefore = new HashSet<string>();
		static readonly HashSet<KeyCode> s_keysSet = new HashSet<KeyCode>(), s_keys = new HashSet<KeyCode>(), s_keysBefore = new HashSet<KeyCode>();
		static bool s_mouseSet, s_mouse, s_mouseBefore;
		static Vector3 s_mousePosition;
		static Vector3 s_acceleration;
		static Touch[] s_touches = new Touch[0];

		public static bool multiTouchEnabled { get; set; }

		// ---- host setters ----
		public static void SetAxis(string name, float v) { s_axes[name] = v; }

		public static void SetButton(string name, bool down)
		{
			if (down) s_buttonsSet.Add(name); else s_buttonsSet.Remove(name);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down) s_keysSet.Add(key); else s_keysSet.Remove(key);
		}

		public static void SetMouse(Vector3 position, bool buttonDown)
		{
			s_mousePosition = position;
			s_mouseSet = buttonDown;
		}

		public static void SetTouches(params Touch[] touches) { s_touches = touches ?? new Touch[0]; }

		public static void SetAcceleration(Vector3 a) { s_acceleration = a; }

		internal static void BeginFrame()
		{
			Copy(s_buttons, s_buttonsBefore);
			Copy(s_buttonsSet, s_buttons);
			Copy(s_keys, s_keysBefore);
			Copy(s_keysSet, s_keys);
			s_mouseBefore = s_mouse;
			s_mouse = s_mouseSet;
		}

		static void Copy<T>(HashSet<T> from, HashSet<T> to)
		{
			to.Clear();
			to.UnionWith(from);
		}

		internal static void Reset()
		{
			s_axes.Clear();
			s_buttonsSet.Clear(); s_buttons.Clear(); s_buttonsBefore.Clear();
			s_keysSet.Clear(); s_keys.Clear(); s_keysBefore.Clear();
			s_mouseSet = s_mouse = s_mouseBefore = false;
			s_mousePosition = s_acceleration = Vector3.zero;
			s_touches = new Touch[0];
			multiTouchEnabled = false;
		}

		// ---- Unity API ----
		public static float GetAxis(string axisName)
		{
			float v;
			// An axis that was never set gives 0 here. Unity throws an ArgumentException for an
			// axis that is not set up in its input manager.
			return s_axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		/// <summary>
		/// This returns the same value as GetAxis. In Unity, GetAxis applies smoothing to keyboard
		/// and joystick input and GetAxisRaw does not.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

		public static bool GetButton(string buttonName) { return s_buttons.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return s_buttons.Contains(buttonName) && !s_buttonsBefore.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return !s_buttons.Contains(buttonName) && s_buttonsBefore.Contains(buttonName); }

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_keys.Contains(key) && s_keysBefore.Contains(key); }

		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always give false here. Unity reports the
		/// right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouse && !s_mouseBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_mouse && s_mouseBefore; }

		public static Vector3 mousePosition { get { return s_mousePosition; } }

		public static Vector3 acceleration { get { return s_acceleration; } }

		public static AccelerationEvent[] accelerationEvents
		{
			// This always gives one default event, whatever was passed to SetAcceleration. Unity
			// returns the events measured during the last frame, which may be none.
			get { return new AccelerationEvent[] { new AccelerationEvent() }; }
		}

		public static int touchCount { get { return s_touches.Length; } }

		public static Touch GetTouch(int index) { return s_touches[index]; }
	}

	public struct Touch
	{
		int m_fingerId;
		Vector2 m_position;
		TouchPhase m_phase;
		float m_deltaTime;

		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			m_fingerId = fingerId;
			m_position = position;
			m_phase = phase;
			m_deltaTime = Engine.FixedStep;
		}

		public int fingerId { get { return m_fingerId; } }
		public Vector2 position { get { return m_position; } }
		/// <summary>
		/// deltaPosition is always zero and tapCount is always 1 here. Unity reports the movement
		/// since the last frame and the real tap count.
		/// </summary>
		public Vector2 deltaPosition { get { return Vector2.zero; } }
		public float deltaTime { get { return m_deltaTime; } }
		public int tapCount { get { return 1; } }
		public TouchPhase phase { get { return m_phase; } }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct AccelerationEvent
	{
	}
}
