/*
 * Produces a per-frame bit mask of which note divisions (downbeat, half, quarter, eighth,
 * sixteenth) were crossed, at its own tempo. Beat times are measured from the start of the current
 * measure. Nothing is reported until a client calls NotifyNewMeasure, and the next
 * UpdateAfterMetronome call then starts the measure at that moment. Tempo changes from
 * IncreaseBeatsPerMinute and DecreaseBeatsPerMinute wait in a pending value that takes effect only
 * at such a measure start. Clients read the mask with GetBeatsThisUpdate after each
 * UpdateAfterMetronome call, and IsCorrect compares the current tempo with the scene's Metronome,
 * found once in Start.
 */
using UnityEngine;

//
// Using a specialized metronome marker which inherits from MonoBehaviour since
// we cannot add components derived from Component classes, which is what Me-
// tronome inherits from.  We could theoretically give this class a reference to
// a Metronome, but since it is never used outside of the component... within its
// own component, well, that reference would not be useful.
//
[AddComponentMenu("Metronome/LocalMetronome")]
public class LocalMetronome : MonoBehaviour
{
    // Public fields, set within editor.
    public int m_StartingBeatsPerMinute;


    // Internal fields.
    private int m_CurrentBeatsPerMinute;
    private int m_NewBeatsPerMinute;                // when changed, a new measure
                                                    // is added.
    private float m_BeatIncrement;          // delta time between beats (as in
                                            // AudioSettings.dspTime).
    private int m_CurrentBeatsPerMeasure;
    private int m_TicksPerBeat = 4;         // one can only defined as many
                                            // different metronome ticks fits
                                            // in a uint.  The bit pattern
                                            // returned by
                                            // Metronome.currentBeatsThisUpdate
                                            // is defined only for power of two
                                            // ticks.

    private float m_TickIncrement;          // delta time between ticks (as in
                                            // AudioSettings.dspTime).

    private uint m_BeatsThisUpdate;         // bit pattern for each type of beat
                                            // passed between metronome last
                                            // update and metronome current
                                            // update.

    private float m_LastUpdateTime;

    /// <summary>
    /// False until the first measure begins. Until then, UpdateAfterMetronome returns early and the
    /// mask stays 0.
    /// </summary>
    private bool m_FirstMeasureYet;
    /// <summary>
    /// Time.time at which the current measure started. All tick positions are counted from here.
    /// </summary>
    private float m_LastMeasureTime;
    private bool m_NewMeasureNextUpdate;

    private Metronome m_WorldMetronome;


    //
    // Initialization.
    //
    void Start()
    {
        m_WorldMetronome = (Metronome)FindObjectOfType(typeof(Metronome));
        m_CurrentBeatsPerMinute = m_StartingBeatsPerMinute;
        m_NewBeatsPerMinute     = m_StartingBeatsPerMinute;
        // For example, 120 bpm gives a 0.5 s beat and, with 4 ticks per beat, a 0.125 s tick. A
        // tempo of 0 or less makes the increments 0, infinite or negative.
        m_BeatIncrement         = 60.0f / m_CurrentBeatsPerMinute;
        // -1 lies before any Time.time, so a tick falling exactly at the measure start still
        // counts as new.
        m_LastUpdateTime        = -1f;
        m_TickIncrement         = m_BeatIncrement / m_TicksPerBeat;
        m_BeatsThisUpdate       = 0u;
        m_FirstMeasureYet       = false;
    }

    //
    // Continual updates.
    //
    void Update()
    {

    }


    //
    // Client calls this after updating world metronome, so we can be sure to
    // stay synchronized.  Come on, Man... we'll let the world metronome rule
    // us.
    //
    public void UpdateAfterMetronome()
    {
        //
        // See if client wants to change the tempo.  If so, the tempo update is
        // deferred until right after the next measure starts.
        //
        if (m_NewMeasureNextUpdate)
        {
            // The measure restarts at the time of this call, and only here does the pending tempo
            // replace the current one.
            m_LastMeasureTime       = Time.time;
            m_FirstMeasureYet       = true;
            m_CurrentBeatsPerMinute = m_NewBeatsPerMinute;
            m_BeatIncrement         = 60.0f / m_CurrentBeatsPerMinute;
            m_LastUpdateTime        = -1f;
            m_TickIncrement         = m_BeatIncrement / m_TicksPerBeat;
            m_NewMeasureNextUpdate  = false;
        }

        if (!m_FirstMeasureYet)
        {
            return;
        }

        // Reset on every call, so the mask describes only the interval since the previous call.
        m_BeatsThisUpdate = 0u;

        float CurrentTime = Time.time;
        // Time.time earlier than the last call resets the lower bound, so the next tick is not
        // missed.
        if (CurrentTime < m_LastUpdateTime)
            m_LastUpdateTime = -1f;

        // time since last measure, converted to number of ticks
        int tickCount = (int)((CurrentTime - m_LastMeasureTime) / m_TickIncrement);

        // time of most-recent tick
        float mostRecentTickTime = (tickCount * m_TickIncrement) + m_LastMeasureTime;

        // if most recent tick is between our boundaries
        if (mostRecentTickTime <= CurrentTime && mostRecentTickTime > m_LastUpdateTime)
        {
			// With 4 ticks per beat, the divisors are 16, 8, 4, 2 and 1 ticks. tickCount keeps
			// counting from the measure start, so for example tick 8 sets half, quarter, eighth
			// and sixteenth, and tick 16 also sets downbeat.
			if (tickCount % (m_TicksPerBeat*4f) == 0)
			{
		        m_BeatsThisUpdate |= (uint)Metronome.MeasureType.Downbeat;
			}
			if (tickCount % (m_TicksPerBeat*2f) == 0)
			{
                m_BeatsThisUpdate |= (uint)Metronome.MeasureType.HalfNote;
			}
			if (tickCount % (m_TicksPerBeat*1f) == 0)
			{
                m_BeatsThisUpdate |= (uint)Metronome.MeasureType.QuarterNote;
			}
			if (tickCount % (m_TicksPerBeat*.5f) == 0)
			{
                m_BeatsThisUpdate |= (uint)Metronome.MeasureType.EighthNote;
			}
			if (tickCount % (m_TicksPerBeat*.25f) == 0)
			{
		        m_BeatsThisUpdate |= (uint)Metronome.MeasureType.SixteenthNote;
			}
        }

        m_LastUpdateTime = CurrentTime;
    }

    //
    // Accessor.
    //
    public uint GetBeatsThisUpdate()
    {
        return m_BeatsThisUpdate;
    }

    /// <summary>
    /// This changes only the pending tempo, which is applied at the next measure start after
    /// NotifyNewMeasure.
    /// </summary>
    public void IncreaseBeatsPerMinute()
    {
        // Add ten.
        m_NewBeatsPerMinute += 10;
    }

    public void DecreaseBeatsPerMinute()
    {
        // Subtract ten.
        m_NewBeatsPerMinute -= 10;
    }

    /// <summary>
    /// The flag is consumed by the next UpdateAfterMetronome call, which starts the new measure.
    /// </summary>
    public void NotifyNewMeasure()
    {
        // Client notified that they are starting a new measure, finally,
        // nguhm... can change tempo.
        m_NewMeasureNextUpdate = true;
    }

    public bool IsCorrect()
    {
        // Compares the tempo in use, not the pending one. It needs Start to have found a Metronome
        // in the scene.
        return (m_CurrentBeatsPerMinute ==
                m_WorldMetronome.m_BeatsPerMinute);
    }
}
