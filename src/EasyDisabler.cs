/*
 * Keeps this object's child particle emitters and audio off while it is off screen, and turns them
 * on when it becomes visible. Some audio is kept running even while the object is hidden.
 */
using UnityEngine;

public class EasyDisabler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Starts off, so effects only run after the first OnBecameVisible.
		EnableStuff(false);
	}
	
	//stuff required to this script to work
	void
	OnBecameVisible()
	{
		EnableStuff(true);
	}
	
	void
	OnBecameInvisible()
	{
		EnableStuff(false);
	}
	
	void
	EnableStuff(bool enable)
	{
		// Searched again on every call, inactive children included, since this turns them off.
		ParticleEmitter[] allEffects = GetComponentsInChildren<ParticleEmitter>(true);
		
		for(int i = 0; i < allEffects.Length; ++i)
		{
			//apparently I can do this
			allEffects[i].gameObject.active = enable;
		}

		AudioPackage[] allAudio = GetComponentsInChildren<AudioPackage>(true);

		for(int i = 0; i < allAudio.Length; ++i)
		{
			// do not disable if it is audio we cannot
			if (!enable && allAudio[i].CanBeDisabled() == false)
				continue;
			
			//apparently I can do this
			allAudio[i].gameObject.active = enable;
		}


		
	}
	
}
