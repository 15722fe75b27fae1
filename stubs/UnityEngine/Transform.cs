// Stand-in for the Unity engine's Transform: the hierarchy, with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return m_parent is null ? m_localPosition : m_parent.LocalToWorld(m_localPosition); }
			set { m_localPosition = m_parent is null ? value : m_parent.WorldToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent is null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// This is the componentwise product of the local scales up the chain. Unity derives
			// lossyScale from the full world matrix, so the two differ once a rotated parent has
			// non-uniform scale.
			get { return m_parent is null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = FromTo(Vector3.up, value); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
				return m_parent is null ? m : m_parent.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Vector3 s = m_localScale;
				Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(1f / s.x, 1f / s.y, 1f / s.z))
					* Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(m_localRotation), Vector3.one)
					* Matrix4x4.TRS(-m_localPosition, Quaternion.identity, Vector3.one);
				return m_parent is null ? m : m * m_parent.worldToLocalMatrix;
			}
		}

		// Keeps the world position, rotation and scale, as Unity does.
		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		internal void SetParent(Transform p, bool keepWorld)
		{
			if (ReferenceEquals(p, m_parent)) return;
			for (Transform a = p; !(a is null); a = a.m_parent)
			{
				if (ReferenceEquals(a, this)) { Debug.LogError("Can't make " + name + " a child of itself"); return; }
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (!(m_parent is null)) Engine.RemoveRef(m_parent.m_children, this);
			m_parent = p;
			if (!(p is null)) p.m_children.Add(this);
			if (!keepWorld) return;
			position = pos;
			rotation = rot;
			m_localScale = p is null ? scale : Divide(scale, p.lossyScale);
		}

		internal Transform Root()
		{
			Transform t = this;
			while (!(t.m_parent is null)) t = t.m_parent;
			return t;
		}

		public int childCount { get { return m_children.Count; } }

		public int GetChildCount() { return m_children.Count; }

		public Transform GetChild(int index) { return m_children[index]; }

		// A child by name, or a path of names "a/b".
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_children)
				{
					if (c.name == part) { next = c; break; }
				}
				if (next is null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public void Rotate(Vector3 eulerAngles) { m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles); }

		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		// Moves along the object's own axes (Space.Self).
		public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }

		// A point in this transform's local space to world space, and back.
		internal Vector3 LocalToWorld(Vector3 p)
		{
			p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent is null ? p : m_parent.LocalToWorld(p);
		}

		internal Vector3 WorldToLocal(Vector3 p)
		{
			if (!(m_parent is null)) p = m_parent.WorldToLocal(p);
			return Divide(Quaternion.Inverse(m_localRotation) * (p - m_localPosition), m_localScale);
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		static Quaternion FromTo(Vector3 from, Vector3 to)
		{
			Vector3 axis = Vector3.Cross(from, to);
			float angle = Vector3.Angle(from, to);
			if (axis.sqrMagnitude > 1e-12f) return Quaternion.AngleAxis(angle, axis);
			return angle < 90f ? Quaternion.identity : Quaternion.AngleAxis(180f, Vector3.right);
		}
	}
}
