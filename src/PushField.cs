using UnityEngine;

/// <summary>
/// This class defines the behavior of a PushField, basically a giant
///  box that pushes the Hermes in any direction you want. At the moment, 
///  the direction has to be set via its rotation
/// The original idea for this came from the Peggle games. We just didn't
///  think it would be that fun.
/// </summary>
public class PushField : MonoBehaviour 
{
    private Vector3 m_pushDirection = new Vector3(0f, 1f, 0f);
    public float m_pushAmount = 2;

    public float m_particleMoveSpeed = 1.0f;
    public float m_particleEmissions = 1.2f;
    public Transform m_particleEmitterTemplate = null;

    [System.Serializable]
    public class SoundEffects
    {
        //Noise to play while another object stays in the push field and is 
        //pushed by it.
        public AudioPackage m_whileEncompassed = null;
    }
    public SoundEffects m_soundEffects = null;

    void Start()
    {
        //We use the transform's rotation to determine what direction the field is pushing with.
        Vector3 fieldPushDirection = (transform.rotation * new Vector3(0, 1, 0)).normalized;

        if (m_particleEmitterTemplate != null)
        {
            for (int i = 0; i < transform.lossyScale.x; ++i)
            {
                Transform newEmitter = (Transform)(GameObject.Instantiate(m_particleEmitterTemplate));
                ParticleEmitter emitter = newEmitter.GetComponent<ParticleEmitter>();

                //Set its stats
                emitter.minEnergy = transform.lossyScale.y / m_particleMoveSpeed;
                emitter.maxEnergy = transform.lossyScale.y / m_particleMoveSpeed;

                emitter.minEmission = m_particleEmissions;
                emitter.maxEmission = m_particleEmissions;

                emitter.localVelocity = fieldPushDirection * m_particleMoveSpeed;


                float positionAdjustWidth = ((i - (transform.lossyScale.x - 1.0f) / 2.0f));

                newEmitter.position = transform.position + (transform.rotation * new Vector3(positionAdjustWidth, -transform.lossyScale.y / 2, 0));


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
                controller.ApplyInertialImpulse(transform.TransformDirection(m_pushDirection) * m_pushAmount);
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "PushField.png");     
    }
}
