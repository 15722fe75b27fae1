/*
 * Moves any collider that has a HermesController to m_warpExit, then calls ClearVelocities on it.
 */
using UnityEngine;

public class Warp : MonoBehaviour 
{
	public Transform m_warpExit;
	
	void OnTriggerEnter(Collider other)
	{
		HermesController control = other.GetComponent<HermesController>();
		
		if(control)
		{
			control.transform.position = m_warpExit.position;
			control.ClearVelocities();
		}			
	}
}
