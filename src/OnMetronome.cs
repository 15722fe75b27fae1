/*
 * Base for objects that act on chosen beats of the Metronome. Start builds a one-bit mask for the
 * note length it listens to, plus a list of 1-based beat numbers within a period of
 * m_MeasuresPerPeriod measures. Each LateUpdate reads the frame's beat mask from the global
 * Metronome, or from an assigned LocalMetronome until that one reports IsCorrect. Whole notes
 * advance the measure and period counters, and matching beats advance m_BeatCount. Triggered,
 * which subclasses override, runs when the count is in the list and the object is on.
 */
using UnityEngine;
using System.Collections;

public class OnMetronome : MonoBehaviour
{
	public enum ERelevantBeats
	{
		Whole,
		Half,
		Quarter,
		Eighth,
		Sixteenth,
		Count
	}
	
	/// <summary>
	/// What resolution beat we should be affected by
	/// </summary>
	public ERelevantBeats m_RelevantBeats = ERelevantBeats.Whole;
	
	/// <summary>
	/// What is the incriment of measures we should wait between being triggered
	/// The period is wholenotes per period
	/// </summary>
	public int m_MeasuresPerPeriod = 1;
	
	/// <summary>
	/// Comma-separated beat numbers within a period. For example "1,3" fires on the first and third
	/// relevant beats. Each entry goes through int.Parse in Start, so a non-numeric entry throws
	/// there.
	/// </summary>
	public string m_TriggerBeats;
	/// <summary>
	/// The current trigger beats we have
	/// </summary>
	protected ArrayList m_RelevantBeatCounts;
	
	/// <summary>
	/// A bit mask that show what beats we are concerned with
	/// </summary>
	private uint m_RelevantBeatsMask;

	/// <summary>
	/// Whether or not at some point we passed a measure
	/// </summary>
	private bool m_FirstMeasureYet;
	protected Metronome m_Metronome;

	/// <summary>
	/// Whole notes counted within the current period, from 1 to m_MeasuresPerPeriod.
	/// </summary>
	private int m_MeasureCount;
	
	/// <summary>
	/// Relevant beats counted since the period began. It is incremented before the lookup, so the
	/// first beat of a period is 1.
	/// </summary>
	public int m_BeatCount;
	
	/// <summary>
	/// determines whether we need to react to the first beat
	/// </summary>
	public bool m_StartOn = true;
	public bool m_CurrentlyOn;
	
	/// <summary>
	/// This flag determines whether m_Metronome can correctly tell me the time
	/// or if we need to use a locally placed m_LocalMetronome to tell us
	/// </summary>
	public LocalMetronome m_LocalMetronome = null;
	/// <summary>
	/// A list set through SetRelevantBeatsCount waits here until the next whole note, so a change
	/// never takes effect mid-measure.
	/// </summary>
	private bool m_ChangeRelevantBeatCountsOnNewMeasure = false;
	private ArrayList m_newRelevantBeatCounts;
	
	public ArrayList GetRelevantBeatsCount()
	{
		// While a change is pending, callers get the list that will apply from the next measure.
		if (m_ChangeRelevantBeatCountsOnNewMeasure)
		{
			return m_newRelevantBeatCounts;
		}
		return m_RelevantBeatCounts;
	}
	
	public void SetRelevantBeatsCount(ArrayList newRelevantBeatsCount)
	{
		m_newRelevantBeatCounts = newRelevantBeatsCount;
		m_ChangeRelevantBeatCountsOnNewMeasure = true;
	}
	
