/*
 * Trigger volume that, while the player is inside, makes HermesController use this zone's gravity
 * and jump height, and removes that override when the player leaves.
 */
using UnityEngine;

public class GravityField : MonoBehaviour
{
	public	float	m_changeGravityTo = 60.0f;
	public	float	m_changeJumpHeightTo = 2.0f;
	
	void	OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			HermesController	controller = (HermesController)other.GetComponent(typeof(HermesController));
			controller.ForceGravityOn(m_changeJumpHeightTo, m_changeGravityTo);
		}
	}
	
	void	OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			HermesController	controller = (HermesController)other.GetComponent(typeof(HermesController));
			controller.RemoveForceGravityOn();
		}
	}
}
