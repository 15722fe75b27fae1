/*
 * Drives the level-select ship through a small state machine. It bobs up and down while idle,
 * flies under steered acceleration to a new galaxy, turns back to its default facing, and shrinks
 * into or grows out of a planet over a fixed time. Callers choose the move by calling
 * MoveToNewGalaxy, MoveToPlanet, StartInPlanet or ReturnFromPlanet. SetState runs the one-off
 * setup for each state, such as capturing start positions, resetting timers and setting scale.
 * Update then advances whichever state is current every frame. Each state hands off to the next on
 * its own: galaxy flight and planet return end in OrientingCorrectly, which ends in Idle, and
 * planet approach ends in SittingAtPlanet.
 */
using UnityEngine;

public class Spaceship : MonoBehaviour
{
    private enum State
    {
        Idle,
        MovingToGalaxy,
        OrientingCorrectly,
        MovingToPlanet,
        SittingAtPlanet,
        ReturningFromPlanet,
    }

    /// <summary>
    /// Height of the idle bob. The ship drifts between its rest position and this many units above
    /// it.
    /// </summary>
    public float m_maxYDiff = 1.0f;
    public float m_idleSpeed = 0.1f;

    public float m_maxTravelSpeed = 5.0f;
    public float m_speedUpRate = 3.0f;
    public float m_slowDownRate = 0.8f;

    public float m_shipRotationSpeed = 1.0f;

    public float m_closenessForDestinationReached = 1.0f;

    public Vector3 m_defaultRotation;
    /// <summary>
    /// Built from m_defaultRotation in Start. It is the facing restored on arrival and on setup at
    /// a galaxy.
    /// </summary>
    private Quaternion m_acutalDefaultRotation;

    public float m_timeToReachPlanet = 2.0f;

    private Vector3 m_startPosition;
    private Vector3 m_endPosition;
    private Vector3 m_movementDestination;
    /// <summary>
    /// Direction of the idle bob. It flips when the ship comes within 0.1 of either end.
    /// </summary>
    private bool m_movingTowardsEnd = true;
    private float m_travelSpeed;
    private float m_timeTowardsPlanetSoFar = 0;

    private State m_currState = State.Idle;

    // Use this for initialization
    private void Start()
    {
        m_acutalDefaultRotation = Quaternion.Euler(m_defaultRotation);
    }

    public void MoveToNewGalaxy(Vector3 newSpaceshipLocation)
    {
        m_movementDestination = newSpaceshipLocation;
        SetState(State.MovingToGalaxy);
    }

    /// <summary>
    /// Ignored while the ship is returning from a planet, so the return animation is not cut short
    /// by a jump to the new spot.
    /// </summary>
    public void SetupAtNewGalaxy(Vector3 newSpaceshipLocation)
    {
        if (m_currState != State.ReturningFromPlanet)
        {
            transform.position = newSpaceshipLocation;
            transform.rotation = m_acutalDefaultRotation;
            SetState(State.Idle);
        }
    }

    public void MoveToPlanet(Vector3 planetLocation)
    {
        m_movementDestination = planetLocation;
        SetState(State.MovingToPlanet);
        // LookRotation faces the planet, and the extra -90 degree yaw matches the same offset used
        // for steering in Update. Because the rotation is set once here, the ship keeps this
        // heading for the whole approach.
        transform.rotation = Quaternion.LookRotation(planetLocation - transform.position) * Quaternion.Euler(new Vector3(0, -90, 0));
    }

    public void StartInPlanet(Vector3 planetLocation)
    {
        // A zero scale hides the ship while it is treated as already being inside the planet.
        this.transform.localScale = new Vector3(0, 0, 0);
        transform.position = planetLocation;
        SetState(State.SittingAtPlanet);
    }

    public void ReturnFromPlanet(Vector3 endLocation, Vector3 startPosition)
    {
        m_movementDestination = endLocation;
        // The ship is placed at the given start first, so the return glide and its growth are
        // measured from there.
        transform.position = startPosition;
        SetState(State.ReturningFromPlanet);
        this.transform.rotation = Quaternion.LookRotation(endLocation - startPosition) * Quaternion.Euler(new Vector3(0, -90, 0));
    }

    public bool IsTravelingToPlanet()
    {
        return m_currState == State.MovingToPlanet;
    }

    public bool IsRetuningFromPlanet()
    {
        return m_currState == State.ReturningFromPlanet;
    }