	protected virtual void Start()
	{
		m_RelevantBeatCounts = new ArrayList();
		m_Metronome = (Metronome)Object.FindObjectOfType(typeof(Metronome));
		m_MeasureCount = 0;
		m_BeatCount = 0;
		m_CurrentlyOn = m_StartOn;
		
		if (m_Metronome == null)
		{
			Debug.LogError("No metronome placed in this level");	
		}
		
		switch(m_RelevantBeats)
		{
			case ERelevantBeats.Whole:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Whole;
				break;
			case ERelevantBeats.Half: 
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Half;
				break;
			case ERelevantBeats.Quarter:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Quarter;
				break;
			case ERelevantBeats.Eighth:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Eighth;
				break;
			case ERelevantBeats.Sixteenth:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Sixteenth;
				break;
		}
		
		// Splits on commas by hand. For "2,4,10", commas at index 1 and 3 yield 2 and 4, and the
		// tail after the loop yields 10.
		if (m_TriggerBeats != string.Empty)
		{
			int entryStart = 0;
			string output;
			for (int index = 0; index < m_TriggerBeats.Length; index++)
			{
				if (m_TriggerBeats[index] == ',')
				{
					output = m_TriggerBeats.Substring(entryStart, index - entryStart);
					m_RelevantBeatCounts.Add(int.Parse(output));
					entryStart = index + 1;
				}
			}
			//put the last value which doesn't have a comma after it
			output = m_TriggerBeats.Substring(entryStart, m_TriggerBeats.Length - entryStart);
			m_RelevantBeatCounts.Add(int.Parse(output));
		}
		else // fall back on our measures per period and the relevant beats of the metronome to determine when we are going to trigger stuff
		{
			// Without an explicit list, every relevant beat in the period triggers. For example,
			// Quarter with 2 measures per period gives 8 beats and the list 1..8.
			int triggersInPeriod = 1;
			switch(m_RelevantBeats)
			{
			case ERelevantBeats.Whole:
				triggersInPeriod = 1 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Half:
				triggersInPeriod = 2 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Quarter:
				triggersInPeriod = 4 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Eighth:
				triggersInPeriod = 8 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Sixteenth:
				triggersInPeriod = 16 * m_MeasuresPerPeriod;
				break;
			}
		
			for (int index = 1; index <= triggersInPeriod; index++)
			{
				m_RelevantBeatCounts.Add(index);
			}
		}
	}

	protected virtual void Update()
	{
	}
	
	protected virtual void LateUpdate()
	{
		// Once the local metronome reports it is correct, it is dropped for good and the global
		// Metronome is used from then on.
		if (m_LocalMetronome && m_LocalMetronome.IsCorrect())
		{
			m_LocalMetronome = null;
		}
		uint curBeats = GetBeatsThisUpdate();
		
		if ((curBeats & (1 << (int)OnMetronome.ERelevantBeats.Whole)) != 0)
		{	
			// The period resets on the downbeat after its last measure. With 2 measures per
			// period, m_MeasureCount runs 1, 2, 1, 2 and m_BeatCount restarts at every odd
			// measure.
			if (m_MeasureCount == m_MeasuresPerPeriod)
			{
				m_BeatCount = 0;
				m_MeasureCount = 0;
			}
			
			m_MeasureCount++;
			NewMeasure();
			
			m_FirstMeasureYet = true;
		}
		
		// This runs after the whole-note block, and a downbeat carries every bit. So the downbeat
		// itself counts as beat 1 of the new period. Beats heard before the first downbeat are
		// ignored.
		if (m_FirstMeasureYet && (curBeats & m_RelevantBeatsMask) != 0)
		{
			m_BeatCount++;
			
			if (m_RelevantBeatCounts.Contains(m_BeatCount) && m_CurrentlyOn)
			{
				Triggered();
			}
		}
	}
	
	protected void NewMeasure()
	{
		if (m_ChangeRelevantBeatCountsOnNewMeasure)
		{
			m_ChangeRelevantBeatCountsOnNewMeasure = false;
			m_RelevantBeatCounts = m_newRelevantBeatCounts;			
		}
	}
	
	protected virtual void Triggered()
	{
		
	}
	
