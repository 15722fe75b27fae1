using UnityEngine;

public enum CurveType
{
	Linear,
	Squared
}

public class Loop_Player : MonoBehaviour {

	public AudioSource start;
	public float delayTimeStart;	// time sound will be delayed before playing
	public float fadeInTimeStart; 	// time sound will take to fade in
	public CurveType startCurveIn;

	public AudioSource loop;
	public float delayTimeLoop;		// time sound will be delayed before playing
	public float fadeInTimeLoop; 	// time sound will take to fade in
	public CurveType loopCurveIn;
	public float fadeOutTimeLoop;	// time loop will take to fade out
	public CurveType loopCurveOut;
	
	public AudioSource end;
	public float delayTimeEnd;		// time sound will be delayed before playing
	public float fadeInTimeEnd; 	// time sound will take to fade in
	public CurveType endCurveIn;
	
	private float startAudioVolume; // volume of start sound
	private float loopAudioVolume; 	// volume of loop sound
	private float endAudioVolume;	// volume of end sound
	
	private float delayTimeStartElapsed; // how long has start sound been delayed so far
	private float fadeInTimeStartElapsed;	// how long has all the start sound faded in for
	private bool startFinished;
	
	private float delayTimeLoopElapsed; // how long has loop sound been delayed so far
	private float fadeInTimeLoopElapsed;	// how long has all the loop sound faded in for
	private float fadeOutTimeLoopElapsed;	// how long has loop sound faded out for
	private bool loopFadeInFinished;
	private bool loopFadeOutFinished;
	private bool loopFadeOutStarted;

	private float delayTimeEndElapsed; // how long has end sound been delayed so far
	private float fadeInTimeEndElapsed;	// how long has all the end sound faded in for
	private bool endFinished;
	
	void Start ()
	{
		if (start != null)
		{
			startAudioVolume = start.volume;
			if (fadeInTimeStart > 0)
				start.volume = 0;		// if fading in set the audio source volume to 0
		}
		if (loop != null)
		{
			loopAudioVolume = loop.volume;
			loop.loop = true;
			if (fadeInTimeLoop > 0)
				loop.volume = 0;		// if fading in set the audio source volume to 0
		}
		if (end != null)
		{
			endAudioVolume = end.volume;
			if (fadeInTimeEnd > 0)
				end.volume = 0;		// if fading in set the audio source volume to 0
		}
		Play();
	}
	
	void Play()
	{
	}
	
	void Update () 
	{
		if (start)
		{
			if (delayTimeStartElapsed <= delayTimeStart)
			{
				// Time has not yet elapsed
				delayTimeStartElapsed += Time.deltaTime;
				if (start)
				{
					if (delayTimeStartElapsed > delayTimeStart)
					{
						start.Play();
					}
				}
			}
			else if (fadeInTimeStartElapsed < fadeInTimeStart)
			{
				// delayTime has elapsed but fade in time has not
				if (start != null)
				{
					if (startCurveIn == CurveType.Linear)
					{
						// Linear
						start.volume = (fadeInTimeStartElapsed/fadeInTimeStart)*startAudioVolume;
					}
					else
					{
						// Squared
						start.volume = ((fadeInTimeStartElapsed/fadeInTimeStart)*(fadeInTimeStartElapsed/fadeInTimeStart))*startAudioVolume;
					}
				}
				fadeInTimeStartElapsed += Time.deltaTime;
			}
			else
			{
				// delayTime and fadeInTime have elapsed
				if (!startFinished)
				{
					// We are done with the start sound, set the volume back to what it was originally and flag the start as finished
					if (start != null)
					{
						start.volume = startAudioVolume;	// start sound should have now faded in
					}
					startFinished = true;
				}
			}
		}
		
		if (loop)
		{
			if (delayTimeLoopElapsed <= delayTimeLoop)
			{
				// Time has not yet elapsed
				delayTimeLoopElapsed += Time.deltaTime;
				if (delayTimeLoopElapsed > delayTimeLoop)
				{
					loop.Play();
				}
			}
			else if (fadeInTimeLoopElapsed < fadeInTimeLoop)
			{
				// delayTime has elapsed but fade in time has not
				if (loop != null)
				{
					if (loopCurveIn == CurveType.Linear)
					{
						// Linear
						loop.volume = (fadeInTimeLoopElapsed/fadeInTimeLoop)*loopAudioVolume;
					}
					else
					{
						// Squared
						loop.volume = ((fadeInTimeLoopElapsed/fadeInTimeLoop)*(fadeInTimeLoopElapsed/fadeInTimeLoop))*loopAudioVolume;
					}
				}
				fadeInTimeLoopElapsed += Time.deltaTime;
			}
			else if (!loopFadeInFinished)
			{
				// delayTime and fadeInTime have elapsed
				if (loop != null)
				{
					// We are done with the fade in, set the volume back to what it was originally
					loop.volume = loopAudioVolume;	// loop sound should have now faded in
				}
				loopFadeInFinished = true;
			}
			else if (fadeOutTimeLoopElapsed < fadeOutTimeLoop && loopFadeOutStarted)
			{
				if (loop != null)
				{
					// fade out
					if (loopCurveOut == CurveType.Linear)
					{
						loop.volume = (1.0f - (fadeOutTimeLoopElapsed/fadeOutTimeLoop))*loopAudioVolume;
					}
					else
					{
						loop.volume = (1.0f - (fadeOutTimeLoopElapsed/fadeOutTimeLoop))*(1.0f - (fadeOutTimeLoopElapsed/fadeOutTimeLoop))*loopAudioVolume;
					}
				}
				fadeOutTimeLoopElapsed += Time.deltaTime;
			}
			else if (!loopFadeOutFinished && loopFadeOutStarted)
			{
				// Finished fading out
				if (loop != null)
				{
					loop.loop = false;
				}
				loopFadeOutFinished = true;
			}
		}
		
		if (end)
		{
			if (delayTimeEndElapsed <= delayTimeEnd)
			{
				// Time has not yet elapsed
				delayTimeEndElapsed += Time.deltaTime;
				if (end)
				{
					if (delayTimeEndElapsed > delayTimeEnd)
					{
						Debug.Log(""+gameObject.name);
						end.Play();
						loopFadeOutStarted = true;
					}
				}
			}
			else if (fadeInTimeEndElapsed < fadeInTimeEnd)
			{
				// delayTime has elapsed but fade in time has not
				if (end != null)
				{
					if (endCurveIn == CurveType.Linear)
					{
						// Linear
						end.volume = (fadeInTimeEndElapsed/fadeInTimeEnd)*endAudioVolume;
					}
					else
					{
						// Squared
						end.volume = ((fadeInTimeEndElapsed/fadeInTimeEnd)*(fadeInTimeEndElapsed/fadeInTimeEnd))*endAudioVolume;
					}
				}
				fadeInTimeEndElapsed += Time.deltaTime;
			}
			else
			{
				// delayTime and fadeInTime have elapsed
				if (!endFinished)
				{
					// We are done with the end sound, set the volume back to what it was originally and flag the end as finished
					if (end != null)
					{
						end.volume = endAudioVolume;	// end sound should have now faded in
					}
					endFinished = true;
				}
			}
		}
	
	}
}
