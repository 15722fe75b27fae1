using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// CameraScrolling class.
/// </summary>
public class CameraScrolling : MonoBehaviour {

	// Camera is looking at this object
	Transform m_target;

	/// <summary>
	/// The base camera settings.
	/// </summary>
	public CameraSettings m_cameraSettings;

	/// <summary>
	/// Whether or not to turn the subjects interpolation off (during camera updating, to avoid jitter artifacts)
	/// </summary>
	RigidbodyInterpolation m_savedInterpolationSetting;

	/// <summary>
	/// Camera settings stack, for when we move through different zones
	/// </summary>
	List<CameraSettings> m_cameraSettingsStack;

	/// <summary>
	/// The time preparing for camera setting change.
	/// </summary>
	float m_timePreparingForCameraSettingChange;

	/// <summary>
	/// The time used intro camera so far.
	/// </summary>
	float m_timeUsedIntroCameraSoFar = 0.0f;

	/// <summary>
	/// The intro camera settings.
	/// </summary>
	CameraSettings m_introCameraSettings;

	/// <summary>
	/// The time used outro camera so far.
	/// </summary>
	float m_timeUsedOutroCameraSoFar = 0.0f;

	/// <summary>
	/// The has begun outro camera.
	/// </summary>
	bool m_hasBegunOutroCamera;

	/// <summary>
	/// The outro camera settings.
	/// </summary>
	CameraSettings m_outroCameraSettings;

	/// <summary>
	/// The use custom outro camera settings.
	/// </summary>
	public bool m_useCustomOutroCameraSettings;

	/// <summary>
	/// The custom outro camera settings.
	/// </summary>
	public CameraSettings m_customOutroCameraSettings;

	/// <summary>
	/// Camera anchor that the scrolling camera resets to after targeting is lost
	/// </summary>
	public Vector3 m_cameraAnchor;

	/// <summary>
	/// The hermes controller.
	/// </summary>
	HermesController m_hermesController = null;

	/// <summary>
	/// The minimum delta to move. If the delta is smaller than this, it snaps the march
	/// </summary>
	public Vector3 m_minDeltaToMove = Vector3.zero;

	//
	// Debugging
	//
	Color m_sceneViewDisplayColor      = new Color(0.2f, 0.74f, 0.27f, 0.5f);

	/// <summary>
	/// Dynamic camera offset.
	/// </summary>
	Vector2 m_cameraTargetLastFrame    = Vector2.zero;

	/// <summary>
	/// Dynamic camera offset.
	/// </summary>
	Vector2 m_dynamicCameraOffset      = Vector2.zero;

	/// <summary>
	/// The max of the dynamic camera offset.
	/// </summary>
	public float m_maxDynamicCameraOffset = 4.0f;

	/// <summary>
	/// The speed at which the dynamic offset accumulates.
	/// </summary>
	public float m_dynamicCameraOffsetAccumulationSpeed = 4.0f;

	/// <summary>
	/// The speed at which the dynamic offset dies.
	/// </summary>
	public float m_dynamicCameraOffsetDeathSpeed = 2.0f;

	/// <summary>
	/// The use intro camera.
	/// </summary>
	public bool m_useIntroCamera                       = true;

	/// <summary>
	/// The time on intro camera.
	/// </summary>
	public float m_timeOnIntroCamera                   = 2.0f;

	/// <summary>
	/// The use outro camera.
	/// </summary>
	public bool m_useOutroCamera                       = true;

	/// <summary>
	/// The time on outro camera.
	/// </summary>
	public float m_timeOnOutroCamera                   = 2.0f;

	/// <summary>
	/// Tells the camera scrolling to add a CameraSettings set to the stack to be used
	/// </summary>
	/// <param name="newCameraSettings">New camera settings.</param>
	public void PushCameraSettings(CameraSettings newCameraSettings)
	{
		m_cameraSettingsStack.Add(newCameraSettings);
		m_timePreparingForCameraSettingChange = 0.0f;

	}

	/// <summary>
	/// Whether or not the camera is using the intro camera.
	/// </summary>
	/// <returns><c>true</c>, if using intro camera, <c>false</c> otherwise.</returns>
	public bool UsingIntroCamera() {
		return m_useIntroCamera && m_timeUsedIntroCameraSoFar < m_timeOnIntroCamera;
	}

