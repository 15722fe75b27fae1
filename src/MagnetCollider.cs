/*
 * When the player with an active magnet enters this trigger, it asks the Collectable on the parent
 * object to start its magnet absorb.
 */
using UnityEngine;

public class MagnetCollider : MonoBehaviour
{
	
	void 
	OnTriggerEnter(Collider other) 
	{
		if(other.CompareTag("Player"))
		{
			HermesController player = other.GetComponent<HermesController>();
			if(player.IsMagnetActivated() && !player.IsRespawning() && !player.IsPlayingIntro() && !player.IsSwappingLevels())
			{
				// Needs a parent object that has a Collectable.
				transform.parent.GetComponent<Collectable>().StartMagnetAbsorb();
			}
		}
	}
	 
}
