// Stand-in for the Unity engine's GameObject: a named holder of components with a Transform, tag and active flag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true;
		internal string m_tag = "Untagged";
		internal bool m_asset;   // made while a prefab was built: not in the scene
		internal bool m_keep;    // DontDestroyOnLoad

		public GameObject(string name)
		{
			this.name = name;
			m_asset = Engine.s_assetMode > 0;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			if (!m_asset) Engine.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }

		/// <summary>
		/// Any string is stored as the tag here. Unity rejects a tag that is not defined in its tag
		/// manager and reports an error instead of setting it.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }

		// Unity 3: the flag is per object; a parent's flag does not deactivate its children.
		public bool active
		{
			get { return m_active; }
			set
			{
				if (m_active == value) return;
				m_active = value;
				Engine.ActiveChanged(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in m_transform.m_children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

		public Component AddComponent(string className) { return Engine.AddComponent(this, Engine.FindComponentType(className)); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in m_components) if (c is T) found.Add((T)c);
			return found.ToArray();
		}

		// Depth first, only components of active objects (Unity 3).
		public T GetComponentInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			Collect(found, false, true);
			return found.Count > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }

		internal T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive, false);
			return found.ToArray();
		}

		bool Collect<T>(List<T> found, bool includeInactive, bool firstOnly) where T : Component
		{
			if (m_active || includeInactive)
			{
				foreach (Component c in m_components)
				{
					if (!(c is T)) continue;
					found.Add((T)c);
					if (firstOnly) return true;
				}
			}
			foreach (Transform child in m_transform.m_children)
				if (child.gameObject.Collect(found, includeInactive, firstOnly) && firstOnly) return true;
			return false;
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, true, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Engine.BroadcastMessage(this, methodName, parameter, options);
		}

		// Active scene objects only; "a/b" follows the hierarchy, a leading "/" starts at a root.
		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Engine.s_objects.ToArray())
			{
				if (go.m_destroyed || !go.m_active || go.name != first) continue;
				if (rootOnly && !(go.m_transform.m_parent is null)) continue;
				Transform t = slash < 0 ? go.m_transform : go.m_transform.Find(path.Substring(slash + 1));
				if (!(t is null) && t.gameObject.m_active) return t.gameObject;
			}
			return null;
		}
	}
}
