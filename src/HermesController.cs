/*
 * Drives a CharacterController player that switches between a gravity mode (run, jump, fall) and
 * an inertia mode (drift on a stored push vector and bounce off walls), chosen each frame by the
 * Inertia button unless forced. Update runs the base update and the special cases (respawn waits,
 * intro/outro zoom, wall-ignore expiry); if none consumes the frame, it latches jump presses,
 * smooths speed, ticks any power-up, applies gravity and mode switches, tries a grounded jump,
 * carries the player on a platform, then calls Move. OnControllerColliderHit runs during Move and
 * feeds back into the same state: it reflects the push, stops wall-ward motion and picks up
 * platforms. Forces from outside are queued in gravity mode and consumed by the next ApplyGravity.
 * Intro, outro, respawn and wall-ignore flags are folded into m_specialCaseFlag by
 * UpdateSpecialCaseFlag, so each change to them is followed by that call.
 */
using UnityEngine;
using System.Collections.Generic;


[AddComponentMenu("2D Platformer/Platformer Controller")]
[RequireComponent (typeof(CharacterController))]


public class HermesController : PlayerController 
{
    /// <summary>
    /// Optional sound slots; each is tested before PlayIndexed(0) is called, so an empty slot
    /// silences that event.
    /// </summary>
    [System.Serializable] public class SoundEffects
    {
        public AudioPackage m_introNoise = null; // sound that plays at start of the level

        // sounds that play when do different types of thinks
        public AudioPackage m_playerDeath = null;
        public AudioPackage m_playerJump = null;
        public AudioPackage m_playerLand = null;
        public AudioPackage m_playerBounceOffWall = null;
        public AudioPackage m_playerTurnOnGravity = null;
        public AudioPackage m_playerTurnOffGravity = null;

        public AudioPackage m_footstepSound = null;
    }

    public HermesController.SoundEffects m_soundEffects;

	public HermesController.Movement m_movement;
	public HermesController.Jumping m_jump;

	/// <summary>
	/// Grounded state from the previous Update, used to detect the first grounded frame as a
	/// landing.
	/// </summary>
	private bool m_wasGrounded;

	/// <summary>
	/// Platform the player is carried by; m_activeGlobalPlatformPoint holds its position after the
	/// last Move, and the difference to its current position is added to the player next Update.
	/// </summary>
	protected Transform m_activePlatform;
	protected Rigidbody m_activePlatformRigidBody;
	protected Vector3 m_activeGlobalPlatformPoint;
	protected Vector3 m_lastPlatformVelocity;
	protected Vector3 m_platformNormal;
	protected Vector3 m_platformContactPoint;
	protected bool m_areEmittersOn;

	private Transform m_cachedTransform;
	/// <summary>
	/// Only y is read: in gravity mode it adds y * deltaTime * 60 to grounded movement (-0.5 at 60
	/// fps) and raises the grounded launch threshold in ApplyGravity by the same amount.
	/// </summary>
	private Vector3 m_runDownSlopeModifier = new Vector3(0.0f, -0.5f, 0.0f);

    private void FootstepEvent()
    {
        if(m_soundEffects.m_footstepSound)
        {
            m_soundEffects.m_footstepSound.PlayIndexed(0);
        }
    }

	// for now I have moved the static additional modifier to get a 60 fps level is
	// consistent at a variety of speeds
	public static float m_willThinksWeGet60FPSModifier = 1.2f;

	/// <summary>
	/// Stores the current position as the zoom target and moves the player away by m_zoomInOffset;
	/// resetting the timer makes IsPlayingZoomInIntro true, and HandleSpecialUpdateCases then moves
	/// the player back over the following frames.
	/// </summary>
	public void StartIntro()
	{
		m_zoomInDestination = m_cachedTransform.position;
		
		m_cachedTransform.Translate(m_zoomInOffset);

		m_timeSpentOnIntroZoomIn = 0.0f;

		m_playingIntro = true;

		UpdateSpecialCaseFlag();

        if(m_soundEffects.m_introNoise)
        {
            m_soundEffects.m_introNoise.PlayIndexed(0);
        }
	}

	/// <summary>
	/// Clears m_swappingLevels, which StartOutro sets; m_playingOutro is left alone.
	/// </summary>
	public void EndIntro()
	{
		m_playingIntro = false;
		m_swappingLevels = false;

		UpdateSpecialCaseFlag();
	}



	/// <summary>
	/// With the default 1.0 s duration this turns false once the intro frames have added up to 1 s.
	/// </summary>
	public bool IsPlayingZoomInIntro()
	{
		return m_timeSpentOnIntroZoomIn < m_timeForIntroZoomIn;
	}

	public bool IsPlayingIntro()
	{
		return m_playingIntro;
	}



	/// <summary>
	/// Must be paired with UndoIntroCameraPosition: the old position goes into a single slot, so a
	/// second call before undoing overwrites it.
	/// </summary>
	public void SetIntroCameraPosition()
	{
		m_tempOldPosition = m_cachedTransform.position;
		
		m_cachedTransform.position = m_zoomInDestination;
	}



	public void UndoIntroCameraPosition()
	{
		m_cachedTransform.position = m_tempOldPosition;
	}



	/// <summary>
	/// Update returns early through HandleSpecialUpdateCases while the outro flag is set.
	/// </summary>
	public void StartOutro()
	{
		m_playingOutro = true;
		m_swappingLevels = true;

		UpdateSpecialCaseFlag();
	}

	public void EndOutro()
	{
		m_playingOutro = false;

		UpdateSpecialCaseFlag();
	}

	public bool IsPlayingOutro()
	{
		return m_playingOutro;
	}



    public GameObject m_deathParticleEffect = null;
    public GameObject m_wallBounceParticleEffect = null;
    public GameObject m_wallBounceSparksEffect = null;
    public GameObject m_landParticleEffects = null;




	/// <summary>
	/// The direction is taken from the rotation just set, so the stored movement direction matches
	/// the facing.
	/// </summary>
	void Awake ()
	{
		m_cachedTransform = transform;

		m_cachedTransform.rotation = RFMath.kQuatYUp;

		// force it to face the right direction
		m_movement.m_direction = m_cachedTransform.TransformDirection(Vector3.forward);
	}



	/// <summary>
	/// The stored snapshot is what Update, UpdateSmoothedMovementDirection and ApplyGravity read
	/// for buttons, axes and tilt.
	/// </summary>
	protected override void HandleInput( GameInputManager.cInputState input )
	{
		m_inputState = input;
    }

	public void SetForceGravityOff( bool forceGravityOff ) { m_forceGravityOff = forceGravityOff; }

	/// <summary>
	/// Calls must alternate with RemoveForceGravityOn: a second call backs up the already-forced
	/// height and gravity, and the values from before the first call are then gone.
	/// </summary>
	public void ForceGravityOn( float newJumpHeight, float newGravity )
	{
		// backup the orignal values
		m_jumpHeightWas = m_jump.m_height;
		m_gravityWas = m_movement.m_gravity;

		// set the new values
		m_jump.m_height = newJumpHeight;
		m_movement.m_gravity = newGravity;

		m_forceGravityOn = true;
	}

	public void RemoveForceGravityOn()
	{
		// restore the original values
		m_jump.m_height = m_jumpHeightWas;
		m_movement.m_gravity = m_gravityWas;

		m_forceGravityOn = false;
	}

