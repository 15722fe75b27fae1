/*
 * Shows queued unlock messages one at a time. While off screen, it polls the unlockables manager
 * on each update. When an entry waits, it slides its backdrop up, fades the text in, holds it,
 * fades it out and pops the entry. Further entries are shown in turn without moving the backdrop,
 * and once none remain the backdrop slides back. OnUpdate must be called from outside with the
 * elapsed time, and LevelSelectScreen.OnUpdate does so. SetState starts each phase and resets that
 * phase's timer.
 */
using UnityEngine;

[AddComponentMenu("UI/Special/NonModalPopUp")]
public class NonModalPopUp : MonoBehaviour 
{
	#region Public data members
	// Public Inspector values
	public SimpleSprite m_backdrop;
	public SpriteText m_message;
	public float m_moveUpTimeMax = 0.35f;
	public float m_moveDownTimeMax = 0.2f;
	public float m_prepTimeBeforeAppear = 0.25f;
	public float m_textFadeUpTime = 0.25f;
	public float m_textFadeDownTime = 0.2f;
	public float m_messageIdleTime = 2.0f;
	#endregion

	#region MonoBehaviour overloads
	// Start is called once
	void Start () 
	{
		SetState (State.Offscreen);
	}
	#endregion

	#region Local datatypes
	public enum State
	{
		Offscreen,
		PreppedToComeOnScreen,
		MovingOnscreen,
		FadingTextUp,
		MessageIdle,
		FadingTextDown,
		MovingOffscreen
	}
	#endregion

	#region Local data members
	// Private data members
	private float m_waitTimer;
	private float m_moveTimer;
	private float m_fadeTimer;
	private bool m_bHasOrigPos;
	/// <summary>
	/// Captured at the first slide-in, this is the hidden position. The shown position is this one
	/// raised by the backdrop height.
	/// </summary>
	private Vector3 m_origPos;
	private State m_currState;
	#endregion

	#region Local methods
	void SetState (State destState)
	{
		m_currState = destState;
		switch (m_currState)
		{
		case State.Offscreen:
			break;
		case State.PreppedToComeOnScreen:
			m_waitTimer = m_prepTimeBeforeAppear;
			break;
		case State.MovingOnscreen:
			m_backdrop.Hide(false);
			m_message.Hide (true);
			if (!m_bHasOrigPos)
			{
				// Do a one-time setup on the camera
				EZScreenPlacement cp = this.GetComponent <EZScreenPlacement>();
				Camera guiCam = Game.Instance().GetUIScreenManager().GetGUICamera();
				cp.SetCamera (guiCam);
				// Acquire our off-screen position
				Transform trans = m_backdrop.transform;
				m_origPos = new Vector3 (trans.position.x, trans.position.y, trans.position.z);
				m_bHasOrigPos = true;
			}
			m_moveTimer = m_moveUpTimeMax;
			break;
		case State.FadingTextUp:
			m_fadeTimer = m_textFadeUpTime;
			m_message.Hide (false);
			UIUtils.SetAlpha (m_message, 0.0f);
			UnlockablesManager unlockMgr = Game.Instance().GetUnlockablesManager();
			var unlockInfo = unlockMgr.PeekUnlockable();
			// With no entry at this point, the state drops to Offscreen and the backdrop is left
			// where it is.
			if (null == unlockInfo)
			{
				Debug.LogError ("No unlock found, though I was triggered!");
				SetState (State.Offscreen);
			}
			else
			{
				// The text is whatever the unlock entry's ToString returns.
				m_message.Text = unlockInfo.ToString ();
			}
			break;
		case State.MessageIdle:
			m_waitTimer = m_messageIdleTime;
			break;
		case State.FadingTextDown:
			m_fadeTimer = m_textFadeDownTime;
			break;
		case State.MovingOffscreen:
			m_message.Hide (false);
			m_moveTimer = m_moveDownTimeMax;
			break;
		default:
			Debug.LogError ("Unknown/unsupported state encountered!");
			break;
		}
	}
	#endregion

