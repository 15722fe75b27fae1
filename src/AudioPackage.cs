/*
 * Plays one of several AudioGroups through this GameObject's single AudioSource, using the sibling
 * Random_Volume_Pitch for volume and pitch variation. PlayIndexed can hold playback back by a
 * random delay that Update counts down. Stop either halts the source at once or arms a linear fade
 * to silence that Update drives frame by frame. Update also watches isPlaying and calls Stop when
 * it turns false. Start must run before any play call, because it caches both components and
 * initializes every group.
 */
using System;
using UnityEngine;

// Audio Package is a collection of audio sources, and their random player scripts
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(Random_Volume_Pitch))]
public class AudioPackage : MonoBehaviour
{
    public AudioGroup[] m_audioGroups;
    public float m_fadeOutTime = 1.0f;
    public bool m_fadeOut;

    private bool m_hasBegunFadingOut;
    private float m_timeFadedOutSoFar;
    /// <summary>
    /// Starting volume of a fade; Stop resets it to 1, so a fade always runs down from full volume
    /// whatever the source's volume was before.
    /// </summary>
    private float m_fadeOutMaxVolume = 1.0f;

    public float m_minRandomStartDelay;
    public float m_maxRandomStartDelay;
    /// <summary>
    /// Seconds left before the deferred group plays; only meaningful while m_waitingToPlay is true.
    /// </summary>
    private float m_randomStartDelay;
    
    private bool m_waitingToPlay;
    private AudioGroup m_whatToPlayAfterDelay;
    private AudioSource m_audioSource;
    private Random_Volume_Pitch m_randomPlayer;
    private bool m_previousIsPlaying;

    private void Start()
    {
        m_audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
        m_randomPlayer = GetComponent(typeof(Random_Volume_Pitch)) as Random_Volume_Pitch;
        foreach (AudioGroup ag in m_audioGroups)
        {
            ag.Init();
        }

        // Seeding the previous state here keeps the first Update from seeing a false
        // playing-to-stopped edge.
        m_previousIsPlaying = IsPlaying();
        
    }

    public bool IsPlaying()
    {
        return m_audioSource.isPlaying;
    }

    // The purpose is to not stop a sound that is still fading out or waiting to play, which could cause sounds to cut off
    public bool CanBeDisabled()
    {
        if (m_fadeOut && m_hasBegunFadingOut && m_timeFadedOutSoFar < m_fadeOutTime)
        {
            // Cannot be disabled if fading out but not completed
            return false;
        }
        if (m_waitingToPlay)
        {
            // Cannot be disabled if waiting for a random delay
            return false;
        }

        return true;
    }

    private void Update()
    {
        bool currIsPlaying = m_audioSource.isPlaying;
        // Reacts only on the frame playback changes from playing to stopped; with m_fadeOut set,
        // that Stop call arms a fade even after the clip ended on its own.
        if (currIsPlaying != m_previousIsPlaying)
        {
            if (!currIsPlaying)
            {
                // Just stopped
                Stop();
            }
        }

        if (m_fadeOut && m_hasBegunFadingOut && m_timeFadedOutSoFar < m_fadeOutTime)
        {
            m_timeFadedOutSoFar += Time.deltaTime;
            // Mathf.Lerp clamps the fraction to 0..1. With m_fadeOutTime 1 and 0.25 s elapsed the
            // volume is 0.75; once elapsed reaches 1 it is 0 and the source is stopped.
            float timePercentage = m_timeFadedOutSoFar / m_fadeOutTime;
            m_audioSource.audio.volume = Mathf.Lerp(m_fadeOutMaxVolume, 0.0f, timePercentage);
            if (m_audioSource.audio.volume <= 0.0f)
            {
                m_audioSource.Stop();
            }
        }

        if (m_waitingToPlay)
        {
            m_randomStartDelay -= Time.deltaTime;
            if (m_randomStartDelay <= 0.0f)
            {
                m_waitingToPlay = false;
                m_whatToPlayAfterDelay.Play(m_audioSource, m_randomPlayer);
            }
        }
        
        m_previousIsPlaying = currIsPlaying;
    }

    public void Stop()
    {
        if (m_fadeOut)
        {
            m_hasBegunFadingOut = true;
            m_fadeOutMaxVolume = 1.0f;

            m_timeFadedOutSoFar = 0.0f;
        }
        else
        {
            m_audioSource.Stop();
        }
    }

    public void PlayIndexed(int index)
    {
        m_timeFadedOutSoFar = 0.0f;
        m_hasBegunFadingOut = false;

        // Random.value lies in 0..1, so with min 0.2 and max 1.0 a value of 0.5 gives a 0.6 s
        // delay. With both at 0 the group plays at once.
        m_randomStartDelay = m_minRandomStartDelay + UnityEngine.Random.value * (m_maxRandomStartDelay - m_minRandomStartDelay);
        if (m_randomStartDelay <= 0.0f)
        {
            // An index outside m_audioGroups throws IndexOutOfRangeException.
            m_audioGroups[index].Play(m_audioSource, m_randomPlayer);
        }
        else
        {
            m_whatToPlayAfterDelay = m_audioGroups[index];
            m_waitingToPlay = true;
        }
    }

    public void Play(AudioGroup ag)
    {
        m_timeFadedOutSoFar = 0.0f;
        m_hasBegunFadingOut = false;

        // A group with no clips falls back to Random_Volume_Pitch, which replays whatever clip the
        // source already holds at a randomized volume and pitch.
        if (ag.m_clipList.Length == 0)
        {
            m_randomPlayer.Play();
        }
        else
        {
            ag.Play(m_audioSource, m_randomPlayer);
        }
    }

    private void PlayAudioGroupEvent(string audioGroupName)
    {
        m_timeFadedOutSoFar = 0.0f;
        m_hasBegunFadingOut = false;

        // Names match case-insensitively and the first match wins. If nothing matches, nothing
        // plays, although the fade state above has still been reset. A null name throws on
        // ToLower.
        audioGroupName = audioGroupName.ToLower();

        foreach (AudioGroup ag in m_audioGroups)
        {
            if (ag.m_name.ToLower() == audioGroupName)
            {
                Play(ag);
                return;
            }
        }
    }
}