	/// <summary>
	/// Also drops queued forces; with a zero direction Update skips the rotation step until input
	/// or a mode switch sets a direction again.
	/// </summary>
	public void ClearVelocities()
	{
		m_movement.m_verticalSpeed = 0.0f;
		m_movement.m_inAirVelocity = Vector3.zero;
		m_movement.m_speed = 0.0f;
		m_movement.m_velocity = Vector3.zero;
		m_movement.m_direction = Vector3.zero;
		
		
		
		m_jump.m_inertialPush = Vector3.zero;
		m_jump.m_jumping = false;
		
		m_forceImpulseWithGravity = Vector3.zero;
		m_setForces = false;
		m_forceSetWithGravity = Vector3.zero;
	}


	/// <summary>
	/// DontDestroyOnLoad keeps the player object alive when another level is loaded.
	/// </summary>
	public override void Spawn()
	{
		base.Spawn();

		ClearVelocities();

		m_jump.m_inertialPush = Vector3.zero;

		DontDestroyOnLoad( m_cachedTransform.gameObject );
	}



	/// <summary>
	/// Only scales the inertia-mode push; gravity-mode velocities are untouched.
	/// </summary>
	public void MultiplyInertialImpulse( float multiplier )
	{
		m_jump.m_inertialPush *= multiplier;
	}



	/// <summary>
	/// In gravity mode x is the in-air velocity if nonzero, else the ground speed signed by
	/// direction.x; for example inAir.x 0, direction.x -1 and speed 7 give x = -7, and a
	/// direction.x of exactly 0 also takes the negative branch.
	/// </summary>
	public Vector3 GetInertialVelocity()
	{
		if (m_jump.m_isGravityOn)
		{
			Vector3 calculatedInertialVelocity = Vector3.zero;
			
			// x
			if (!RFMath.ApproxEquals(m_movement.m_inAirVelocity.x, 0.0f))
			{
				calculatedInertialVelocity.x = m_movement.m_inAirVelocity.x;
			}
			else if (m_movement.m_direction.x > 0.0f)
			{
				calculatedInertialVelocity.x = m_movement.m_speed;
			}
			else
			{
				calculatedInertialVelocity.x = -m_movement.m_speed;
			}
			
			// y
			calculatedInertialVelocity.y = m_movement.m_verticalSpeed;
			
			return calculatedInertialVelocity;
		}
		else
		{
			return m_jump.m_inertialPush;
		}
	}



	/// <summary>
	/// In gravity mode the impulse is only accumulated; ApplyGravity scales it by frame time, adds
	/// it to the velocities and clears it on its next run.
	/// </summary>
	public void ApplyInertialImpulse( Vector3 inertialImpulse )
	{
		if (m_jump.m_isGravityOn)
		{
			m_forceImpulseWithGravity += inertialImpulse;
		}
		else
		{
			m_jump.m_inertialPush += inertialImpulse;
		}
	}



	/// <summary>
	/// In gravity mode the value is applied on the next ApplyGravity after any queued impulse,
	/// replacing in-air x and vertical speed rather than adding to them.
	/// </summary>
	public void SetInertialPush( Vector3 inertialPush )
	{
		if (m_jump.m_isGravityOn)
		{
			m_setForces = true;
			m_forceSetWithGravity = inertialPush;
		}
		else
		{
			m_jump.m_inertialPush = inertialPush;
		}
	}

	
		
	/// <summary>
	/// Clamps the push, reads input, then updates ground speed, direction and the speed-up
	/// threshold chain; for example a push of (60, 80) has magnitude 100 and is cut to (30, 40) at
	/// the default cap of 50.
	/// </summary>
	protected virtual void UpdateSmoothedMovementDirection()
	{
		if (m_jump.m_inertialPush.magnitude > m_jump.m_maxInertialVelocity)
		{
			m_jump.m_inertialPush = m_jump.m_inertialPush.normalized * m_jump.m_maxInertialVelocity;
		}


		// calculate how to update the speed
		float stickMovement = 0.0f;

		// With tilt controls acceleration.y steers, its sign flipped when acceleration.x is
		// negative; magnitudes within m_tiltDeadZone give no movement.
		if(Game.Instance().IsInTiltControlScheme())
		{
			if (Mathf.Abs( m_inputState.m_acceleration.y ) > m_movement.m_tiltDeadZone)
			{
				if (m_inputState.m_acceleration.x < 0.0f)
				{
					stickMovement = -( m_inputState.m_acceleration.y );
				}
				else
				{
					stickMovement = m_inputState.m_acceleration.y;
				}
			}
		}
		else
		{
			stickMovement = m_inputState.GetAxisRaw( GameInputManager.eAxisType.Horizontal );
		}


		// are the controls locekd at the moment?
		if (!m_canControl)
		{
			stickMovement = 0.0f;
		}

		
		// is the player moving?
		float absMove = Mathf.Abs(stickMovement);
		
		// flag for use in other classes
		m_movement.m_isMoving = (absMove >= 0.1f);
		
		
		
		// Smooth the speed based on the current target direction
		if (m_controller.isGrounded || m_jump.m_isGravityOn)
		{
			m_movement.m_directionWas = m_movement.m_direction;
			
			// only update if the stick is being touched for a cleaner turn
			if (m_movement.m_isMoving)
			{
				m_movement.m_direction = ConvertInputToMovement(stickMovement, 0.0f);
			}
			
			
			
			// hang time calculation
			if (m_controller.isGrounded)
			{
				m_movement.m_hangTime = 0.0f;
			}
			else
			{
				m_movement.m_hangTime += Time.deltaTime;
			}
			
			
			
			
			// Used as a Lerp factor: 5 * (1/60) ≈ 0.083, so grounded speed closes about 8% of the
			// gap to the target each frame at 60 fps.
			float smoothing;
			
			if (m_controller.isGrounded)
			{
				smoothing = m_movement.m_speedSmoothing * Time.deltaTime;
			}
			else
			{
				smoothing = m_movement.m_inAirSpeedSmoothing * Time.deltaTime;
			}
			
			float currentTargetSpeed = 0.0f;
			
			// Target is a fraction of m_runSpeed: full tilt or stick gives 1 * 7 = 7, and a tilt
			// below 0.15 gives 0.2 * 7 = 1.4.
			if (m_movement.m_isMoving)
			{
				if(Game.Instance().IsInTiltControlScheme())
				{
					if (Mathf.Abs(m_inputState.m_acceleration.y) < m_movement.m_tiltRunThreshold)
					{
						currentTargetSpeed = m_movement.m_tiltWalkSpeed;
					}
					else
					{
						currentTargetSpeed = 1.0f; 
					}
				}
				else
				{
					currentTargetSpeed = 1.0f;
				}
			}


			currentTargetSpeed *= m_movement.m_runSpeed;
			
			
			
			// With momentum turning the speed itself carries the sign, so facing left gives a
			// negative target such as -7.
			if (m_movement.m_momentumTurning && m_movement.m_direction.x < 0)
			{
				currentTargetSpeed = -currentTargetSpeed;
			}
			
			// A reversal between frames sets the target to 0, and the snap below then zeroes speed
			// at once.
			if ((m_movement.m_directionWas.x < 0 && m_movement.m_direction.x > 0) ||
			    (m_movement.m_directionWas.x > 0 && m_movement.m_direction.x < 0))
			{
				currentTargetSpeed = 0;
			}
			
			m_movement.m_speed = Mathf.Lerp( m_movement.m_speed, currentTargetSpeed, smoothing );
			
			// Lerp only approaches its target, so a zero target is forced to exact zero here.
			if (RFMath.ApproxEquals( currentTargetSpeed, 0.0f ))
			{
				m_movement.m_speed = 0.0f;
			}

			// Near full speed (|speed| above runSpeed - 0.5, e.g. 6.6 of 7) with unchanged
			// direction, a timer starts from the next entry's m_timeTillSpeedup; when it runs out
			// the index advances, clamped to the last entry. Any other frame resets the index to
			// -1, and an empty array never starts a timer.
			if (m_movement.m_runSpeed - Mathf.Abs( m_movement.m_speed ) < 0.5f && m_movement.m_directionWas == m_movement.m_direction)
			{
				if (m_speedingUp == false)
				{
					int newIndex = m_speedupThresholdsIndex + 1;

					if (newIndex <= m_speedupThresholds.Length - 1)
					{
						m_timeUntilNextThreshold = m_speedupThresholds[newIndex].m_timeTillSpeedup;

						m_speedingUp = true;
					}
				}
				else
				{
					m_timeUntilNextThreshold -= Time.deltaTime;

					if (m_timeUntilNextThreshold <= 0.0f)
					{
						// The timer stays expired while jumping, so the index advances on the
						// first frame after the jump ends.
						if (m_jump.m_jumping)
						{
							// wait until we are off the jump
						}
						else
						{
							m_speedupThresholdsIndex++;

							if (m_speedupThresholdsIndex > m_speedupThresholds.Length - 1)
							{
								m_speedupThresholdsIndex = m_speedupThresholds.Length - 1;
							}

							m_speedingUp = false;
						}
					}
				}
			}
			else
			{
				m_speedingUp = false;

				m_speedupThresholdsIndex = -1;
			}

			m_movement.m_hangTime = 0;
		}
	}
	
	

