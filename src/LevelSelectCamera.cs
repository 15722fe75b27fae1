/*
 * Moves the camera to a stored anchor point, either at once through MoveToCameraAnchor or by a
 * timed straight-line glide started with LerpToAnchor and advanced each frame in Update.
 * SetCameraAnchor has to be called first, since both moves read the stored anchor.
 */
using UnityEngine;

public class LevelSelectCamera : MonoBehaviour
{
    private Vector3 m_cameraAnchor;

    private bool m_lerpingToAnchor;
    private float m_timeToLerp;
    private float m_timeLerpedSoFar;
    private Vector3 m_startPosition = Vector3.zero;

    public void SetCameraAnchor(Vector3 anchor)
    {
        this.m_cameraAnchor = anchor;
    }

    public void LerpToAnchor(float timeForLerping)
    {
        m_timeLerpedSoFar = 0;
        this.m_lerpingToAnchor = true;
        this.m_timeToLerp = timeForLerping;
        // The start is captured once here, so the glide runs at an even rate from where the camera
        // was when the call was made.
        m_startPosition = transform.position;
    }

    public bool IsLerpingToAnchor()
    {
        return this.m_lerpingToAnchor;
    }

    public void MoveToCameraAnchor()
    {
        this.transform.position = m_cameraAnchor;
    }

    // Update is called once per frame
    public void Update()
    {
        if (m_lerpingToAnchor)
        {
            m_timeLerpedSoFar += Time.deltaTime;
            if (m_timeLerpedSoFar > m_timeToLerp)
            {
                m_lerpingToAnchor = false;
                transform.position = m_cameraAnchor;
            }
            else
            {
                // Fraction of the glide time used so far. For example, 0.5 s into a 2 s glide
                // gives 0.25, a quarter of the way from start to anchor.
                float lerpPercentage = m_timeLerpedSoFar / m_timeToLerp;
                transform.position = Vector3.Lerp(m_startPosition, m_cameraAnchor, lerpPercentage);
            }
        }
    }
}
