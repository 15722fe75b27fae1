using UnityEngine;

/// <summary>
/// This component applies to platforms that move between two waypoints in a Hermes level
/// It moves back and forth between the StartPosition and the EndPosition assigned to it,
/// waiting a moment at each end
/// </summary>
public class MovingPlatform : MonoBehaviour
{
    public Transform m_startPosition = null;
    public Transform m_endPosition = null;
    
    public float m_smoothing = 1f;

    public float m_closenessToTurnaround = 0.1f;
    public float m_waitFor = 1.0f;
    private float m_waitedFor = 0;

    private bool m_movingTowardsEnd = true;
    	
	// Update is called once per frame
	void Update ()
    {
        Vector3 moveTo;

        if (m_movingTowardsEnd)
            moveTo = m_endPosition.position;
        else
            moveTo = m_startPosition.position;

        Vector3 newPosition = new Vector3();
        newPosition.x = Mathf.Lerp(transform.position.x, moveTo.x, m_smoothing * Time.deltaTime);
        newPosition.y = Mathf.Lerp(transform.position.y, moveTo.y, m_smoothing * Time.deltaTime);
        newPosition.z = Mathf.Lerp(transform.position.z, moveTo.z, m_smoothing * Time.deltaTime);
        transform.position = newPosition;

        if ((transform.position - moveTo).magnitude < m_closenessToTurnaround)
        {
            m_waitedFor += Time.deltaTime;

            if (m_waitedFor > m_waitFor)
            {
                m_movingTowardsEnd = !m_movingTowardsEnd;
                m_waitedFor = 0f;
            }
        }
	}
}