	/// <summary>
	/// Reached through SendMessage("DidLand") from Update; any fall speed is replaced by one frame
	/// of gravity downward, e.g. -20 * (1/60) ≈ -0.33.
	/// </summary>
	void DidLand()
	{
		m_speedingUp = false;
		m_speedupThresholdsIndex = -1;

		m_movement.m_verticalSpeed = -m_movement.m_gravity * Time.deltaTime;

        if(m_landParticleEffects)
        {
            Instantiate( m_landParticleEffects, m_cachedTransform.position, m_cachedTransform.rotation );
        }

        if(m_soundEffects.m_playerLand)
        {
            m_soundEffects.m_playerLand.PlayIndexed(0);
        }
	}





	/// <summary>
	/// Runs after ApplyGravity. Jumps are at least m_repeatTime (0.6 s) apart, and a press up to
	/// m_timeout (0.15 s) before touching down still counts. The jump inherits the last platform
	/// velocity, and the DidJump message reaches DidJump below, which moves m_lastButtonTime back
	/// so the same press is not reused.
	/// </summary>
	protected virtual void ApplyJumping()
	{
		// Prevent jumping too fast after each other
		if (m_jump.m_lastTime + m_jump.m_repeatTime > Time.time) 
		{
			return;
		}
		
		if (m_controller.isGrounded)
		{
			// Jump
			// - Only when pressing the button down
			// - With a timeout so you can press the button slightly before landing	

			if (m_jump.m_enabled)
			{
				if (Time.time < m_jump.m_lastButtonTime + m_jump.m_timeout) 
				{
					m_movement.m_verticalSpeed = CalculateJumpVerticalSpeed (m_jump.m_height);

					m_movement.m_inAirVelocity = m_lastPlatformVelocity;

					SendMessage( "DidJump", SendMessageOptions.DontRequireReceiver );
				}
			}
		}
	}



