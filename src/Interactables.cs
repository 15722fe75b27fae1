/*
 * Tracks six pointer slots each frame (slot 0 from the left mouse button, slots 1 to 5 from device
 * touches) and sends their presses to registered Interactable objects. Update rebuilds the new
 * slot states from input, then applyTouch compares each slot with its copy from the previous
 * frame. It picks a focus by raycasting colliders and calls OnTouch, OnTouchEnd or OnTouchAbort on
 * it. Init must run before registration or Update, since it creates the list and both state
 * arrays.
 */
using UnityEngine;
using System.Collections.Generic;


public class Interactables  {

	List<Interactable> mInteractables;

	private class TouchState
	{
		public enum eTouchState{ Off,	Begin,	End }

		public eTouchState mState;
		public Vector2 mPosition;
		public int mTouchId;
		public Interactable mInteractable;

		public TouchState()
		{
			Init ();
		}

		/// <summary>
		/// Shallow copy, so the stored previous state keeps its own state and position while the
		/// mNewTouchStates entries are re-initialised and reused every frame.
		/// </summary>
		public TouchState Clone()
		{
			return (TouchState)this.MemberwiseClone ();
		}

		public void Init()
		{
			mState = eTouchState.Off;
			mTouchId = int.MaxValue;
			mInteractable = null;
			mPosition = new Vector2 (0.0f, 0.0f);
		}

		public override string ToString ()
		{
			if (mInteractable) {
				return string.Format ("State: {0} Focus: {1} Position: {2}", mState.ToString (), mInteractable, mPosition.ToString ());
			} else {
				return string.Format ("State: {0} Focus: {1} Position: {2}", mState.ToString (), "<null>", mPosition.ToString ());
			}
		}
	}
	/// <summary>
	/// Last frame's result per slot, read by applyTouch to find the prior focus.
	/// </summary>
	TouchState[] mTouchStates;
	TouchState[] mNewTouchStates;
	
	/// <summary>
	/// Stays true from button down until button up, so slot 0 reports Begin on every frame the
	/// button is held.
	/// </summary>
	bool mMouseActive;
	
	public Interactables ()
	{
	}

	public void Init ()
	{
		if( mInteractables == null )
		{
			mInteractables = new List<Interactable>();
		}
		
		mTouchStates = new TouchState[kMaxTouches];
		mNewTouchStates = new TouchState[kMaxTouches];
		for( int i = 0; i < kMaxTouches; ++i )
		{
			mTouchStates[i] = new TouchState();
			mNewTouchStates[i] = new TouchState();
		}
		mMouseActive = false;
	}

	public void Reset ()
	{
		mInteractables.Clear ();
		Init ();
	}

	public void OnLevelStartPre()
	{
		Reset ();
	}

	public bool RegisterInteractable(Interactable interact)
	{
		if (interact) {
			// Compares by reference, so a null or already registered object is rejected and the
			// method returns false.
			Interactable existing = mInteractables.Find ((Interactable findInteract) => findInteract == interact);
			if (existing == null) {
				mInteractables.Add (interact);
				return true;
			}
		}
		return false;
	}

	public bool UnRegisterInteractable(Interactable interact)
	{
		return mInteractables.Remove (interact);
	}

