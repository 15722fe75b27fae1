/*
 * Trigger volume that forces the player's gravity off on entry and clears that override on exit;
 * objects not tagged "Player" are ignored.
 */
using UnityEngine;

public class AntigravityField : MonoBehaviour {

	void  OnTriggerEnter ( Collider other  ){

		if(other.CompareTag("Player")){
		
			HermesController hc = ((HermesController)other.GetComponent(typeof(HermesController)));
			
			hc.SetForceGravityOff(true);
		
		}
	
	}
	
	void  OnTriggerExit ( Collider other  ){
		if(other.CompareTag("Player")){
		
			HermesController hc = ((HermesController)other.GetComponent(typeof(HermesController)));
			
			hc.SetForceGravityOff(false);
		
		}
		
	}
}
