/*
 * Gives an object a drift and spin, each set once as a base value plus a random offset, and then
 * moves it by hand each frame without physics.
 */
using UnityEngine;
//Simple script to get initial velocity and rotation and has objects float apart

public class NonPhysicsFloater : MonoBehaviour {
	//Floating force
	public Vector3 m_moveDirection = Vector3.zero;
	/// <summary>
	/// Degrees per second about each axis, used with transform.Rotate.
	/// </summary>
	public Vector3 m_rotationRate = Vector3.zero;
	//variations
	public Vector3 m_maxRandomDirection = Vector3.zero;
	/// <summary>
	/// The random offset for each axis is picked between the min and max values; with a base y of 1
	/// and a y range of 0 to 0.5, the drift upward is 1 to 1.5 units per second.
	/// </summary>
	public Vector3 m_minRandomDirection = Vector3.zero;
	

	public Vector3 m_maxRandomRotationRate = Vector3.zero;
	public Vector3 m_minRandomRotationRate = Vector3.zero;
	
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
		
	}
	
	// Update is called once per frame
	void 
	Update () 
	{
		// Scaled by deltaTime, so the speed does not depend on frame rate.
		transform.position = transform.position + m_moveDirection * Time.deltaTime;
		transform.Rotate(m_rotationRate * Time.deltaTime);
	}
		

	
	
}
