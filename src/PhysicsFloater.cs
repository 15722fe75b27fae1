/*
 * Gives a Rigidbody a random push and spin once at start, then leaves the motion to physics. It
 * can pin the object to its starting z, and it destroys the object when it gets OnDeath.
 */
using UnityEngine;

public class PhysicsFloater : MonoBehaviour {
	public bool m_lockToZAxis = false;

	/// <summary>
	/// Starting z, recorded at the end of Start; used when m_lockToZAxis is set.
	/// </summary>
	private float m_lockedZVal = 0;

	//Floating force
	public Vector3 m_moveDirection = Vector3.zero;
	public Vector3 m_rotationRate = Vector3.zero;
	//variations
	public Vector3 m_maxRandomDirection = Vector3.zero;
	public Vector3 m_minRandomDirection = Vector3.zero;
	

	public Vector3 m_maxRandomRotationRate = Vector3.zero;
	public Vector3 m_minRandomRotationRate = Vector3.zero;
	
	//rigidbody
	private Rigidbody m_rigidBody;

	// Use this for initialization
	void Start() 
	{
		//randomize force
		m_moveDirection += new Vector3(Random.Range(m_minRandomDirection.x,m_maxRandomDirection.x),
									 Random.Range(m_minRandomDirection.y,m_maxRandomDirection.y),
									 Random.Range(m_minRandomDirection.z,m_maxRandomDirection.z));
		//randomize torque
		m_rotationRate += new Vector3(Random.Range(m_minRandomRotationRate.x,m_maxRandomRotationRate.x),
									  Random.Range(m_minRandomRotationRate.y,m_maxRandomRotationRate.y),
									  Random.Range(m_minRandomRotationRate.z,m_maxRandomRotationRate.z));
		
		//add forces
		m_rigidBody = GetComponent<Rigidbody>();
		
		// Both calls use the default force mode and run only once, so how far and how fast the
		// object moves depends on its mass and drag.
		m_rigidBody.AddForce(m_moveDirection);
		m_rigidBody.AddTorque(m_rotationRate);
		
		m_lockedZVal = transform.position.z;
	}
	
	// Update is called once per frame
	void 
	Update () {	
		if(m_lockToZAxis)
		{
			// Setting the position directly overrides any z motion from physics each frame, but
			// the Rigidbody's z velocity is left as it is.
			transform.position = new Vector3(transform.position.x,transform.position.y,m_lockedZVal);
		}
	}
	
	public Rigidbody
	GetRigidbody()
	{
		return m_rigidBody;
	}
	
	public void 
	OnDeath()
	{
		// Any OnDeath message sent to this object destroys it.
		Object.DestroyObject(gameObject);
	}
		
	
	
}
