/*
 * Aims a pair of child particle emitters at each other and sets particle lifetimes so the
 * particles cross the gap between them. A child BoxCollider, if present, is stretched and turned
 * to cover the stream.
 */
using UnityEngine;

public class HazardGenerator : MonoBehaviour
{
	private ParticleEmitter[]	m_emitters;
	public	float m_particleMoveSpeed = 1.0f;
	
	// Use this for initialization
	void Start ()
	{
		m_emitters = GetComponentsInChildren<ParticleEmitter>();
	
		// Needs at least two emitters, and only the first two are used.
		if(m_emitters.Length > 1){
			
			Vector3	relative = m_emitters[1].transform.position - m_emitters[0].transform.position;
			m_emitters[0].worldVelocity = relative.normalized * m_particleMoveSpeed;
			// Lifetime is distance divided by speed, so particles live long enough to reach the
			// other emitter. A 6-unit gap at speed 2 gives a maximum of 3 s and a minimum of 1 s.
			m_emitters[0].maxEnergy = relative.magnitude / m_particleMoveSpeed;
			m_emitters[0].minEnergy = relative.magnitude / m_particleMoveSpeed / 3; //We are so unphysical, we also let min energy be 1/3 of max energy
			
			m_emitters[1].worldVelocity = -relative.normalized * m_particleMoveSpeed;
			m_emitters[1].maxEnergy = relative.magnitude / m_particleMoveSpeed;
			m_emitters[1].minEnergy = relative.magnitude / m_particleMoveSpeed / 3;
			
			BoxCollider	col = GetComponentInChildren<BoxCollider>();
			
			if(col){
				Vector3 relative2 = m_emitters[1].transform.position - m_emitters[0].transform.position;
				float	lengthOfEmitter = relative2.magnitude;
				
				col.transform.localScale = new Vector3(1.0f, lengthOfEmitter, 1.0f);
				// The same fit as the collider in Goo: unit height scaled to the gap, turned about
				// Z by the gap's angle to world up, and centred between the emitters.
				col.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, (-180.0f / Mathf.PI) * Mathf.Atan2(relative.x, relative.y)));//quaternion.fromto
				col.transform.position = m_emitters[0].transform.position + relative.normalized * lengthOfEmitter/2;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
