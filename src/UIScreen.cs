using UnityEngine;

// Base of every screen and dialog. The UIScreenManager keeps them on a stack: it tells each one
// when its place on the stack changes, updates the top one every frame with real (unpaused) time,
// and hands it the system events (the device's back key, the app being paused).
public class UIScreen : MonoBehaviour
{
	public enum eStatus
	{
		IGotPushedOn,		// I am the new top of the stack
		IGotPoppedOff,		// I was taken off the stack
		IAmBackOnTop,		// the screen above me went away
		SomeoneOnTopOfMe,	// a full screen went on top of me
		PopupOnTop,			// a pop-up went on top of me (I stay in view beneath it)
		PopupRemoved,		// the pop-up above me went away
	}

	// Called every frame while this is the top screen; uiDT is real time, so it runs while play is paused.
	public virtual void OnUpdate(float uiDT)
	{
	}

	// Came or went from the top of the stack.
	public virtual void OnScreenStatusChange(eStatus activeStatus)
	{
	}

	// Return true when the event was used.
	public virtual bool HandleSystemEvent(SystemEvent evt)
	{
		return false;
	}

	// Play stops (Time.timeScale 0) while a screen that answers true is on top.
	public virtual bool PausesGame()
	{
		return false;
	}

	// A pop-up leaves the screen beneath it in view: that one gets PopupOnTop/PopupRemoved instead of SomeoneOnTopOfMe/IAmBackOnTop.
	public virtual bool IsPopUp()
	{
		return false;
	}

	// Called from the manager's OnGUI.
	public virtual void OnRenderGUI()
	{
	}
}
