using UnityEngine;

/// <summary>
/// Defines a wall that deaccelerates the Hermes on impact
/// We contemplated having it not be based on some static strength value, but rather
///  based on how hard he hit the wall, but that was just an idea on how to 
///  make it even more interesting
/// </summary>
public class VelocityDampeningWall : SpecialWall
{
    [System.Serializable]
    public class SoundEffects
    {
        //Noise to play when wall gets hit by a player at sufficient speed
        public AudioPackage m_wallHitNoise = null;
    }

    public SoundEffects m_soundEffects = null;

    private float m_timeSinceLastHit = 0f;

    private bool m_justGotHit = false;
    private bool m_hitLastFrame = false;
    public float m_dampeningAmount = 0.8f; 

    private float m_delayForRecast = 0.2f;    

    public GameObject m_hitParticleEffect;

    public int magnitudeForParticleEffect = 10;

    // Use this for initialization
    void Start () 
    {
        float yScale = transform.localScale.x;
        float xScale = 1f / transform.localScale.x;

        foreach(Transform child in transform)
        {
            //We need to make sure the wall is properly covered in whatever we need to for normal operation
            //This is done here:

            if (child.GetChildCount() > 0)
            {
                //This is the 'mesh object'
                Transform meshTransf = child.GetChild(0);

                Transform deaccel = meshTransf.FindChild("Deaccelerator");
                if (deaccel)
                { 
                    MeshRenderer deaccelMesh = deaccel.GetComponent<MeshRenderer>();
                    if(deaccelMesh)
                    {
                        deaccelMesh.material.mainTextureScale = new Vector2(deaccelMesh.material.mainTextureScale.x, yScale);
                    }
                }

                Transform leftRailing = meshTransf.FindChild("RailingLeft");
                if(leftRailing)
                {
                    leftRailing.localScale = new Vector3(xScale, leftRailing.localScale.y, leftRailing.localScale.x);
                }

                Transform rightRailing = meshTransf.FindChild("RailingRight");
                if(rightRailing)
                {
                    rightRailing.localPosition += new Vector3((1f - yScale) * xScale, 0.0f, 0.0f);
                    rightRailing.localScale = new Vector3(xScale, rightRailing.localScale.y, rightRailing.localScale.x);
                }

                Transform frontRailing = meshTransf.FindChild("FrontRailing");
                if(frontRailing)
                {
                    MeshRenderer fRailingMesh = frontRailing.GetComponent<MeshRenderer>();
                    if(fRailingMesh)
                    {
                        fRailingMesh.material.mainTextureScale = new Vector2(yScale, fRailingMesh.material.mainTextureScale.y);
                    }
                }

                Transform backRailing = meshTransf.FindChild("BackRailing");
                if(backRailing)
                {
                    MeshRenderer bRailingMesh = backRailing.GetComponent<MeshRenderer>();
                    if(bRailingMesh)
                    {
                        bRailingMesh.material.mainTextureScale = new Vector2(yScale, bRailingMesh.material.mainTextureScale.y);
                    }
                }
            }
           
        }
    }

    protected override void WallHit(HermesController controller) 
    {
        //We just want to make sure that we're affecting velocity on the way *in* (bugfix for being able to go
        // through walls)

        m_justGotHit = true;

        if (m_timeSinceLastHit > m_delayForRecast)
        {
            if (m_soundEffects.m_wallHitNoise && !m_hitLastFrame)
            {
                m_soundEffects.m_wallHitNoise.PlayIndexed(0);
            }

            if (m_hitParticleEffect)
            {
                if (controller.GetInertialVelocity().magnitude > magnitudeForParticleEffect)
                {
                    GameObject.Instantiate(m_hitParticleEffect, controller.transform.position, transform.rotation);
                }
            }

            controller.MultiplyInertialImpulse(m_dampeningAmount);

            m_timeSinceLastHit = 0f;
        }
    }
    void Update()
    {
        m_timeSinceLastHit += Time.deltaTime;

        m_hitLastFrame = false;
        if (m_justGotHit)
        {
            m_hitLastFrame = true;
        }
        m_justGotHit = false;
    }
}
