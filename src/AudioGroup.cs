/*
 * Inspector-configured set of clips that picks one per Play call: random, random without repeat,
 * sequence or shuffle. The picked clip is assigned to the AudioSource, and the Random_Volume_Pitch
 * component plays it. Init must be called before shuffle mode is used, because it creates the list
 * of played indices.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class AudioGroup
{
	public void Init()
	{
		// -1 means nothing has played yet, so the first Sequence pick is index 0.
		m_lastOne = -1;
		
		if(m_type == EClipPickerType.kClipPickerType_Shuffle)
		{
			m_alreadyPlayedList = new ArrayList();
		}
	}
	
	public void Play(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		if(!audioSource)
			return;
		
		// A group with no clips plays the source's own clip, as AudioPackage.Play does.
		if(m_clipList.Length == 0)
		{
			randomPlayer.Play();
			return;
		}
		
		switch( m_type )
		{
		case EClipPickerType.kClipPickerType_Random:
			PlayRandom(audioSource, randomPlayer);
			break;
		case EClipPickerType.kClipPickerType_Random_Avoid_Last:
			PlayRandomNoLast(audioSource, randomPlayer);
			break;
		case EClipPickerType.kClipPickerType_Sequence:
			PlaySequence(audioSource, randomPlayer);
			break;
		case EClipPickerType.kClipPickerType_Shuffle:
			PlayShuffle(audioSource, randomPlayer);
			break;
		}
	}
	
	public void PlayRandom(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		if(!audioSource)
			return;
		
		int randomIndex = Random.Range(0, this.m_clipList.Length);
		m_lastOne = randomIndex;
		audioSource.clip = m_clipList[ randomIndex ];
		randomPlayer.Play();
	}
	
	public void PlayRandomNoLast(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		if(!audioSource)
			return;
		
		int randomIndex = Random.Range(0, m_clipList.Length);
		// Rerolls until the pick differs from the previous one. With a single clip the repeat is
		// allowed, because otherwise the loop could never end.
		while(randomIndex == m_lastOne && m_clipList.Length > 1)
		{
			randomIndex = Random.Range(0, m_clipList.Length);
		}
		m_lastOne = randomIndex;
		audioSource.clip = m_clipList[ randomIndex ];
		randomPlayer.Play();
	}
	
	public void PlaySequence(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		if(!audioSource)
			return;
		
		// Wraps after the last clip, e.g. with 3 clips the order is 0, 1, 2, 0.
		m_lastOne++;
		if(m_lastOne == m_clipList.Length)
			m_lastOne = 0;
		audioSource.clip = m_clipList[ m_lastOne ];
		randomPlayer.Play();
	}
	
	public void PlayShuffle(AudioSource audioSource, Random_Volume_Pitch randomPlayer)
	{
		if(!audioSource)
			return;
		
		int randomIndex = Random.Range(0, m_clipList.Length);
		// Rerolls over clips already played this round, and also over the last one, so a new round
		// cannot begin with the clip that ended the previous round.
		while((randomIndex == m_lastOne && m_clipList.Length > 1) || m_alreadyPlayedList.Contains(randomIndex))
		{
			randomIndex = Random.Range(0, m_clipList.Length);
		}
		m_lastOne = randomIndex;
		m_alreadyPlayedList.Add(randomIndex);
		// Once every index has been played, the round resets.
		if(m_alreadyPlayedList.Count == m_clipList.Length)
			m_alreadyPlayedList.Clear();
		audioSource.clip = m_clipList[ randomIndex ];
		randomPlayer.Play();
	}
	
	public string m_name = string.Empty;
	public EClipPickerType m_type = EClipPickerType.kClipPickerType_Random;
	public AudioClip[] m_clipList = null;
	private int m_lastOne = -1;
	private ArrayList m_alreadyPlayedList = null;
	
	public enum EClipPickerType
	{
		kClipPickerType_Random = 0,
		kClipPickerType_Random_Avoid_Last = 1,
		kClipPickerType_Shuffle = 2,
		kClipPickerType_Sequence = 3
	}
}
