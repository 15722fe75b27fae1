/*
 * Wraps PlayerPrefs for the control scheme, mute, bonus-level checks and a reset. The reset keeps
 * purchases, inventory, mute and control scheme.
 */
using UnityEngine;

public class SaveManager {
	
	public SaveManager()
	{
	}


    public void SetCurrentControlScheme(int schemeIn)
    {
        PlayerPrefs.SetInt("ControlScheme", schemeIn);
        PlayerPrefs.Save();
    }
	
	public int GetCurrentControlScheme()
	{
		return PlayerPrefs.GetInt("ControlScheme",-1);
	}
	
	
	public int GetTotalCollectableValue()
	{
		return PlayerPrefs.GetInt("TotalValueOfCollectablesSecured");
	}
	
	
	/// <summary>
	/// An empty list returns true. Each level needs its key to be exactly 1.
	/// </summary>
	public bool IsBonusLevelUnlocked(System.Collections.Generic.List<string> listIn)
	{
		foreach(string str in listIn)
		{
			if(PlayerPrefs.GetInt(str + "CompletedStar") != 1)
			{
				return false;
			}
		}
		return true;
	}
	
	
	public void SetMuteState(bool bMuted)
	{
		int iMuted = bMuted ? 1 : 0;
        PlayerPrefs.SetInt("AudioMuted", iMuted);
        PlayerPrefs.Save();
		
		if(bMuted)
		{
			// The listener volume changes immediately, as well as being saved.
			AudioListener.volume = 0;
		}
		else
		{
			AudioListener.volume = 1.0f;
		}
	}

	public bool GetMuteState()
	{
		int iMuted = PlayerPrefs.GetInt("AudioMuted", 0);
		return (iMuted != 0);
	}
	
	
	public void ClearSaveData()
	{	
		//Read purchase managers info that are written everytime
		PurchaseManager purchasesManager = Game.Instance().GetPurchasesManager();
		// These values are captured before DeleteAll wipes them and are written back below.
		int muteState = PlayerPrefs.GetInt("AudioMuted");
		int controlScheme = PlayerPrefs.GetInt("ControlScheme", -1);	// -1: none chosen yet, kept so
		purchasesManager.ReadChunksBought();
		
		//Clear all save data
		PlayerPrefs.DeleteAll(); 
		
		//Now write the data again
		purchasesManager.WriteChunksBought();
		Game.Instance().GetInventoryManager().SaveToPlayerPrefs();
		PlayerPrefs.SetInt("AudioMuted", muteState);
		PlayerPrefs.SetInt("ControlScheme", controlScheme);
		PlayerPrefs.Save();
	}
}
