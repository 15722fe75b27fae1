// Stand-in for the Unity engine's sound (blank clips; sources keep play state and a clock, nothing is heard).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Blank clips last a second unless set otherwise.
		internal float length = 1f;

		public AudioClip() { }
	}

	public sealed class AudioListener : Behaviour
	{
		static float s_volume = 1f;

		public static float volume { get { return s_volume; } set { s_volume = value; } }
	}

	// isPlaying from Play until Stop or the clip's end (unless loop); the clock runs in World.EndOfFrame.
	public sealed class AudioSource : Behaviour
	{
		AudioClip m_clip;
		bool m_playing;
		bool m_loop;
		float m_pitch = 1f;
		float m_time;
		float m_volume = 1f;
		List<float> m_oneShots = new List<float>();

		public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
		public bool isPlaying { get { return m_playing && World.IsPlaying(this); } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public float pitch { get { return m_pitch; } set { m_pitch = value; } }
		public float time { get { return m_time; } set { m_time = value; } }
		public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }

		public void Play()
		{
			if (m_clip == null) return;
			m_playing = true;
			m_time = 0f;
			World.StartPlaying(this);
		}

		public void Stop()
		{
			m_playing = false;
			m_time = 0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) return;
			m_oneShots.Add(clip.length);
			World.StartPlaying(this);
		}

		// Advances the clocks by dt seconds; false once nothing is playing any more.
		internal bool Advance(float dt)
		{
			float step = dt * Mathf.Abs(m_pitch);
			for (int i = m_oneShots.Count - 1; i >= 0; i--)
			{
				m_oneShots[i] -= step;
				if (m_oneShots[i] <= 0f) m_oneShots.RemoveAt(i);
			}
			if (m_playing)
			{
				float length = m_clip != null ? m_clip.length : 0f;
				m_time += step;
				if (m_time >= length)
				{
					if (m_loop && length > 0f) m_time = m_time % length;
					else Stop();
				}
			}
			return m_playing || m_oneShots.Count > 0;
		}
	}
}
