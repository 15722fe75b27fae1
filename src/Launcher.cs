using UnityEngine;

/// <summary>
/// This component is attached to both the entry and exit launchers in a level
/// </summary>
public class Launcher : MonoBehaviour
{
    /// <summary>
    /// The power of the launch. Mostly having to do with the particles really.
    /// </summary>
    public float m_pushPower = 5f;

    /// <summary>
    /// The speed at which the particles launch.
    /// Determined by how much they will spread out and their lifetime
    /// In terms of how the launcher is arranged, the scale of the launcher
    ///  does not affect the speed of the particles. Only the scale of the 
    ///  parent object will affect it, as the particle ring will be stretched relative
    ///  to that.
    /// </summary>
    public float m_particleSpeed = 2f;


    [System.Serializable]
    public class SoundEffects
    {
        //Noise to play while another object stays in the launcher and is
        //pushed by it.
        public AudioPackage m_whileEncompassed = null;
    }

    public SoundEffects m_soundEffects = null;

	// Use this for initialization
	void Start ()
    {
        //Zero the force of all the particle animators in the fx for this launcher. They won't stop it or anything,
        //  but they interfere with how the thing scales.
        ParticleAnimator[] particleAnimators = transform.parent.gameObject.GetComponentsInChildren<ParticleAnimator>();
        foreach(ParticleAnimator particleAnimator in particleAnimators)
        {
            particleAnimator.force = new Vector3(0, 0, 0);
        }

        //Adjust the speed of the particle emitter to push the particles in the correct direction
        ParticleEmitter[] particleEmitters = transform.parent.gameObject.GetComponentsInChildren<ParticleEmitter>();
        foreach(ParticleEmitter particleEmitter in particleEmitters)
        {
            particleEmitter.minEnergy = (transform.parent.lossyScale.y) / (m_particleSpeed * 0.5f);
            particleEmitter.maxEnergy = (transform.parent.lossyScale.y) / (m_particleSpeed * 0.5f);

            particleEmitter.worldVelocity = transform.rotation * new Vector3(0, m_particleSpeed, 0);
        }

        //Double check for the ring
        Transform launcherRing = transform.parent.Find("FX_Tube/LauncherRing");
        float yScaleRatio = (transform.parent.localScale.y) / (transform.parent.localScale.x);
        float currentScaleY = launcherRing.localScale.y;
        float correctRingScaleY = currentScaleY / yScaleRatio;
        launcherRing.localScale = new Vector3(launcherRing.localScale.x, correctRingScaleY, launcherRing.localScale.z);

	}

    void OnTriggerEnter(Collider other)
    {
        if (m_soundEffects.m_whileEncompassed)
        {
            m_soundEffects.m_whileEncompassed.PlayIndexed(0);
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            HermesController controller = other.GetComponent<HermesController>();
            if (!controller.IsRespawning() && !controller.IsPlayingIntro())
            {
                controller.SetInertialPush(transform.up.normalized * m_pushPower);
            }
        }
    }
}
