using UnityEngine;

/// <summary>
/// CameraTrigger class.
/// </summary>
public class CameraTrigger : MonoBehaviour {

	/// <summary>
	/// The camera settings that will be push/removed when the player enters/exits this trigger
	/// </summary>
	public CameraSettings m_newCameraSettings;
	
	/// <summary>
	/// Whether or not the camera trigger is on
	/// </summary>
	bool m_cameraTriggerEnabled                   = true;
	
	//
	// Debugging
	//
	Color m_sceneViewDisplayColor                 = new Color(0.2f, 0.74f, 0.27f, 0.5f);
	
	void OnTriggerEnter (Collider other)
	{
		// verify the camera and this trigger are okay
		CameraScrolling cameraScrolling = Camera.mainCamera.GetComponent<CameraScrolling>();
		if(!m_cameraTriggerEnabled || cameraScrolling == null) {
			return;
		}

		// verify the other object is the player
		if(other.tag == "Player")
		{
			cameraScrolling.PushCameraSettings(m_newCameraSettings);
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		
		// verify the camera and this trigger are okay
		CameraScrolling cameraScrolling = Camera.mainCamera.GetComponent<CameraScrolling>();
		if(!m_cameraTriggerEnabled || cameraScrolling == null) {
			return;
		}

		// verify the other object is the player
		if(other.tag == "Player")
		{
			cameraScrolling.RemoveCameraSettings(m_newCameraSettings);
		}
	}

	public void SetEnabled(bool enabled)
	{
		m_cameraTriggerEnabled = enabled;
	}
	
	void OnDrawGizmosSelected(){
		
		// draw the camera bounds
		if(m_newCameraSettings.m_useCameraBounds)
		{
			Gizmos.color = m_sceneViewDisplayColor;
			Vector3 size = new Vector3(m_newCameraSettings.m_cameraBounds.xMax - m_newCameraSettings.m_cameraBounds.xMin, m_newCameraSettings.m_cameraBounds.yMax - m_newCameraSettings.m_cameraBounds.yMin, 0.0f);
			Vector3 loc  = new Vector3(size.x / 2.0f + m_newCameraSettings.m_cameraBounds.xMin, size.y / 2.0f + m_newCameraSettings.m_cameraBounds.yMin, 0.0f);
			Gizmos.DrawCube(loc, size);
		}
		
	}
}
