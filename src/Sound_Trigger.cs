/*
 * Plays an AudioGroup on this GameObject's AudioSource when the player controller's object enters,
 * stays in or leaves this trigger, with a separate group and one-shot flag for each event. Start
 * caches components and initializes all three groups. With the one-shot flag set, a group plays
 * only the first time its event fires; otherwise it plays every time. OnTriggerStay fires on each
 * physics step while the player is inside, so a stay group without one-shot is asked to play
 * repeatedly.
 */
using UnityEngine;

[RequireComponent (typeof (Random_Volume_Pitch))]
[RequireComponent (typeof (AudioSource))]
public class Sound_Trigger : MonoBehaviour {

	public AudioGroup m_On_Enter;
	public bool Is_One_Shot_On_Enter;
	public AudioGroup m_On_Exit;
	public bool Is_One_Shot_On_Exit;
	public AudioGroup m_On_Stay;
	public bool Is_One_Shot_On_Stay;
	/// <summary>
	/// Latches set after a one-shot group has played; nothing in this class clears them, so a
	/// one-shot fires once for the component's lifetime.
	/// </summary>
	private bool On_Enter_One_Shot;
	private bool On_Exit_One_Shot;
	private bool On_Stay_One_Shot;
	
	private AudioSource m_audioSource;
    private Random_Volume_Pitch m_randomPlayer;
	
	// Use this for initialization
	void Start () 
	{
		m_audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
        m_randomPlayer = GetComponent(typeof(Random_Volume_Pitch)) as Random_Volume_Pitch;
		m_On_Enter.Init();
		m_On_Exit.Init();
		m_On_Stay.Init();
	}
	
	/// <summary>
	/// Plays the group unless its latch is set; both branches of the event handler route through
	/// it.
	/// </summary>
	void On_Enter_Is_One_Shot()
	{
		if (On_Enter_One_Shot == false)
		{
			m_On_Enter.Play(m_audioSource, m_randomPlayer);
		}
	}
	void On_Exit_Is_One_Shot()
	{
		if (On_Exit_One_Shot == false)
		{
			m_On_Exit.Play(m_audioSource, m_randomPlayer);
		}
	}
	void On_Stay_Is_One_Shot()
	{
		if (On_Stay_One_Shot == false)
		{
			m_On_Stay.Play(m_audioSource, m_randomPlayer);
		}
	}
	
	void OnTriggerEnter (Collider other)
	{
		PlayerController playerController = Game.Instance().GetPlayerController();
				
		// Only the collider on the player controller's own GameObject counts; a collider on one of
		// its children does not match.
		if (null != playerController && playerController.gameObject == other.gameObject)
		{
			if (m_On_Enter != null)
			{
				if (Is_One_Shot_On_Enter == false)
				{
					
				On_Enter_Is_One_Shot();

				}
				if (Is_One_Shot_On_Enter == true)
				{
					On_Enter_Is_One_Shot();
					// The latch is set after the play call, so the first entry still sounds.
					On_Enter_One_Shot = true;
				}
			}
		}
	}
  
	void OnTriggerExit (Collider other)
	{
		
		PlayerController playerController = Game.Instance().GetPlayerController();
				
		if (null != playerController && playerController.gameObject == other.gameObject)
		{
			if (m_On_Exit != null)
			{
				if (Is_One_Shot_On_Exit == false)
				{
				On_Exit_Is_One_Shot();
				}
				if (Is_One_Shot_On_Exit == true)
				{
					On_Exit_Is_One_Shot();
					// Same latch rule as on enter: the first exit plays, later exits are silent.
					On_Exit_One_Shot = true;
				}
			}
		}
	}
	
	void OnTriggerStay (Collider other)
	{ 
		
		PlayerController playerController = Game.Instance().GetPlayerController();
				
		if (null != playerController && playerController.gameObject == other.gameObject)
		{
			if (m_On_Stay != null)
			{
				if (Is_One_Shot_On_Stay == false)
				{
				On_Stay_Is_One_Shot();
				}
				if (Is_One_Shot_On_Stay == true)
				{
					On_Stay_Is_One_Shot();
					// Latched after the first physics step inside, so a one-shot stay group plays
					// once rather than every step.
					On_Stay_One_Shot = true;
				}
			}
		}
		
	}
}
