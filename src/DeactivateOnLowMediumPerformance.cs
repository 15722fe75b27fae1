/*
 * Turns this object and all its children off at start unless the performance level is kHigh.
 */
using UnityEngine;

public class DeactivateOnLowMediumPerformance : MonoBehaviour 
{
     void Start () 
	 {
     	if( PerformanceManager.Instance.PerformanceLevel != PerformanceManager.ePerformanceLevel.kHigh )
     	{
        	this.gameObject.SetActiveRecursively(false);
        	this.enabled = false;
     	}
     }
}
