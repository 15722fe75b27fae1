using UnityEngine;

public class MusicControllerGravityBased : MonoBehaviour {
   	
	// Sound sources
	private AudioSource m_AudioSource;
	
	// Check for gravity
	private bool m_GravityReset = true;

	// Use this for initialization
	void Start () 
	{
		m_AudioSource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Trigger music on gravity turn on
		if (m_GravityReset && !Game.Instance().GetPlayerObject().GetComponent<HermesController>().m_jump.m_isGravityOn)
		{
			m_AudioSource.Play();
			m_GravityReset = false;

		}
		if (Game.Instance().GetPlayerObject().GetComponent<HermesController>().m_jump.m_isGravityOn)
		{
			 m_GravityReset = true;
		}
	}
}
