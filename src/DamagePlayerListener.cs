/*
 * Kills the player on any touch from this object through trigger entry, trigger overlap, solid
 * collision or character-controller hit, unless the player is respawning, in its intro or swapping
 * levels. Each path sends OnDeath to the player's object.
 */
using UnityEngine;

public class DamagePlayerListener : MonoBehaviour 
{
	#region private functions
	void 
	OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			HermesController player = other.GetComponent<HermesController>();
			if(!player.IsRespawning() && !player.IsPlayingIntro() && !player.IsSwappingLevels())
			{		
				(other.gameObject).SendMessage("OnDeath",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	void
	OnTriggerStay(Collider other)
	{
		// Fires every physics step while the player overlaps the trigger, so a player who is still
		// inside when respawn ends is killed again.
		if(other.CompareTag("Player"))
		{
			HermesController player = other.GetComponent<HermesController>();
			if(!player.IsRespawning() && !player.IsPlayingIntro() && !player.IsSwappingLevels())
			{		
				(other.gameObject).SendMessage("OnDeath",SendMessageOptions.DontRequireReceiver);
			}
		}
	
	}
	
	/// <summary>
	/// Requires a collision between the player and a non-trigger collider on this object.
	/// </summary>
	void
	OnCollisionEnter(Collision collision)
	{
		if(collision.collider.CompareTag("Player"))
		{
			HermesController player = collision.collider.GetComponent<HermesController>();
			if(!player.IsRespawning() && !player.IsPlayingIntro() && !player.IsSwappingLevels())
			{		
				(collision.collider.gameObject).SendMessage("OnDeath",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	/// <summary>
	/// Unity raises this only on the object whose CharacterController moved, so it works when this
	/// object moves with a CharacterController and runs into the player.
	/// </summary>
	void
	OnControllerColliderHit(ControllerColliderHit hit)
	{
		if(hit.collider.CompareTag("Player"))
		{
			HermesController player = hit.collider.GetComponent<HermesController>();
			if(!player.IsRespawning() && !player.IsPlayingIntro() && !player.IsSwappingLevels())
			{		
				(hit.collider.gameObject).SendMessage("OnDeath",SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	#endregion
}
