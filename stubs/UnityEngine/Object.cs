// Stand-in for the Unity engine's Object: names, instance ids, "destroyed equals null", Destroy, Find and Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		string m_name = "";
		internal int m_id = ++s_nextId;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public int GetInstanceID() { return m_id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// True for a null reference and for an object that was destroyed.
		internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }

		public override int GetHashCode() { return m_id; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DestroyObject(Object obj) { Engine.Destroy(obj); }

		/// <summary>
		/// A child object here marks its whole root hierarchy to be kept; Unity's DontDestroyOnLoad
		/// works only on root objects or on components of root objects.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (target is Component) go = ((Component)target).gameObject;
			if (IsNull(go)) return;
			go.transform.Root().gameObject.m_keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// The array's element type is the asked type, so `as GameObject[]` works on the result.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = Engine.FindAll(type);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, true, position, rotation);
		}

		internal Object ShallowCopy() { Object c = (Object)MemberwiseClone(); c.m_id = ++s_nextId; return c; }
	}
}
