using UnityEngine;
using System.Collections.Generic;

// The stack of UI screens; lives on the Game object (which is kept across levels).
[RequireComponent(typeof(AudioSource))]
public class UIScreenManager : MonoBehaviour
{
	// screens that live with the Game object
	public GameScreen					m_gameScreen;					// in-level HUD (in the level's scene), taken and pushed when a level with a player starts
	public PauseScreen					m_pauseScreen;
	public GenericDialogBox				m_genericDialogScreen;
	public FeedbackDialogBox			m_feedbackDialogBox;
	public ControllerLayoutScreen		m_controllerLayoutScreen;
	public LevelCompletedScreen_Normal	m_levelCompleteScreen_Normal;
	public LevelCompletedScreen_Hell	m_levelCompleteScreen_Hell;
	public LevelCompletedScreen_Bonus	m_levelCompleteScreen_Bonus;
	public NonModalPopUp				m_nonModalPopUp;
	public TutorialPopUp				m_tutorialPopUp;

	public Camera						m_guiCamera;					// camera the UI is drawn with (the main camera if not set)

	private List<UIScreen>	m_screens = new List<UIScreen>();			// bottom first, top last
	private float			m_lastRealTime;
	private const float		kMaxUIDT = 0.1f;							// a long hitch (level load) doesn't jump the UI

	void Awake()
	{
		m_lastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		// UI time is real time, so screens still animate while play is paused
		float now = Time.realtimeSinceStartup;
		float uiDT = Mathf.Clamp(now - m_lastRealTime, 0.0f, kMaxUIDT);
		m_lastRealTime = now;

		// the device's back key goes to the top screen
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SendSystemEvent(new SystemEvent_BackButtonPressed());
		}

		UIScreen top = GetTopScreen();
		if (null != top)
		{
			top.OnUpdate(uiDT);
		}

		UpdatePause();
	}

	void OnGUI()
	{
		foreach (UIScreen screen in m_screens.ToArray())
		{
			if (screen)
			{
				screen.OnRenderGUI();
			}
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			SendSystemEvent(new SystemEvent_OnAppPaused());
		}
	}

	// sent by Game to everything once a level is loaded and set up
	void OnLevelStart(int level)
	{
		LevelAttributes attributes = LevelAttributes.Instance();
		if (null != attributes && attributes.m_spawnPlayer)
		{
			m_gameScreen = FindObjectOfType(typeof(GameScreen)) as GameScreen;
			if (null != m_gameScreen && !IsScreenOnStack(m_gameScreen))
			{
				PushScreen(m_gameScreen);
			}
		}
	}

	public void PushScreen(UIScreen screen)
	{
		if (null == screen)
		{
			Debug.LogError("Tried to push a null screen!");
			return;
		}
		if (IsScreenOnStack(screen))
		{
			Debug.LogError("Screen " + screen.name + " is already on the stack!");
			return;
		}

		UIScreen oldTop = GetTopScreen();
		m_screens.Add(screen);
		if (null != oldTop)
		{
			oldTop.OnScreenStatusChange(screen.IsPopUp() ? UIScreen.eStatus.PopupOnTop : UIScreen.eStatus.SomeoneOnTopOfMe);
		}
		screen.OnScreenStatusChange(UIScreen.eStatus.IGotPushedOn);

		UpdatePause();
	}

	public void PopScreen()
	{
		UIScreen popped = GetTopScreen();
		if (null == popped)
		{
			Debug.LogError("Tried to pop a screen off an empty stack!");
			return;
		}

		m_screens.RemoveAt(m_screens.Count - 1);
		popped.OnScreenStatusChange(UIScreen.eStatus.IGotPoppedOff);

		UIScreen newTop = GetTopScreen();
		if (null != newTop)
		{
			newTop.OnScreenStatusChange(popped.IsPopUp() ? UIScreen.eStatus.PopupRemoved : UIScreen.eStatus.IAmBackOnTop);
		}

		UpdatePause();
	}

	public UIScreen GetTopScreen()
	{
		m_screens.RemoveAll(IsGone);	// screens of an unloaded scene
		if (m_screens.Count == 0)
		{
			return null;
		}
		return m_screens[m_screens.Count - 1];
	}

	public bool IsScreenOnStack(UIScreen screen)
	{
		return null != screen && m_screens.Contains(screen);
	}

	// called when leaving a level: every screen is told it went off, top first
	public void ClearAllScreens()
	{
		List<UIScreen> screens = new List<UIScreen>(m_screens);
		m_screens.Clear();
		for (int index = screens.Count - 1; index >= 0; --index)
		{
			if (screens[index])
			{
				screens[index].OnScreenStatusChange(UIScreen.eStatus.IGotPoppedOff);
			}
		}

		UpdatePause();
	}

	// game mode (gameplay input) while the in-level HUD is the top screen
	public bool IsInGameMode()
	{
		UIScreen top = GetTopScreen();
		return null != top && top == m_gameScreen;
	}

	public Camera GetGUICamera()
	{
		if (null != m_guiCamera)
		{
			return m_guiCamera;
		}
		return Camera.main;
	}

	public AudioSource GetUIAudioSource()
	{
		return audio;
	}

	public void PlayUIOneShot(AudioClip clip)
	{
		AudioSource source = GetUIAudioSource();
		if (null != clip && null != source)
		{
			source.PlayOneShot(clip);
		}
	}

	private void SendSystemEvent(SystemEvent evt)
	{
		UIScreen top = GetTopScreen();
		if (null != top)
		{
			top.HandleSystemEvent(evt);
		}
	}

	// play is paused while a screen that asks for it is up, also when another (e.g. the store) covers it
	private void UpdatePause()
	{
		bool pause = false;
		foreach (UIScreen screen in m_screens)
		{
			if (screen && screen.PausesGame())
			{
				pause = true;
			}
		}
		Time.timeScale = pause ? 0.0f : 1.0f;
	}

	private static bool IsGone(UIScreen screen)
	{
		return !screen;
	}
}
