/*
 * Raises music volume for a fixed window after each checkpoint, while Triggered calls from the
 * OnMetronome base class restart the source.
 */
using UnityEngine;

public class CheckpointMusic : OnMetronome
{

    private AudioSource m_AudioSource;
    public float m_Volume = 0.7f;

    /// <summary>
    /// Length in seconds of the window after a checkpoint during which the music is audible.
    /// </summary>
    private float m_BeatTime = 15f;
    private bool m_BeatOn = false;
    private float m_CountDown;

    // Use this for initialization
    protected override void Start()
    {
        // Cached before base.Start so the source exists before the base class can call Triggered.
        m_AudioSource = GetComponent<AudioSource>();
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (m_Metronome.m_Checkpointed)
        {
            m_AudioSource.volume = m_Volume;
            m_BeatOn = true;
            m_CountDown = 0f;
            // Clearing the shared flag consumes the event, so each checkpoint restarts the 15 s
            // window once.
            m_Metronome.m_Checkpointed = false;
        }
        if (m_BeatOn == true && m_CountDown < m_BeatTime)
        {
            m_CountDown += Time.deltaTime;
        }
        if (m_CountDown >= m_BeatTime)
        {
            // After the window ends the source keeps playing on Triggered but stays muted until
            // the next checkpoint.
            m_AudioSource.volume = 0f;
            m_BeatOn = false;
        }
        base.Update();
    }


    protected override void Triggered()
    {
        m_AudioSource.Play();
    }

}
