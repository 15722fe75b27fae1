using UnityEngine;

// A checkpoint in a level (a trigger). When the player reaches it, it becomes the active checkpoint
// and the player's respawn point, and what was won since the last checkpoint is banked: the scrap
// picked up flies into it and is secured, broken glass stays broken.
public class SetCheckpoint : MonoBehaviour
{
	public Transform	m_spawnPoint;			// where the player comes back after dying (this checkpoint if not set)
	public GameObject	m_absorbedEffect;		// played when the banked scrap has arrived (optional)

	private bool		m_isActive = false;

	void OnTriggerEnter(Collider other)
	{
		if (!other.CompareTag("Player"))
		{
			return;
		}
		PlayerController player = other.GetComponent<PlayerController>();
		if (null == player)
		{
			return;
		}

		Game game = Game.Instance();
		if (!m_isActive)
		{
			m_isActive = true;
			game.GetCheckpointManager().ActivateCheckpoint(this);
			player.SetSpawnPoint((null != m_spawnPoint) ? m_spawnPoint : transform);

			Metronome metronome = (Metronome)FindObjectOfType(typeof(Metronome));
			if (null != metronome)
			{
				metronome.CheckpointMusic();
			}
		}

		// bank everything since the last checkpoint
		game.GetGlassManager().CheckpointReached();
		game.GetCollectablesManager().CheckpointReached(transform.position, this);
	}

	// the last piece of banked scrap reached us
	public void FinishedAbsorbing()
	{
		if (null != m_absorbedEffect)
		{
			Instantiate(m_absorbedEffect, transform.position, Quaternion.identity);
		}
	}

	// another checkpoint took over
	public void Deactivate()
	{
		m_isActive = false;
	}
}
