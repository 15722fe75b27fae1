/*
 * A spinning pickup that plays its collect sound when the player touches it outside respawn, intro
 * or level swap. Once BeginAbsorption is called, it jumps to the given start point and accelerates
 * toward a destination, and it hides itself after 1.1 seconds.
 */
using UnityEngine;

public class EndCollectable : MonoBehaviour {
	[System.Serializable]
	public class SoundEffects
	{
		public AudioPackage m_collectNoise = null;
	};
	public SoundEffects m_soundEffects = null;

	public float m_SpeedOfRotation = 10;
	private Vector3 m_rotationAxis;
	
	private Collider m_collider = null;
	private Renderer m_renderer = null;

	private bool m_beingAbsorbed = false;

	/// <summary>
	/// Seconds since absorption began; when this passes m_totalTimeTowardsCenter the pickup is
	/// hidden.
	/// </summary>
	private float m_timeSoFarTowardsCenter = 0;
	private Vector3 m_destination = Vector3.zero;
	/// <summary>
	/// A per-frame displacement: it is added to the position each frame without scaling by
	/// deltaTime.
	/// </summary>
	private Vector3 m_velocity = Vector3.zero;
	private float m_speedIncreaseToDestination = 0.3f;
	private float m_totalTimeTowardsCenter = 1.1f;
	
	
	void
	Start()
	{
		// The axis is not normalized (length about 1.22), so the actual spin rate is about 1.22
		// times m_SpeedOfRotation.
		m_rotationAxis = new Vector3(1,0.5f,0.5f);
		
		m_collider = GetComponent<Collider>();
		
		Renderer [] allMeshes = GetComponentsInChildren<Renderer>();
		
		if(allMeshes.Length > 0)
			m_renderer = allMeshes[0];
		else
			m_renderer = null;

	}
	
	void 
	Update()
	{
		//rotate 
		m_renderer.transform.Rotate(m_rotationAxis * Time.deltaTime * m_SpeedOfRotation);
		
		if(m_beingAbsorbed)
		{
			m_timeSoFarTowardsCenter += Time.deltaTime;
			
			Vector3 toCenter = m_destination - transform.position;
			// The end is set by time, not distance, so the pickup is hidden wherever it has
			// reached after 1.1 seconds.
			if(m_timeSoFarTowardsCenter > m_totalTimeTowardsCenter)
			{
				//disable collider
				TurnOffCollectable();
				
				m_beingAbsorbed = false;					
			}
			else
			{
				// The pull is scaled by deltaTime but added to a per-frame velocity, so the
				// initial push bends gradually toward the destination.
				m_velocity += toCenter.normalized * (m_speedIncreaseToDestination * Time.deltaTime);

				transform.position += m_velocity;
			}
			
		}
	}

	public void 
	BeginAbsorption(Vector3 destination,Vector3 initialVelocity,Vector3 initialPosition)
	{
		//ewww... but it works
		transform.position = initialPosition;
		// Shown again in case an earlier TurnOffCollectable hid it.
		m_renderer.enabled = true;
		
		m_beingAbsorbed = true;
		
		m_destination = destination;
		
		m_velocity = initialVelocity ;

		m_timeSoFarTowardsCenter = 0;
	}
	
	public void 
	Reset()
	{
		m_collider.enabled = true;
		m_renderer.enabled = true;
	}
	
	void
	OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			HermesController player = other.GetComponent<HermesController>();
			// Only the sound is played here; hiding is left to TurnOffCollectable.
			if(!player.IsRespawning() && !player.IsPlayingIntro() && !player.IsSwappingLevels())
			{
				if(m_soundEffects.m_collectNoise != null)
					m_soundEffects.m_collectNoise.PlayIndexed(0);		
			}
		}
	}

	public void
	TurnOffCollectable()
	{
		m_collider.enabled = false;
		m_renderer.enabled = false;
	}
}