	/// <summary>
	/// Applies queued forces, switches between gravity and inertia modes, limits in-air drift, and
	/// integrates gravity with variable-height jumps and a fall-speed clamp.
	/// </summary>
	protected virtual void ApplyGravity ()
	{
		// on a stuttering occasion the fixed delta time might be reset to 0 while deltatime is still
		// ticking over normally which causes the worrying velocity so only recalculate it if the
		// fixed delta time is fine
		if (!RFMath.ApproxEquals(Time.deltaTime, 0.0f) && !RFMath.ApproxEquals(Time.fixedDeltaTime, 0.0f))
		{
			// The impulse is divided by the frame-to-fixed-step ratio and then by
			// m_willThinksWeGet60FPSModifier; with both steps at 1/60 an impulse x of 10 becomes
			// 10 / 1.2 ≈ 8.33, and dt * 60 below is then 1.
			float factor = Time.deltaTime / Time.fixedDeltaTime;
			m_forceImpulseWithGravity /= factor;

			m_forceImpulseWithGravity /= m_willThinksWeGet60FPSModifier;
		}

		if (m_jump.m_isGravityOn)
		{
			m_movement.m_inAirVelocity.x += m_forceImpulseWithGravity.x * Time.deltaTime * 60;
			m_movement.m_verticalSpeed   += m_forceImpulseWithGravity.y * Time.deltaTime * 60;

			// this was a fix for when jumping against a wall, mainly for stuck
			// if the player is currently grounded then set the vertical speed to be only reflective
			if (m_controller.isGrounded)
			{
				m_movement.m_verticalSpeed = m_forceImpulseWithGravity.y * Time.deltaTime * 60;

				if (m_movement.m_verticalSpeed > (m_movement.m_gravity * Time.deltaTime) + (-m_runDownSlopeModifier.y * Time.deltaTime * 60))
				{
					DidJump();
				}
			}

			// A set force is applied after the impulse so it wins; on the ground a y above one
			// frame of gravity counts as a jump.
			if (m_setForces)
			{
				m_movement.m_inAirVelocity.x = m_forceSetWithGravity.x;
				m_movement.m_verticalSpeed   = m_forceSetWithGravity.y;

				if (m_controller.isGrounded)
				{
					if (m_movement.m_verticalSpeed > (m_movement.m_gravity * Time.deltaTime))
					{
						DidJump();
					}
				}
				
				m_setForces = false;
			}
		}
		// Cleared on every call, so an impulse queued before a switch to inertia mode is dropped.
		m_forceImpulseWithGravity = Vector3.zero;





		
		bool pressedJump = false;
		
		pressedJump = m_inputState.GetButton( GameInputManager.eButtonType.Jump );
		
		
		if (!m_canControl)
		{
			pressedJump = false;
		}
		
		
		
		// Fires once per jump, on the first frame vertical speed reaches zero or below.
		if (m_jump.m_jumping && !m_jump.m_reachedApex && m_movement.m_verticalSpeed <= 0.0f)
		{
			m_jump.m_reachedApex = true;
			SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
		}
		
		// Gravity is wanted whenever the Inertia button is not held; the transition runs when the
		// button disagrees with the mode and nothing is forced, or when a forced flag disagrees
		// with the mode.
		bool notSameValues = false;
		notSameValues = m_jump.m_isGravityOn != (!m_inputState.GetButton( GameInputManager.eButtonType.Inertia ));
		
		// force gravity off
		if (notSameValues && !m_forceGravityOff && !m_forceGravityOn ||
			(m_jump.m_isGravityOn && m_forceGravityOff)   || // force is on but not off
			(!m_jump.m_isGravityOn && m_forceGravityOn))     // force is off but not on
		{
			if (m_jump.m_isGravityOn)
			{
				if (m_soundEffects.m_playerTurnOffGravity)
				{
					m_soundEffects.m_playerTurnOffGravity.PlayIndexed(0);
				}

				// Leaving gravity mode: whichever of ground motion or in-air x is larger becomes
				// the push, and the vertical part moves into push.y; for example speed 7 along +x
				// against inAir.x 2 gives push.x 7.
				if ((m_movement.m_direction * m_movement.m_speed).magnitude > Mathf.Abs(m_movement.m_inAirVelocity.x))
				{
					m_movement.m_inAirVelocity.x = 0.0f;
					m_jump.m_inertialPush = m_movement.m_direction * m_movement.m_speed;
					m_jump.m_inertialPush.y += m_movement.m_verticalSpeed + m_movement.m_inAirVelocity.y;
					m_movement.m_verticalSpeed = 0.0f;
				}
				else
				{
					m_jump.m_inertialPush.x = m_movement.m_inAirVelocity.x;
					m_jump.m_inertialPush.y = m_movement.m_verticalSpeed + m_movement.m_inAirVelocity.y;
					m_jump.m_inertialPush.z = 0.0f;
					m_movement.m_verticalSpeed = 0.0f;
				}
			}
			else
			{
				// Entering gravity mode: marking a jump lets Update run the landing logic on
				// touchdown, and the push becomes in-air x and vertical speed with ground speed
				// reset.
				m_jump.m_jumping = true;

				if (m_soundEffects.m_playerTurnOnGravity)
				{
					m_soundEffects.m_playerTurnOnGravity.PlayIndexed(0);
				}

				m_movement.m_inAirVelocity.x = m_jump.m_inertialPush.x;
				m_movement.m_verticalSpeed   = m_jump.m_inertialPush.y;
				m_movement.m_speed = 0.0f;
			}
		}
		
		
		
		// Ground speed cancels in-air x when larger or opposite to the facing; the negative branch
		// covers momentum turning.
		if (m_movement.m_speed > 0.0f)
		{
			// remove any vertical speed - as we go round corners
			if (m_movement.m_speed > Mathf.Abs(m_movement.m_inAirVelocity.x) ||
				(m_movement.m_direction.x > 0 && m_movement.m_inAirVelocity.x < 0) ||
				(m_movement.m_direction.x < 0 && m_movement.m_inAirVelocity.x > 0))
			{
				m_movement.m_inAirVelocity.x = 0;
			}
		}
		else if (m_movement.m_speed < 0.0f)
		{
			if (m_movement.m_speed < m_movement.m_inAirVelocity.x)
			{
				m_movement.m_inAirVelocity.x = 0;
			}
		}
		
		// slow down the inair velocity
		if (m_movement.m_inAirVelocity.x > 0)
		{
			m_movement.m_inAirVelocity.x -= m_jump.m_inAirVelocityFriction * Time.deltaTime;
			m_movement.m_inAirVelocity.x = Mathf.Max(m_movement.m_inAirVelocity.x, 0);
		}
		else
		{
			m_movement.m_inAirVelocity.x += m_jump.m_inAirVelocityFriction * Time.deltaTime;
			m_movement.m_inAirVelocity.x = Mathf.Min(m_movement.m_inAirVelocity.x, 0);
		}


		// Forcing gravity off wins over forcing it on.
		if (m_forceGravityOff)
		{
			m_jump.m_isGravityOn = false;
		}
		else if (m_forceGravityOn)
		{
			m_jump.m_isGravityOn = true;
		}
		else
		{
			m_jump.m_isGravityOn = !m_inputState.GetButton( GameInputManager.eButtonType.Inertia );
		}


		// In inertia mode direction.x follows the sign of push.x (push.x -3 gives -1), or the
		// facing when push.x is about zero.
		if (!m_jump.m_isGravityOn)
		{
			if (RFMath.ApproxEquals( m_jump.m_inertialPush.x, 0.0f ))
			{
				if (m_cachedTransform.forward.x > 0)
				{
					m_movement.m_direction.x = 1;
				}
				else
				{
					m_movement.m_direction.x = -1;
				}
			}
			else
			{
				m_movement.m_direction.x = m_jump.m_inertialPush.x / Mathf.Abs(m_jump.m_inertialPush.x);
			}
		}


		// Holding jump while rising, below take-off height plus m_extraHeight and under no
		// ceiling, skips gravity this frame; with the default extra height of 0 this applies only
		// below the take-off height.
		if (m_jump.m_jumping && m_movement.m_verticalSpeed > 0.0f
			&& pressedJump
			&& m_cachedTransform.position.y
			< m_jump.m_lastStartHeight + m_jump.m_extraHeight
			&& (IsTouchingCeiling() == false))
		{
			return;
		}
		

		
		// Grounded and not jumping, vertical speed is set to a small downward value, at least
		// gravity * 0.01 (0.2 at gravity 20) even on zero-length frames; in inertia mode airborne
		// vertical speed is not integrated.
		if (m_controller.isGrounded && m_jump.m_jumping == false)
		{
			m_movement.m_verticalSpeed = -m_movement.m_gravity * Mathf.Max(Time.deltaTime, 0.01f);
		}
		else
		{
			if (m_jump.m_isGravityOn)
			{
				m_movement.m_verticalSpeed -= m_movement.m_gravity * Time.deltaTime;
			}
		}
		
		m_movement.m_verticalSpeed = Mathf.Max(m_movement.m_verticalSpeed, -m_movement.m_maxFallSpeed);
	}
	
	/// <summary>
	/// From v² = 2gh: height 4 and gravity 20 give sqrt(160) ≈ 12.65.
	/// </summary>
	public float CalculateJumpVerticalSpeed (float targetJumpHeight)
	{
		// From the jump height and gravity we deduce the upwards speed
		// for the character to reach at the apex.
		return Mathf.Sqrt( 2.0f * targetJumpHeight * m_movement.m_gravity);
	}
	
	/// <summary>
	/// Called from ApplyGravity when a force launches the player off the ground, and by the DidJump
	/// message from ApplyJumping; the start height feeds the extra-height hold, and -10 clears the
	/// buffered press.
	/// </summary>
	public virtual void DidJump()
	{
		m_jump.m_jumping = true;
		m_jump.m_reachedApex = false;
		
		m_jump.m_lastTime = Time.time;
		m_jump.m_lastStartHeight = m_cachedTransform.position.y;
		m_jump.m_lastButtonTime = -10;

		if (m_soundEffects.m_playerJump)
		{
            m_soundEffects.m_playerJump.PlayIndexed(0);
		}
	}

	
	/// <summary>
	/// The angle is converted with Rad2Deg, so it is taken as radians; the direction is rotated
	/// about Y by it to match the new plane, and changes up to 0.01 are ignored.
	/// </summary>
	protected override void OnCurrentPlaneChanged( Plane oldPlane, Plane newPlane )
	{
		base.OnCurrentPlaneChanged( oldPlane, newPlane );
		
		
		
		
		float angleChange = RFMath.AngleBetween( oldPlane.normal, newPlane.normal );
		
		if (Mathf.Abs (angleChange) > 0.01f)
		{
			Quaternion rot = Quaternion.Euler( 0.0f, angleChange * Mathf.Rad2Deg, 0.0f );

			Matrix4x4 m = new Matrix4x4();

			m.SetTRS( Vector3.zero, rot, Vector3.one );

			m_movement.m_direction = m * m_movement.m_direction;
		}
	}



