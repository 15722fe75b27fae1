/*
 * Sticky strand between two child LineRenderer anchors. In Start a child BoxCollider is stretched
 * and turned to cover the strand. After HitGoo attaches the player, each frame draws both anchors
 * to the player and pulls the player toward each one with a spring-like impulse. It lets go when
 * the player strays too far from either anchor or moves too fast. After letting go, HitGoo is
 * ignored for a short grace period.
 */
using UnityEngine;

public class Goo : MonoBehaviour {
	
	public	float m_strandPullStrength = 10.0f;
	public	float m_maxLength = 4.0f;
	public	float m_maxHermesTug = 3.0f;
	private	LineRenderer[]	m_lineRenderers;
	private	Transform		m_startPosition;
	private	Transform		m_endPosition;
	private	Transform		m_playerPosition;
	private	bool	m_attached = false;
	private	float	m_timeIgnored = 0.0f;
	/// <summary>
	/// Grace period after the strand lets go. The timer starts at zero, so the strand also ignores
	/// hits for the first 0.2 s after it loads.
	/// </summary>
	private	float	m_timeToIgnoreSnappedGoo = 0.2f;
	private	HermesController	m_playerController;
	
	void Start ()
	{
		m_lineRenderers = GetComponentsInChildren<LineRenderer>();
		m_lineRenderers[0].useWorldSpace = true;
		m_lineRenderers[1].useWorldSpace = true;
		m_startPosition = m_lineRenderers[0].transform;
		m_endPosition = m_lineRenderers[1].transform;
		
		BoxCollider csp = GetComponentInChildren<BoxCollider>();
		
		Vector3 relative = m_endPosition.position - m_startPosition.position;
		float length = relative.magnitude;
		
		csp.transform.localScale = new Vector3(1.0f, length, 1.0f);
		// Turns the unit-height collider about Z by the strand's signed angle from world up. A
		// strand running right gives atan2(1, 0) = 90°, so the rotation is -90°; one running left, +90°.
		csp.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, (-180.0f / Mathf.PI) * Mathf.Atan2(relative.x, relative.y)));//quaternion.fromto
		// The collider is centred on the midpoint of the strand, which its stretched height then
		// spans.
		csp.transform.position = m_startPosition.position + relative.normalized * length/2;
	}
	
	public	void	HitGoo(Transform playerTransform)
	{
		// Re-attaching is blocked until the grace time has passed since the strand last let go.
		if(m_timeIgnored > m_timeToIgnoreSnappedGoo){
			m_playerPosition = playerTransform;
			m_attached = true;
			m_playerController = (HermesController)playerTransform.GetComponent(typeof(HermesController));
		}
	}
	
	private	void OnDrawGizmos()
	{
		// Re-reads the renderers here because Start does not run in the editor when gizmos are
		// drawn.
		m_lineRenderers = GetComponentsInChildren<LineRenderer>();
		m_lineRenderers[0].useWorldSpace = true;
		m_lineRenderers[1].useWorldSpace = true;
		m_startPosition = m_lineRenderers[0].transform;
		m_endPosition = m_lineRenderers[1].transform;
		Gizmos.DrawLine(m_startPosition.position, m_endPosition.position);
	}
	
	public void	Update()
	{
		m_timeIgnored += Time.deltaTime;
		if(m_attached){
			m_lineRenderers[0].SetPosition(0, m_startPosition.position);
			m_lineRenderers[0].SetPosition(1, m_playerPosition.position);
			
			Vector3 diff = m_startPosition.position - m_playerPosition.position;
			
			// The pull grows with distance, like a spring. At 2 units away, strength 10 and 60
			// fps, the impulse is about 2 × 10 / 60 ≈ 0.33 per frame.
			m_playerController.ApplyInertialImpulse(diff * m_strandPullStrength * Time.deltaTime);
			
			// The strand lets go as soon as the player is farther than m_maxLength from either
			// anchor; this first anchor is checked before the second anchor is drawn.
			if(diff.magnitude > m_maxLength){
				m_attached = false;
				m_timeIgnored = 0.0f;
				return;
			}
			
			m_lineRenderers[1].enabled = true;
			m_lineRenderers[1].SetPosition(0, m_endPosition.position);
			m_lineRenderers[1].SetPosition(1, m_playerPosition.position);
			
			diff = m_endPosition.position - m_playerPosition.position;
			
			m_playerController.ApplyInertialImpulse(diff * m_strandPullStrength * Time.deltaTime);
			
			if(diff.magnitude > m_maxLength){
				m_attached = false;
				m_timeIgnored = 0.0f;
				return;
			}
			
			// The strand also lets go if the player moves faster than m_maxHermesTug, even inside
			// the length limit.
			if(m_playerController.GetInertialVelocity().magnitude > m_maxHermesTug){
				m_attached = false;
				m_timeIgnored = 0.0f;
				return;
			}
		}else{
			// When not attached, one line spans anchor to anchor and the second renderer is
			// hidden.
			m_lineRenderers[0].SetPosition(0, m_startPosition.position);
			m_lineRenderers[0].SetPosition(1, m_endPosition.position);
			m_lineRenderers[1].enabled = false;
		}
	}
}