	/// <summary>
	/// Tells the camera scrolling to remove and return to the previous CameraSettings set which was pushed onto the stack. If what we are removing is not at the top of the stack, it removes it from the stack but we continue using the CameraSettings set that was on top
	/// </summary>
	/// <param name="toRemove">Camera settings to remove.</param>
	public void RemoveCameraSettings(CameraSettings toRemove)
	{
		m_cameraSettingsStack.Remove(toRemove);
		if( m_cameraSettingsStack.Count == 0 )
		{
			m_cameraSettingsStack.Add(m_cameraSettings);
		}
		m_timePreparingForCameraSettingChange = 0.0f;
	}
	
	/// <summary>
	/// Forces the camera settings set to top of the stack. If the provided CameraSettings set was not already in the stack then it will be added on top of it
	/// </summary>
	/// <param name="toBeActive">To be active.</param>
	public void MakeCameraSettingsActive(CameraSettings toBeActive)
	{
		if(GetCameraSettings() == toBeActive)
		{
			return;
		}
		RemoveCameraSettings(toBeActive);
		PushCameraSettings(toBeActive);
	}
	
	/// <summary>
	/// Returns the CameraSettings that are currently in use (top of the stack)
	/// </summary>
	/// <returns>The camera settings.</returns>
	public CameraSettings GetCameraSettings()
	{
		if( m_cameraSettingsStack == null || m_cameraSettingsStack.Count == 0)
		{
			return m_cameraSettings;
		}
		
		return m_cameraSettingsStack[m_cameraSettingsStack.Count-1];
	}

	/// <summary>
	/// Tells the camera scrolling to set the no-target anchor
	/// </summary>
	/// <param name="anchor">Anchor.</param>
	public void SetCameraAncher(Vector3 anchor)
	{
		m_cameraAnchor = anchor;
	}

	/// <summary>
	/// Moves to camera anchor directly.
	/// </summary>
	public void MoveToCameraAnchor()
	{
		transform.position = m_cameraAnchor;
	}

	/// <summary>
	/// Begins the outro camera.
	/// </summary>
	public void BeginOutroCamera() {
		m_hasBegunOutroCamera = true;
	}
	
	void Awake () {
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// add the default camera settings
		m_cameraSettingsStack = new List<CameraSettings>();
		m_cameraSettingsStack.Add(m_cameraSettings);


		if(m_useIntroCamera)
		{
			// set up the intro camera
			// push camera to intro height, set horizontal angle - wait x seconds, then ease back to original settings
			m_introCameraSettings 							= new CameraSettings();
			m_introCameraSettings.m_distance 				= 1.0f;
			m_introCameraSettings.m_heightOffset 			= 0.7f;
			m_introCameraSettings.m_xOffset 				= 0.0f;
			m_introCameraSettings.m_cameraAngle.x 			= 0;
			m_introCameraSettings.m_cameraAngle.y 			= 0;
			m_introCameraSettings.m_cameraAngle.z 			= 0;
			m_introCameraSettings.m_useLookahead			= false;

			PushCameraSettings(m_introCameraSettings);
		}

		if(m_useOutroCamera)
		{
			if(m_useCustomOutroCameraSettings) {
				// set up a custom outro camera
				m_outroCameraSettings						= m_customOutroCameraSettings;
			} else {
		// set up the outro camera
		// zoom out and then wait x seconds - goal position is set to go off the screen to the top
		m_outroCameraSettings 							= new CameraSettings();
		m_outroCameraSettings.m_distance 				= 1.2f;
		m_outroCameraSettings.m_heightOffset 			= 0.7f;
		m_outroCameraSettings.m_xOffset 				= 0.0f;
		m_outroCameraSettings.m_cameraAngle.x 			= 0;
		m_outroCameraSettings.m_cameraAngle.y 			= 0;
		m_outroCameraSettings.m_cameraAngle.z 			= 0;
		m_outroCameraSettings.m_useLookahead			= false;

			}
		}

	}

	/// <summary>
	/// Raises the player enter world event.
	/// </summary>
	void OnPlayerEnterWorld(PlayerController playerController)
	{
		if(playerController != null)
		{
			SetTarget(playerController.transform);
		}
	}

	/// <summary>
	/// Set the specified target.
	/// </summary>
	public void SetTarget(Transform newTarget, bool snap) {

		// if the new target is null, return
		if(newTarget == null)
		{
			return;
		}

		// find the hermes controller
		m_hermesController = newTarget.gameObject.GetComponent<HermesController>();

		// restore to the camera to the setting we had on the last object
		if(m_target) {
			Rigidbody targetBody = m_target.GetComponent<Rigidbody>();
			if(targetBody) {
				targetBody.interpolation = m_savedInterpolationSetting;
			}
		}

		// get the target
		m_target = newTarget;

		// store the current set value to store off later
		if(m_target) {
			Rigidbody targetBody = m_target.GetComponent<Rigidbody>();
			if(targetBody) {
				m_savedInterpolationSetting = targetBody.interpolation;

				// let the camera take over the object's interploation, as we are messing with its position
				targetBody.interpolation = RigidbodyInterpolation.Interpolate;
			}
		}

		// if we are supposed to snap, set the camera's position to the goal position immediately (no easing). Also go into the default angle (for directly behind it) the first time we see the target, otherwise we don't change the angle if our goal angle is zero. This is to support sidescrollers
		if(snap)
		{
			transform.position = GetGoalPosition();
			transform.rotation = Quaternion.Euler(GetCameraSettings().m_cameraAngle);
		}
	}

