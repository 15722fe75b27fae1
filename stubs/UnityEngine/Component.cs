// Stand-in for the Unity engine's Component and Behaviour: a part of a GameObject, with Unity's shortcut properties.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.m_transform; } }

		public override string name
		{
			get { return m_gameObject is null ? base.name : m_gameObject.name; }
			set { if (m_gameObject is null) base.name = value; else m_gameObject.name = value; }
		}

		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		/// <summary>
		/// A plain string comparison, so an undefined tag just gives false with nothing reported,
		/// unlike Unity, which reports a tag that is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return m_gameObject.m_tag == tag; }

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }

		public T GetComponent<T>() where T : Component { return m_gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>() where T : Component { return m_gameObject.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() where T : Component { return m_gameObject.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_gameObject.SendMessage(methodName, options);
		}

		public void SendMessage(string methodName, object value)
		{
			m_gameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (this is MonoBehaviour) Engine.Refresh((MonoBehaviour)this);
			}
		}
	}
}
