/*
 * Shows a modal pop-up dialog that animates in through a state machine: Hidden, then DialogAppear
 * (the backdrop widens and the screen darkens), then ContentAppear (title and body fade in and the
 * buttons rise one after another), then Idle. SetState runs the entry actions of each state, and
 * OnUpdate moves the timers each frame and makes the next change of state. Callers set the layout,
 * texts, tinting and button delegates before the screen is pushed. OnScreenStatusChange starts the
 * animation when the screen is pushed or comes back on top, and hides everything and clears the
 * delegates when it is popped or covered. Each button-hit handler pops the screen and then reports
 * that button's index to its delegate.
 */
using System;
using UnityEngine;
[AddComponentMenu("UI/Screens/Generic Dialog Box")]
public class GenericDialogBox : UIScreen
{
	/// <summary>
	/// Stages of the appear animation, in the order they are entered.
	/// </summary>
	public enum State
	{
		Hidden,
		DialogAppear,
		ContentAppear,
		Idle
	}
	/// <summary>
	/// Chooses which group of button fields is used; GetNumButtonsForLayout and GetButtonForIndex
	/// both switch on it, so a new layout must be added to both.
	/// </summary>
	public enum ButtonLayout
	{
		None,
		SingleSmall,
		TwinSmall,
		TwinLargeVertical,
		TripleLargeVertical,
		QuadSmall
	}
	public enum Tinting
	{
		None,
		Warning,
		Purchase
	}
	public SimpleSprite m_fullscreenFade;
	public SimpleSprite m_backdrop;
	/// <summary>
	/// The backdrop's full size, read from the sprite only on the first DialogAppear, because the
	/// animation then shrinks its width to zero and a later read would get the animated size.
	/// </summary>
	private Vector2 m_origSize;
	private bool m_bHasOrigSize;
	public float m_BGFadeTimeMax = 0.15f;
	public float m_BGScaleTimeMax = 0.25f;
	public float m_maxAlpha = 0.6f;
	public float m_titleFadeTimeMax = 0.15f;
	public float m_bodyFadeTimeMax = 0.25f;
	/// <summary>
	/// Covers the screen while the dialog is up; its input delegate is EatInput, which does nothing
	/// with the pointer info it is given.
	/// </summary>
	public UIButton m_giantInvisibleInputEatingButton;
	public SpriteText m_titleText;
	public SpriteText m_bodyText;
	/// <summary>
	/// Gap between the start times of successive buttons: button i starts rising after i times this
	/// value.
	/// </summary>
	public float m_buttonPrepDelayMax = 0.15f;
	public float m_buttonMaxScale = 1.5f;
	public float m_buttonRiseTimerMax = 0.15f;
	public float m_buttonFallTimerMax = 0.1f;
	public CaptionButton m_buttonSingleSmall;
	public CaptionButton m_buttonTwinSmall0;
	public CaptionButton m_buttonTwinSmall1;
	public CaptionButton m_buttonTwinLargeVertical0;
	public CaptionButton m_buttonTwinLargeVertical1;
	public CaptionButton m_buttonTripleLargeVertical0;
	public CaptionButton m_buttonTripleLargeVertical1;
	public CaptionButton m_buttonTripleLargeVertical2;
	public CaptionButton m_buttonQuadSmall0;
	public CaptionButton m_buttonQuadSmall1;
	public CaptionButton m_buttonQuadSmall2;
	public CaptionButton m_buttonQuadSmall3;
	public CaptionButton m_buttonCancel;
	/// <summary>
	/// Callbacks for the layout's buttons 0 to 3 and the cancel button; all are set to null
	/// whenever the screen is popped or covered.
	/// </summary>
	private GenericDialogResultDelegate m_button0Delegate;
	private GenericDialogResultDelegate m_button1Delegate;
	private GenericDialogResultDelegate m_button2Delegate;
	private GenericDialogResultDelegate m_button3Delegate;
	private GenericDialogResultDelegate m_buttonCancelDelegate;
	/// <summary>
	/// These four timers count down from their matching maximums to 0, and the animated value is 1
	/// minus timer divided by maximum.
	/// </summary>
	private float m_scaleTimer;
	private float m_fadeTimer;
	private float m_titleFadeTimer;
	private float m_bodyFadeTimer;
	private Color m_tintingNone = Color.white;
	private Color m_tintingWarning = Color.red;
	private Color m_tintingPurchase = new Color(0f, 0.6509804f, 1f, 1f);
	/// <summary>
	/// Layout used if SetLayoutType is never called.
	/// </summary>
	private GenericDialogBox.ButtonLayout m_layout = GenericDialogBox.ButtonLayout.SingleSmall;
	private GenericDialogBox.Tinting m_tinting;
	private GenericDialogBox.State m_currState;
	/// <summary>
	/// Hides all parts at startup, so the dialog stays invisible until it is pushed, whatever the
	/// scene shows.
	/// </summary>
	private void Start()
	{
		this.HideAll();
	}
	/// <summary>
	/// Stores the new state and runs its entry actions once; the ongoing animation for that state
	/// happens in OnUpdate.
	/// </summary>
	private void SetState(GenericDialogBox.State destState)
	{
		this.m_currState = destState;
		switch (this.m_currState)
		{
		case GenericDialogBox.State.Hidden:
			this.HideAll();
			// Puts every button back into NORMAL control state, so a button left pressed when the
			// dialog closed looks normal the next time it opens.
			this.m_buttonSingleSmall.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonTwinSmall0.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonTwinSmall1.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonTwinLargeVertical0.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonTwinLargeVertical1.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonTripleLargeVertical0.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonTripleLargeVertical1.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonTripleLargeVertical2.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonQuadSmall0.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonQuadSmall1.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonQuadSmall2.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonQuadSmall3.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonCancel.m_button.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			this.m_buttonSingleSmall.SetState(CaptionButton.State.Hidden);
			this.m_buttonTwinSmall0.SetState(CaptionButton.State.Hidden);
			this.m_buttonTwinSmall1.SetState(CaptionButton.State.Hidden);
			this.m_buttonTwinLargeVertical0.SetState(CaptionButton.State.Hidden);
			this.m_buttonTwinLargeVertical1.SetState(CaptionButton.State.Hidden);
			this.m_buttonTripleLargeVertical0.SetState(CaptionButton.State.Hidden);
			this.m_buttonTripleLargeVertical1.SetState(CaptionButton.State.Hidden);
			this.m_buttonTripleLargeVertical2.SetState(CaptionButton.State.Hidden);
			this.m_buttonQuadSmall0.SetState(CaptionButton.State.Hidden);
			this.m_buttonQuadSmall1.SetState(CaptionButton.State.Hidden);
			this.m_buttonQuadSmall2.SetState(CaptionButton.State.Hidden);
			this.m_buttonQuadSmall3.SetState(CaptionButton.State.Hidden);
			this.m_buttonCancel.SetState(CaptionButton.State.Hidden);
			break;
		case GenericDialogBox.State.DialogAppear:
		{
			this.m_giantInvisibleInputEatingButton.Hide(false);
			this.m_giantInvisibleInputEatingButton.controlIsEnabled = true;
			this.m_giantInvisibleInputEatingButton.SetInputDelegate(new EZInputDelegate(this.EatInput));
			// The original size is captured only once, before the first resize, so later openings
			// still widen the backdrop to its true size.
			if (!this.m_bHasOrigSize)
			{
				this.m_bHasOrigSize = true;
				this.m_origSize.x = this.m_backdrop.width;
				this.m_origSize.y = this.m_backdrop.height;
			}
			this.m_backdrop.Hide(false);
			// Width starts at zero with full height; OnUpdate then widens it in proportion to the
			// scale timer.
			UIUtils.SetSize(this.m_backdrop, 0f, this.m_origSize.y);
			this.m_scaleTimer = this.m_BGScaleTimeMax;
			this.m_fullscreenFade.Hide(false);
			// Starts as fully transparent black; OnUpdate raises its alpha up to m_maxAlpha.
			UIUtils.SetColor(this.m_fullscreenFade, new Color(0f, 0f, 0f, 0f));
			this.m_fadeTimer = this.m_BGFadeTimeMax;
			break;
		}
		case GenericDialogBox.State.ContentAppear:
		{
			this.m_titleFadeTimer = this.m_titleFadeTimeMax;
			this.m_titleText.Hide(false);
			UIUtils.SetAlpha(this.m_titleText, 0f);
			this.m_bodyFadeTimer = this.m_bodyFadeTimeMax;
			this.m_bodyText.Hide(false);
			UIUtils.SetAlpha(this.m_bodyText, 0f);
			// Staggers the buttons: with TripleLargeVertical and the default gap of 0.15, buttons
			// 0, 1 and 2 start after delays of 0, 0.15 and 0.30.
			int numButtonsForLayout = this.GetNumButtonsForLayout();
			float startDelay = 0f;
			for (int i = 0; i < numButtonsForLayout; i++)
			{
				CaptionButton buttonForIndex = this.GetButtonForIndex(i);
				buttonForIndex.Hide(false);
				// Setting Hidden before SetStats and PrepDelay restarts the button's animation
				// from the hidden state, even if it was shown on a previous opening.
				buttonForIndex.SetState(CaptionButton.State.Hidden);
				buttonForIndex.SetStats(startDelay, this.m_buttonMaxScale, this.m_buttonRiseTimerMax, this.m_buttonFallTimerMax, true);
				buttonForIndex.SetState(CaptionButton.State.PrepDelay);
				startDelay += this.m_buttonPrepDelayMax;
			}
			break;
		}
		case GenericDialogBox.State.Idle:
			break;
		default:
			UnityEngine.Debug.LogError("Unknown/unsupported state encountered!");
			break;
		}
	}
	/// <summary>
	/// Every button is updated each frame, even the hidden ones and those outside the current
	/// layout, so button animations keep running whatever the state; the screen's own animation
	/// then goes forward by uiDT.
	/// </summary>
	public override void OnUpdate(float uiDT)
	{
		this.m_buttonSingleSmall.OnUpdate(uiDT);
		this.m_buttonTwinSmall0.OnUpdate(uiDT);
		this.m_buttonTwinSmall1.OnUpdate(uiDT);
		this.m_buttonTwinLargeVertical0.OnUpdate(uiDT);
		this.m_buttonTwinLargeVertical1.OnUpdate(uiDT);
		this.m_buttonTripleLargeVertical0.OnUpdate(uiDT);
		this.m_buttonTripleLargeVertical1.OnUpdate(uiDT);
		this.m_buttonTripleLargeVertical2.OnUpdate(uiDT);
		this.m_buttonQuadSmall0.OnUpdate(uiDT);
		this.m_buttonQuadSmall1.OnUpdate(uiDT);
		this.m_buttonQuadSmall2.OnUpdate(uiDT);
		this.m_buttonQuadSmall3.OnUpdate(uiDT);
		this.m_buttonCancel.OnUpdate(uiDT);
		// The screen manager's non-modal pop-up is also updated from here while this dialog is
		// updated.
		Game.Instance().GetUIScreenManager().m_nonModalPopUp.OnUpdate(uiDT);
		switch (this.m_currState)
		{
		case GenericDialogBox.State.Hidden:
			return;
		case GenericDialogBox.State.DialogAppear:
		{
			// Timers are clamped at 0, so the final frame lands exactly on full width and full
			// fade. Example with the defaults, 0.1s in: the scale timer is 0.15 of 0.25, so the
			// width is 40% of the original; the fade timer is 0.05 of 0.15, so the alpha is 0.667
			// times 0.6, about 0.4.
			this.m_scaleTimer = Mathf.Max(this.m_scaleTimer - uiDT, 0f);
			this.m_fadeTimer = Mathf.Max(this.m_fadeTimer - uiDT, 0f);
			float scaledTime = 1f - this.m_scaleTimer / this.m_BGScaleTimeMax;
			UIUtils.SetSize(this.m_backdrop, this.m_origSize.x * scaledTime, this.m_origSize.y);
			float fadedTime = 1f - this.m_fadeTimer / this.m_BGFadeTimeMax;
			float alpha = fadedTime * this.m_maxAlpha;
			UIUtils.SetAlpha(this.m_fullscreenFade, alpha);
			// Both timers must finish; with the defaults the fade ends at 0.15s, but the stage
			// lasts until the scale ends at 0.25s.
			if (this.m_scaleTimer <= 0f && this.m_fadeTimer <= 0f)
			{
				this.SetState(GenericDialogBox.State.ContentAppear);
			}
			break;
		}
		case GenericDialogBox.State.ContentAppear:
		{
			this.m_titleFadeTimer = Mathf.Max(this.m_titleFadeTimer - uiDT, 0f);
			float titleAlpha = 1f - this.m_titleFadeTimer / this.m_titleFadeTimeMax;
			UIUtils.SetAlpha(this.m_titleText, titleAlpha);
			this.m_bodyFadeTimer = Mathf.Max(this.m_bodyFadeTimer - uiDT, 0f);
			float bodyAlpha = 1f - this.m_bodyFadeTimer / this.m_bodyFadeTimeMax;
			UIUtils.SetAlpha(this.m_bodyText, bodyAlpha);
			// Texts finish fading first, and the state then waits until every button in the layout
			// reports Idle; the buttons go on animating through their own OnUpdate calls above.
			if (this.m_titleFadeTimer <= 0f && this.m_bodyFadeTimer <= 0f)
			{
				bool bAllButtonsIdle = true;
				int numButtonsForLayout = this.GetNumButtonsForLayout();
				for (int i = 0; i < numButtonsForLayout; i++)
				{
					CaptionButton buttonForIndex = this.GetButtonForIndex(i);
					if (buttonForIndex.GetState() != CaptionButton.State.Idle)
					{
						bAllButtonsIdle = false;
						break;
					}
				}
				if (bAllButtonsIdle)
				{
					// The cancel button is shown only if a cancel delegate was set, and only after
					// the other buttons have settled; it is simply unhidden, not animated.
					if (this.m_buttonCancelDelegate != null)
					{
						this.m_buttonCancel.Hide(false);
					}
					this.SetState(GenericDialogBox.State.Idle);
				}
			}
			break;
		}
		case GenericDialogBox.State.Idle:
			break;
		default:
			UnityEngine.Debug.LogError("Unknown/unsupported state encountered!");
			break;
		}
	}
	public override void OnScreenStatusChange(UIScreen.eStatus activeStatus)
	{
		switch (activeStatus)
		{
		// Being pushed and coming back on top both replay the whole appear animation from the
		// start.
		case UIScreen.eStatus.IGotPushedOn:
		case UIScreen.eStatus.IAmBackOnTop:
			this.SetState(GenericDialogBox.State.DialogAppear);
			break;
		case UIScreen.eStatus.IGotPoppedOff:
		case UIScreen.eStatus.SomeoneOnTopOfMe:
			this.SetState(GenericDialogBox.State.Hidden);
			// Delegates are cleared even when another screen merely covers this one, so if it
			// later comes back on top its buttons call nothing unless the delegates are set again.
			this.SetButton0Delegate(null);
			this.SetButton1Delegate(null);
			this.SetButton2Delegate(null);
			this.SetButton3Delegate(null);
			this.SetCancelButtonDelegate(null);
			break;
		}
	}
	/// <summary>
	/// The dialog pauses the game while it is shown and counts as a pop-up.
	/// </summary>
	public override bool PausesGame()
	{
		return true;
	}
	public override bool IsPopUp()
	{
		return true;
	}
	/// <summary>
	/// Hides every part and disables the input-eating button; button control states are reset only
	/// by SetState(Hidden).
	/// </summary>
	private void HideAll()
	{
		this.m_fullscreenFade.Hide(true);
		this.m_backdrop.Hide(true);
		this.m_titleText.Hide(true);
		this.m_bodyText.Hide(true);
		this.m_giantInvisibleInputEatingButton.Hide(true);
		this.m_giantInvisibleInputEatingButton.controlIsEnabled = false;
		this.m_buttonSingleSmall.Hide(true);
		this.m_buttonTwinSmall0.Hide(true);
		this.m_buttonTwinSmall1.Hide(true);
		this.m_buttonTwinLargeVertical0.Hide(true);
		this.m_buttonTwinLargeVertical1.Hide(true);
		this.m_buttonTripleLargeVertical0.Hide(true);
		this.m_buttonTripleLargeVertical1.Hide(true);
		this.m_buttonTripleLargeVertical2.Hide(true);
		this.m_buttonQuadSmall0.Hide(true);
		this.m_buttonQuadSmall1.Hide(true);
		this.m_buttonQuadSmall2.Hide(true);
		this.m_buttonQuadSmall3.Hide(true);
		this.m_buttonCancel.Hide(true);
	}
	public void SetLayoutType(GenericDialogBox.ButtonLayout layout)
	{
		this.m_layout = layout;
	}
	/// <summary>
	/// Unknown layouts log an error and count as zero buttons, so no buttons animate in.
	/// </summary>
	public int GetNumButtonsForLayout()
	{
		switch (this.m_layout)
		{
		case GenericDialogBox.ButtonLayout.None:
			return 0;
		case GenericDialogBox.ButtonLayout.SingleSmall:
			return 1;
		case GenericDialogBox.ButtonLayout.TwinLargeVertical:
			return 2;
		case GenericDialogBox.ButtonLayout.TwinSmall:
			return 2;
		case GenericDialogBox.ButtonLayout.TripleLargeVertical:
			return 3;
		case GenericDialogBox.ButtonLayout.QuadSmall:
			return 4;
		}
		UnityEngine.Debug.LogError("Unknown/unsupported button layout!");
		return 0;
	}
	/// <summary>
	/// Returns null for the None layout and for any index outside the layout's range; such an index
	/// just leaves the result null without logging, and the default branch is reached only for an
	/// unrecognized layout.
	/// </summary>
	public CaptionButton GetButtonForIndex(int index)
	{
		CaptionButton result = null;
		switch (this.m_layout)
		{
		case GenericDialogBox.ButtonLayout.None:
			return null;
		case GenericDialogBox.ButtonLayout.SingleSmall:
			if (index == 0)
			{
				result = this.m_buttonSingleSmall;
			}
			break;
		case GenericDialogBox.ButtonLayout.TwinLargeVertical:
			if (index == 0)
			{
				result = this.m_buttonTwinLargeVertical0;
			}
			else if (index == 1)
			{
				result = this.m_buttonTwinLargeVertical1;
			}
			break;
		case GenericDialogBox.ButtonLayout.TwinSmall:
			if (index == 0)
			{
				result = this.m_buttonTwinSmall0;
			}
			else if (index == 1)
			{
				result = this.m_buttonTwinSmall1;
			}
			break;
		case GenericDialogBox.ButtonLayout.TripleLargeVertical:
			if (index == 0)
			{
				result = this.m_buttonTripleLargeVertical0;
			}
			else if (index == 1)
			{
				result = this.m_buttonTripleLargeVertical1;
			}
			else if (index == 2)
			{
				result = this.m_buttonTripleLargeVertical2;
			}
			break;
		case GenericDialogBox.ButtonLayout.QuadSmall:
			if (index == 0)
			{
				result = this.m_buttonQuadSmall0;
			}
			else if (index == 1)
			{
				result = this.m_buttonQuadSmall1;
			}
			else if (index == 2)
			{
				result = this.m_buttonQuadSmall2;
			}
			else if (index == 3)
			{
				result = this.m_buttonQuadSmall3;
			}
			break;
		default:
			UnityEngine.Debug.LogError("Index out of button layout type range!");
			break;
		}
		return result;
	}
	public void SetTitleText(string text)
	{
		this.m_titleText.Text = text;
	}
	public void SetBodyText(string body)
	{
		this.m_bodyText.Text = body;
	}
	/// <summary>
	/// Applies the chosen color to the backdrop, the title and all buttons, including those outside
	/// the current layout; the body text is left untinted. An unknown value logs an error and uses
	/// white.
	/// </summary>
	public void SetTinting(GenericDialogBox.Tinting tint)
	{
		this.m_tinting = tint;
		Color color = Color.white;
		switch (this.m_tinting)
		{
		case GenericDialogBox.Tinting.None:
			color = this.m_tintingNone;
			break;
		case GenericDialogBox.Tinting.Warning:
			color = this.m_tintingWarning;
			break;
		case GenericDialogBox.Tinting.Purchase:
			color = this.m_tintingPurchase;
			break;
		default:
			UnityEngine.Debug.LogError("Unknown/unsupported tinting color encountered!");
			break;
		}
		UIUtils.SetColor(this.m_backdrop, color);
		UIUtils.SetColor(this.m_titleText, color);
		UIUtils.SetColor(this.m_buttonSingleSmall, color);
		UIUtils.SetColor(this.m_buttonTwinSmall0, color);
		UIUtils.SetColor(this.m_buttonTwinSmall1, color);
		UIUtils.SetColor(this.m_buttonTwinLargeVertical0, color);
		UIUtils.SetColor(this.m_buttonTwinLargeVertical1, color);
		UIUtils.SetColor(this.m_buttonTripleLargeVertical0, color);
		UIUtils.SetColor(this.m_buttonTripleLargeVertical1, color);
		UIUtils.SetColor(this.m_buttonTripleLargeVertical2, color);
		UIUtils.SetColor(this.m_buttonQuadSmall0, color);
		UIUtils.SetColor(this.m_buttonQuadSmall1, color);
		UIUtils.SetColor(this.m_buttonQuadSmall2, color);
		UIUtils.SetColor(this.m_buttonQuadSmall3, color);
		UIUtils.SetColor(this.m_buttonCancel, color);
	}
	public void SetButton0Delegate(GenericDialogResultDelegate myDelegate)
	{
		this.m_button0Delegate = myDelegate;
	}
	public void SetButton1Delegate(GenericDialogResultDelegate myDelegate)
	{
		this.m_button1Delegate = myDelegate;
	}
	public void SetButton2Delegate(GenericDialogResultDelegate myDelegate)
	{
		this.m_button2Delegate = myDelegate;
	}
	public void SetButton3Delegate(GenericDialogResultDelegate myDelegate)
	{
		this.m_button3Delegate = myDelegate;
	}
	public void SetCancelButtonDelegate(GenericDialogResultDelegate myDelegate)
	{
		this.m_buttonCancelDelegate = myDelegate;
	}
	/// <summary>
	/// The delegate is copied to a local before popping because popping can lead to
	/// OnScreenStatusChange with IGotPoppedOff, which sets every delegate to null. The pop happens
	/// only if this dialog is the top screen, but the delegate is called either way.
	/// </summary>
	public void OnButton0Hit()
	{
		GenericDialogResultDelegate button0Delegate = this.m_button0Delegate;
		if (Game.Instance().GetUIScreenManager().GetTopScreen() == this)
		{
			Game.Instance().GetUIScreenManager().PopScreen();
		}
		if (button0Delegate != null)
		{
			button0Delegate(0);
		}
	}
	public void OnButton1Hit()
	{
		GenericDialogResultDelegate button1Delegate = this.m_button1Delegate;
		if (Game.Instance().GetUIScreenManager().GetTopScreen() == this)
		{
			Game.Instance().GetUIScreenManager().PopScreen();
		}
		if (button1Delegate != null)
		{
			button1Delegate(1);
		}
	}
	public void OnButton2Hit()
	{
		GenericDialogResultDelegate button2Delegate = this.m_button2Delegate;
		if (Game.Instance().GetUIScreenManager().GetTopScreen() == this)
		{
			Game.Instance().GetUIScreenManager().PopScreen();
		}
		if (button2Delegate != null)
		{
			button2Delegate(2);
		}
	}
	public void OnButton3Hit()
	{
		GenericDialogResultDelegate button3Delegate = this.m_button3Delegate;
		if (Game.Instance().GetUIScreenManager().GetTopScreen() == this)
		{
			Game.Instance().GetUIScreenManager().PopScreen();
		}
		if (button3Delegate != null)
		{
			button3Delegate(3);
		}
	}
	/// <summary>
	/// Same pattern as the numbered buttons, but the cancel button reports -1 rather than an index.
	/// </summary>
	public void OnCancelButtonHit()
	{
		GenericDialogResultDelegate buttonCancelDelegate = this.m_buttonCancelDelegate;
		if (Game.Instance().GetUIScreenManager().GetTopScreen() == this)
		{
			Game.Instance().GetUIScreenManager().PopScreen();
		}
		if (buttonCancelDelegate != null)
		{
			buttonCancelDelegate(-1);
		}
	}
	/// <summary>
	/// Input delegate for the full-screen button; it ignores every pointer event it receives.
	/// </summary>
	private void EatInput(ref POINTER_INFO ptr)
	{
	}
	private void OnInvisibleButtonHit()
	{
	}
}