	/// <summary>
	/// Set the specified target with no snapping.
	/// </summary>
	public void SetTarget(Transform newTarget) {
		SetTarget(newTarget, false);
	}
	
	/// <summary>
	/// Returns the targest.
	/// </summary>
	public Transform GetTarget() {
		return m_target;
	}


	void LateUpdate() {

		// are we in intro camera time?
		if(m_useIntroCamera && m_timeUsedIntroCameraSoFar < m_timeOnIntroCamera && m_hermesController != null ) {

			// make sure hermes has begun the intro
			if(!m_hermesController.IsPlayingIntro())
			{
				m_hermesController.StartIntro();
			}

			// if we are not in the zoom in intro phase, continue on the camera intro settings
			if(!m_hermesController.IsPlayingZoomInIntro())
			{

				// don't allow the outro to begin until the intro has run its course fully
				m_hasBegunOutroCamera = false;

				// add to the time we are using the intro camera
				m_timeUsedIntroCameraSoFar += Time.deltaTime;
				
				// make sure the intro camera settings are being used
				MakeCameraSettingsActive(m_introCameraSettings);
				
				// set the target again so it is snappy
				SetTarget(m_target, true);
				
				// are we at the end of the intro phase? if so remove the intro settings
				if( m_timeUsedIntroCameraSoFar >= m_timeOnIntroCamera) {
					RemoveCameraSettings(m_introCameraSettings);
					
					// do any cleanup we need for the intro
					m_hermesController.EndIntro();
				}

			}
			else {
				// the only part left of the intro is hermes moving to the start position to begin your control of him. Set the camera to automatically follow hermes for this part of the intro
				m_hermesController.SetIntroCameraPosition();
				
				// make sure the intro camera settings are being used
				MakeCameraSettingsActive(m_introCameraSettings);
				
				// set the target again so it is snappy
				SetTarget(m_target, true);

				// undo the intro camera position to restore the goal position
				m_hermesController.UndoIntroCameraPosition();
			}


			
		}
		// outro camera
		else if (m_useOutroCamera && m_hasBegunOutroCamera && m_timeUsedOutroCameraSoFar < m_timeOnOutroCamera && m_hermesController != null) {
			
			// add to the time we are using the outro camera
			m_timeUsedOutroCameraSoFar += Time.deltaTime;
			
			// make sure the outro camera settings are being used
			MakeCameraSettingsActive(m_outroCameraSettings);
			
			// set the target again so it is snappy
			SetTarget(m_target, true);

			// start the effect on the camera
			m_hermesController.StartOutro();
			
			// are we at the end of the outro phase? if so remove the outro settings
			if( m_timeUsedOutroCameraSoFar >= m_timeOnOutroCamera) {
				RemoveCameraSettings(m_outroCameraSettings);
				
				// do any cleanup we need for the outro
				m_hermesController.EndOutro();
			}
		}
		else
		{
			// get the goal position
			Vector3 goalPos = GetGoalPosition();
			
			// get the quaternion to lerp to
			Quaternion lookatVec = Quaternion.Euler(GetCameraSettings().m_cameraAngle);
			
			Vector3 deltaFromGoal = goalPos - transform.position;
			
			// constrain the delta to behave properly
			if(Mathf.Abs(deltaFromGoal.x) < m_minDeltaToMove.x)
			{
				deltaFromGoal.x = 0.0f;
				
				goalPos.x = transform.position.x;
			}
			if(Mathf.Abs(deltaFromGoal.y) < m_minDeltaToMove.y)
			{
				deltaFromGoal.y = 0.0f;
				
				goalPos.y = transform.position.y;
			}
			if(Mathf.Abs(deltaFromGoal.z) < m_minDeltaToMove.z)
			{
				deltaFromGoal.z = 0.0f;
				
				goalPos.z = transform.position.z;
			}
			
			float deltaMagnitudeOriginal = deltaFromGoal.magnitude;
			float deltaMagnitude 		 = deltaMagnitudeOriginal;
			
			if(deltaMagnitude > GetCameraSettings().m_maxGoalPositionDelta) {
				
				float scale = GetCameraSettings().m_maxGoalPositionDelta / deltaMagnitude;
				
				deltaFromGoal *= scale;
				
				goalPos = transform.position + deltaFromGoal;
			}
			
			// increment the amount of time we've been chasing the target with a new camera settings
			m_timePreparingForCameraSettingChange += Time.deltaTime;
			
			// if we are still easing into the new combination of settings, don't take into account the extra speed down if we are close to the target position
			float springiness;
			if(m_timePreparingForCameraSettingChange < GetCameraSettings().m_settingsTransferTime) {
				springiness = GetCameraSettings().m_settingsTransferSpringiness;
			}
			// we are at the settings (which can ease to have different springiness values), so apply the modifier to slow us as we get closer to the goal
			else
			{
				springiness = GetCameraSettings().m_springiness * deltaMagnitudeOriginal * GetCameraSettings().m_distanceSpringinessModifier;
			}
			
			// ease into the new desired position
			transform.position = Vector3.Lerp(transform.position, goalPos, Time.deltaTime * springiness);
			
			transform.rotation = Quaternion.Slerp(transform.rotation, lookatVec, Time.deltaTime * GetCameraSettings().m_cameraAngleSpringiness);
		}

	}
	
