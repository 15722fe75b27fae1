/*
 * Breakable glass wall. SpecialWall calls WallHit when the player strikes it. A hard enough hit
 * from a player who is airborne, or any hit with the force-field breaker active, damages or breaks
 * the glass. A softer hit only plays a tap sound and a bounce effect. Breaking hides the renderers
 * and turns off the collider, and the glass manager is told; ReinstateGlass undoes this. A pair of
 * frame flags stops repeated contact from replaying the tap effect.
 */
using UnityEngine;

public class Glass : SpecialWall
{
	[System.Serializable]
    public class SoundEffects {
        public AudioPackage m_glassTap;
        public AudioPackage m_glassTakeDamage;
        public AudioPackage m_glassBreak;
    }
	public	int m_maxHp = 2;
	public	int m_curHp = 2;
	public  SoundEffects m_soundEffects;
	public	GameObject m_breakParticleEffect;
	public	GameObject m_bounceParticleEffect;
	private bool m_destroyed = false;
	public	float m_breakingMagnitude = 10.0f;
	private Collider m_myCollider;
	private MeshRenderer[] m_myRenderer;
	
	// Use this for initialization
	void Start ()
	{
		m_myCollider = GetComponent<Collider>();
		MeshRenderer kRenderer = GetComponent<MeshRenderer>();
		//hard-coding things... wee.
		if(kRenderer == null){
			// Without its own MeshRenderer, the glass is treated as built from child meshes, and
			// all of them are hidden and shown together.
			m_myRenderer = GetComponentsInChildren<MeshRenderer>();
		}else{
			m_myRenderer = new MeshRenderer[1];
			m_myRenderer[0] = kRenderer;
		}
		
		// Both hit-point fields are zeroed after the inspector values load, so a hit that
		// qualifies takes the break branch.
		m_maxHp = 0;
		m_curHp = 0;
	}
	
	private	bool	m_justGotHit = false;
	private	bool	m_hitLastFrame = false;
	
	protected override void	WallHit(HermesController controller)
	{
		m_justGotHit = true;
		Vector3	currentVelocity = controller.GetInertialVelocity();
		// Speed along the wall's local up axis, taken as its absolute value. For an unrotated
		// wall, a velocity of (3, -12, 0) gives 12, which beats the default of 10.
		float	wallOrthogonalVelocityMagnitude = Mathf.Abs(Vector3.Dot(currentVelocity, this.transform.rotation * new Vector3(0.0f, 1.0f, 0.0f)));
		// Speed alone breaks the glass only while the player is off the ground; the breaker
		// ability skips both checks.
		if(controller.IsForceFieldBreakerActivated() || ((wallOrthogonalVelocityMagnitude > m_breakingMagnitude)&& !controller.GetPlayerController().isGrounded))
		{
			if(m_curHp > 0){
				//play sound effect for taking damage
				if(m_soundEffects.m_glassTakeDamage){
					m_soundEffects.m_glassTakeDamage.PlayIndexed(0);
				}
				--m_curHp;
				foreach(Material m in transform.renderer.materials){
					float t = (float)m_curHp / (float)m_maxHp;
					t = Mathf.Max(0.2f, t);
					m.color = new Color(t,t,t,1);
				}
			}else{
				//play sound effect for exploding
				if(m_soundEffects.m_glassBreak){
					m_soundEffects.m_glassBreak.PlayIndexed(0);
				}
				if(m_breakParticleEffect){
					Object newParticle = Instantiate(m_breakParticleEffect, controller.m_jump.m_pointOfContact, this.transform.rotation);
					ParticleEmitter[] emitter = ((GameObject)newParticle).GetComponentsInChildren<ParticleEmitter>();
					
					// Break particles are thrown upward and along the player's direction of
					// travel.
					emitter[0].worldVelocity = new Vector3(0.0f, 1.0f, 0.0f) + (controller.GetInertialVelocity().normalized);
				}
			
				DestroyGlass();
			}
		}else if(!m_hitLastFrame){
			//bounce effect
			if(m_bounceParticleEffect){
				Instantiate(m_bounceParticleEffect, collider.bounds.center, this.transform.rotation);
			}
			if(m_soundEffects.m_glassTap){
				m_soundEffects.m_glassTap.PlayIndexed(0);
			}
		}
	}
	
	void	Update()
	{
		// Moves this frame's hit flag into m_hitLastFrame and clears it, so m_hitLastFrame is true
		// for exactly one frame after a hit.
		m_hitLastFrame = false;
		if(m_justGotHit){
			m_hitLastFrame = true;
		}
		m_justGotHit = false;
	}
	
	protected void	DestroyGlass()
	{
		// The object is hidden and its collider turned off rather than destroyed, so
		// ReinstateGlass can bring it back.
		Game.Instance().GetGlassManager().BreakGlass(this);
		m_destroyed = true;	
		foreach(MeshRenderer renderer in m_myRenderer){
			renderer.enabled = false;
		}
		m_myCollider.enabled = false;
	}
	
	public	void ReinstateGlass()
	{
		m_destroyed = false;
		foreach(MeshRenderer renderer in m_myRenderer){
			renderer.enabled = true;
		}
		m_myCollider.enabled = true;
	}
	
	override public bool DoesReflect()
	{
		// Broken glass no longer reflects.
		return !m_destroyed;
	}
}