	/// <summary>
	/// Returns true when the frame is consumed. Respawn runs in two waits:
	/// m_timeControlsLockedOnRespawn (0.5 s) before base.OnDeath, then
	/// m_timeControlsLockedAfterRespawn (0.1 s) before control returns. At startup both respawn
	/// flags are true and the after-timer starts at 10, so the first frame clears them at once.
	/// </summary>
	bool HandleSpecialUpdateCases()
	{
		// do respawn actions here
		if (m_doneRespawningNextFrame)
		{
			// wait a couple of frames so that the player doesnt just land in mid-air, kind of solves problem
			// of going off high platforms on respawn
			m_timeControlsLockedAfter += Time.deltaTime;
			
			if (m_timeControlsLockedAfter > m_timeControlsLockedAfterRespawn)
			{
				m_respawning = false;
				m_doneRespawningNextFrame = false;

				UpdateSpecialCaseFlag();
			}
			
			return true;
		}

		
		if (m_respawning)
		{
			// do respawn locks here
			// sets up the rotation when the player respawns
			m_cachedTransform.rotation = RFMath.kQuatYUp;
			

			// if respawining ignore
			m_timeControlsLocked += Time.deltaTime;
			
			// if you are still waiting return
			if (m_timeControlsLocked < m_timeControlsLockedOnRespawn)
			{
				return true;
			}

			base.OnDeath();
			
			m_doneRespawningNextFrame = true;
			m_timeControlsLockedAfter = 0.0f;


			UpdateSpecialCaseFlag();
			
			return true;
		}

		if (m_playingIntro || m_playingOutro)
		{
			// do zoom in intro
			// do with zoom in time a lot shorter and have any extra time spent on the zoom in time
			if (IsPlayingZoomInIntro())
			{
				m_timeSpentOnIntroZoomIn += Time.deltaTime;
				
				// The zoom ends 0.2 s early: with a 1.0 s duration mod is 0.8, and at 0.4 s the
				// fraction is 0.4 / 0.8 = 0.5, halfway; from 0.8 s the position is no longer set.
				float mod = m_timeForIntroZoomIn - 0.2f;
				
				if (m_timeSpentOnIntroZoomIn < mod)
				{
					m_cachedTransform.position = Vector3.Lerp(m_zoomInDestination + m_zoomInOffset, m_zoomInDestination, Mathf.Abs(1.0f - (mod - m_timeSpentOnIntroZoomIn) / (mod) ));
				}
			}

			m_cachedTransform.rotation = RFMath.kQuatYUp;

			UpdateSpecialCaseFlag();
			
			return true;
		}

		// The ignored wall is released once the collider centre is more than
		// m_distanceToIgnoreWall (0.7) from the contact point; this case never consumes the frame.
		if (m_jump.m_ignoreWall != null)
		{
			float dist = (m_jump.m_pointOfContact - collider.bounds.center).magnitude;
			
			if (dist > m_jump.m_distanceToIgnoreWall)
			{
				m_jump.m_ignoreWall = null;

				UpdateSpecialCaseFlag();
			}
		}

		return false;
	}



	/// <summary>
	/// Caches whether HandleSpecialUpdateCases needs to run, so Update skips it on ordinary frames.
	/// </summary>
	void UpdateSpecialCaseFlag()
	{
		if (m_playingIntro      ||
		    m_playingOutro      ||
		    m_respawning        ||
		    m_doneRespawningNextFrame ||
		    m_jump.m_ignoreWall != null)
		{
			m_specialCaseFlag = true;
		}
		else
		{
			m_specialCaseFlag = false;
		}
    }



	/// <summary>
	/// The step order matters: gravity and mode switches run before the grounded jump, and the
	/// platform is dropped before Move so that only a contact during Move keeps it.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		if (m_specialCaseFlag && HandleSpecialUpdateCases())
		{
			// break from the main routine if a special case has happened
			return;
		}



		// set next depending on button state
		if (m_inputState.GetButton( GameInputManager.eButtonType.Jump ))
		{
			if (m_canControl == true &&
			    m_jump.stillHoldingJump == false)
			{
				m_jump.m_lastButtonTime = Time.time;	// remember last jump press

				m_jump.stillHoldingJump = true;
			}
		}
		else
		{
			m_jump.stillHoldingJump = false;
		}

		
		UpdateSmoothedMovementDirection( );

		if (m_powerUpAbility != null)
		{
			m_powerUpAbility.OnUpdate( this );
		}
		
		ApplyGravity ();

		ApplyJumping ();
		
		// Moving platform support
		if (m_activePlatform != null)
		{
			// Moves the player by the platform's displacement since the last Move; velocity is
			// taken from it only when m_useActivePlatformVelocity is set.
			Vector3 newGlobalPlatformPoint = m_activePlatform.position;

			Vector3 moveDistance = (newGlobalPlatformPoint - m_activeGlobalPlatformPoint);

			m_cachedTransform.position += moveDistance;

			if (m_jump.m_useActivePlatformVelocity)
			{
				m_lastPlatformVelocity = (m_activePlatform.position - m_activeGlobalPlatformPoint) / Time.deltaTime;
			}
        }
        else
        {
            m_lastPlatformVelocity = Vector3.zero;
        }
		
		
		
		
		if (!m_onATreadmill)
		{
			SetActivePlatform( null );
		}






		// Taken after the platform carry, so m_velocity reflects only the controller's own
		// movement.
		Vector3 oldChangeInPosition = m_cachedTransform.position;

		Vector3 controllerMoveChange = Vector3.zero;

        // Moving the controller
		if (m_jump.m_isGravityOn == false)
		{
			controllerMoveChange = m_jump.m_inertialPush;
		}
		else
		{
            if (m_controller.isGrounded)
            {
				controllerMoveChange = m_movement.m_direction * m_movement.m_speed;
				controllerMoveChange.y += m_runDownSlopeModifier.y * Time.deltaTime * 60 + m_movement.m_inAirVelocity.y + m_movement.m_verticalSpeed;
            }
            else if ((m_movement.m_direction * m_movement.m_speed).magnitude > Mathf.Abs(m_movement.m_inAirVelocity.x))
            {
				controllerMoveChange = m_movement.m_direction * m_movement.m_speed;
				m_movement.m_inAirVelocity.x = 0.0f;
				controllerMoveChange.y += m_movement.m_inAirVelocity.y + m_movement.m_verticalSpeed;
            }
            else
            {
				controllerMoveChange.x = m_movement.m_inAirVelocity.x;
				controllerMoveChange.y = m_movement.m_verticalSpeed + m_movement.m_inAirVelocity.y;
            }
		}

		// Scales the velocity to this frame's displacement.
		controllerMoveChange *= Time.deltaTime;
		
		m_movement.m_collisionFlags = m_controller.Move( (controllerMoveChange) );

		// this was added for when you pick up powerups; a paused frame keeps the last velocity
		if (Time.deltaTime > 0.0f)
			m_movement.m_velocity = (transform.position - oldChangeInPosition) / Time.deltaTime;
		
		
		
        if (m_activePlatform != null)
        {
			// Records the platform position after Move as the base for next frame's carry, and
			// presses a rigidbody platform along its negative normal with m_weight (3) at the
			// contact point.
			m_activeGlobalPlatformPoint = m_activePlatform.position;
			
			if (m_activePlatformRigidBody != null)
			{
				m_activePlatformRigidBody.AddForceAtPosition(-m_platformNormal.normalized * m_weight, m_platformContactPoint);
			}
        }
		
		
		
		
		

		// rotation has to be done to make sure that we turn away from faster speeds nicely
		// dont want the player to instantly flip their direction and slow then move away
		if (m_movement.m_direction.sqrMagnitude > 0.01f)
		{
			m_cachedTransform.rotation = Quaternion.Slerp( m_cachedTransform.rotation, 
			                                        Quaternion.LookRotation( m_movement.m_direction ), 
			                                        Time.deltaTime * m_movement.m_rotationSmoothing );
		}


		// condition for DidLand() is that we have only just gone for being grounded, so we should run
		// the landing functions as we just begun
		if (m_controller.isGrounded)
		{
			m_movement.m_inAirVelocity = Vector3.zero;

			if (m_wasGrounded == false)
			{				
				if (m_jump.m_isGravityOn)
				{
					m_jump.m_jumping = false;

					SendMessage( "DidLand", SendMessageOptions.DontRequireReceiver );
			
					// easy solution to momentum problem - set the turning direction to be equal to the current
					// direction only if there is a direction
					Vector3 newDirection = m_movement.m_direction * m_movement.m_speed + m_movement.m_inAirVelocity;
					
					// don't make direction ambigious
					if (newDirection.sqrMagnitude > 0.01f)
					{
						m_movement.m_direction = newDirection.normalized;
					}
				}
			}
		}

		
		m_wasGrounded = m_controller.isGrounded;
		
