/*
 * Plays a looping soundtrack and turns its playback position, not frame time, into beat events.
 * Each frame Update converts AudioSource.time into a tick index and sets one bit per note length
 * (the bit index is the OnMetronome.ERelevantBeats value) for every length that falls on that
 * tick. OnMetronome components read that mask through GetBeatsThisUpdate in their LateUpdate,
 * which Unity runs after every Update, so they see the mask built this frame. The LocalMetronome
 * objects found at Start are notified each frame after the mask is built.
 */
using UnityEngine;

/// <summary>
/// The metronome plays nice with everything
/// It actually plays an audio clip, and calibrates a timeline around the clip it plays
/// This allows us to have a hard set beat independent of frame rate
/// </summary>
[AddComponentMenu("Metronome/Metronome")]
public class Metronome : MonoBehaviour
{
	// the bits of GetBeatsThisUpdate as flags (LocalMetronome builds its mask with these)
	public enum MeasureType : uint
	{
		Downbeat		= 1u << (int)OnMetronome.ERelevantBeats.Whole,
		HalfNote		= 1u << (int)OnMetronome.ERelevantBeats.Half,
		QuarterNote		= 1u << (int)OnMetronome.ERelevantBeats.Quarter,
		EighthNote		= 1u << (int)OnMetronome.ERelevantBeats.Eighth,
		SixteenthNote	= 1u << (int)OnMetronome.ERelevantBeats.Sixteenth,
	}
	
	/// <summary>
	/// How many beats per minute we want
	/// </summary>
	public int m_BeatsPerMinute = 60;
	
	/// <summary>
	/// the amount seconds passed in a beat
	/// </summary>
	private float m_BeatIncrement;
	
	/// <summary>
	/// Number of ticks in a beat. The more ticks in a beat,
	/// the more precise your measurements will be
	/// </summary>
	private int m_TicksPerBeat = 4;
	
	/// <summary>
	/// The amount of seconds passed in a beat tick
	/// </summary>
	private float m_TickIncrement;
	
	/// <summary>
	/// A bit mask representing what beats occured during this pass
	/// 15th bit=16th beat
	/// 7th bit=8th beat
	/// </summary>
	private uint m_BeatsThisUpdate;

	/// <summary>
	/// Last time we did an update. This may be a little useless
	/// </summary>
	private float m_LastUpdateTime;

	/// <summary>
	/// Whether this checkpoint has been hit already or not
	/// </summary>
	public bool m_Checkpointed;
	
	/// <summary>
	/// The audio package that stores the beat
	/// </summary>
	private AudioSource m_AudioSource;
	
	/// <summary>
	/// First delay before the music begins playing
	/// </summary>
	private float m_FirstUpdateDelay;
	
	/// <summary>
	/// Whether or not this is the first delay
	/// </summary>
	private bool m_FirstUpdate;
	
	/// <summary>
	/// Gathered once in Start, so LocalMetronomes created later are never notified; destroyed ones
	/// fail the null check in Update and are skipped.
	/// </summary>
	private Object[] m_LocalMetronomes;
	
	// Use this for initialization
	private void Start()
	{
		m_AudioSource = this.GetComponent<AudioSource>();
		
		if (!m_AudioSource)
		{
			Debug.LogError("Metronome not given an music track");	
		}
		m_AudioSource.loop = true;
	
		// Seconds per beat: 60 BPM gives 1.0 s and 120 BPM gives 0.5 s. With four ticks per beat,
		// a tick at 60 BPM is 0.25 s.
		m_BeatIncrement = 60.0f / (float)m_BeatsPerMinute;
		m_LastUpdateTime = -1.0f;
		m_TickIncrement = m_BeatIncrement / m_TicksPerBeat;
		m_BeatsThisUpdate = 0;
		// Playback starts 0.1 s after Start. Until then Update returns early, so the mask stays
		// zero and no subscriber sees a beat.
		m_FirstUpdateDelay = 0.1f + Time.time;
		m_FirstUpdate = true;
		
		m_LocalMetronomes = Object.FindObjectsOfType(typeof(LocalMetronome));
	}
	
