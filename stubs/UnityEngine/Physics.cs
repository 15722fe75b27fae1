// Stand-in for the Unity engine's physics (colliders as world-space boxes, CharacterController, plain Rigidbody).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public enum RigidbodyInterpolation
	{
		None = 0,
		Interpolate = 1,
		Extrapolate = 2
	}

	public class Collider : Component
	{
		bool m_enabled = true;
		bool m_isTrigger;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }

		// The box in world space: own center/size scaled and placed by the transform (AABB of its rotated corners).
		public Bounds bounds { get { return Physics.WorldBox(transform, LocalCenter, LocalSize); } }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			Vector3 n;
			if (!Physics.IsLive(this) || !bounds.IntersectRay(ray, out d, out n) || d > distance) return false;
			hitInfo.point = ray.GetPoint(d);
			hitInfo.normal = n;
			hitInfo.distance = d;
			hitInfo.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_center = Vector3.zero;
		Vector3 m_size = Vector3.one;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }

		internal override Vector3 LocalCenter { get { return m_center; } }
		internal override Vector3 LocalSize { get { return m_size; } }
	}

	/// <summary>
	/// A sphere acts as its bounding box, with side 2 × radius, so raycasts and controller moves
	/// hit its corners, unlike Unity's round sphere collider.
	/// </summary>
	public class SphereCollider : Collider
	{
		Vector3 m_center = Vector3.zero;
		float m_radius = 0.5f;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }

		internal override Vector3 LocalCenter { get { return m_center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * (2f * m_radius); } }
	}

	// The mesh is not kept: the box is the object's own scale (a unit box).
	public class MeshCollider : Collider
	{
	}

	public class CharacterController : Collider
	{
		/// <summary>
		/// This fixed gap is kept from obstacles; Unity's controller exposes the same gap as the
		/// settable skinWidth.
		/// </summary>
		const float Skin = 0.001f;

		Vector3 m_center = Vector3.zero;
		float m_radius = 0.5f;
		float m_height = 2f;
		bool m_isGrounded;
		CollisionFlags m_collisionFlags;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		public bool isGrounded { get { return m_isGrounded; } }
		public CollisionFlags collisionFlags { get { return m_collisionFlags; } }

		internal override Vector3 LocalCenter { get { return m_center; } }
		/// <summary>
		/// The capsule is taken as a box, e.g. radius 0.5 and height 2 give 1 × 2 × 1. Unity's
		/// rounded capsule also follows slopeLimit and stepOffset, and neither exists here.
		/// </summary>
		internal override Vector3 LocalSize { get { return new Vector3(2f * m_radius, Mathf.Max(m_height, 2f * m_radius), 2f * m_radius); } }

		// Moves in small steps, axis by axis, stopping at non-trigger colliders; pushes out of any it starts inside.
		public CollisionFlags Move(Vector3 motion)
		{
			CollisionFlags flags = CollisionFlags.None;
			List<Collider> solids = Physics.SolidsFor(this);
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			Bounds box = bounds;
			Vector3 start = box.center;
			Vector3 moveDir = motion.normalized;

			// Push out of colliders the box already overlaps (e.g. a platform that moved into it).
			for (int pass = 0; pass < 4; pass++)
			{
				bool moved = false;
				foreach (Collider c in solids)
				{
					Bounds other = c.bounds;
					if (!Physics.Overlap(box, other, 0)) continue;
					Vector3 push = Physics.SmallestPush(box, other, Skin);
					box.center = box.center + push;
					moved = true;
					flags |= Physics.FlagFor(push.y > 0f ? -1f : push.y < 0f ? 1f : 0f, push.y != 0f ? 1 : 0);
					AddHit(hits, c, box, push.normalized, moveDir, motion.magnitude);
				}
				if (!moved) break;
			}

			Vector3 size = box.size;
			float smallest = Mathf.Max(0.05f, Mathf.Min(size.x, Mathf.Min(size.y, size.z)) * 0.5f);
			int steps = Mathf.Clamp(Mathf.CeilToInt(motion.magnitude / smallest), 1, 100);
			Vector3 step = motion / steps;
			// Once an axis hits something, it stays stopped for the rest of this move. For
			// example, a 1 × 2 × 1 box moving 1.2 gets smallest = 0.5, so it takes ceil(1.2 / 0.5)
			// = 3 steps of 0.4, with x and z tried before y in each step.
			bool[] blocked = new bool[3];
			for (int s = 0; s < steps; s++)
			{
				int[] order = { 0, 2, 1 };
				foreach (int axis in order)
				{
					float d = axis == 0 ? step.x : axis == 1 ? step.y : step.z;
					if (blocked[axis] || d == 0f) continue;
					Collider hitCollider = null;
					float allowed = d;
					foreach (Collider c in solids)
					{
						Bounds other = c.bounds;
						float limit;
						if (Physics.SweepAxis(box, other, axis, d, Skin, out limit) && Mathf.Abs(limit) <= Mathf.Abs(allowed))
						{
							allowed = limit;
							hitCollider = c;
						}
					}
					Vector3 delta = Vector3.zero;
					if (axis == 0) delta.x = allowed; else if (axis == 1) delta.y = allowed; else delta.z = allowed;
					box.center = box.center + delta;
					if (hitCollider != null)
					{
						blocked[axis] = true;
						flags |= Physics.FlagFor(d, axis);
						Vector3 normal = Vector3.zero;
						if (axis == 0) normal.x = -Mathf.Sign(d); else if (axis == 1) normal.y = -Mathf.Sign(d); else normal.z = -Mathf.Sign(d);
						AddHit(hits, hitCollider, box, normal, moveDir, motion.magnitude);
					}
				}
			}

			transform.position = transform.position + (box.center - start);
			m_collisionFlags = flags;
			m_isGrounded = (flags & CollisionFlags.Below) != 0;
			foreach (ControllerColliderHit hit in hits)
			{
				if (this == null || hit.collider == null) break;
				gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
			}
			return flags;
		}

		void AddHit(List<ControllerColliderHit> hits, Collider c, Bounds box, Vector3 normal, Vector3 moveDir, float moveLength)
		{
			foreach (ControllerColliderHit h in hits)
				if (h.collider == c) return;
			// Contact point: the box's face toward the other collider, clamped into the other box.
			Vector3 p = box.center - Vector3.Scale(normal, box.extents);
			Bounds o = c.bounds;
			Vector3 lo = o.min, hi = o.max;
			p = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
			hits.Add(new ControllerColliderHit(this, c, p, normal, moveDir, moveLength));
		}
	}

	public class ControllerColliderHit
	{
		CharacterController m_controller;
		Collider m_collider;
		Vector3 m_point;
		Vector3 m_normal;
		Vector3 m_moveDirection;
		float m_moveLength;

		internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal, Vector3 moveDirection, float moveLength)
		{
			m_controller = controller;
			m_collider = collider;
			m_point = point;
			m_normal = normal;
			m_moveDirection = moveDirection;
			m_moveLength = moveLength;
		}

		public CharacterController controller { get { return m_controller; } }
		public Collider collider { get { return m_collider; } }
		public Vector3 point { get { return m_point; } }
		public Vector3 normal { get { return m_normal; } }
		public Vector3 moveDirection { get { return m_moveDirection; } }
		public float moveLength { get { return m_moveLength; } }
	}

	/// <summary>
	/// This carries only the collider; Unity's Collision also gives contact points, relative
	/// velocity, impulse and the other object's rigidbody.
	/// </summary>
	public class Collision
	{
		Collider m_collider;

		internal Collision(Collider collider) { m_collider = collider; }

		public Collider collider { get { return m_collider; } }
	}

	// Plain integration in World.Step: velocity += force * dt / mass; no gravity unless useGravity.
	public sealed class Rigidbody : Component
	{
		/// <summary>
		/// Interpolation is stored but never read in this file, while Unity uses it to smooth the
		/// rendered transform.
		/// </summary>
		RigidbodyInterpolation m_interpolation = RigidbodyInterpolation.None;
		Vector3 m_velocity;
		Vector3 m_angularVelocity;
		float m_mass = 1f;
		/// <summary>
		/// This defaults to false, unlike Unity, where a new Rigidbody has useGravity on.
		/// </summary>
		bool m_useGravity;
		Vector3 m_force;
		Vector3 m_torque;

		public RigidbodyInterpolation interpolation { get { return m_interpolation; } set { m_interpolation = value; } }
		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
		public Vector3 angularVelocity { get { return m_angularVelocity; } set { m_angularVelocity = value; } }
		public float mass { get { return m_mass; } set { m_mass = value; } }
		public bool useGravity { get { return m_useGravity; } set { m_useGravity = value; } }

		public void AddForce(Vector3 force) { m_force = m_force + force; }

		public void AddTorque(Vector3 torque) { m_torque = m_torque + torque; }

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			m_force = m_force + force;
			m_torque = m_torque + Vector3.Cross(position - transform.position, force);
		}

		internal void Integrate(float dt)
		{
			float m = m_mass > 0f ? m_mass : 1f;
			m_velocity = m_velocity + m_force * (dt / m);
			// Gravity here is a fixed 9.81 downward; Unity takes it from the settable
			// Physics.gravity.
			if (m_useGravity) m_velocity = m_velocity + new Vector3(0f, -9.81f, 0f) * dt;
			// Torque is divided by mass alone, e.g. torque 2 on mass 1 over dt 0.5 adds 1 rad/s;
			// Unity divides by the body's inertia tensor instead.
			m_angularVelocity = m_angularVelocity + m_torque * (dt / m);
			m_force = Vector3.zero;
			m_torque = Vector3.zero;
			if (dt <= 0f) return;
			if (m_velocity != Vector3.zero) transform.position = transform.position + m_velocity * dt;
			float w = m_angularVelocity.magnitude;
			if (w > 1E-06f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, m_angularVelocity) * transform.rotation;
		}
	}

	// Helpers shared by the colliders and World.
	internal static class Physics
	{
		internal static bool IsLive(Collider c)
		{
			return c != null && c.enabled && c.gameObject != null && c.gameObject.active;
		}

		internal static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = o as Collider;
				if (IsLive(c)) list.Add(c);
			}
			return list;
		}

		// Non-trigger colliders the controller runs into: all but its own object and its children.
		internal static List<Collider> SolidsFor(CharacterController self)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if (c == self || c.isTrigger || IsInside(c.transform, self.transform)) continue;
				list.Add(c);
			}
			return list;
		}

		internal static bool IsInside(Transform t, Transform root)
		{
			for (Transform p = t; p != null; p = p.parent)
				if (p == root) return true;
			return false;
		}

		// The Rigidbody on the collider's object or a parent, or null.
		internal static Rigidbody BodyOf(Collider c)
		{
			for (Transform p = c.transform; p != null; p = p.parent)
			{
				Rigidbody r = p.GetComponent<Rigidbody>();
				if (r != null) return r;
			}
			return null;
		}

		internal static Bounds WorldBox(Transform t, Vector3 localCenter, Vector3 localSize)
		{
			Vector3 scale = t.lossyScale;
			Quaternion rot = t.rotation;
			Vector3 center = t.position + rot * Vector3.Scale(localCenter, scale);
			Vector3 e = Vector3.Scale(localSize, Abs(scale)) * 0.5f;
			Vector3 ax = rot * Vector3.right, ay = rot * Vector3.up, az = rot * Vector3.forward;
			Vector3 ext = new Vector3(
				Mathf.Abs(ax.x) * e.x + Mathf.Abs(ay.x) * e.y + Mathf.Abs(az.x) * e.z,
				Mathf.Abs(ax.y) * e.x + Mathf.Abs(ay.y) * e.y + Mathf.Abs(az.y) * e.z,
				Mathf.Abs(ax.z) * e.x + Mathf.Abs(ay.z) * e.y + Mathf.Abs(az.z) * e.z);
			return new Bounds(center, ext * 2f);
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

		internal static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		// Strict overlap, boxes grown by margin (a margin > 0 counts touching boxes).
		internal static bool Overlap(Bounds a, Bounds b, float margin)
		{
			Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
			return a0.x < b1.x + margin && a1.x > b0.x - margin
				&& a0.y < b1.y + margin && a1.y > b0.y - margin
				&& a0.z < b1.z + margin && a1.z > b0.z - margin;
		}

		// Moving box a by d along axis: true if it would enter b; limit is how far it may go (skin short of b).
		internal static bool SweepAxis(Bounds a, Bounds b, int axis, float d, float skin, out float limit)
		{
			limit = d;
			for (int i = 0; i < 3; i++)
			{
				if (i == axis) continue;
				if (!(Get(a.min, i) < Get(b.max, i) && Get(a.max, i) > Get(b.min, i))) return false;
			}
			const float tol = 1E-04f;
			if (d > 0f)
			{
				float gap = Get(b.min, axis) - Get(a.max, axis);
				if (gap < -tol || gap >= d + skin) return false;
				limit = Mathf.Max(0f, gap - skin);
			}
			else
			{
				float gap = Get(a.min, axis) - Get(b.max, axis);
				if (gap < -tol || gap >= -d + skin) return false;
				limit = -Mathf.Max(0f, gap - skin);
			}
			return true;
		}

		// The shortest axis move that takes box a out of box b.
		internal static Vector3 SmallestPush(Bounds a, Bounds b, float skin)
		{
			float best = float.MaxValue;
			Vector3 push = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float up = Get(b.max, i) - Get(a.min, i) + skin;
				float down = Get(b.min, i) - Get(a.max, i) - skin;
				float d = Mathf.Abs(up) < Mathf.Abs(down) ? up : down;
				if (Mathf.Abs(d) < best)
				{
					best = Mathf.Abs(d);
					push = new Vector3(i == 0 ? d : 0f, i == 1 ? d : 0f, i == 2 ? d : 0f);
				}
			}
			return push;
		}

		// The flag for a move of sign d along axis that was stopped.
		internal static CollisionFlags FlagFor(float d, int axis)
		{
			if (axis != 1) return CollisionFlags.Sides;
			return d < 0f ? CollisionFlags.Below : CollisionFlags.Above;
		}
	}
}
