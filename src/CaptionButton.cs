/*
 * Runs a button, and an optional caption, through a timed pop-in: an optional delay, growth from
 * zero to m_maxScale times its captured size, a shrink back to normal size, then rest. SetStats
 * supplies the timings and SetState starts a phase. After that, OnUpdate must be called every
 * frame with the elapsed time. It counts the shared m_timer down, writes the button size and
 * caption alpha, and moves to the next state itself when a phase's timer reaches zero.
 */
using UnityEngine;

// A control meant to scale up and back down (into a pop on top of its normal size) with or without a caption
[System.Serializable]
public class CaptionButton 
{
	#region Public Data Members
	// Public Inspector properties
	public UIButton m_button;
	public SpriteText m_caption; // might be null
	#endregion

	#region Local datatypes
	public enum State
	{
		Hidden,
		PrepDelay,
		BlossomingUp,
		BlossomingDown,
		Idle
	}
	#endregion

	#region Local Data Members
	private State m_currState;
	private float m_prepDelay;
	private float m_maxScale;
	private float m_riseTimerMax;
	private float m_fallTimerMax;
	private float m_timer;
	/// <summary>
	/// Read from the button on the first entry to PrepDelay and used as the base for every later
	/// scale. Entering BlossomingUp before any PrepDelay leaves it at zero, so the button keeps
	/// zero size.
	/// </summary>
	private Vector2 m_origSize;
	private bool m_bHasOrigSize;
	private float m_alphaTimer;
	/// <summary>
	/// When true, the caption stays transparent while growing and fades in only during
	/// BlossomingDown. Otherwise it fades in linearly over the rise and fall times together.
	/// </summary>
	private bool m_bWaitUntilBlossomUpToFadeInCaption;
	#endregion

	#region Public methods
	public void Hide (bool bHidden)
	{
		m_button.Hide (bHidden);
		if (null != m_caption)
		{
			m_caption.Hide(bHidden);
		}
	}
	public void SetState (State destState)
	{
		m_currState = destState;
		switch (m_currState)
		{
		case State.Hidden:
			Hide (true);
			break;
		case State.PrepDelay:
			m_timer = m_prepDelay;
			if (!m_bHasOrigSize) // remember our original size
			{
				m_bHasOrigSize = true;
				m_origSize.x = m_button.width;
				m_origSize.y = m_button.height;
			}
			break;
		case State.BlossomingUp:
			m_button.Hide (false);
			// Growth starts from zero size, and OnUpdate scales up from there.
			UIUtils.SetSize (m_button, 0.0f, 0.0f);
			if (null != m_caption)
			{
				m_caption.Hide (false);
				UIUtils.SetColor (m_caption, new Color (m_caption.color.r, m_caption.color.g, m_caption.color.b, 0.0f));
			}
			m_alphaTimer = m_riseTimerMax+m_fallTimerMax;
			m_timer = m_riseTimerMax;
			break;
		case State.BlossomingDown:
			if (m_bWaitUntilBlossomUpToFadeInCaption)
			{
				m_alphaTimer = m_fallTimerMax;
			}
			m_timer = m_fallTimerMax;
			break;
		case State.Idle:
			break;
		default:
			Debug.LogError ("Unknown/unsupported state!");
			break;
		}
	}
	public State GetState ()
	{
		return m_currState;
	}
	public void OnUpdate (float dt)
	{
		float alpha = 0.0f, scale = 0.0f;
		switch (m_currState)
		{
		case State.Hidden:
			return; // early out
		case State.PrepDelay:
			m_timer = Mathf.Max (0.0f, m_timer-dt);
			if (m_timer <= 0.0f)
			{
				SetState (State.BlossomingUp);
			}
			break;
		case State.BlossomingUp:
			m_timer = Mathf.Max (0.0f, m_timer-dt);
			// With a 0.2 s rise, a 0.1 s fall and m_maxScale 1.2, being 0.1 s in leaves m_timer at
			// 0.1, so t1 is 0.5 and scale is 0.6. The caption alpha is then 1 - 0.2/0.3, about
			// 0.33.
			float t1 = 1.0f - (m_timer/m_riseTimerMax);
			scale = Mathf.Lerp (0.0f, m_maxScale, t1);
			m_alphaTimer = Mathf.Max (0.0f, m_alphaTimer-dt);
			if (!m_bWaitUntilBlossomUpToFadeInCaption)
			{
				alpha = 1.0f - (m_alphaTimer/(m_riseTimerMax+m_fallTimerMax));
			}
			if (m_timer <= 0.0f)
			{
				SetState (State.BlossomingDown);
			}
			break;
		case State.BlossomingDown:
			m_timer = Mathf.Max (0.0f, m_timer-dt);
			float t2 = 1.0f - (m_timer/m_fallTimerMax);
			// Shrinks from the peak back to exactly 1, which is the captured size.
			scale = Mathf.Lerp (m_maxScale, 1.0f, t2);
			m_alphaTimer = Mathf.Max (0.0f, m_alphaTimer-dt);
			if (!m_bWaitUntilBlossomUpToFadeInCaption)
			{
				alpha = 1.0f - (m_alphaTimer/(m_riseTimerMax+m_fallTimerMax));
			}
			else
			{
				alpha = 1.0f - (m_alphaTimer/m_fallTimerMax);
			}
			if (m_timer <= 0.0f)
			{
				SetState (State.Idle);
			}
			break;
		case State.Idle:
			scale = 1.0f;
			alpha = 1.0f;
			break;
		default:
			Debug.LogError ("Unknown/unsupported state!");
			break;
		}
		// In PrepDelay both values stay 0, so the button is held at zero size and the caption
		// stays transparent until growth begins.
		float width = m_origSize.x*scale;
		float height = m_origSize.y*scale;
		UIUtils.SetSize (m_button, width, height);
		if (null != m_caption)
		{
			UIUtils.SetAlpha (m_caption, alpha);
		}
	}
	/// <summary>
	/// Call this before SetState(PrepDelay), because that state reads m_prepDelay.
	/// </summary>
	public void SetStats (float prepDelay, float maxScale, float riseTimerMax, float fallTimerMax,
		bool bWaitUntilBlossomUpToFadeInCaption)
	{
		m_prepDelay = prepDelay;
		m_maxScale = maxScale;
		m_riseTimerMax = riseTimerMax;
		m_fallTimerMax = fallTimerMax;
		m_alphaTimer = m_riseTimerMax+m_fallTimerMax;
		m_bWaitUntilBlossomUpToFadeInCaption = bWaitUntilBlossomUpToFadeInCaption;
	}
	#endregion
}
