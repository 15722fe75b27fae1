// Stand-in for the Unity engine's rendering types (cameras, renderers, materials, meshes, particles, animation): state only, nothing drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Perspective (fieldOfView, vertical, degrees) or orthographic, looking along transform.forward, against Screen's size.
	public sealed class Camera : Behaviour
	{
		float m_fieldOfView = 60f;
		float m_nearClipPlane = 0.3f;
		float m_farClipPlane = 1000f;
		bool m_orthographic;
		float m_orthographicSize = 5f;

		public float fieldOfView { get { return m_fieldOfView; } set { m_fieldOfView = value; } }
		public float nearClipPlane { get { return m_nearClipPlane; } set { m_nearClipPlane = value; } }
		public float farClipPlane { get { return m_farClipPlane; } set { m_farClipPlane = value; } }
		public bool orthographic { get { return m_orthographic; } set { m_orthographic = value; } }
		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = o as Camera;
					if (c != null && c.enabled && c.gameObject.active && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		// Half the view's height at distance 1 (perspective) or in world units (orthographic).
		float HalfHeight(float depth)
		{
			if (m_orthographic) return m_orthographicSize;
			return Mathf.Tan(m_fieldOfView * 0.5f * Mathf.Deg2Rad) * depth;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z);
			if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (h * Aspect) * 0.5f, 0.5f + local.y / h * 0.5f, local.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * h * Aspect, (position.y - 0.5f) * 2f * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float vx = Screen.width > 0 ? position.x / Screen.width : 0.5f;
			float vy = Screen.height > 0 ? position.y / Screen.height : 0.5f;
			if (m_orthographic)
			{
				Vector3 o = ViewportToWorldPoint(new Vector3(vx, vy, m_nearClipPlane));
				return new Ray(o, transform.rotation * Vector3.forward);
			}
			Vector3 near = ViewportToWorldPoint(new Vector3(vx, vy, m_nearClipPlane));
			return new Ray(near, near - transform.position);
		}

		// True when any part of the box is in front of the camera and inside the view.
		internal bool Sees(Bounds box)
		{
			Vector3 lo = box.min, hi = box.max;
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			bool inFront = false, behind = false;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z);
				Vector3 v = WorldToViewportPoint(corner);
				if (v.z <= 0f)
				{
					behind = true;
					continue;
				}
				if (v.z > m_farClipPlane) continue;
				inFront = true;
				minX = Mathf.Min(minX, v.x); maxX = Mathf.Max(maxX, v.x);
				minY = Mathf.Min(minY, v.y); maxY = Mathf.Max(maxY, v.y);
			}
			if (!inFront) return false;
			if (behind && !m_orthographic) return true;
			return maxX >= 0f && minX <= 1f && maxY >= 0f && minY <= 1f;
		}
	}

	public class Texture : Object
	{
	}

	public class Material : Object
	{
		Color m_color = Color.white;
		Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();
		internal Renderer owner;

		internal Material() { }

		internal Material(Material source)
		{
			name = source.name;
			m_color = source.m_color;
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
		}

		public Color color { get { return m_color; } set { m_color = value; } }

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }

		public void SetTextureScale(string propertyName, Vector2 scale) { m_scales[propertyName] = scale; }

		internal Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return m_scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}
	}

	// Its box for visibility is the object's own scale (a unit box), like MeshCollider's.
	public class Renderer : Component
	{
		bool m_enabled = true;
		Material[] m_materials = new Material[0];

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		public bool isVisible { get { return World.IsVisible(this); } }

		// As in Unity, reading material(s) gives this renderer its own copy.
		public Material material
		{
			get
			{
				if (m_materials.Length == 0) m_materials = new Material[] { new Material() };
				return Own(0);
			}
			set
			{
				if (m_materials.Length == 0) m_materials = new Material[1];
				m_materials[0] = value;
				if (value != null && value.owner == null) value.owner = this;
			}
		}

		public Material[] materials
		{
			get
			{
				if (m_materials.Length == 0) m_materials = new Material[] { new Material() };
				for (int i = 0; i < m_materials.Length; i++) Own(i);
				return (Material[])m_materials.Clone();
			}
			set
			{
				m_materials = value != null ? (Material[])value.Clone() : new Material[0];
				foreach (Material m in m_materials)
					if (m != null && m.owner == null) m.owner = this;
			}
		}

		Material Own(int i)
		{
			Material m = m_materials[i];
			if (m == null) m = new Material();
			else if (!ReferenceEquals(m.owner, this)) m = new Material(m);
			m.owner = this;
			m_materials[i] = m;
			return m;
		}

		internal Bounds Box { get { return Physics.WorldBox(transform, Vector3.zero, Vector3.one); } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class TrailRenderer : Renderer
	{
		float m_time = 5f;

		public float time { get { return m_time; } set { m_time = value; } }
	}

	public sealed class LineRenderer : Renderer
	{
		bool m_useWorldSpace = true;
		Vector3[] m_positions = new Vector3[2];

		public bool useWorldSpace { get { return m_useWorldSpace; } set { m_useWorldSpace = value; } }

		/// <summary>
		/// An index past the end grows the array instead of failing, unlike Unity, where the
		/// position count must be set first.
		/// </summary>
		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0) return;
			if (index >= m_positions.Length) System.Array.Resize(ref m_positions, index + 1);
			m_positions[index] = position;
		}
	}

	public sealed class Mesh : Object
	{
		// What CombineMeshes was given (no geometry is kept).
		internal List<CombineInstance> combined = new List<CombineInstance>();

		public Mesh() { }

		public void CombineMeshes(CombineInstance[] combine)
		{
			combined = new List<CombineInstance>(combine);
		}
	}

	public struct CombineInstance
	{
		Mesh m_mesh;
		Matrix4x4 m_transform;

		public Mesh mesh { get { return m_mesh; } set { m_mesh = value; } }
		public Matrix4x4 transform { get { return m_transform; } set { m_transform = value; } }
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;

		/// <summary>
		/// This returns the same object as sharedMesh and makes an empty Mesh if none is set,
		/// unlike Unity, which gives the filter its own copy of a shared mesh on first read.
		/// </summary>
		public Mesh mesh
		{
			get
			{
				if (m_mesh == null) m_mesh = new Mesh();
				return m_mesh;
			}
			set { m_mesh = value; }
		}

		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; } }
	}

	public sealed class GUITexture : Behaviour
	{
		Rect m_pixelInset;

		public Rect pixelInset { get { return m_pixelInset; } set { m_pixelInset = value; } }
	}

	// Keeps its settings; particleCount is a rough count that falls to 0 once emit is off and maxEnergy has passed.
	public class ParticleEmitter : Component
	{
		bool m_emit = true;
		float m_emitOffTime = -1f;
		float m_minSize = 0.1f, m_maxSize = 0.1f;
		float m_minEnergy = 3f, m_maxEnergy = 3f;
		float m_minEmission = 50f, m_maxEmission = 50f;
		Vector3 m_localVelocity = Vector3.zero;
		Vector3 m_worldVelocity = Vector3.zero;

		public bool emit
		{
			get { return m_emit; }
			set
			{
				if (m_emit && !value) m_emitOffTime = Time.time;
				m_emit = value;
			}
		}

		public float minSize { get { return m_minSize; } set { m_minSize = value; } }
		public float maxSize { get { return m_maxSize; } set { m_maxSize = value; } }
		public float minEnergy { get { return m_minEnergy; } set { m_minEnergy = value; } }
		public float maxEnergy { get { return m_maxEnergy; } set { m_maxEnergy = value; } }
		public float minEmission { get { return m_minEmission; } set { m_minEmission = value; } }
		public float maxEmission { get { return m_maxEmission; } set { m_maxEmission = value; } }
		public Vector3 localVelocity { get { return m_localVelocity; } set { m_localVelocity = value; } }
		public Vector3 worldVelocity { get { return m_worldVelocity; } set { m_worldVelocity = value; } }

		public int particleCount
		{
			get
			{
				if (!m_emit && (m_emitOffTime < 0f || Time.time - m_emitOffTime >= m_maxEnergy)) return 0;
				// With the defaults this is 50 a second times 3 seconds, so 150, which is not a
				// count of live particles as in Unity.
				float emission = (m_minEmission + m_maxEmission) * 0.5f;
				if (emission <= 0f) return 0;
				return Mathf.Max(1, Mathf.RoundToInt(emission * (m_minEnergy + m_maxEnergy) * 0.5f));
			}
		}
	}

	public sealed class ParticleAnimator : Component
	{
		Vector3 m_force = Vector3.zero;
		bool m_autodestruct;

		public Vector3 force { get { return m_force; } set { m_force = value; } }
		// Set in the editor: World.EndOfFrame destroys the object once its emitter is off and has no particles left.
		public bool autodestruct { get { return m_autodestruct; } set { m_autodestruct = value; } }
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	[System.Serializable]
	public sealed class AnimationState
	{
		bool m_enabled;
		string m_name;

		internal AnimationState(string name) { m_name = name; }

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public string name { get { return m_name; } set { m_name = value; } }
	}

	// States are made by name on CrossFade; the one faded to is enabled, the others not.
	public sealed class Animation : Behaviour, IEnumerable
	{
		WrapMode m_wrapMode = WrapMode.Default;
		List<AnimationState> m_states = new List<AnimationState>();

		public WrapMode wrapMode { get { return m_wrapMode; } set { m_wrapMode = value; } }

		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }

		/// <summary>
		/// fadeLength is ignored and the switch is instant. Unity blends over fadeLength and does
		/// not play a name it has no clip for, where this makes a new state.
		/// </summary>
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState target = null;
			foreach (AnimationState s in m_states)
			{
				if (s.name == animation) target = s;
				else s.enabled = false;
			}
			if (target == null)
			{
				target = new AnimationState(animation);
				m_states.Add(target);
			}
			target.enabled = true;
		}

		public void Stop()
		{
			foreach (AnimationState s in m_states) s.enabled = false;
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states).GetEnumerator(); }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }
		/// <summary>
		/// The Draw methods do nothing here, while Unity draws them in the Scene view.
		/// </summary>
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}

	public class GUI
	{
		/// <summary>
		/// This is always false, so no click ever registers, unlike Unity, where it is true on the
		/// frame the button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text) { return false; }
	}
}
