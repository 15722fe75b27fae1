// Stand-in for the Unity engine's per-frame world work: physics messages, renderer visibility, particle autodestruct, audio clocks.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class World
	{
		// Two colliders in contact (trigger or collision), compared by reference.
		sealed class Pair
		{
			internal readonly Collider a;
			internal readonly Collider b;
			internal readonly bool trigger;

			internal Pair(Collider a, Collider b, bool trigger) { this.a = a; this.b = b; this.trigger = trigger; }

			public override bool Equals(object o)
			{
				Pair p = o as Pair;
				return p != null && trigger == p.trigger
					&& ((ReferenceEquals(a, p.a) && ReferenceEquals(b, p.b)) || (ReferenceEquals(a, p.b) && ReferenceEquals(b, p.a)));
			}

			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		const float ContactMargin = 0.01f;

		static HashSet<Pair> s_contacts = new HashSet<Pair>();
		static List<Renderer> s_visible = new List<Renderer>();
		static List<AudioSource> s_playing = new List<AudioSource>();

		// Once a frame before Update, as the engine steps physics: integrate rigidbodies, then trigger and collision messages.
		internal static void Step()
		{
			if (Time.timeScale == 0.0f)
				return;	// physics does not step while play is paused
			// Physics steps once a frame by Time.deltaTime in this stub, unlike Unity, which steps
			// it in fixed intervals of Time.fixedDeltaTime.
			float dt = Time.deltaTime;
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody r = o as Rigidbody;
				if (r != null && r.gameObject.active) r.Integrate(dt);
			}

			List<Collider> all = Physics.LiveColliders();
			int n = all.Count;
			Bounds[] boxes = new Bounds[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				boxes[i] = all[i].bounds;
				bodies[i] = Physics.BodyOf(all[i]);
			}
			HashSet<Pair> now = new HashSet<Pair>();
			List<Pair> entered = new List<Pair>();
			List<Pair> stayed = new List<Pair>();
			for (int i = 0; i < n; i++)
			{
				Collider m = all[i];
				if (!(m is CharacterController) && bodies[i] == null) continue;
				for (int j = 0; j < n; j++)
				{
					Collider c = all[j];
					if (i == j || c.gameObject == m.gameObject) continue;
					if (bodies[i] != null && bodies[i] == bodies[j]) continue;
					bool trigger = m.isTrigger || c.isTrigger;
					if (!trigger && bodies[i] == null && bodies[j] == null) continue;
					// Contact is tested only on the colliders' axis-aligned bounds here, unlike
					// Unity, which tests each collider's real shape.
					if (!Physics.Overlap(boxes[i], boxes[j], trigger ? 0f : ContactMargin)) continue;
					Pair p = new Pair(m, c, trigger);
					if (!now.Add(p)) continue;
					if (s_contacts.Contains(p)) stayed.Add(p); else entered.Add(p);
				}
			}

			List<Pair> exited = new List<Pair>();
			foreach (Pair p in s_contacts)
				if (!now.Contains(p) && Physics.IsLive(p.a) && Physics.IsLive(p.b)) exited.Add(p);
			s_contacts = now;

			foreach (Pair p in entered)
			{
				if (p.trigger) SendBoth(p, "OnTriggerEnter");
				else
				{
					Send(p.a, "OnCollisionEnter", new Collision(p.b));
					Send(p.b, "OnCollisionEnter", new Collision(p.a));
				}
			}
			// A colliding pair that stays or parts gets no message in this stub, unlike Unity,
			// which sends OnCollisionStay and OnCollisionExit.
			foreach (Pair p in stayed)
				if (p.trigger) SendBoth(p, "OnTriggerStay");
			foreach (Pair p in exited)
				if (p.trigger) SendBoth(p, "OnTriggerExit");
		}

		static void SendBoth(Pair p, string message)
		{
			Send(p.a, message, p.b);
			Send(p.b, message, p.a);
		}

		static void Send(Collider to, string message, object arg)
		{
			if (to == null || to.gameObject == null) return;
			to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// Once a frame after LateUpdate: OnBecameVisible/Invisible for Camera.main, particle autodestruct, then audio clocks.
		internal static void EndOfFrame()
		{
			// Only Camera.main decides visibility here, unlike Unity, which sends OnBecameVisible
			// when any camera sees the renderer.
			Camera cam = Camera.main;
			List<Renderer> seen = new List<Renderer>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Renderer)))
			{
				Renderer r = o as Renderer;
				if (r != null && r.enabled && r.gameObject.active && cam != null && cam.Sees(r.Box)) seen.Add(r);
			}
			List<Renderer> was = s_visible;
			s_visible = seen;
			foreach (Renderer r in was)
				if (r != null && !seen.Contains(r)) r.gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
			foreach (Renderer r in seen)
				if (r != null && !was.Contains(r)) r.gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);

			foreach (Object o in Object.FindObjectsOfType(typeof(ParticleAnimator)))
			{
				ParticleAnimator p = o as ParticleAnimator;
				ParticleEmitter e = p != null && p.autodestruct && p.gameObject.active ? p.GetComponent<ParticleEmitter>() : null;
				if (e != null && !e.emit && e.particleCount == 0) Object.Destroy(p.gameObject);
			}

			// Sound plays in real time (not paused by timeScale).
			float dt = Engine.FixedStep;
			foreach (AudioSource a in s_playing.ToArray())
			{
				if (a == null || !a.Advance(dt)) s_playing.Remove(a);
			}
		}

		internal static bool IsVisible(Renderer r)
		{
			return s_visible.Contains(r);
		}

		internal static void StartPlaying(AudioSource a)
		{
			if (!s_playing.Contains(a)) s_playing.Add(a);
		}

		internal static void StopPlaying(AudioSource a)
		{
			s_playing.Remove(a);
		}

		internal static bool IsPlaying(AudioSource a)
		{
			return s_playing.Contains(a);
		}
	}
}
