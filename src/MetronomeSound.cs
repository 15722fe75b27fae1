/*
 * Plays this object's AudioSource each time the inherited OnMetronome beat counting reaches one of
 * its trigger beats.
 */
using UnityEngine;

[AddComponentMenu("Metronome/MetronomeSound")]
public class MetronomeSound : OnMetronome
{
	/// <summary>
	/// The audio package that stores the beat
	/// </summary>
	private AudioSource m_AudioSource;
	
	protected override void Start ()
	{
		m_AudioSource = this.GetComponent<AudioSource>();
		base.Start ();
	}
	
	protected override void Update ()
	{
		base.Update ();
	}
	
	protected override void Triggered ()
	{
		m_AudioSource.Play();
	}
}
