using UnityEngine;

/// <summary>
/// The repulsor class. Defines the behavior of the repulsor and all it's glory. 
/// </summary>
public class Repulsor : MonoBehaviour
{
    public float m_maxRepulseForce = 2f;
    public bool m_attract = false;

    [System.Serializable]
    public class SoundEffects
    {
        //Noise to play while another object stays in the push field and is 
        //pushed by it.
        public AudioPackage m_whileEncompassed = null;
    }
    public SoundEffects m_soundEffects = null;
    public static float m_willThinksWeGet60FPSModifier = 1.2f;
	void Start ()
    {
        float maxScale = transform.localScale.x / 6f;
        ParticleEmitter[] emitters = transform.parent.GetComponentsInChildren<ParticleEmitter>();
        foreach (ParticleEmitter emitter in emitters)
        {
            emitter.maxSize = emitter.maxSize * maxScale;
            emitter.minSize = emitter.minSize * maxScale;



        }

        //Hack magic. If we can't find a child named "Orb Explosion", it's an attractor that needs a different effect
        //and doesn't have this size property to mess with.
        if (transform && transform.parent && transform.parent.FindChild("Orb Explosion"))
        {
            ParticleEmitter emitter = transform.parent.FindChild("Orb Explosion").GetComponent<ParticleEmitter>();

            //Not all repulsors use this effect, so we need to check for it.
            if (emitter)
            {
                emitter.maxSize = emitter.maxSize / maxScale;
                emitter.minSize = emitter.minSize / maxScale;
            }
        }

	}

    void OnTriggerEnter(Collider other)
    {
        if (m_soundEffects.m_whileEncompassed)
        {
            m_soundEffects.m_whileEncompassed.PlayIndexed(0);
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (m_soundEffects.m_whileEncompassed)
        {
            m_soundEffects.m_whileEncompassed.Stop();
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            HermesController controller = other.GetComponent<HermesController>();
            if (!controller.IsRespawning() && !controller.IsPlayingIntro())
            {
                Vector3 pushDirection = other.transform.position - transform.position;
                float dist = pushDirection.magnitude;
                dist = Mathf.Max(0.1f, dist);
                float pushForce = m_maxRepulseForce * 1f / dist;

                if (m_attract)
                    pushDirection = -pushDirection;

                controller.ApplyInertialImpulse(pushDirection.normalized * pushForce * m_willThinksWeGet60FPSModifier);
            }
        }
    }
}
