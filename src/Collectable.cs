/*
 * A spinning pickup the player collects by touching it. Collecting it hides it, spawns a plain or
 * multiplied particle effect, plays a sound, reports to the collectables manager and shows a ghost
 * copy if one is set. BeginAbsorption re-shows it and accelerates it toward a destination, telling
 * a SetCheckpoint when it arrives. StartMagnetAbsorb instead pulls it toward the player each
 * frame. Its audio packages are enabled only while its first child renderer is visible.
 */
using UnityEngine;


public class Collectable : MonoBehaviour
{

    [System.Serializable]
    public class SoundEffects
    {
        public AudioPackage m_collectNoise = null;
    }

    public SoundEffects m_soundEffects;

    public float m_SpeedOfRotation = 10;

    public int m_collectablesValue = 1;

    private Vector3 m_rotationAxis;
    private Collider m_collider;
    private Renderer m_renderer;
    public bool m_isFlamingJunk = false;
    private bool m_beingAbsorbed = false;
    private ParticleEmitter[] m_emitters;
    private AudioPackage[] m_audioPackages;
    private SetCheckpoint m_checkpointToInformWhenAbsorbed;
    private Vector3 m_baseRotation;

    private bool m_visiblePrev = false;

    private int m_collectablesIndex = -1;

    public GameObject m_ghostVersion;
    private GameObject m_createdGhostVersion;

    public GameObject m_getParticleEffect = null;
    public GameObject m_getMultipliedParticleEffect = null;

    private Vector3 m_destination = Vector3.zero;
    private Vector3 m_velocity = Vector3.zero;
    private float m_speedIncreaseToDestination = 0.3f;
    private float m_timeBeingAbsorbed = 0.0f;

    private bool m_magnetAbsorb = false;
    private HermesController m_player;
    private Vector3 m_placedPosition;

    void Awake()
    {
        // Built in Awake from the placed position rounded to six decimals, so two collectables at
        // the same rounded position get the same index.
        string hash = System.String.Format("{0:#.######}-{1:#.######}-{2:#.######}",
            transform.position.x,
            transform.position.y,
            transform.position.z);
        m_collectablesIndex = hash.GetHashCode();

    }

    // Use this for initialization
    void Start()
    {
        m_rotationAxis = new Vector3(1.0f, 0.5f, 0.5f);
        // Saved for Reset, which restores the local position after absorption or magnet movement.
        m_placedPosition = transform.localPosition;
        m_collider = GetComponent<Collider>();
        Renderer[] rends = GetComponentsInChildren<Renderer>();
        if (rends.Length > 0)
        {
            m_renderer = rends[0];
        }
        else
        {
            m_renderer = null;
        }
        m_emitters = GetComponentsInChildren<ParticleEmitter>();
        m_audioPackages = GetComponentsInChildren<AudioPackage>();
        m_baseRotation = m_renderer.transform.eulerAngles;

        if (m_ghostVersion)
        {
            // The ghost is made once at the start position and kept inactive until
            // TurnOffCollectable shows it.
            m_createdGhostVersion = (GameObject)Instantiate(m_ghostVersion, transform.position, Quaternion.identity);
            m_createdGhostVersion.SetActiveRecursively(false);
        }
    }


    void OnLevelStart()
    {
        Game.Instance().GetCollectablesManager().RegisterCollectable(this);
    }

    // Update is called once per frame
    void Update()
    {
        bool currentlyVisible = m_renderer.isVisible;
        if (currentlyVisible)
        {
            m_renderer.transform.eulerAngles = m_baseRotation;
            // Rotation is recomputed from the base angles and time since level load rather than
            // accumulated, so skipping invisible frames loses no sync. At speed 10 and 2 s this is
            // (20, 10, 10) degrees.
            m_renderer.transform.Rotate(m_rotationAxis * ((Time.timeSinceLevelLoad) * m_SpeedOfRotation));
        }

        // m_visiblePrev starts false, so the packages are switched only on real visibility
        // changes, including the first visible frame.
        if (m_visiblePrev != currentlyVisible)
        {
            // Need to toggle audio packages
            EnableAudioPackages(currentlyVisible);
            m_visiblePrev = currentlyVisible;
        }

        if (m_beingAbsorbed)
        {
            m_timeBeingAbsorbed += Time.deltaTime;
            Vector3 directionToDest = m_destination - transform.position;
            // Arrival is judged by dropping below the destination's height, not by distance to it.
            if (transform.position.y < m_destination.y)
            {
                TurnOffCollectable();
                m_beingAbsorbed = false;
                if (m_checkpointToInformWhenAbsorbed)
                {
                    m_checkpointToInformWhenAbsorbed.FinishedAbsorbing();
                }
                return;
            }
            // Acceleration grows with time by the factor 1 + 4t. At t = 0.5 s and deltaTime 0.02
            // the velocity gains 0.3 × 3 × 0.02 = 0.018 along the direction. The velocity is added
            // to the position as a per-frame step, unscaled by deltaTime.
            m_velocity += directionToDest.normalized * m_speedIncreaseToDestination * (1.0f + (4.0f * m_timeBeingAbsorbed)) * Time.deltaTime;
            transform.position += m_velocity;
        }

        if (m_player == null)
        {
            // Looked up lazily each frame until found; the explicit cast throws if the controller
            // is some other type.
            m_player = (HermesController)Game.Instance().GetPlayerController();
        }

        if (m_magnetAbsorb == true && m_player != null)
        {
            Vector3 toPlayer = m_player.transform.position - this.transform.position;
            toPlayer.Normalize();
            // Moves a fixed 0.15 units per Update regardless of deltaTime, so at 60 fps the pull
            // is 9 units per second.
            transform.position += toPlayer * m_travelDistancePerUpdate;

        }
    }