	/// <summary>
	/// Returns the first object, in registration order, whose collider the ray hits within 100
	/// units, and notifies only that one.
	/// </summary>
	Interactable OnTouch (ref TouchState touch, Ray ray)
	{		
		RaycastHit hit = new RaycastHit ();
		foreach (Interactable interact in mInteractables) {		
			GameObject gameObject = interact.gameObject;
			if( gameObject != null )
			{
				Collider collider = gameObject.GetComponent< Collider >();
				if( collider != null )
				{
					if( collider.Raycast( ray, out hit, 100.0f ) )
					{
						interact.OnTouch(touch.mPosition);
						return interact;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Callers pass only touches whose focus is set, because interact is dereferenced without a
	/// check. If the ray misses the focus's collider, the focus gets an abort instead of an end.
	/// </summary>
	void OnTouchEnd (ref TouchState touch, Ray ray)
	{	
		RaycastHit hit = new RaycastHit ();
		Interactable interact = touch.mInteractable;
		
		GameObject gameObject = interact.gameObject;
		if( gameObject != null )
		{
			Collider collider = gameObject.GetComponent< Collider >();
			if( collider != null )
			{
				if( collider.Raycast( ray, out hit, 100.0f ) )
				{
					interact.OnTouchEnd(touch.mPosition);
				}
				else
				{
					OnTouchAbort( ref touch );
				}
			}
		}	
	}

	void OnTouchAbort (ref TouchState touch)
	{
		if( touch.mInteractable )
		{
			touch.mInteractable.OnTouchAbort();
		}
	}

	public void Update()
	{	
		// Input is ignored outside play mode.
		if (Application.isPlaying == false) {
			return;
		}

		int touchIndex = 0;
		
		TouchState touchState = mNewTouchStates[touchIndex];
		touchState.Init ();
		touchState.mTouchId = touchIndex;
		if (Input.GetMouseButtonDown (0)) {
			touchState.mState = TouchState.eTouchState.Begin;
			mMouseActive = true;
		}
		if (Input.GetMouseButtonUp (0)) {
			touchState.mState = TouchState.eTouchState.End;
			touchState.mPosition = Input.mousePosition;
			mMouseActive = false;
		}
		// Supplies the position on the button-down frame. If down and up arrive in the same frame,
		// the flag is already false here, so End is kept.
		if (mMouseActive) 
		{
			touchState.mState = TouchState.eTouchState.Begin;
			touchState.mPosition = Input.mousePosition;
		}		
		++touchIndex;
		
		int touchCount = Input.touchCount;		
		int mouseTouchStart = touchIndex;
		// With six slots this gives 5, so touch i fills slot i+1 and any touches beyond the fifth
		// are ignored.
		int mouseTouchEnd = kMaxTouches - mouseTouchStart;
		
		for (int i = 0; i < mouseTouchEnd; ++i) {			
			touchState = mNewTouchStates [touchIndex];			
			touchState.Init ();
			touchState.mTouchId = touchIndex;
			
			if (i < touchCount) {
				Touch touch = Input.GetTouch (i);
				touchState.mPosition = touch.position;
				
				// A Canceled phase leaves the slot Off, which aborts any focus it held.
				if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
					touchState.mState = TouchState.eTouchState.Begin;
				}
				if (touch.phase == TouchPhase.Ended) {
					touchState.mState = TouchState.eTouchState.End;
				}				
			}
			++touchIndex;
		}

		for( int i = 0; i < kMaxTouches; ++i )
		{
			applyTouch(i);
		}
	}

	void setFocus (ref TouchState state, Interactable interact)
	{
		state.mInteractable = interact;
	}

	void killFocus (ref TouchState state)
	{
		state.mInteractable = null;
	}

	Interactable hasFocus (ref TouchState state)
	{
		return state.mInteractable;
	}	

	/// <summary>
	/// Field initialisers run before the constructor, so the value is set before Init uses it.
	/// </summary>
	int kMaxTouches = 6;

	void applyTouch (int index)
	{		
		TouchState touch = mNewTouchStates[index];
		TouchState prevTouch = mTouchStates[index];
		if (touch.mState == TouchState.eTouchState.Off) {
			Interactable focus = hasFocus (ref prevTouch);
			if (focus != null) {
				{
					setFocus( ref touch, focus ); 
					OnTouchAbort ( ref touch );
					killFocus( ref touch );
				}				
			}
		} else {
			Vector3 screenPoint = new Vector3 (touch.mPosition.x, touch.mPosition.y, 0.0f);
			Ray ray = Camera.main.ScreenPointToRay (screenPoint);
			
			if (touch.mState == TouchState.eTouchState.End) {
				Interactable focus = hasFocus( ref prevTouch );
				if( focus != null )
				{
					setFocus( ref touch, focus );
					OnTouchEnd( ref touch, ray );
					killFocus( ref touch );
				}
			}
			else
			{
				Interactable prev = hasFocus( ref prevTouch );
				Interactable curr = OnTouch( ref touch, ray );
				
				// Clear is set when the ray hits a different object or nothing at all. For
				// example, dragging from A onto B calls B.OnTouch, and A's ray test then misses,
				// so A gets OnTouchAbort.
				bool clear = false;					
				if( curr != null )
				{
					if( (prev != null) && (prev != curr) )
					{
						clear = true;
					}		
					setFocus( ref touch, curr );					
				}
				else
				{
					clear = true;
				}
				
				if( clear && (prev != null))
				{
					OnTouchEnd( ref prevTouch, ray );
					killFocus( ref prevTouch );
				}
			}
		}		
		
		// Saves this frame's result for the next comparison.
		mTouchStates[index] = touch.Clone ();
	}
}