	/// <summary>
	/// Returns the goal position for the camera, given the current settings and target
	/// </summary>
	/// <returns>The goal position.</returns>
	public Vector3 GetGoalPosition() {
		if(!m_target) {
			if(m_cameraAnchor != Vector3.zero) {
				return m_cameraAnchor;
			}
			else
			{
				return transform.position;
			}
		}
		
		// find the height offset
		float heightOffset = GetCameraSettings().m_heightOffset;
		
		Vector3 useVector = Vector3.forward;

		PlayerController controller = m_target.GetComponent<PlayerController>();

		if(controller)
		{
			useVector = controller.GetCameraPlane().normal;
		}

		// get the backward normal field
		Vector3 backwardVector = useVector * -GetCameraSettings().m_distance;
		
		// add the height and x offset
		backwardVector.y += heightOffset;
		backwardVector.x += GetCameraSettings().m_xOffset;


		// find the goal position
		Vector3 goalPos = m_target.position + backwardVector;
		
		// look ahead up and down based on speed, gradually change where we are looking
		if(GetCameraSettings().m_useLookahead)
		{
			Vector2 diff = new Vector2(m_target.position.x, m_target.position.y) - m_cameraTargetLastFrame;
			m_dynamicCameraOffset += diff.normalized * m_dynamicCameraOffsetAccumulationSpeed * Time.deltaTime;
			m_dynamicCameraOffset  -= m_dynamicCameraOffset.normalized * Mathf.Min(m_dynamicCameraOffsetDeathSpeed, m_dynamicCameraOffset.magnitude) * Time.deltaTime;
			
			if(m_dynamicCameraOffset.magnitude > m_maxDynamicCameraOffset)
			{
				m_dynamicCameraOffset = m_dynamicCameraOffset.normalized * m_maxDynamicCameraOffset;
			}
			m_cameraTargetLastFrame = m_target.position;
			
			goalPos += new Vector3(m_dynamicCameraOffset.x, m_dynamicCameraOffset.y, 0.0f);
		}
		
		// constrain the camera settings to always be in bounds
		if(GetCameraSettings().m_useCameraBounds)
		{
			Vector3 camOffset = Vector3.zero;
			
			Vector3 originalPos  = transform.position;
			transform.position   = goalPos;
			
			// we use the MIDDLE of the screen to check the bounds, then adjust it so the edges, NOT the center, won't move over the bounds
			if(GetCameraSettings().m_useCameraBoundsCenter)
			{
				Vector3 offsetPos    = camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0.0f));
				
				// check each edge of the camera range
				camOffset.x       = Mathf.Max(GetCameraSettings().m_cameraBounds.xMin - offsetPos.x, 0.0f);
				camOffset.y       = Mathf.Max(GetCameraSettings().m_cameraBounds.yMin - offsetPos.y, 0.0f);
				
				goalPos += camOffset;
				
				camOffset.x       = Mathf.Min(GetCameraSettings().m_cameraBounds.xMax - offsetPos.x, 0.0f);
				camOffset.y       = Mathf.Min(GetCameraSettings().m_cameraBounds.yMax - offsetPos.y, 0.0f);
				
				goalPos += camOffset;
			}
			
