/*
 * Disables the assigned CameraTrigger when a collider tagged Player enters; nothing here turns it
 * back on.
 */
using UnityEngine;

public class TriggerDisableCameraTrigger : MonoBehaviour 
{
	public CameraTrigger m_DisableThisTrigger;
	
	void OnTriggerEnter(Collider other)
	{
		if(m_DisableThisTrigger && other.tag == "Player")
		{
			m_DisableThisTrigger.SetEnabled(false);	
		}
	}
}
