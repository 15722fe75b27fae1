/*
 * Picks the player model's animation each frame from the HermesController's state and drives its
 * effects. Start spawns the sliding, trail and intro effects as children. Update first switches
 * sliding emission and the tail flag off, then checks respawn, intro, outro, grounded and airborne
 * states in that order. It returns at the first state that applies, so only the grounded and
 * airborne paths reach UpdateTrail. FootstepEvent, FinishApex and FinishLaunch are not called in
 * this class.
 */
using UnityEngine;

public class HermesPlayerAnimation : MonoBehaviour
{
	public bool m_debugAnimations;
    private bool m_wasInAir = false;
    public float m_totalLandingTime = 0.2f;
    /// <summary>
    /// Starting at 1 lets the default 0.2 landing window count as already over, so no landing clip
    /// plays before the first time in the air.
    /// </summary>
    private float m_landingTime = 1f;
	
	public GameObject m_footstepEffect;
	public GameObject m_slidingEffect = null;
	private ParticleEmitter[] m_slidingEffectEmitters;
	public GameObject m_nershinEffect = null;
	private TrailRenderer m_nershinEffectEmitters;
	public GameObject m_introEffect = null;
	private GameObject m_introEffectGameObject = null;

    /// <summary>
    /// Both start true and are set true again on the ground; FinishApex and FinishLaunch clear
    /// them, which moves the air clips from jumpApex to jumpFall and from jumpLaunch to jump.
    /// </summary>
    private bool m_apexing = true;
    private bool m_launching = true;
    public float m_blendJumpLand = 0.1f;
    public float m_blendJumpLandMoving = 0.1f;
    public float m_inertiaBlendTime = 0.1f;
    private bool m_tailOn;
    private float m_tailMaxLength;
    public float m_tailShrinkTime = 3f;
    public float m_tailExtendTime = 1f;
	
	private bool m_wasPlayingIntro = false;
	
	void Start()
	{
		animation.Stop();
	    animation.wrapMode = WrapMode.Loop;
		
		if(m_slidingEffect)
		{
			GameObject slidingEffectObject = Instantiate(m_slidingEffect, transform.position, transform.rotation)
				as GameObject;
			slidingEffectObject.transform.parent = transform;
			m_slidingEffectEmitters = slidingEffectObject.GetComponentsInChildren<ParticleEmitter>();	
		}
		
		if(m_nershinEffect)
		{
			GameObject nershinEffectObject = Instantiate(m_nershinEffect, transform.position, transform.rotation)
				as GameObject;
			nershinEffectObject.transform.parent = transform;
			m_nershinEffectEmitters = nershinEffectObject.GetComponentInChildren<TrailRenderer>();
            // The prefab's trail time becomes the full tail length, then the trail is set to zero
            // so it starts hidden and grows only while m_tailOn is set.
            m_tailMaxLength = m_nershinEffectEmitters.time;
            m_nershinEffectEmitters.time = 0f;
		}
		
		if(m_introEffect)
		{
			CreateIntroEffect();	
		}
	}
    void CreateIntroEffect()
    {
        m_introEffectGameObject = Instantiate(m_introEffect, transform.position, transform.rotation) as GameObject;
        m_introEffectGameObject.transform.parent = transform;
    }
    void FootstepEvent()
    {
        if (m_footstepEffect)
        {
            Instantiate(m_footstepEffect, transform.position, transform.rotation);
        }
    }

    void UpdateTrail()
    {
        if (m_nershinEffect)
        {
            if (m_tailOn)
            {
                // A Lerp factor of rate times deltaTime eases toward the target instead of
                // reaching it in fixed time: with rate 1 at 60 fps, each frame closes about 1.7%
                // of the remaining gap.
                m_nershinEffectEmitters.time = Mathf.Lerp(m_nershinEffectEmitters.time, m_tailMaxLength, m_tailExtendTime * Time.deltaTime);
            }
            else
            {
                m_nershinEffectEmitters.time = Mathf.Lerp(m_nershinEffectEmitters.time, 0f, m_tailShrinkTime * Time.deltaTime);
            }
        }
    }
	
