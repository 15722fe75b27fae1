// Stand-in for the Unity engine's player loop: scene registry, frame order, messages, Instantiate, Destroy and level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// ---- host entry points ----
		public static TextWriter Out = Console.Out;
		public static Action<string> SceneBuilder;
		public static List<string> SceneNames = new List<string>();
		public static float FixedStep = 1f / 30f;
		public static bool QuitRequested;
		// Host input (a tap) handled in the next frame's Update phase, after physics, as the device's input is.
		public static Action InputThisFrame;

		// ---- state ----
		internal static readonly List<GameObject> s_objects = new List<GameObject>();   // live scene objects, in creation order
		internal static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
		internal static int s_assetMode;    // > 0 while a prefab is built
		static int s_deferDepth;            // > 0 while Awake is deferred
		static readonly List<MonoBehaviour> s_pending = new List<MonoBehaviour>();
		static readonly List<Object> s_toDestroy = new List<Object>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Timer> s_timers = new List<Timer>();
		internal static string s_pendingLoad;
		static int s_frame;

		class Timer { public MonoBehaviour owner; public string method; public float time; public float rate; public bool dead; }

		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			s_assetMode++;
			try { s_prefabs[path] = build(); }
			finally { s_assetMode--; }
		}

		public static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in s_objects) if (!go.m_destroyed) live.Add(go);
			return live;
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Frame()
		{
			s_frame++;
			Input.BeginFrame();
			Time.Advance();
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (!mb.m_live || mb.m_started) continue;
				mb.m_started = true;
				Call(mb, "Start");
			}
			World.Step();
			if (InputThisFrame != null)
			{
				Action input = InputThisFrame;
				InputThisFrame = null;
				input();
			}
			foreach (MonoBehaviour mb in Behaviours()) if (mb.m_live && mb.m_started) Call(mb, "Update");
			RunTimers();
			RunCoroutines(false);
			foreach (MonoBehaviour mb in Behaviours()) if (mb.m_live && mb.m_started) Call(mb, "LateUpdate");
			World.EndOfFrame();
			RunCoroutines(true);
			DestroyPending();
			if (s_pendingLoad != null)
			{
				string level = s_pendingLoad;
				s_pendingLoad = null;
				LoadLevelNow(level);
			}
		}

		// For tests: everything back to the start (kept objects and prefabs too).
		public static void Reset()
		{
			SendToAll("OnApplicationQuit");
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (GameObject go in s_objects.ToArray()) if (go.m_transform.m_parent is null) DestroyNow(go);
			}
			foreach (GameObject go in s_objects) go.m_destroyed = true;
			foreach (GameObject prefab in s_prefabs.Values) if (!(prefab is null)) prefab.m_destroyed = true;
			s_objects.Clear();
			s_prefabs.Clear();
			s_pending.Clear();
			s_toDestroy.Clear();
			s_coroutines.Clear();
			s_timers.Clear();
			s_pendingLoad = null;
			s_assetMode = 0;
			s_deferDepth = 0;
			s_frame = 0;
			QuitRequested = false;
			Application.s_level = "";
			Application.s_loading = false;
			Time.Reset();
			InputThisFrame = null;
			Input.Reset();
			PlayerPrefs.Forget();
			Random.Reset();
			MethodInfo worldReset = typeof(World).GetMethod("Reset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (worldReset != null && worldReset.GetParameters().Length == 0) worldReset.Invoke(null, null);
		}

		// ---- helpers for the other engine files ----

		internal static string Setting(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		// A plug-in stand-in's own file, kept beside the PlayerPrefs file: the setting's path, or the PlayerPrefs
		// file's with the suffix added.
		public static string FileBesidePrefs(string setting, string suffix)
		{
			return Setting(setting, Setting("PLAYERPREFS_FILE", "playerprefs.txt") + suffix);
		}

		internal static void RemoveRef<T>(List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		// Components of type T on active scene objects (what physics, cameras and audio look at).
		internal static List<T> Live<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || !go.m_active) continue;
				foreach (Component c in go.m_components) if (c is T) found.Add((T)c);
			}
			return found;
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || !go.m_active) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || !go.m_active) continue;
				foreach (Component c in go.m_components) if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
			}
			return all;
		}

		internal static Type FindComponentType(string className)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(className) ?? asm.GetType("UnityEngine." + className);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			Debug.LogError("AddComponent: class '" + className + "' not found");
			return null;
		}

		// ---- components, Awake / OnEnable / OnDisable ----

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (Object.IsNull(go) || type == null) return null;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + type.Name);
				return null;
			}
			if (type == typeof(Transform)) return go.m_transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			return c;
		}

		static void Attach(GameObject go, Component c)
		{
			c.m_gameObject = go;
			go.m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb is null || go.m_asset) return;
			if (s_deferDepth > 0)
			{
				mb.m_pending = true;
				s_pending.Add(mb);
			}
			else Refresh(mb);
		}

		// Runs Awake when the object is first active, then OnEnable / OnDisable as "active and enabled" changes.
		internal static void Refresh(MonoBehaviour mb)
		{
			GameObject go = mb.m_gameObject;
			if (mb.m_pending || mb.m_destroyed || go is null || go.m_asset || go.m_destroyed) return;
			if (go.m_active && !mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake");
			}
			bool live = go.m_active && mb.m_awoken && mb.m_enabled && !mb.m_destroyed;
			if (live == mb.m_live) return;
			mb.m_live = live;
			Call(mb, live ? "OnEnable" : "OnDisable");
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.m_asset || go.m_destroyed) return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb is null) continue;
				Refresh(mb);
				if (!go.m_active) StopCoroutines(mb);
			}
		}

		// Awake for every deferred component from index `start` on (active objects), then OnEnable.
		static void FlushPending(int start)
		{
			List<MonoBehaviour> batch = s_pending.GetRange(start, s_pending.Count - start);
			s_pending.RemoveRange(start, batch.Count);
			foreach (MonoBehaviour mb in batch) mb.m_pending = false;
			foreach (MonoBehaviour mb in batch)
			{
				if (mb.m_destroyed || mb.m_awoken || !mb.m_gameObject.m_active || mb.m_gameObject.m_destroyed) continue;
				mb.m_awoken = true;
				Call(mb, "Awake");
			}
			foreach (MonoBehaviour mb in batch) Refresh(mb);
		}

		// ---- messages ----

		class Receiver { public MethodInfo method; public Type parameter; }

		static readonly Dictionary<(Type, string), Receiver[]> s_receivers = new Dictionary<(Type, string), Receiver[]>();

		static Receiver[] Receivers(Type type, string name)
		{
			Receiver[] found;
			if (s_receivers.TryGetValue((type, name), out found)) return found;
			List<Receiver> list = new List<Receiver>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length <= 1) list.Add(new Receiver { method = mi, parameter = ps.Length == 1 ? ps[0].ParameterType : null });
				}
			}
			found = list.ToArray();
			s_receivers[(type, name)] = found;
			return found;
		}

		internal static bool Call(MonoBehaviour mb, string name)
		{
			Coroutine started;
			return Call(mb, name, null, false, out started);
		}

		// Calls `name` on one behaviour (private too, 0 or 1 parameter); a returned IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg, out Coroutine started)
		{
			started = null;
			Receiver none = null, one = null;
			foreach (Receiver r in Receivers(mb.GetType(), name))
			{
				if (r.parameter == null) { if (none == null) none = r; }
				else if (one == null && hasArg && (arg == null ? !r.parameter.IsValueType : r.parameter.IsInstanceOfType(arg))) one = r;
			}
			Receiver pick = one ?? none;
			if (pick == null) return false;
			try
			{
				object result = pick.method.Invoke(mb, pick.parameter == null ? null : new object[] { arg });
				if (result is IEnumerator) started = StartCoroutine(mb, (IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
			}
			return true;
		}

		// The exception and its stack, without the reflection frames of the call.
		internal static void LogException(Exception e)
		{
			List<string> lines = new List<string>();
			foreach (string line in e.ToString().Split('\n'))
				if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_")) lines.Add(line.TrimEnd('\r'));
			Debug.LogError(string.Join("\n", lines));
		}

		internal static void SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			if (Object.IsNull(go)) return;
			bool received = false;
			Coroutine started;
			foreach (Component c in go.m_components.ToArray())
			{
				if (c is MonoBehaviour && !c.m_destroyed && Call((MonoBehaviour)c, name, arg, hasArg, out started)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		internal static void BroadcastMessage(GameObject go, string name, object arg, SendMessageOptions options)
		{
			List<GameObject> all = new List<GameObject>();
			Gather(go, all);
			bool received = false;
			Coroutine started;
			foreach (GameObject g in all)
			{
				foreach (Component c in g.m_components.ToArray())
				{
					if (c is MonoBehaviour && !c.m_destroyed && Call((MonoBehaviour)c, name, arg, true, out started)) received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + name + " has no receiver!");
		}

		static void Gather(GameObject go, List<GameObject> all)
		{
			if (go.m_destroyed) return;
			if (go.m_active) all.Add(go);
			foreach (Transform child in go.m_transform.m_children) Gather(child.gameObject, all);
		}

		static void SendToAll(string name)
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.m_active) SendMessage(go, name, null, false, SendMessageOptions.DontRequireReceiver);
		}

		// ---- Invoke timers and coroutines ----

		internal static void AddTimer(MonoBehaviour mb, string method, float delay, float rate)
		{
			s_timers.Add(new Timer { owner = mb, method = method, time = Time.time + delay, rate = rate });
		}

		internal static void CancelTimers(MonoBehaviour mb, string method)
		{
			foreach (Timer t in s_timers)
				if (ReferenceEquals(t.owner, mb) && (method == null || t.method == method)) t.dead = true;
			s_timers.RemoveAll(t => t.dead);
		}

		static void RunTimers()
		{
			foreach (Timer t in s_timers.ToArray())
			{
				if (t.dead) continue;
				if (t.owner.m_destroyed) { t.dead = true; continue; }
				if (t.time > Time.time) continue;
				if (t.rate > 0f) t.time += t.rate; else t.dead = true;
				if (!Call(t.owner, t.method))
					Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
			}
			s_timers.RemoveAll(t => t.dead);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			Coroutine co = new Coroutine();
			co.m_owner = mb;
			co.m_routine = routine;
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_coroutines) if (ReferenceEquals(co.m_owner, mb)) co.m_done = true;
			s_coroutines.RemoveAll(co => co.m_done);
		}

		static void Step(Coroutine co)
		{
			bool more = false;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e) { LogException(e); }
			if (!more || co.m_done)
			{
				co.m_done = true;
				s_coroutines.Remove(co);
				foreach (Coroutine waiting in s_coroutines.ToArray())   // a coroutine that yielded this one goes on now
					if (ReferenceEquals(waiting.m_waitFor, co) && !waiting.m_done && !waiting.m_owner.m_destroyed) Step(waiting);
				return;
			}
			object y = co.m_routine.Current;
			co.m_frame = s_frame;
			co.m_endOfFrame = y is WaitForEndOfFrame;
			co.m_waitFor = y as Coroutine;
			co.m_until = y is WaitForSeconds ? Time.time + ((WaitForSeconds)y).m_seconds : float.MinValue;
		}

		// yield null / WaitForSeconds / a Coroutine resume on a later frame; WaitForEndOfFrame at the end of this one.
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed) { co.m_done = true; s_coroutines.Remove(co); continue; }
				if (co.m_endOfFrame != endOfFrame) continue;
				if (!endOfFrame && co.m_frame >= s_frame) continue;
				if (co.m_until > Time.time) continue;
				if (co.m_waitFor != null && !co.m_waitFor.m_done) continue;
				Step(co);
			}
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (s_toDestroy.FindIndex(x => ReferenceEquals(x, obj)) < 0) s_toDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			while (s_toDestroy.Count > 0)
			{
				Object obj = s_toDestroy[0];
				s_toDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
			s_objects.RemoveAll(go => go.m_destroyed);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (!(go is null))
			{
				foreach (Component c in go.m_components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
				foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyNow(child.gameObject);
				Transform t = go.m_transform;
				if (!(t.m_parent is null)) RemoveRef(t.m_parent.m_children, t);
				t.m_parent = null;
				t.m_destroyed = true;
				go.m_destroyed = true;
			}
			else if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. Destroy the game object instead.");
			}
			else if (obj is Component)
			{
				Component c = (Component)obj;
				DestroyComponent(c);
				if (!(c.m_gameObject is null)) RemoveRef(c.m_gameObject.m_components, c);
			}
			else obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (!(mb is null))
			{
				if (mb.m_live) { mb.m_live = false; Call(mb, "OnDisable"); }
				if (mb.m_awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb);
				CancelTimers(mb, null);
			}
			c.m_destroyed = true;
		}

		// ---- level loads ----

		// Destroys what is not kept, has the host build the scene with Awake deferred, then sends OnLevelWasLoaded.
		static void LoadLevelNow(string level)
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.m_transform.m_parent is null && !go.m_keep) DestroyNow(go);
			s_objects.RemoveAll(go => go.m_destroyed);
			Application.s_level = level;
			int start = s_pending.Count;
			s_deferDepth++;
			try { if (SceneBuilder != null) SceneBuilder(level); }
			finally { s_deferDepth--; }
			if (s_deferDepth == 0) FlushPending(start);
			Time.LevelLoaded();
			int index = SceneNames.IndexOf(level);
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.m_active) SendMessage(go, "OnLevelWasLoaded", index, true, SendMessageOptions.DontRequireReceiver);
			if (s_pendingLoad == null) Application.s_loading = false;
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject source = original is Component ? ((Component)original).m_gameObject : original as GameObject;
			if (source is null)
			{
				Object plain = original.ShallowCopy();
				plain.name = original.name + "(Clone)";
				return plain;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			int start = s_pending.Count;
			s_deferDepth++;
			GameObject copy;
			try
			{
				copy = CloneTree(source, map, null);
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				{
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			finally { s_deferDepth--; }
			copy.name = source.name + "(Clone)";
			copy.m_transform.m_localPosition = place ? position : source.m_transform.position;
			copy.m_transform.m_localRotation = place ? rotation : source.m_transform.rotation;
			if (s_deferDepth == 0) FlushPending(start);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, Transform parent)
		{
			GameObject go = new GameObject(source.name);
			go.m_active = source.m_active;
			go.m_tag = source.m_tag;
			map[source] = go;
			Transform t = go.m_transform, st = source.m_transform;
			map[st] = t;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			if (!(parent is null)) t.SetParent(parent, false);
			foreach (Component c in source.m_components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(go, copy);
				map[c] = copy;
			}
			foreach (Transform child in st.m_children) CloneTree(child.gameObject, map, t);
			return go;
		}

		// Scripts: public and [SerializeField] fields (not [NonSerialized]); engine components: all their fields.
		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			bool script = from is MonoBehaviour;
			Type stop = script ? typeof(MonoBehaviour) : typeof(Component);
			if (script) ((Behaviour)to).m_enabled = ((Behaviour)from).m_enabled;
			for (Type t = from.GetType(); t != null && t != stop; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public fields of types Unity does not serialize, such as a Dictionary or a
					// delegate, still reach the clone here, by reference, so clone and original
					// share them; Unity leaves such a field at the clone's own initial value.
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (script && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static readonly MethodInfo s_memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object)
			{
				object mapped;
				return map.TryGetValue(v, out mapped) ? mapped : v;
			}
			Type type = v.GetType();
			if (v is Array)
			{
				Array a = (Array)v;
				Type element = type.GetElementType();
				if (a.Rank != 1 || element.IsPrimitive || element.IsEnum) return a.Clone();
				Array n = Array.CreateInstance(element, a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(type);
				foreach (object x in (IList)v) n.Add(CopyValue(x, map));
				return n;
			}
			string asm = type.Assembly.GetName().Name;
			if (!type.IsDefined(typeof(SerializableAttribute), false) || type.IsPrimitive || type.IsEnum
				|| asm == "System.Private.CoreLib" || asm.StartsWith("System.") || typeof(Delegate).IsAssignableFrom(type)) return v;
			object copy;
			if (!type.IsValueType)
			{
				// An object of a [Serializable] class reached through several fields becomes one
				// shared copy in the clone; Unity's default serialization gives each such field a
				// separate copy.
				if (map.TryGetValue(v, out copy)) return copy;
				copy = s_memberwiseClone.Invoke(v, null);
				map[v] = copy;
			}
			else copy = v;   // already a boxed copy
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(copy, CopyValue(f.GetValue(copy), map));
			}
			return copy;
		}
	}
}