			// else we use the height based on the target's height. The edge of the screen at the target's position is used to adjust the bounds
			// This assumes the camera bounds are wholly large enough to encapsulate the camera at the targets position
			else
			{
				Vector3 offsetTargetUp = camera.WorldToViewportPoint(m_target.position);
				
				Vector3 offsetPos  = camera.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, offsetTargetUp.z));
				
				// check each edge of the camera range
				camOffset.x       = Mathf.Min(GetCameraSettings().m_cameraBounds.xMax - offsetPos.x, 0.0f);
				camOffset.y       = Mathf.Min(GetCameraSettings().m_cameraBounds.yMax - offsetPos.y, 0.0f);
				
				goalPos += camOffset;
				
				// have to check the vector again for the other bounds
				transform.position = goalPos;
				offsetPos  = camera.ViewportToWorldPoint(new Vector3(0.0f, 0.0f,offsetTargetUp.z));
				
				// check each edge of the camera range
				camOffset.x       = Mathf.Max(GetCameraSettings().m_cameraBounds.xMin - offsetPos.x, 0.0f);
				camOffset.y       = Mathf.Max(GetCameraSettings().m_cameraBounds.yMin - offsetPos.y, 0.0f);
				
				goalPos += camOffset;
			}

			transform.position    = originalPos;
		}
		
		return goalPos;
	}

	void OnDrawGizmosSelected(){

		// draw the camera bounds
		if(GetCameraSettings().m_useCameraBounds)
		{
			Gizmos.color = m_sceneViewDisplayColor;
			Vector3 size = new Vector3(GetCameraSettings().m_cameraBounds.xMax - GetCameraSettings().m_cameraBounds.xMin, GetCameraSettings().m_cameraBounds.yMax - GetCameraSettings().m_cameraBounds.yMin, 0.0f);
			Vector3 loc  = new Vector3(size.x / 2.0f + GetCameraSettings().m_cameraBounds.xMin, size.y / 2.0f + GetCameraSettings().m_cameraBounds.yMin, 0.0f);
			Gizmos.DrawCube(loc, size);
		}

	}
}
/// <summary>
/// Camera settings.
/// </summary>
[Serializable]
public class CameraSettings {
	
	/// <summary>
	/// How far the camera should look down. This adjusts the height of the camera to look down over the target.
	/// </summary>
	public float m_lookDown;
	
	/// <summary>
	/// The combination of m_lookDown and the target y position will give us the goal height (y coordinate)
	/// </summary>
	public float m_heightOffset;
	
	/// <summary>
	/// The amount the camera is rotated away on the x-axis
	/// </summary>
	public float m_xOffset;
	
	/// <summary>
	/// The m_useCameraBounds is true if we want to limit the camera to specified X,Y ranges
	/// </summary>
	public bool m_useCameraBounds;
	
	/// <summary>
	/// The m_CameraBounds controls how far the camera scrolls if m_useCameraBounds is true. 
	/// </summary>
	public Rect m_cameraBounds;
	
	/// <summary>
	/// Camera distance is how far away we should drag the camera back (the arm extension)
	/// </summary>
	public float m_distance = 7.0f;
	
	/// <summary>
	/// Smoothing is the amount of inertia involved when the camera drags behind the object. The greater the number, the tighter it stays to target.
	/// </summary>
	public float m_springiness = 2.0f;
	
	/// <summary>
	/// Distance springiness modifier - greater values cause the camera to close in more slowly
	/// </summary>
	public float m_distanceSpringinessModifier = 0.30f;
	
	/// <summary>
	/// Max change in a single frame in position to goalPosition (to prevent snaps, for the camera to catch up to the target)
	/// </summary>
	public float m_maxGoalPositionDelta = 5.0f;
	
	/// <summary>
	/// The position at which the camera is pointing.
	/// </summary>
	public Vector3 m_cameraAngle = Vector3.zero;
	
	/// <summary>
	/// The camera goal angle springiness.
	/// </summary>
	public float m_cameraAngleSpringiness = 1.0f;
	
	/// <summary>
	/// Whether or not to use the center of the screen for the camera bounds (versus top of the screen)
	/// </summary>
	public bool m_useCameraBoundsCenter = true;
	
	/// <summary>
	/// Amount of time in seconds the transition between settings should take
	/// </summary>	
	public float m_settingsTransferTime = 1.0f;
	
	/// <summary>
	/// The m_settingsTransferSpringiness value. Should be higher than normal, for more snap during the easing phase.
	/// </summary>
	public float m_settingsTransferSpringiness = 2.0f;
	
	/// <summary>
	/// The use lookahead.
	/// </summary>
	public bool m_useLookahead = true;
}
