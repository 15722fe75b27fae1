/*
 * Tracks every scrap pickup registered in the level and splits what the player has taken into
 * pending pickups since the last checkpoint and secured ones. Reaching a checkpoint starts an
 * absorption that Update runs, moving one pending pickup per frame into the secured list and
 * sending it flying to the checkpoint. Death puts pending pickups back into the level, while
 * secured ones stay. SaveLevelCollectableData stores the secured indices and the level best under
 * keys prefixed with the loaded scene name, adds only the improvement to a global running total,
 * and submits that total to the OpenFeint leaderboard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectablesManager
{
	/// <summary>
	/// Saved indices for this scene, sorted when loaded; ClearData sets this back to null.
	/// </summary>
	private int[] m_collectablesSavedIDs;
	/// <summary>
	/// True while Update is handing pending pickups to the checkpoint, one per frame.
	/// </summary>
	private bool m_collectablesAbsorbing = false;
	private bool m_isBonusLevel = false;
	/// <summary>
	/// Only the last pickup absorbed from a batch is given this checkpoint.
	/// </summary>
	private SetCheckpoint m_checkpointAbsorbing = null;
	/// <summary>
	/// Baseline for GetValueOfRecievedCollectablesOverHighscore: the stored level best, or the
	/// bonus score once SetAsBonusLevel has run.
	/// </summary>
	private int m_previousScrapHighScore = 0;
	private bool m_MultiliplierOn = false;
	
	/// <summary>
	/// Static, so every instance shares it; with the multiplier on, a received total of 25 reports
	/// as 50.
	/// </summary>
	private static int m_MultiplierValue = 2;



	private List<Collectable> m_collectables = new List<Collectable>();
	/// <summary>
	/// Pending pickups: lost back to the level on death, secured at the next checkpoint.
	/// </summary>
	private List<Collectable> m_collectablesSinceLastCheckpoint = new List<Collectable>();
	private List<Collectable> m_collectablesSecurelyRecieved = new List<Collectable>();

	private Vector3 m_absorptionDestination = Vector3.zero;
	/// <summary>
	/// Length of the random push each pickup gets when its absorption starts.
	/// </summary>
	private float m_moveAwaySpeed = 0.12f;
	private Vector3 m_absorbtionOffset = new Vector3(0,0,0.5f);
	
	public
	CollectablesManager()
	{
	}
	
	public void
	Init()
	{
	}

	public void
	OnLevelStartPre()
	{
		m_collectablesSavedIDs = PlayerPrefsX.GetIntArray(Application.loadedLevelName+"Collectable");
		
		//Sort the IDs
		Array.Sort(m_collectablesSavedIDs);
	
		// A bonus level keeps the bonus score that SetAsBonusLevel already loaded, so calling that
		// method before this one is not undone here.
		if(!m_isBonusLevel)
			m_previousScrapHighScore = PlayerPrefs.GetInt(Application.loadedLevelName+"ValueOfCollectablesSecured",0);
			
	}
	
	public void
	SetAsBonusLevel()
	{
		m_isBonusLevel = true;
		// The flag stays set until SaveLevelCollectableData clears it.
		m_previousScrapHighScore = PlayerPrefs.GetInt(Application.loadedLevelName+"BonusScore",0);
	}
	public void
	Update()
	{
		if(m_collectablesAbsorbing)
		{
			if(m_collectablesSinceLastCheckpoint.Count > 0)
			{
				// Takes the oldest pending pickup, so pickups leave in the order they were
				// collected.
				Collectable aCollectable = m_collectablesSinceLastCheckpoint[0];
				
				m_collectablesSinceLastCheckpoint.RemoveAt(0);
				
				m_collectablesSecurelyRecieved.Add(aCollectable);
				
				// Integer Range excludes its max, and y is always 50 to 99, so after normalizing
				// the push always points upward, with a random sideways tilt.
				Vector3 moveAway = new Vector3
				(
					UnityEngine.Random.Range(-100,100),
					UnityEngine.Random.Range(50,100),
					UnityEngine.Random.Range(-100,100)
				
				).normalized * m_moveAwaySpeed;
				
				// For the last pending pickup, absorbing stops and the checkpoint goes with it;
				// with 3 pending, frames 1 and 2 use the plain call and frame 3 passes the
				// checkpoint.
				if(m_collectablesSinceLastCheckpoint.Count == 0)
				{
					m_collectablesAbsorbing = false;
					aCollectable.BeginAbsorption(m_absorptionDestination,moveAway,Game.Instance().GetPlayerObject().transform.position,m_checkpointAbsorbing);
				}
				else
				{
					aCollectable.BeginAbsorption(m_absorptionDestination,moveAway,Game.Instance().GetPlayerObject().transform.position);
				}
			}
			else
			{
				m_collectablesAbsorbing = false;
			}
		}
	}

	public void RegisterCollectable(Collectable newCollectable)
	{
		int iIndex = newCollectable.GetCollectablesIndex();
		
		foreach (Collectable aCollectable in m_collectables)
		{
			// A second registration of the same object is ignored without a log.
			if(aCollectable.GetInstanceID() == newCollectable.GetInstanceID())
			{
				//this collectable is already registered
				return;
			}
			else if (aCollectable.GetCollectablesIndex() == iIndex)
			{
				// A different object reusing an index is logged with the position of the one
				// already registered and is not added, so the first one keeps the index.
				string errorMessage = string.Format("Duplicate collectable 0x{0:x8} @ x={1:f} y={2:f} z={3:f}",iIndex,
					aCollectable.transform.position.x,aCollectable.transform.position.y,aCollectable.transform.position.z);

				Debug.Log(errorMessage);
				return;
			}
		}

		m_collectables.Add(newCollectable);
	}

	public void
	PlayerGetCollectable(Collectable gottenCollectable)
	{
		m_collectablesSinceLastCheckpoint.Add(gottenCollectable);
	}

	public int
	CheckpointReached(Vector3 checkpointPosition,SetCheckpoint checkpointAbsorbing)
	{
		
		// The checkpoint is replaced even when nothing is pending; the return value is the number
		// that will be absorbed.
		m_absorptionDestination = checkpointPosition + m_absorbtionOffset;
		if(m_collectablesSinceLastCheckpoint.Count > 0)
		{
			m_collectablesAbsorbing = true;
		}
		m_checkpointAbsorbing = checkpointAbsorbing;
		return m_collectablesSinceLastCheckpoint.Count;
	}

	public void
	PlayerDied()
	{
		// Reset returns each pending pickup to the level; secured pickups are untouched.
		foreach(Collectable aCollectable in m_collectablesSinceLastCheckpoint)
		{
			aCollectable.Reset();
		}

		m_collectablesSinceLastCheckpoint.Clear();
	}

	public void
	ClearData()
	{
		m_collectables.Clear();
		m_collectablesSinceLastCheckpoint.Clear();
		m_collectablesSecurelyRecieved.Clear();
		// This also drops the saved indices that OnLevelStartPre loaded.
		m_collectablesSavedIDs = null;

	}
	public void OnLevelStart()
	{
		this.ClearData();
	}


	public void
	ResetSaveProgress()
	{
		ClearData();
		
		// Writes a null array under the scene's collectable key to wipe the saved indices.
		if(!PlayerPrefsX.SetIntArray(Application.loadedLevelName+"Collectable",null))
		{
			Debug.LogError("Error reseting collectables save data");
		}
			
		PlayerPrefs.Save();
	}

	public void 
	SaveLevelCollectableData()
	{
		
		// Bonus levels save nothing and submit nothing, but still clear the bonus flag below.
		if(!m_isBonusLevel)
		{
			// Only secured indices are saved; pickups still pending are left out.
			List<int> savedScraps = new List<int>();
			foreach(var aCollectable in m_collectablesSecurelyRecieved)
			{
				savedScraps.Add(aCollectable.GetCollectablesIndex());
			}
			
			int[] savedCollectableIDs = savedScraps.ToArray();
		
			//Now that they're all together, sort them
			Array.Sort(savedCollectableIDs);
		
			if(!PlayerPrefsX.SetIntArray(Application.loadedLevelName+"Collectable",savedCollectableIDs))
			{
				Debug.LogError("Error Saving collectables");
			}
			
			PlayerPrefs.SetInt(Application.loadedLevelName+"NumCollectablesSecured",m_collectablesSecurelyRecieved.Count);
			
			int previousHighScore = PlayerPrefs.GetInt(Application.loadedLevelName+"ValueOfCollectablesSecured");
			
			// The value compared here includes pending pickups and the multiplier.
			if(GetValueOfRecievedCollectables() > previousHighScore)
			{
				// Whether the first registered pickup is flaming picks which global total gets the
				// gain; if the best was 40 and the value is now 55, that total rises by 15 and the
				// level best becomes 55.
				if(m_collectables.Count > 0 && m_collectables[0].m_isFlamingJunk)
				{
					int totalFlaming = PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured") + GetValueOfRecievedCollectables() - previousHighScore;
				
					PlayerPrefs.SetInt("TotalValueOfFlamingCollectablesSecured",totalFlaming);
				}
				else
				{
					int total = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured") + GetValueOfRecievedCollectables() - previousHighScore;
				
					PlayerPrefs.SetInt("TotalValueOfCollectablesSecured",total);
				
				}
				PlayerPrefs.SetInt(Application.loadedLevelName+"ValueOfCollectablesSecured",GetValueOfRecievedCollectables());
			
			}
			// Submitted on every save, even when the best did not improve.
			int totalOverAllCollectableCount = PlayerPrefs.GetInt("TotalValueOfCollectablesSecured") + PlayerPrefs.GetInt("TotalValueOfFlamingCollectablesSecured");

			OpenFeintControllerBasic.Instance().SubmitHighScore( totalOverAllCollectableCount, string.Empty, "LEADERBOARD_ID", true);
			
			//Save level data pretty much instantly and externally
			PlayerPrefs.Save();
		}
				
		m_isBonusLevel = false;
	}

	public int
	GetNumCollectables()
	{
		return m_collectables.Count;
	}
	
	public int
	GetNumRecievedCollectables()
	{
		// Counts both pending and secured pickups.
		return m_collectablesSinceLastCheckpoint.Count + m_collectablesSecurelyRecieved.Count;
	}
		
	public int
	GetValueOfCollectables()
	{
		int total = 0;
		foreach(var collectable in m_collectables)
			total += collectable.m_collectablesValue;

		return total; 
	}

	public int
	GetValueOfRecievedCollectables()
	{
		int total = 0;
		foreach(var collectable in m_collectablesSinceLastCheckpoint)
			total += collectable.m_collectablesValue;
	
		foreach(var collectable in m_collectablesSecurelyRecieved)
			total += collectable.m_collectablesValue;

		if(m_MultiliplierOn)
			return (total*m_MultiplierValue);

		return total; 
	}

	public int
	GetValueOfRecievedCollectablesOverHighscore()
	{
		// Clamped at zero: with a best of 40 and a current value of 30, the result is 0, not -10.
		return Mathf.Max(GetValueOfRecievedCollectables() - m_previousScrapHighScore,0);
	}

	public bool 
	HasInfernoScrap()
	{
		// Decided by the first registered pickup only; false when none are registered.
		return (m_collectables.Count > 0 && m_collectables[0].m_isFlamingJunk);
	}

	public void
	TurnMultiplierOn()
	{
		m_MultiliplierOn = true;
	}

	public void
	TurnMultiplierOff()
	{
		m_MultiliplierOn = false;
	}
}
