// Stand-in for the EZ GUI / SpriteManager UI asset: controls keep text, colour, size, hidden and control state (blank art).
using System.Collections.Generic;
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public struct POINTER_INFO
{
	public enum INPUT_EVENT { TAP }

	public INPUT_EVENT evt;
}

public class EZAnimation
{
	public enum EASING_TYPE { Linear }
}

public class EZScreenPlacement : MonoBehaviour
{
	public Camera renderCamera;

	public void SetCamera(Camera c)
	{
		renderCamera = c;
	}
}

public class SpriteText : MonoBehaviour
{
	public Color color = Color.white;
	[SerializeField] string m_text = "";
	[SerializeField] bool m_hidden;
	Camera m_camera;

	public string Text
	{
		get { return m_text; }
		set { m_text = value == null ? "" : value; }
	}

	public void Hide(bool tf) { m_hidden = tf; }
	public bool IsHidden() { return m_hidden; }
	public void SetCamera(Camera c) { m_camera = c; }
	public void SetColor(Color c) { color = c; }
}

public class SimpleSprite : MonoBehaviour
{
	public Color color = Color.white;
	public float width;
	public float height;
	[SerializeField] bool m_hidden;
	Camera m_camera;

	public void Hide(bool tf) { m_hidden = tf; }
	public bool IsHidden() { return m_hidden; }
	public void SetCamera(Camera c) { m_camera = c; }
	public void SetColor(Color c) { color = c; }

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}
}

public class UIButton : MonoBehaviour
{
	public enum CONTROL_STATE { NORMAL, ACTIVE }

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public float width;
	public float height;
	[SerializeField] SpriteText m_spriteText;
	[SerializeField] CONTROL_STATE m_state = CONTROL_STATE.NORMAL;
	[SerializeField] bool m_enabled = true;
	[SerializeField] bool m_hidden;
	EZInputDelegate m_inputDelegate;
	Camera m_camera;

	public SpriteText spriteText
	{
		get { return m_spriteText; }
		set { m_spriteText = value; }
	}

	public CONTROL_STATE controlState { get { return m_state; } }

	public bool controlIsEnabled
	{
		get { return m_enabled; }
		set { m_enabled = value; }
	}

	// Hiding a control hides its label with it.
	public void Hide(bool tf)
	{
		m_hidden = tf;
		if (m_spriteText != null)
			m_spriteText.Hide(tf);
	}

	public bool IsHidden() { return m_hidden; }
	public void SetCamera(Camera c) { m_camera = c; }
	public void SetControlState(CONTROL_STATE s) { m_state = s; }
	public void SetInputDelegate(EZInputDelegate del) { m_inputDelegate = del; }

	public void SetSize(float width, float height)
	{
		this.width = width;
		this.height = height;
	}

	// Host entry point: a finger tap on the control.
	public void Tap()
	{
		if (m_hidden || !m_enabled || !enabled || !gameObject.active)
			return;
		if (m_inputDelegate != null)
		{
			POINTER_INFO ptr = new POINTER_INFO();
			ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
			m_inputDelegate(ref ptr);
		}
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.SendMessage(methodToInvoke, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIStateToggleBtn : MonoBehaviour
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public int stateCount = 2;
	public float width;
	public float height;
	[SerializeField] int m_state;
	[SerializeField] bool m_hidden;

	public int StateNum { get { return m_state; } }

	public void Hide(bool tf) { m_hidden = tf; }
	public bool IsHidden() { return m_hidden; }

	/// <summary>
	/// The suppressTransition argument is ignored and no transition ever plays, where the asset's
	/// toggle animates the change unless that flag is set; an s outside 0 to stateCount - 1 is
	/// dropped without notice.
	/// </summary>
	public void SetToggleState(int s, bool suppressTransition)
	{
		if (s < 0 || s >= stateCount)
			return;
		m_state = s;
	}

	// Host entry point: a tap advances the state (wrapping), then invokes the method.
	public void Tap()
	{
		if (m_hidden || !enabled || !gameObject.active)
			return;
		m_state = stateCount > 0 ? (m_state + 1) % stateCount : 0;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.SendMessage(methodToInvoke, SendMessageOptions.DontRequireReceiver);
	}
}

public class UITextField : MonoBehaviour
{
	[SerializeField] string m_content = "";
	[SerializeField] bool m_hidden;

	public string Content { get { return m_content; } }

	public void Hide(bool tf) { m_hidden = tf; }
	public bool IsHidden() { return m_hidden; }
}

public class UIPanelManager : MonoBehaviour
{
	public enum SHOW_MODE { DismissBack }
}

public class UIPanel : MonoBehaviour
{
	[SerializeField] bool m_enabled = true;

	// Enabling or disabling a panel does the same to the buttons in it.
	public bool controlIsEnabled
	{
		get { return m_enabled; }
		set
		{
			m_enabled = value;
			foreach (UIButton b in GetComponentsInChildren<UIButton>(true))
				b.controlIsEnabled = value;
		}
	}

	/// <summary>
	/// Shows or hides at once by activating or deactivating the panel's whole tree, with no
	/// transition played; the asset's panel plays its bring-in or dismiss transition instead.
	/// </summary>
	public void BringIn() { gameObject.SetActiveRecursively(true); }
	public void Dismiss() { gameObject.SetActiveRecursively(false); }

	public void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		if (mode == UIPanelManager.SHOW_MODE.DismissBack)
			Dismiss();
	}
}

public class UIScrollList : MonoBehaviour
{
	// The list's items; the host fills it.
	public List<GameObject> items = new List<GameObject>();
	[SerializeField] float m_position;
	bool m_scrolling;
	float m_from, m_to, m_startTime, m_duration;

	public float ScrollPosition
	{
		get { return m_position; }
		set
		{
			m_scrolling = false;
			m_position = Mathf.Clamp01(value);
		}
	}

	public int Count { get { return items.Count; } }

	// Scrolls so that item `index` is in view, over scrollTime real seconds.
	public void ScrollToItem(int index, float scrollTime, EZAnimation.EASING_TYPE easing)
	{
		float target = items.Count > 1 ? Mathf.Clamp01((float)index / (items.Count - 1)) : 0f;
		if (scrollTime <= 0f)
		{
			ScrollPosition = target;
			return;
		}
		m_from = m_position;
		m_to = target;
		m_startTime = Time.realtimeSinceStartup;
		m_duration = scrollTime;
		m_scrolling = true;
	}

	void Update()
	{
		if (!m_scrolling)
			return;
		float t = Mathf.Clamp01((Time.realtimeSinceStartup - m_startTime) / m_duration);
		m_position = m_from + (m_to - m_from) * t;
		if (t >= 1f)
			m_scrolling = false;
	}
}