	// Update is called once per frame
	private void Update()
	{
		m_BeatsThisUpdate = 0;
		bool NewMeasure = false;
		
		if (m_FirstUpdate)
		{
			if (m_FirstUpdateDelay < Time.time)
			{
				m_FirstUpdate = false;
				m_AudioSource.Play();
				m_LastUpdateTime = -1.0f;
			}
			else
			{
				return;
			}
		}
		
		float time = m_AudioSource.time;
		
		if (time < m_LastUpdateTime) // we know this happens when loop restarts
		{
			// Resetting to -1 lets tick 0 of the new loop pass the "newer than the last update"
			// test below.
			m_LastUpdateTime = -1.0f;
		}
		
		// Example at 60 BPM: time 2.1 s gives tick 8 at 2.0 s. 8 is not a multiple of 16, so there
		// is no Whole bit, but it sets Half (8), Quarter (4), Eighth (2) and Sixteenth (1).
		int currentTick = (int)(time / m_TickIncrement);
		float currentTickTime = currentTick * m_TickIncrement;
		// A tick fires only on the first frame whose audio time reaches it. If one frame jumps
		// past several ticks, only the latest of them is examined.
		if (currentTickTime <= time && currentTickTime > m_LastUpdateTime)
		{
			// The divisors are counted in ticks: a whole note is 16 ticks, a half 8, a quarter 4,
			// an eighth 2 and a sixteenth 1. Tick 0 of a measure is a multiple of all of them, so
			// a downbeat sets every bit at once.
			float divisor = (float)m_TicksPerBeat * 4.0f;
			if ((currentTick % divisor) == 0)
			{
				m_BeatsThisUpdate |= (uint)(1 << (int)OnMetronome.ERelevantBeats.Whole);
				NewMeasure = true;
			}
			
			divisor = (float)m_TicksPerBeat * 2.0f;
			if ((currentTick % divisor) == 0)
			{
				m_BeatsThisUpdate |= (uint)(1 << (int)OnMetronome.ERelevantBeats.Half);
			}
			
			divisor = (float)m_TicksPerBeat * 1.0f;
			if ((currentTick % divisor) == 0)
			{
				m_BeatsThisUpdate |= (uint)(1 << (int)OnMetronome.ERelevantBeats.Quarter);
			}
			
			divisor = (float)m_TicksPerBeat * 0.5f;
			if ((currentTick % divisor) == 0)
			{
				m_BeatsThisUpdate |= (uint)(1 << (int)OnMetronome.ERelevantBeats.Eighth);
			}
			
			divisor = (float)m_TicksPerBeat * 0.25f;
			if ((currentTick % divisor) == 0)
			{
				m_BeatsThisUpdate |= (uint)(1 << (int)OnMetronome.ERelevantBeats.Sixteenth);
			}
		}
		
		m_LastUpdateTime = time;
		
		// This runs every frame after the mask is set, so each LocalMetronome gets
		// NotifyNewMeasure before its UpdateAfterMetronome on downbeat frames.
		for (int localIndex = 0; localIndex < m_LocalMetronomes.Length; localIndex++)
		{
			LocalMetronome curMetronome = (LocalMetronome)m_LocalMetronomes[localIndex];
			if (curMetronome)
			{
				if (NewMeasure)
				{
					curMetronome.NotifyNewMeasure();
				}
				curMetronome.UpdateAfterMetronome();
			}
		}
	}
	
	public uint GetBeatsThisUpdate()
	{
		return m_BeatsThisUpdate;
	}
	
		/// <summary>
	/// How far we are from the nearest relevent beat. is not an absolute value, so is negative when we are prior or positive when we are after a beat
	/// </summary>
	/// <param name="beatsIn">
	/// A <see cref="OnMetronome.ERelevantBeats"/>
	/// </param>
	public float DistanceToClosestBeat(OnMetronome.ERelevantBeats beatsIn)
	{
		// Reads the live audio time, not the per-frame snapshot. Example for Quarter at 60 BPM: at
		// 3.3 s the distances are 0.3 and -0.7, so it returns 0.3; at 3.8 s they are 0.8 and -0.2,
		// so it returns -0.2.
		float increments = m_BeatIncrement;
		switch (beatsIn)
		{
		case OnMetronome.ERelevantBeats.Whole:
			increments = m_BeatIncrement * 4;
			break;
		case OnMetronome.ERelevantBeats.Half:
			increments = m_BeatIncrement * 2;
			break;
		case OnMetronome.ERelevantBeats.Quarter:
			increments = m_BeatIncrement;
			break;
		case OnMetronome.ERelevantBeats.Eighth:
			increments = m_BeatIncrement * 0.5f;
			break;
		case OnMetronome.ERelevantBeats.Sixteenth:
			increments = m_BeatIncrement * 0.25f;
			break;
		}
		
		float time 	   = m_AudioSource.time;
		int currentBeat = (int)(time / increments);
		
		float currentReleventTime = currentBeat * increments;
		float nextReleventTime = (currentBeat + 1) * increments;
		float distanceToCurrent = time - currentReleventTime;
		float distanceToNext = time - nextReleventTime;
		
		if (Mathf.Abs(distanceToCurrent) < Mathf.Abs(distanceToNext))
		{
			return distanceToCurrent;	
		}
		else
		{
			return distanceToNext;
		}
	}
	
	/// <summary>
	/// Only sets the public flag; nothing in this class reads it.
	/// </summary>
	public void CheckpointMusic()
	{
		m_Checkpointed = true;
	}
}
