using UnityEngine;

public class Random_Volume_Pitch : MonoBehaviour {
	
	private AudioSource m_AudioSource;
	public float audioVolumeRandomness; 
    public float audioPitchRandomness; 
    private float baseAudioVolume; 
    private float baseAudioPitch; 
	
	void Start () 
    { 
			m_AudioSource = GetComponent(typeof(AudioSource)) as AudioSource;
		baseAudioVolume = m_AudioSource.volume; 
        baseAudioPitch = m_AudioSource.pitch; 
    } 
    
	public void Play()
    { 
            
            // Set the volume somewhere in (baseAudioVolume - audioVolumeRandom, baseAudioVolume + audioVolumeRandom) 
			m_AudioSource = GetComponent(typeof(AudioSource)) as AudioSource;
            m_AudioSource.volume = Random.Range (baseAudioVolume - audioVolumeRandomness, baseAudioVolume + audioVolumeRandomness); 
        
            // Set the pitch somewhere in (baseAudioPitch - audioPitchRandom, baseAudioPitch + audioPitchRandom) 
            m_AudioSource.pitch = Random.Range (baseAudioPitch - audioPitchRandomness, baseAudioPitch + audioPitchRandomness); 
    
            // Play the sound 
            m_AudioSource.Play(); 
    } 
}