	void Update () 
	{
		// Emission and the tail flag are cleared every frame and set again only by the branches
		// that want them, so they stop as soon as the state changes.
		if(m_slidingEffect)
		{
			foreach(ParticleEmitter em in m_slidingEffectEmitters)
				em.emit = false;
		}

        if(m_nershinEffect)
        {
            m_tailOn = false;
        }

		HermesController controller = GetComponent<HermesController>();
		float speed = controller.GetSpeed();
		
		// This early return and the intro and outro returns below skip UpdateTrail, so the trail
		// length is left as it is on those frames.
		if( controller.IsRespawning() )
		{
			animation.CrossFade("ElectricDeath");
			return;
		}
		
		if( controller.IsPlayingIntro() )
		{
			// Recreates the intro effect if it was destroyed after an earlier intro, so a repeated
			// intro shows it again.
			if(m_introEffect && m_introEffectGameObject == null)
			{
				CreateIntroEffect();
			}
			
			m_wasPlayingIntro = true;
			
			if(controller.IsPlayingZoomInIntro())
			{
				animation.CrossFade("ZoomInIntro");	
			}
			else
			{
				animation.CrossFade("Intro");
			}
			return;
		}
		else if(m_wasPlayingIntro)
		{
			// Runs on frames after an intro ends and destroys the effect only while one exists.
			if(m_introEffectGameObject)
			{
				Destroy(m_introEffectGameObject);
				m_introEffectGameObject = null;
			}
		}
		
		// Outro Anim
		if( controller.IsPlayingOutro() )
		{
			animation.CrossFade("Outro");
			return;
		}
		
        if (controller.GetPlayerController().isGrounded)
        {
            // A landing frame resets the timer, so a land clip plays for m_totalLandingTime
            // seconds on the ground; 0.2 s at 60 fps is about 12 frames.
            if (m_wasInAir)
            {
                 m_landingTime = 0;
            }
            m_wasInAir = false;

            if (m_landingTime < m_totalLandingTime)
            {
                if (controller.IsMoving())
                {
                    animation.CrossFade("jumpLandMoving", m_blendJumpLandMoving);
					
					// Sliding particles emit only during a moving landing.
					if(m_slidingEffect)
					{
						foreach(ParticleEmitter em in m_slidingEffectEmitters)
							em.emit = true;
					}
                }
                else
                {
                    animation.CrossFade("jumpLand", m_blendJumpLand);
                }
                m_landingTime += Time.deltaTime;
                return;
            }
            else
            {
                if (controller.IsMoving())
                {
                    // All three branches play run, so speed does not change the clip.
                    animation.CrossFade("run");
                    if (speed > controller.m_movement.m_walkSpeed)
                    {
                        animation.CrossFade("run");
                    }
                    else if (speed > 0.1f)
                    {
                        animation.CrossFade("run");
                    }
                }
                else
                {
                    animation.CrossFade("idle", 0.3f);
                }

                m_apexing = true;
                m_launching = true;
            }
        }
        else
        {
            // When deltaTime is about zero, as when the time scale is 0, the airborne clips and
            // m_wasInAir are left unchanged.
            if (!RFMath.ApproxEquals(Time.deltaTime, 0f))
            {
                // With gravity off, the inertia clip plays and the tail extends.
                if (!controller.m_jump.m_isGravityOn)
                {
                    if(m_nershinEffect)
                    {
                        m_tailOn = true;
                    }
                    animation.CrossFade("inertia", m_inertiaBlendTime);
                }
                else if (controller.m_movement.m_verticalSpeed > 0f)
                {
                    if (m_launching)
                    {
                        animation.CrossFade("jumpLaunch");
                    }
                    else
                    {
                        animation.CrossFade("jump");
                    }
                }
                else
                {
                    if (m_apexing)
                    {
                        animation.CrossFade("jumpApex");
                    }
                    else
                    {
                        animation.CrossFade("jumpFall");
                    }
                }
                m_wasInAir = true;
            }
        }
        UpdateTrail();
	}

	void FinishApex()
	{
        m_apexing = false;
	}

	void FinishLaunch()
	{
        m_launching = false;
	}

	/// <summary>
	/// Builds a list of the enabled animation states' names only when m_debugAnimations is set.
	/// </summary>
	void OnDrawGizmos()
	{
        if( !m_debugAnimations )
			return;
		
		string gizmoString = string.Format("Pax Anims- ");
		
		foreach(AnimationState state in animation)
		{
			if(state.enabled)
			{
				gizmoString += string.Format("{0}, ",state.name);
			}
		}
	}
}