	#region Public methods - calls from above
	public void OnUpdate (float dt)
	{
		switch (m_currState)
		{
		case State.Offscreen:
			UnlockablesManager unlockMgr = Game.Instance().GetUnlockablesManager();
			if (unlockMgr != null)
			{
				var unlockInfo = unlockMgr.PeekUnlockable();
				if (unlockInfo != null)
				{
					SetState (State.PreppedToComeOnScreen);
				}
			}
			break;
		case State.PreppedToComeOnScreen:
			// This countdown is not clamped. A negative remainder has no effect, because the next
			// state sets its own timer.
			m_waitTimer -= dt;
			if (m_waitTimer <= 0.0f)
			{
				SetState (State.MovingOnscreen);
			}
			break;
		case State.MovingOnscreen:
			// Animate our backdrop - positioning
			m_moveTimer = Mathf.Max (0.0f, m_moveTimer - dt);
			// With m_moveUpTimeMax at 0.35 and a backdrop 100 units high, being 0.14 s in leaves
			// 0.21, so t1 is 0.4 and the backdrop sits 40 units above its hidden position.
			float t1 = 1.0f - (m_moveTimer/m_moveUpTimeMax);
			Vector3 offPos = new Vector3 (m_origPos.x, m_origPos.y + m_backdrop.height, m_origPos.z);
			Vector3 pos = Vector3.Lerp (m_origPos, offPos, t1);
			m_backdrop.transform.position = pos;
			if (m_moveTimer <= 0.0f)
			{
				SetState (State.FadingTextUp);
			}
			break;
		case State.FadingTextUp:
			m_fadeTimer = Mathf.Max (0.0f, m_fadeTimer - dt);
			float t2 = 1.0f - (m_fadeTimer/m_textFadeUpTime);
			UIUtils.SetAlpha (m_message, t2);
			if (m_fadeTimer <= 0.0f)
			{
				SetState (State.MessageIdle);
			}
			break;
		case State.MessageIdle:
			m_waitTimer -= dt;
			if (m_waitTimer <= 0.0f)
			{
				SetState (State.FadingTextDown);
			}
			break;
		case State.FadingTextDown:
			m_fadeTimer = Mathf.Max (0.0f, m_fadeTimer - dt);
			// Alpha falls linearly from 1 to 0 with the remaining time.
			float t3 = m_fadeTimer/m_textFadeDownTime;
			UIUtils.SetAlpha (m_message, t3);
			if (m_fadeTimer <= 0.0f)
			{
				// Faded out our current message, pop it
				UnlockablesManager unlockMgr2 = Game.Instance().GetUnlockablesManager();
				// The entry is removed only after its fade, so the entry popped is the one just
				// shown.
				unlockMgr2.PopUnlockable ();
				var unlockInfo = unlockMgr2.PeekUnlockable();
				if (null != unlockInfo)
				{
					// More unlocked items to show, step right into that boogy
					SetState (State.FadingTextUp);
				}
				else
				{
					// There are no more unlocks - fade back to offscreen
					SetState (State.MovingOffscreen);
				}
			}
			break;
		case State.MovingOffscreen:
			// Animate our backdrop - positioning
			m_moveTimer = Mathf.Max (0.0f, m_moveTimer - dt);
			float t4 = 1.0f - (m_moveTimer/m_moveDownTimeMax);
			Vector3 offPos2 = new Vector3 (m_origPos.x, m_origPos.y + m_backdrop.height, m_origPos.z);
			// Interpolates in the opposite direction from MovingOnscreen and ends exactly at the
			// hidden position before Offscreen resumes polling.
			Vector3 pos2 = Vector3.Lerp (offPos2, m_origPos, t4);
			m_backdrop.transform.position = pos2;
			if (m_moveTimer <= 0.0f)
			{
				SetState (State.Offscreen);
			}
			break;
		default:
			Debug.LogError ("Unknown/unsupported state encountered!");
			break;
		}
	}
	#endregion
}