    /// <summary>
    /// Holds the setup each state needs on entry. Update depends on this setup, for example on
    /// m_startPosition and the reset timer for the planet glides.
    /// </summary>
    private void SetState(State newState)
    {
        m_currState = newState;
        switch (newState)
        {
            case State.Idle:
                m_startPosition = transform.position;
                // The bob range is set around wherever the ship stands on entering Idle, so the
                // rest point follows each arrival.
                m_endPosition = m_startPosition + new Vector3(0f, m_maxYDiff, 0f);
                m_travelSpeed = 0.0f;
                // 0.01 is the ship's full visible scale. The planet glides scale between 0 and
                // this value.
                this.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
                break;

            case State.MovingToGalaxy:
                transform.rotation = m_acutalDefaultRotation;
                break;

            case State.OrientingCorrectly:
                break;

            case State.MovingToPlanet:
                m_startPosition = transform.position;
                m_timeTowardsPlanetSoFar = 0;
                break;

            case State.SittingAtPlanet:
                this.transform.localScale = new Vector3(0, 0, 0);
                break;

            case State.ReturningFromPlanet:
                m_startPosition = transform.position;
                this.transform.localScale = new Vector3(0, 0, 0);
                m_timeTowardsPlanetSoFar = 0;
                break;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        switch (m_currState)
        {
            case State.Idle:
                if (m_movingTowardsEnd)
                {
                    // Lerp with t = m_idleSpeed * deltaTime covers a small fraction of the
                    // remaining gap each frame, so the motion eases out. For example, 0.1 * 0.016
                    // moves 0.16% of the gap per frame.
                    transform.position = Vector3.Lerp(transform.position, m_endPosition, m_idleSpeed * Time.deltaTime);
                    if ((transform.position - m_endPosition).magnitude < 0.1f)
                    {
                        m_movingTowardsEnd = false;
                    }
                }
                else
                {
                    transform.position = Vector3.Lerp(transform.position, m_startPosition, m_idleSpeed * Time.deltaTime);
                    if ((transform.position - m_startPosition).magnitude < 0.1f)
                    {
                        m_movingTowardsEnd = true;
                    }
                }
                break;

            case State.MovingToGalaxy:

                // exceptionQuat is the +90 degree yaw that cancels the -90 degree offset in
                // idealRotation, so directionFacing points along the ship's real heading.
                Quaternion exceptionQuat = Quaternion.Euler(new Vector3(0, 90, 0));
                Quaternion idealRotation = Quaternion.Euler(new Vector3(0, -90, 0));

                Vector3 totalVecToDest = m_movementDestination - transform.position;
                // Within m_closenessForDestinationReached, the ship stops moving and only turns
                // back to its default facing.
                if (totalVecToDest.magnitude < m_closenessForDestinationReached)
                {
                    SetState(State.OrientingCorrectly);
                }
                else
                {
                    // The turn step is in degrees, scaled by deltaTime * 60 so that at 60 frames
                    // per second it equals m_shipRotationSpeed per frame.
                    transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(totalVecToDest) * idealRotation
                        , m_shipRotationSpeed * Time.deltaTime * 60);

                    // Once the ship is closer than m_maxTravelSpeed units, speed eases toward
                    // zero; otherwise it eases toward the maximum. For example, with a maximum of
                    // 5 the ship starts braking 5 units out.
                    if (totalVecToDest.magnitude < m_maxTravelSpeed)
                    {
                        m_travelSpeed = Mathf.Lerp(m_travelSpeed, 0, m_slowDownRate * Time.deltaTime);
                    }
                    else
                    {
                        m_travelSpeed = Mathf.Lerp(m_travelSpeed, m_maxTravelSpeed, m_speedUpRate * Time.deltaTime);
                    }

                    Vector3 directionFacing = transform.rotation * exceptionQuat * Vector3.forward;
                    // The ship always moves along its current heading, not straight at the target,
                    // so its path curves while it turns.
                    transform.position += m_travelSpeed * Time.deltaTime * directionFacing.normalized;
                }
                break;

            case State.OrientingCorrectly:
                // This turn step is not scaled by deltaTime, so it moves m_shipRotationSpeed
                // degrees each frame, whatever the frame rate.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, m_acutalDefaultRotation, m_shipRotationSpeed);

                // Within 10 degrees of the default facing counts as done. Entering Idle then
                // resets the bob around the current position.
                if (Quaternion.Angle(transform.rotation, m_acutalDefaultRotation) < 10.0f)
                {
                    SetState(State.Idle);
                }
                break;

            case State.MovingToPlanet:

                m_timeTowardsPlanetSoFar += Time.deltaTime;
                // Vector3.Lerp clamps t to 1, so the ship stops exactly on the destination once
                // the time runs out.
                transform.position = Vector3.Lerp(m_startPosition, m_movementDestination, m_timeTowardsPlanetSoFar / m_timeToReachPlanet);

                float distToGalaxy = (transform.position - m_movementDestination).magnitude;
                float totalDistToGalaxy = (m_startPosition - m_movementDestination).magnitude;
                // Remaining distance over total distance shrinks the ship from full size to
                // nothing. For example, halfway there the scale is 0.005.
                float timeScale = distToGalaxy / totalDistToGalaxy;
                this.transform.localScale = new Vector3(0.01f * timeScale, 0.01f * timeScale, 0.01f * timeScale);

                if (m_timeTowardsPlanetSoFar >= m_timeToReachPlanet)
                {
                    SetState(State.SittingAtPlanet);
                }
                break;

            case State.SittingAtPlanet:
                this.transform.localScale = new Vector3(0, 0, 0);
                break;

            case State.ReturningFromPlanet:

                m_timeTowardsPlanetSoFar += Time.deltaTime;
                transform.position = Vector3.Lerp(m_startPosition, m_movementDestination, m_timeTowardsPlanetSoFar / m_timeToReachPlanet);

                float distFromGalaxy = (transform.position - m_movementDestination).magnitude;
                float totalDistFromGalaxy = (m_startPosition - m_movementDestination).magnitude;
                // This is the reverse of the approach: 1 minus the remaining fraction grows the
                // ship from 0 to 0.01 as it leaves the planet.
                float fromTimeScale = Mathf.Abs(1 - distFromGalaxy / totalDistFromGalaxy);
                this.transform.localScale = new Vector3(0.01f * fromTimeScale, 0.01f * fromTimeScale, 0.01f * fromTimeScale);

                // The glide ends once its time has run out, as the approach does; the remaining
                // distance is not tested, since rounding in Lerp can leave a tiny one.
                if (m_timeTowardsPlanetSoFar >= m_timeToReachPlanet)
                {
                    SetState(State.OrientingCorrectly);
                }
                break;
        }
    }
}
