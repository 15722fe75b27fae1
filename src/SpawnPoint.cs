/*
 * Marks a named spawn location. It derives a plane from its transform at Start, and Spawn can push
 * camera settings and move the main camera next to it. In the editor it draws an icon and, when
 * selected, a diamond lying in that plane.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour {

	public string m_spawnPointName = "";
	public float m_spawningOrientation = 0;
	
	private Plane m_plane = new Plane();
	
	public bool m_useNewCameraSettings = false;
	public CameraSettings m_spawnCameraSettings = null;

	public bool m_useCameraOffsets = true;
	/// <summary>
	/// By default the camera is placed 7 units toward negative z from the point.
	/// </summary>
	public Vector3 m_cameraOffset = new Vector3(0.0f, 0.0f, -7.0f);
	
	public string GetSpawnPointName()
	{
		return m_spawnPointName;
	}

	public float GetSpawningOrientation()
	{
		return m_spawningOrientation;
	}
	
	public Plane GetPlane()
	{
		return m_plane;
	}
	
	// Use this for initialization
	void Start () {
		m_plane = RFMath.CalculatePlaneFromTransform(transform);
		// The name is lowercased, so callers must compare it in lowercase.
		m_spawnPointName = m_spawnPointName.ToLower();
	}
	
	public void Spawn()
	{
	   CameraScrolling camController = Camera.mainCamera.GetComponent<CameraScrolling>();
        // Settings are pushed only when the main camera carries a CameraScrolling component.
        if (m_useNewCameraSettings && camController != null)
        {
            camController.PushCameraSettings(m_spawnCameraSettings);
        }        

		if(m_useCameraOffsets) 
		{
			Camera.mainCamera.transform.position = transform.position + m_cameraOffset;
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "SpwnPnt.png");
	}
	
	void OnDrawGizmosSelected()
	{
		// The plane is recomputed here because Start does not run while editing.
		m_plane = RFMath.CalculatePlaneFromTransform(transform);
        
        Gizmos.color = new Color(0.5f, 0.5f, 0.0f, 1.0f);
		float cDrawLength = 2.0f;
		// If the plane normal is vertical, the cross product is zero and the side points collapse
		// onto the position.
		Vector3 planeRightVector = Vector3.Cross(m_plane.normal, Vector3.up);
		
		Vector3 upPoint = Vector3.up * cDrawLength + transform.position;
        Vector3 downPoint = -Vector3.up * cDrawLength + transform.position;
        Vector3 forwardPoint = planeRightVector * cDrawLength + transform.position;
        Vector3 backPoint = -planeRightVector * cDrawLength + transform.position;

        Gizmos.DrawLine(transform.position, upPoint);
        Gizmos.DrawLine(transform.position, downPoint);
        Gizmos.DrawLine(transform.position, forwardPoint);
        Gizmos.DrawLine(transform.position, backPoint);

        Gizmos.DrawLine(upPoint, forwardPoint);
        Gizmos.DrawLine(forwardPoint, downPoint);
        Gizmos.DrawLine(downPoint, backPoint);
        Gizmos.DrawLine(backPoint, upPoint);
	}
}
