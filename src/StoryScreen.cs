/*
 * Shows a sequence of story frames, one at a time, as a pop-up screen that pauses the game.
 * RequestToShow decides whether to push the screen, optionally only once per PlayerPrefs key.
 * Being pushed starts frame 0, and OnUpdate advances to the next frame when the current one
 * reports Finished. After the last frame the screen hides itself and pops, and taps on a
 * full-screen invisible button are passed to the current frame.
 */
using UnityEngine;

[AddComponentMenu("UI/Screens/Story Screen")]
public class StoryScreen : UIScreen
{
	/// <summary>
	/// Frame and text fade and idle timings, handed unchanged to each frame through SetStats when
	/// it starts.
	/// </summary>
	public float m_fadeUpTime = 0.5f;

	public float m_idleTime = 15f;

	public float m_fadeDownTime = 0.5f;

	public float m_textFadeUpTime = 0.25f;

	public float m_textIdleTime = 4f;

	public float m_textFadeDownTime = 0.25f;

	public SimpleSprite m_backdropSprite;

	public SimpleSprite m_fadeSprite;

	public UIButton m_invisibleButton;

	public StoryFrame[] m_storyFrames;

	private int m_currStoryFrame;

	private StoryScreen.State m_currState;

	/// <summary>
	/// PlayerPrefs key that records that the story was seen; RequestToShow needs it when
	/// m_alwaysShow is false.
	/// </summary>
	public string m_playerPrefString = string.Empty;

	public bool m_alwaysShow = true;

	private void Start()
	{
		this.SetState(StoryScreen.State.Hidden);
	}

	private void HideAll()
	{
		this.m_fadeSprite.Hide(true);
		this.m_invisibleButton.Hide(true);
		this.m_backdropSprite.Hide(true);
		for (int i = 0; i < this.m_storyFrames.Length; i++)
		{
			StoryFrame storyFrame = this.m_storyFrames[i];
			storyFrame.SetState(StoryFrame.State.Hidden);
		}
	}

	/// <summary>
	/// With m_alwaysShow false, the stored key decides. On the first call GetInt returns the
	/// default -1, so the story shows and 1 is written and saved, and later calls return false
	/// unless bOverrideShow forces the push. The key is marked seen even on an overridden call.
	/// Returns whether the screen was pushed.
	/// </summary>
	public bool RequestToShow(bool bOverrideShow)
	{
		bool bShouldShow = true;
		if (!this.m_alwaysShow)
		{
			if (this.m_playerPrefString == string.Empty)
			{
				UnityEngine.Debug.LogError("Player Pref string was not set, but always show was marked 'false'!");
			}
			if (PlayerPrefs.GetInt(this.m_playerPrefString, -1) == 1)
			{
				bShouldShow = false;
			}
			PlayerPrefs.SetInt(this.m_playerPrefString, 1);
			PlayerPrefs.Save();
		}
		if (bOverrideShow)
		{
			bShouldShow = true;
		}
		if (bShouldShow)
		{
			Game.Instance().GetUIScreenManager().PushScreen(this);
		}
		return bShouldShow;
	}

	/// <summary>
	/// Entering Hidden hides everything and rewinds to frame 0. Entering ShowingFrames starts the
	/// current frame with this screen's timings and fade sprite and hides every other frame.
	/// </summary>
	private void SetState(StoryScreen.State destState)
	{
		this.m_currState = destState;
		switch (this.m_currState)
		{
			case StoryScreen.State.Hidden:
			{
				this.HideAll();
				this.m_currStoryFrame = 0;
				break;
			}
			case StoryScreen.State.ShowingFrames:
			{
				this.m_invisibleButton.Hide(false);
				this.m_backdropSprite.Hide(false);
				for (int i = 0; i < this.m_storyFrames.Length; i++)
				{
					if (i == this.m_currStoryFrame)
					{
						StoryFrame storyFrame = this.m_storyFrames[i];
						storyFrame.SetStats(this.m_fadeUpTime, this.m_idleTime, this.m_fadeDownTime, this.m_textFadeUpTime, this.m_textIdleTime, this.m_textFadeDownTime, this.m_fadeSprite);
						storyFrame.SetState(StoryFrame.State.Start);
					}
					else
					{
						this.m_storyFrames[i].SetState(StoryFrame.State.Hidden);
					}
				}
				break;
			}
			default:
			{
				UnityEngine.Debug.LogError("Unknown/unsupported state encountered!");
				break;
			}
		}
	}

	public override void OnUpdate(float uiDT)
	{
		switch (this.m_currState)
		{
			case StoryScreen.State.Hidden:
			{
				break;
			}
			case StoryScreen.State.ShowingFrames:
			{
				// With three frames, finishing frame 2 raises the index to 3, which ends the
				// story: Hidden rewinds the index and the screen pops itself.
				StoryFrame storyFrame = this.m_storyFrames[this.m_currStoryFrame];
				storyFrame.OnUpdate(uiDT);
				if (storyFrame.GetState() == StoryFrame.State.Finished)
				{
					this.m_currStoryFrame++;
					if (this.m_currStoryFrame >= this.m_storyFrames.Length)
					{
						this.SetState(StoryScreen.State.Hidden);
						Game.Instance().GetUIScreenManager().PopScreen();
					}
					else
					{
						this.SetState(StoryScreen.State.ShowingFrames);
					}
					break;
				}
				else
				{
					break;
				}
			}
			default:
			{
				UnityEngine.Debug.LogError("Unknown/unsupported state encountered!");
				break;
			}
		}
	}

	public override void OnScreenStatusChange(UIScreen.eStatus activeStatus)
	{
		switch (activeStatus)
		{
			case UIScreen.eStatus.IAmBackOnTop:
			{
				break;
			}
			case UIScreen.eStatus.IGotPushedOn:
			{
				// An empty frame list would make OnUpdate index past the end of the array, so the
				// screen logs an error and pops at once.
				if (this.m_storyFrames.Length <= 0)
				{
					UnityEngine.Debug.LogError("Found a story screen, but it had no frames set!");
					Game.Instance().GetUIScreenManager().PopScreen();
					break;
				}
				else
				{
					this.SetState(StoryScreen.State.ShowingFrames);
					break;
				}
			}
			case UIScreen.eStatus.SomeoneOnTopOfMe:
			{
				break;
			}
			case UIScreen.eStatus.IGotPoppedOff:
			{
				this.HideAll();
				break;
			}
		}
	}

	public override bool PausesGame()
	{
		return true;
	}

	public override bool IsPopUp()
	{
		return true;
	}

	public void OnInvisibleButtonHit()
	{
		switch (this.m_currState)
		{
			case StoryScreen.State.Hidden:
			{
				break;
			}
			case StoryScreen.State.ShowingFrames:
			{
				// Checks the frame index before passing the tap to the current frame.
				if (this.m_storyFrames.Length > 0 && this.m_currStoryFrame < this.m_storyFrames.Length)
				{
					this.m_storyFrames[this.m_currStoryFrame].InvisibleButtonHit();
				}
				break;
			}
			default:
			{
				UnityEngine.Debug.LogError("Unknown/unsupported state encountered!");
				break;
			}
		}
	}

	private enum State
	{
		Hidden,
		ShowingFrames
	}
}