	/// <summary>
	/// Replaces the list at once with a copy, unlike SetRelevantBeatsCount, which waits for the
	/// next measure.
	/// </summary>
	public void SetNewTriggerBeats(ArrayList beatsIn)
	{
		m_RelevantBeatCounts = new ArrayList(beatsIn);
	}
	
	public virtual void TurnOn()
	{
		m_CurrentlyOn = true;
	}
	public virtual void TurnOff()
	{
		m_CurrentlyOn = false;
	}
	
	private uint GetBeatsThisUpdate()
	{
		// A LocalMetronome takes precedence while one is assigned.
		if (m_LocalMetronome)
		{
			return m_LocalMetronome.GetBeatsThisUpdate();
		}
		else
		{
			return m_Metronome.GetBeatsThisUpdate();
		}
	}
	
		/// <summary>
	/// Speeds up which beats do we care about trigger length, make so we have triggers more often
	/// </summary>
	public void IncreaseReleventBeatSpeed()
	{
		// Sixteenth is the finest resolution, and Count only marks the end of the enum.
		if ((int)m_RelevantBeats + 1 == (int)ERelevantBeats.Count)
		{
			return;	
		}
		
		m_RelevantBeats = m_RelevantBeats + 1;
		switch(m_RelevantBeats)
		{
			case ERelevantBeats.Whole:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Whole;
				break;
			case ERelevantBeats.Half: 
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Half;
				break;
			case ERelevantBeats.Quarter:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Quarter;
				break;
			case ERelevantBeats.Eighth:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Eighth;
				break;
			case ERelevantBeats.Sixteenth:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Sixteenth;
				break;
		}
		
		// Only lists built from m_MeasuresPerPeriod are extended here. A list given in
		// m_TriggerBeats keeps its beat numbers, which now count the new resolution.
		if (m_TriggerBeats == string.Empty)
		{
			int triggersInPeriod = 1;
			switch(m_RelevantBeats)
			{
			case ERelevantBeats.Whole:
				triggersInPeriod = 1 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Half:
				triggersInPeriod = 2 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Quarter:
				triggersInPeriod = 4 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Eighth:
				triggersInPeriod = 8 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Sixteenth:
				triggersInPeriod = 16 * m_MeasuresPerPeriod;
				break;
			}
			
			for (int index = 1; index <= triggersInPeriod; index++)
			{
				m_RelevantBeatCounts.Add(index);
			}
		}
	}
	
	/// <summary>
	/// Slows down which beats do we care about trigger length, make so we have triggers less often
	/// </summary>
	public void DecreaseReleventBeatSpeed()
	{
		// Whole is the coarsest resolution, so this stops there.
		if (m_RelevantBeats == ERelevantBeats.Whole)
		{
			return;	
		}
		
		m_RelevantBeats = m_RelevantBeats - 1;
		switch(m_RelevantBeats)
		{
			case ERelevantBeats.Whole:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Whole;
				break;
			case ERelevantBeats.Half: 
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Half;
				break;
			case ERelevantBeats.Quarter:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Quarter;
				break;
			case ERelevantBeats.Eighth:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Eighth;
				break;
			case ERelevantBeats.Sixteenth:
				m_RelevantBeatsMask = 1 << (int)OnMetronome.ERelevantBeats.Sixteenth;
				break;
		}
		
		if (m_TriggerBeats == string.Empty)
		{
			int triggersInPeriod = 1;
			switch(m_RelevantBeats)
			{
			case ERelevantBeats.Whole:
				triggersInPeriod = 1 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Half:
				triggersInPeriod = 2 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Quarter:
				triggersInPeriod = 4 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Eighth:
				triggersInPeriod = 8 * m_MeasuresPerPeriod;
				break;
			case ERelevantBeats.Sixteenth:
				triggersInPeriod = 16 * m_MeasuresPerPeriod;
				break;
			}
			
			for (int index = 1; index <= triggersInPeriod; index++)
			{
				m_RelevantBeatCounts.Add(index);
			}
		}
	}
}
