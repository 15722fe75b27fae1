/*
 * Turns this object and all its children off at start only when the performance level is kLow.
 */
using UnityEngine;

public class DeactivateOnLowPerformance : MonoBehaviour {
     void Start () {
     	if( PerformanceManager.Instance.PerformanceLevel == PerformanceManager.ePerformanceLevel.kLow )
     	{
        	this.gameObject.SetActiveRecursively(false);
        	this.enabled = false;
     	}
     }
}