    public void BeginAbsorption(Vector3 destination, Vector3 initialVelocity, Vector3 initialPosition)
    {
        BeginAbsorption(destination, initialVelocity, initialPosition, null);
    }

    public void BeginAbsorption(Vector3 destination, Vector3 initialVelocity, Vector3 initialPosition, SetCheckpoint checkpointToNotifyWhenAbsorbed)
    {
        m_timeBeingAbsorbed = 0.0f;
        // Starts 0.2 units above the given position.
        transform.position = initialPosition + new Vector3(0.0f, 0.2f, 0.0f);
        // Only the renderer is re-enabled; the collider is left as it was, so a collected item in
        // flight cannot be collected again.
        m_renderer.enabled = true;
        m_beingAbsorbed = true;
        m_destination = destination;
        m_velocity = initialVelocity;
        SetEmitOnEmitters(true);

        m_checkpointToInformWhenAbsorbed = checkpointToNotifyWhenAbsorbed;
    }

    public void Reset()
    {
        transform.localPosition = m_placedPosition;
        m_collider.enabled = true;
        m_renderer.enabled = true;
        if (m_ghostVersion)
        {
            m_createdGhostVersion.SetActiveRecursively(false);
        }
        SetEmitOnEmitters(true);
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            HermesController hermes = other.GetComponent<HermesController>();
            // Touches during respawn, intro or level swap are ignored and leave the collectable in
            // place.
            if (!hermes.IsRespawning() && !hermes.IsPlayingIntro() && !hermes.IsSwappingLevels())
            {
                if (!hermes.IsScrapMultiplierActivated())
                {
                    if (m_getParticleEffect)
                    {
                        Instantiate(m_getParticleEffect, transform.position, Quaternion.identity);
                    }
                }
                else
                {
                    if (m_getMultipliedParticleEffect)
                    {
                        Instantiate(m_getMultipliedParticleEffect, transform.position, Quaternion.identity);
                    }
                }

                TurnOffCollectable();

                // Stops any magnet pull so the hidden object no longer drifts toward the player.
                m_magnetAbsorb = false;

                if (m_soundEffects.m_collectNoise)
                {
                    // Plays group 0 of the collect package, subject to that package's random start
                    // delay.
                    m_soundEffects.m_collectNoise.PlayIndexed(0);
                }

                Game.Instance().GetCollectablesManager().PlayerGetCollectable(this);

            }

        }
    }

    /// <summary>
    /// Hides the object without deactivating it, so Update keeps running and Reset can bring it
    /// back.
    /// </summary>
    public void TurnOffCollectable()
    {
        m_collider.enabled = false;
        m_renderer.enabled = false;
        SetEmitOnEmitters(false);
        if (m_ghostVersion)
        {
            m_createdGhostVersion.SetActiveRecursively(true);
        }
    }

    public int GetCollectablesIndex()
    {
        return m_collectablesIndex;
    }

    /// <summary>
    /// Shared by every collectable.
    /// </summary>
    private static float m_travelDistancePerUpdate = 0.15f;

    private void EnableAudioPackages(bool on)
    {
        if (m_audioPackages != null && m_audioPackages.Length > 0)
        {
            foreach (AudioPackage ap in m_audioPackages)
            {
                ap.enabled = on;
            }
        }
    }

    private void SetEmitOnEmitters(bool emit)
    {
        if (m_emitters != null && m_emitters.Length > 0)
        {
            foreach (ParticleEmitter e in m_emitters)
            {
                e.emit = emit;
            }
        }
    }

    //==========================_TELEMETRY_EVENTS_==========================
 
    void LevelEnd(LevelEnd levelEnd)
	{
        // A still-enabled collider at level end means the item was never collected; its name and
        // position to four decimals are logged.
        if (m_collider.enabled && !Gamelogger.LoggerDisabled())
        {
            Gamelogger.Log("UngrabbedCollectable", new string[] { name, transform.position.ToString("0.0000") });
        }
	}

    public void StartMagnetAbsorb()
    {
        m_magnetAbsorb = true;
    }
}
