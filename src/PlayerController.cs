using UnityEngine;

public class PlayerController : MonoBehaviour {

	protected CharacterController m_controller;

	public bool m_canControl;
	
	public Transform m_spawnPoint;

	GameInputListener m_gameInputListener = null;

	Plane m_currentPlane = new Plane(Vector3.forward, 0.0f);

	protected Vector3 m_externalForce = Vector3.zero;
	protected Vector3 m_externalImpulse = Vector3.zero;

	public Plane GetCurrentPlane()
	{
		return m_currentPlane;
	}

	public Plane GetCameraPlane()
	{
		return m_currentPlane;
	}

	public Transform GetSpawnPoint()
	{
		return m_spawnPoint;
	}

	public void SetSpawnPoint(Transform spawnPoint) {
		m_spawnPoint = spawnPoint;
	}

	// Use this for initialization
	protected virtual void Start () {
	        m_controller = GetComponent<CharacterController>();
	}
	
	public virtual void Spawn()
	{
		// if the jump point is set, be there
		if(m_spawnPoint != null) {
			transform.position   = m_spawnPoint.position;

			// do anything the spawnpoint requires us to
			SpawnPoint spawnPoint= m_spawnPoint.GetComponent<SpawnPoint>();
			if(spawnPoint != null)
			{
				spawnPoint.Spawn();
			}
		}
		m_canControl 			= true;

		CameraScrolling camScroll = Camera.main.GetComponent<CameraScrolling>();
		if(camScroll != null)
		{
			camScroll.SetTarget(transform);
		}

		// add an input listener if we don't have one waiting already
		if(m_gameInputListener == null) {
			m_gameInputListener 						= gameObject.AddComponent("GameInputListener") as GameInputListener;
			m_gameInputListener.m_gameObject 			= gameObject;
			m_gameInputListener.m_context				= GameInputManager.eInputContext.GamePlay;
			m_gameInputListener.m_function 				= "HandleInput";
		}

	}

	protected virtual void HandleInput(GameInputManager.cInputState input) {
	}


	protected virtual void OnDeath()
	{
		if(!Gamelogger.LoggerDisabled())
		{
			Gamelogger.Log("Killed", new string[] { name, transform.position.ToString("0.0000")});
		}

		Game.Instance().PlayerDied();


		if(m_spawnPoint == null) {
			Debug.LogError("Failed to find a valid spot to respawn");
			m_spawnPoint = transform;
		}
		Spawn();
	}

	protected virtual void Update () {

		// on the hover plane, z is always 0
		if(transform.position.z != 0)
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		}
	}
	
	/// <summary>
	/// Converts the x,y inputs into a plane-relevant direction vector
	/// </summary>
	/// <returns>The input to movement.</returns>
	/// <param name="horzInput">Horz input.</param>
	/// <param name="vertInput">Vert input.</param>
	protected Vector3 ConvertInputToMovement(float horzInput, float vertInput) {

		Vector3 convertedDirection;
		Vector3 screenDirection = new Vector3(horzInput, vertInput, 0.0f);

		// world up in relative to the plane is the difference between the negative z axis and the plane's normal
		float rotAngle = RFMath.AngleBetween(Vector3.forward, m_currentPlane.normal);
		Quaternion rotQuat = Quaternion.Euler(0.0f, rotAngle * Mathf.Rad2Deg, 0.0f);
		Matrix4x4 rotMatrix = new Matrix4x4();
        rotMatrix.SetTRS(Vector3.zero, rotQuat, Vector3.one);
		convertedDirection = rotMatrix * screenDirection;
		convertedDirection.Normalize();

		return convertedDirection;

	}

	/// <summary>
	/// Add an external force to the player
	/// </summary>
	/// <param name="force">Force.</param>
	public void AddExternalForce(Vector3 force) {
		m_externalForce += force;
	}

	public void AddExternalImpulse(Vector3 impulse) {
		m_externalImpulse += impulse;
	}

	public void ClearForces() {
		m_externalForce = Vector3.zero;
	}

	public void DragForces(float dragAmount) {
		if(RFMath.ApproxEquals(m_externalForce.magnitude, 0.0f)) {
			return;
		}

		float newMagnitude = Mathf.Max(m_externalForce.magnitude - dragAmount * Time.deltaTime, 0.0f);
		m_externalForce = m_externalForce.normalized * newMagnitude;
	}

	/// <summary>
	/// Apply forces to a velocity
	/// </summary>
	/// <param name="curVelocity">Cur velocity.</param>
	protected void ApplyExternalForces(ref Vector3 curVelocity) {
		curVelocity = curVelocity + (m_externalForce + m_externalImpulse) * Time.deltaTime;
		m_externalImpulse = Vector3.zero;
	}

	public void SetCurrentPlane(Plane thePlane)
	{
		Plane oldPlane = m_currentPlane;
		m_currentPlane = thePlane;

		OnCurrentPlaneChanged(oldPlane, m_currentPlane);
	}

	protected virtual void OnCurrentPlaneChanged(Plane oldPlane, Plane newPlane) {
	}
	
	protected virtual void OnDrawGizmos()
	{
	}
	
	protected void PlaySoundEvent(string soundName) {
		
		AudioSource audio = GetComponent<AudioSource>();
		AudioClip audioClip = Resources.Load(soundName) as AudioClip;
		if(audioClip != null) {
			audio.PlayOneShot(audioClip);
		}
	}

	public CharacterController GetPlayerController() {
		return m_controller;
	}
}
