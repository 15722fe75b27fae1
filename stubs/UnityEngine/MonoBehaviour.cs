// Stand-in for the Unity engine's MonoBehaviour: script base with Invoke timers and coroutines run by Engine's frame loop.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken;   // Awake has run
		internal bool m_live;     // OnEnable has run and OnDisable not since
		internal bool m_started;  // Start has run
		internal bool m_pending;  // added while Awake is deferred (scene build, Instantiate)

		public void Invoke(string methodName, float time) { Engine.AddTimer(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddTimer(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() { Engine.CancelTimers(this, null); }

		public void CancelInvoke(string methodName) { Engine.CancelTimers(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			Coroutine started;
			if (!Engine.Call(this, methodName, value, value != null, out started))
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return started;
		}

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
	}
}