		// Handle idle
		if (RFMath.ApproxEquals(Time.deltaTime, 0.0f))
		{
			m_wasGrounded = true; 
		}
	}
	

	/// <summary>
	/// Unity calls this for each contact during m_controller.Move. Physics floaters are pushed
	/// first, then ceiling and wall contacts adjust speed, special walls are notified, inertia mode
	/// reflects the push, and a downward landing on a flat top sets the active platform.
	/// </summary>
	protected virtual void OnControllerColliderHit (ControllerColliderHit hit)
	{
		PhysicsFloater physicsFloater = hit.collider.GetComponent<PhysicsFloater>();
		
		if (physicsFloater != null)
		{
			Vector3 forceToAdd = Vector3.zero;
			
			// Gravity mode pushes only with motion components aimed into the surface, scaled 20;
			// inertia mode pushes with the whole push if aimed into it, scaled 10, and then stops
			// without bouncing.
			if (m_jump.m_isGravityOn == true)
			{
				// Hit a wall from gravity
				if (Vector3.Dot(m_movement.m_direction, hit.normal) < 0)
				{
					forceToAdd.x = m_movement.m_direction.x * m_movement.m_speed;
				}
				
				m_kVerticalSpeedCachedVector.y = m_movement.m_verticalSpeed;

				if (Vector3.Dot (m_kVerticalSpeedCachedVector, hit.normal) < 0)
				{
					forceToAdd.y = m_movement.m_verticalSpeed;
				}
				
				forceToAdd *= 20.0f;
			}
			else
			{
				// Hit a wall with inertia
				if (Vector3.Dot(m_jump.m_inertialPush, hit.normal) < 0)
				{
					forceToAdd = m_jump.m_inertialPush;
				}
				
				forceToAdd *= 10.0f;
			}
			
			physicsFloater.GetRigidbody().AddForceAtPosition( forceToAdd, hit.point );

			if (!m_jump.m_isGravityOn)
			{
				return;
			}
		}


		// A downward-facing normal is a ceiling hit; setting vertical speed to -1 starts the fall.
		if (m_jump.m_isGravityOn)
		{
			if (hit.normal.y < -0.2f)
			{
				m_movement.m_verticalSpeed = -1.0f;
				m_movement.m_inAirVelocity.y = -1.0f;
			}
		}
		
		// slow down forward momentum
		bool shouldForceInAirVelocityZero = false;
		shouldForceInAirVelocityZero = m_jump.m_isGravityOn && hit.normal.x > 0.2f && ((m_movement.m_inAirVelocity.x < 0.0f) || (m_movement.m_speed > 0.0f && m_movement.m_direction.x < 0.0f));
		shouldForceInAirVelocityZero = shouldForceInAirVelocityZero || (hit.normal.x < -0.2f && ((m_movement.m_inAirVelocity.x > 0.0f) || (m_movement.m_speed > 0.0f && m_movement.m_direction.x > 0.0f)));

		if (shouldForceInAirVelocityZero == true)
		{
			m_movement.m_inAirVelocity.x = 0.0f;

			m_movement.m_speed = 0.0f;
		}
		




		// Special walls get the contact point and a WallHit message; non-reflecting ones end
		// handling here, so there is no bounce and no platform pickup.
		SpecialWall wall = hit.collider.GetComponent<SpecialWall>();
		bool hitSpecialWall = false;

		if (wall != null)
		{
			hitSpecialWall = true;
			m_jump.m_pointOfContact = hit.point;
			
			hit.collider.SendMessage( "WallHit", this );
			
			m_jump.m_timeWallIgnored = 0.0f;
			
			// breaker mode, coud for fall through
			if (!wall.DoesReflect())
			{
				return;
			}
		}

		


		// force the player to bounce off a wall (rather than rub along it like in the default character controller)
		if (!m_jump.m_isGravityOn && m_jump.m_ignoreWall != hit.collider.transform)
		{
			// in air
			if (m_controller.isGrounded == true)
			{
				// A grounded contact with an upward normal only sets push.y to 0.1 instead of
				// reflecting.
				if (hit.normal.y > 0.0f)
				{
					m_jump.m_inertialPush.y = 0.1f;
					return;
				}
			}

			Vector3 reflectDirection = ReflectVectorOverNormal( m_jump.m_inertialPush, hit.normal );


			// The reflection is kept only if it points away from the surface.
			if (Vector3.Dot( reflectDirection, hit.normal ) > 0.0f)
			{
				m_jump.m_inertialPush = reflectDirection;
			}

			m_jump.m_ignoreWall = hit.collider.transform;
			UpdateSpecialCaseFlag( );
			m_jump.m_pointOfContact = hit.point;
			m_jump.m_timeWallIgnored = 0.0f;
			
			if (hitSpecialWall == false)
			{
				if (m_soundEffects.m_playerBounceOffWall)
				{
                    m_soundEffects.m_playerBounceOffWall.PlayIndexed(0);
				}
			}
			
			if (m_wallBounceParticleEffect)
			{
				GameObject particleHit = (GameObject)Instantiate( m_wallBounceParticleEffect, m_cachedTransform.position, m_cachedTransform.rotation );
				// The bounce prefab needs a ForceFieldReflect in its children for this call.
				particleHit.GetComponentInChildren<ForceFieldReflect>().OrientToWall(hit.normal, m_cachedTransform);
			}
				
			if (m_wallBounceSparksEffect)
			{
				Instantiate( m_wallBounceSparksEffect, hit.point, m_cachedTransform.rotation );
			}

        }

        // Moving down onto a nearly flat top (both components beyond 0.9) makes that collider the
        // platform to ride.
        if (hit.moveDirection.y < -0.9f)
        {
			if (hit.normal.y > 0.9f)
			{
				SetActivePlatform( hit.collider.transform );
				m_platformNormal = hit.normal;
				m_platformContactPoint = hit.point;
			}
		}
	}

	/// <summary>
	/// With unit v and n and d = -v·n, removing the normal part and adding it again gives v -
	/// 2(v·n)n at the original length; push (3,-4) against normal (0,1) gives (3,4). A zero vector
	/// returns zero.
	/// </summary>
	protected Vector3 ReflectVectorOverNormal( Vector3 vector, Vector3 normal )
	{
		float length = vector.magnitude;

		normal = normal.normalized;
		vector = vector.normalized;


		float dot = -Vector3.Dot( vector, normal );

		Vector3 alongWall = normal * dot + vector;
		Vector3 reflected = alongWall + dot * normal;

		return reflected * length;
	}

	/// <summary>
	/// With m_onATreadmill the current level is reloaded; otherwise the respawn wait starts, though
	/// HandleSpecialUpdateCases resets the rotation to RFMath.kQuatYUp on each respawn frame.
	/// </summary>
	protected override void OnDeath()
	{
		if (m_soundEffects.m_playerDeath)
		{
            m_soundEffects.m_playerDeath.PlayIndexed(0);
		}

		if (m_deathParticleEffect)
		{
			Instantiate( m_deathParticleEffect, m_cachedTransform.position + m_OnDeathVector, m_cachedTransform.rotation );
		}

		// this is a special code for demo to reset the whole level when you die
		if (m_onATreadmill)
		{
			Game.Instance().LoadLevel( Application.loadedLevelName );
		}
		else
		{
			m_respawning = true;
			m_timeControlsLocked = 0.0f;
			
			// sets up the rotation when the player respawns
			m_cachedTransform.rotation = Quaternion.Euler(m_OnDeathVectorEuler);


			UpdateSpecialCaseFlag();
		}
	}


	private Vector3 m_OnDeathVector = new Vector3(0, 0.5f, 0);
	private Vector3 m_OnDeathVectorEuler = new Vector3(0, 180, 0);

	public Transform GetActivePlatform() { return m_activePlatform; }
    /// <summary>
    /// Setting the same platform again is a no-op, so the rigidbody lookup runs only on a change;
    /// the rigidbody field is read only while a platform is set.
    /// </summary>
    public void SetActivePlatform(Transform platformIn)
    {
		if (platformIn == m_activePlatform)
		{
			return;
		}

        m_activePlatform = platformIn;

        if (m_activePlatform)
        {
			m_activePlatformRigidBody = m_activePlatform.GetComponent<Rigidbody>();
        }
        else
        {
			m_activePlatform = null;
        }
	}

	/// <summary>
	/// Shifts the recorded base, so next Update's carry is reduced by the same amount.
	/// </summary>
	public void AdjustActivePlatformPoint( Vector3 adjustment ) { m_activeGlobalPlatformPoint += adjustment; }

	public bool IsRespawning() { return m_respawning; }

	public bool IsSwappingLevels() { return m_swappingLevels; }

	/// <summary>
	/// Absolute value, since speed is negative when momentum turning faces left.
	/// </summary>
	public float GetSpeed() { return Mathf.Abs(m_movement.m_speed); }
    public virtual Vector3 GetVelocity() { return m_movement.m_velocity; }
    public bool IsMoving() { return m_movement.m_isMoving; }
    public bool IsJumping() { return m_jump.m_jumping; }

	/// <summary>
	/// Read from the flags of the last Move.
	/// </summary>
	public bool IsTouchingCeiling() { return (m_movement.m_collisionFlags & CollisionFlags.Above) != 0; }

	public Vector3 GetDirection() { return m_movement.m_direction; }
	
	public float GetHangTime() { return m_movement.m_hangTime; }

	
	public float m_weight = 3.0f;

	/// <summary>
	/// -1 means no speed-up threshold has been reached; it is reset on landing and when
	/// near-full-speed running stops.
	/// </summary>
	protected int m_speedupThresholdsIndex = -1;
	
	protected float m_timeUntilNextThreshold = 100.0f;
	
	
	
	/// <summary>
	/// Inspector tuning plus NonSerialized runtime state; m_speed is positive unless
	/// m_momentumTurning, when its sign gives the direction.
	/// </summary>
	[System.Serializable] public class Movement
	{
		// horizontal
		public float m_walkSpeed = 2.0f;


		public float m_runSpeed = 7.0f;
		public float m_runStickThreshold = 0.8f;

		public float m_inAirControlAcceleration = 1.0f;
		
		
		
		// vertical
		public float m_gravity = 20.0f;
		public float m_maxFallSpeed = 20.0f;
		
		

		// smoothing
		public float m_speedSmoothing = 5.0f;
		public float m_inAirSpeedSmoothing = 3.0f;
		
		public float m_rotationSmoothing = 10.0f;
		
		
		
		// movement
		public bool m_momentumTurning = false;
		
		
		
		// animation states
		[System.NonSerialized] public float m_verticalSpeed = 0.0f;
		[System.NonSerialized] public float m_speed = 0.0f;
		[System.NonSerialized] public Vector3 m_direction = Vector3.zero;
		[System.NonSerialized] public Vector3 m_directionWas = Vector3.zero;
		[System.NonSerialized] public bool m_isMoving = false;
		
		[System.NonSerialized] public CollisionFlags m_collisionFlags;
		
		[System.NonSerialized] public Vector3 m_velocity = Vector3.zero;
		[System.NonSerialized] public Vector3 m_inAirVelocity = Vector3.zero;
		
		
		[System.NonSerialized] public float m_hangTime = 0.0f;





		
		// accelerometer controls
		[System.NonSerialized] public float m_tiltRunThreshold = 0.15f;
		[System.NonSerialized] public float m_tiltWalkSpeed = 0.2f;
		[System.NonSerialized] public float m_tiltDeadZone = 0.01f;
	}


	[System.NonSerialized] Vector3 m_kVerticalSpeedCachedVector = new Vector3(0.0f, 0.0f, 0.0f);


	
	/// <summary>
	/// m_isGravityOn false means inertia mode, where m_inertialPush is the velocity used for Move
	/// and the bounce.
	/// </summary>
	[System.Serializable] public class Jumping
	{
		public bool m_enabled = true;
		
		public float m_height = 4.0f;
		
		public float m_extraHeight = 0.0f;

		// air controls
		public float m_inAirVelocityFriction = 0.2f;
		
		public float m_maxInertialVelocity = 50.0f;
		[System.NonSerialized] public bool m_isGravityOn = true;
		[System.NonSerialized] public Vector3 m_inertialPush = Vector3.zero;

		[System.NonSerialized] public float m_timeWallIgnored;
		public float m_timeToIgnoreWall = 0.2f;

		public float m_distanceToIgnoreWall = 0.7f;
		
		[System.NonSerialized] public Vector3 m_pointOfContact;

		[System.NonSerialized] public Transform m_ignoreWall;

		public bool m_useActivePlatformVelocity = false;
		
		[System.NonSerialized] public float m_repeatTime = 0.6f;

		[System.NonSerialized] public float m_timeout = 0.15f;
		
		
		/// <summary>
		/// -10 keeps the jump buffer empty at start: Time.time &lt; -10 + 0.15 never holds.
		/// </summary>
		[System.NonSerialized] public float m_lastButtonTime = -10.0f;
		[System.NonSerialized] public float m_lastTime = -1.0f;
		
		[System.NonSerialized] public bool m_jumping = false;
		
		[System.NonSerialized] public bool m_reachedApex = false;
		
		public float m_lastStartHeight;
		
		/// <summary>
		/// Edge detector for the jump button, cleared on the first frame it is up.
		/// </summary>
		[System.NonSerialized] public bool stillHoldingJump = false;
	}

	/// <summary>
	/// Each entry's m_timeTillSpeedup is the wait before the chain advances to it.
	/// </summary>
	[System.Serializable] public class SpeedupThresholds
	{
		public float m_timeTillSpeedup;
		public float m_newSpeed;
	}


	public SpeedupThresholds[] m_speedupThresholds;
	protected bool m_speedingUp = false;


	bool m_forceGravityOff = false;
	bool m_forceGravityOn = false;
	float m_jumpHeightWas = 0.0f;
	float m_gravityWas = 0.0f;



    /// <summary>
    /// Keeps the platform across frames instead of dropping it before Move, and turns death into a
    /// level reload.
    /// </summary>
    public bool m_onATreadmill = false;




    // ------------
    public float m_forcesDrag = 2.0f;
	
	
	
	// intro stuff
	[System.NonSerialized] private float m_timeSpentOnIntroZoomIn = 0.0f;
	public float m_timeForIntroZoomIn = 1.0f;
	public Vector3 m_zoomInOffset = Vector3.zero;
	private Vector3 m_zoomInDestination = Vector3.zero;
	
	private Vector3 m_tempOldPosition = Vector3.zero;
	
	bool m_playingIntro = false;
	bool m_playingOutro = false;


	
	
	/// <summary>
	/// Respawn timers; the locked timer is reset to 0 on death, and the after-timer starts at 10 so
	/// the startup respawn ends on the first frame.
	/// </summary>
	public float m_timeControlsLockedOnRespawn = 0.5f;
	private float m_timeControlsLocked = 10.0f;
	
	public float m_timeControlsLockedAfterRespawn = 0.1f;
	private float m_timeControlsLockedAfter = 10.0f;
	
	bool m_respawning = true;					// default to start
	bool m_doneRespawningNextFrame = true;		// good for starting the game
	
	
	
	bool m_swappingLevels = true;
	
	
	
	
	/// <summary>
	/// Gravity-mode force queue: the impulse accumulates and m_forceSetWithGravity applies once
	/// while m_setForces is set; ApplyGravity consumes both.
	/// </summary>
	bool m_setForces = false;
	
	private Vector3 m_forceImpulseWithGravity = Vector3.zero;
	
	
	private Vector3 m_forceSetWithGravity = Vector3.zero;
	
	
	
	/// <summary>
	/// Starts true so the first Update runs the startup respawn handling.
	/// </summary>
	private bool m_specialCaseFlag = true;


	#region POWERU P
	
	
	/// <summary>
	/// Ends any current ability first, then takes the first child component with a matching name,
	/// inactive children included; if none matches, it logs an error and leaves no ability set.
	/// Update calls OnUpdate on the ability only on frames not consumed by a special case.
	/// </summary>
	public void GivePowerUpAbility( string powerUpName )
	{
		EndPowerUpAbility( );
		
		PowerUpAbility[] powerUps = GetComponentsInChildren< PowerUpAbility >( true );

		foreach ( PowerUpAbility p in powerUps )
		{
			if ( p.GetName() == powerUpName )
			{
				m_powerUpAbility = p;
				break;
			}
		}
		
		if ( m_powerUpAbility == null )
		{
		    Debug.LogError( "Failed to find PowerUpAbility component named " + powerUpName );
			return;
		}
		
		m_powerUpAbility.OnStart( this );
	}
	
	
	public PowerUpAbility GetPowerUpAbility()
	{
		return m_powerUpAbility;
	}
	
	
	/// <summary>
	/// Clearing the field stops the per-frame OnUpdate calls from Update.
	/// </summary>
	public void EndPowerUpAbility ()
	{
		if ( m_powerUpAbility == null )
			return;
		
		m_powerUpAbility.OnStop( this );
		
		m_powerUpAbility = null;
	}
	#endregion
	
	
	
	private bool m_InvinicibilityActivated = false;
	private bool m_ScrapMultiplierActivated = false;
	private bool m_ForceFieldBreakerActivated = false;
	private bool m_MagnetActivated = false;
	private PowerUpAbility m_powerUpAbility;
	
	public GameObject m_magnetEffect;

	public GameObject m_getSmallCollectableParticle;
	public GameObject m_getLargeCollectableParticle;
	
	
	public GameObject m_forceFieldBreakerEffect;
	public GameObject m_invincibilityEffect;
	public GameObject m_scrapMultiplierEffect;
	private GameInputManager.cInputState m_inputState;

	#region POWER UPS
	/// <summary>
	/// Searches the whole scene (FindObjectsOfType returns active objects only) and makes the box
	/// collider, or failing that the mesh collider, of each DamagePlayerListener solid instead of a
	/// trigger; objects created later are not changed.
	/// </summary>
	public void ActivateInvincibility()
	{
		m_invincibilityEffect.SetActiveRecursively(true);
		
		GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		
		List<DamagePlayerListener> enemyList = new List<DamagePlayerListener>();
		
		m_InvinicibilityActivated = true;
		
		foreach(GameObject g in allObjects)
		{
			DamagePlayerListener enemy = g.GetComponent<DamagePlayerListener>();
		
			if(enemy != null)
			{
				enemyList.Add(enemy);
			}
		}
		
		foreach(DamagePlayerListener enemy in enemyList)
		{
			BoxCollider box = enemy.GetComponent<BoxCollider>();

			if(box != null)
			{
				box.isTrigger = false;
			}
			else
			{
				MeshCollider mesh = enemy.GetComponent<MeshCollider>();
				
				if(mesh != null)
				{
			 		mesh.isTrigger = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the same colliders back to triggers whatever they were before activation.
	/// </summary>
	public void DeActivateInvincibility()
	{
		m_invincibilityEffect.SetActiveRecursively(false);
		
		GameObject[] allObjects = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		
		List<DamagePlayerListener> enemyList = new List<DamagePlayerListener>();
		
		m_InvinicibilityActivated = false;
		
		foreach(GameObject g in allObjects)
		{
			DamagePlayerListener enemy = g.GetComponent<DamagePlayerListener>();
		
			if(enemy != null)
			{
				enemyList.Add(enemy);
			}
		}
		
		foreach(DamagePlayerListener enemy in enemyList)
		{
			BoxCollider box = enemy.GetComponent<BoxCollider>();
			if(box != null)
			{
				box.isTrigger = true;
			}
			else
			{
				MeshCollider mesh = enemy.GetComponent<MeshCollider>();
				
				if(mesh != null)
				{
			 		mesh.isTrigger = true;
				}
			}
		}
	}
	
	public bool IsInvinicibilityActivated()
	{
		return m_InvinicibilityActivated;
	}
	
	/// <summary>
	/// The effect object must be assigned; the flag is only read through IsMagnetActivated.
	/// </summary>
	public void ActivateMagnet()
	{
		m_magnetEffect.SetActiveRecursively(true);
		
		m_MagnetActivated = true;
	}
	
	public void DeActivateMagnet()
	{
		m_magnetEffect.SetActiveRecursively(false);
		
		m_MagnetActivated = false;
	}
	
	public bool IsMagnetActivated()
	{
		return m_MagnetActivated;
	}
	
	/// <summary>
	/// Also switches the multiplier on in the game's collectables manager; the deactivate call
	/// switches it off.
	/// </summary>
	public void ActivateScrapMultiplier()
	{
		m_scrapMultiplierEffect.SetActiveRecursively(true);
		
		Game.Instance().GetCollectablesManager().TurnMultiplierOn();
		
		m_ScrapMultiplierActivated = true;
	}
	
	public void DeActivateScrapMultiplier()
	{
		m_scrapMultiplierEffect.SetActiveRecursively(false);
		
		
		Game.Instance().GetCollectablesManager().TurnMultiplierOff();
		
		m_ScrapMultiplierActivated = false;
	}
	
	public bool IsScrapMultiplierActivated()
	{
		return m_ScrapMultiplierActivated;
	}
	
	public void ActivateForceFieldBreaker()
	{
		m_forceFieldBreakerEffect.SetActiveRecursively(true);
		
		m_ForceFieldBreakerActivated = true;
	}
	
	public void DeActivateForceFieldBreaker()
	{
		m_forceFieldBreakerEffect.SetActiveRecursively(false);
		
		m_ForceFieldBreakerActivated = false;
	}
	
	public bool IsForceFieldBreakerActivated()
	{
		return m_ForceFieldBreakerActivated;
	}
	
	public bool IsAnyPowerupActive()
	{
		return IsForceFieldBreakerActivated() || IsInvinicibilityActivated() || IsMagnetActivated() ||IsScrapMultiplierActivated();
	}
	
	/// <summary>
	/// Runs each deactivation even for inactive power-ups, so invincibility's scene scan and
	/// trigger reset always happen.
	/// </summary>
	public void DeActivateAllPowerups()
	{
		DeActivateInvincibility();
		DeActivateMagnet();
		DeActivateScrapMultiplier();
		DeActivateForceFieldBreaker();
	}
	#endregion
	
}
