/*
 * Forwards player trigger entries to the parent's Goo.
 */
using UnityEngine;

public class GooTrigger : MonoBehaviour
{	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			// The parent must have a Goo component.
			Goo gooBall = transform.parent.GetComponent<Goo>();
			gooBall.HitGoo(other.collider.transform);
		}
	}
}
