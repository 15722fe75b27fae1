/*
 * Tracks which store packs are owned or can be bought, and grants consumable packs as inventory
 * items or points. Init loads owned flags from PlayerPrefs and then applies build-dependent
 * grants. Purchase requests go to the store object. Owned flags come back through
 * SetGameChunkPurchased, which persists them. Two timestamp methods gate the shadow finger feature
 * to one use per hour. The static tables are indexed by GameChunk value, so their order must match
 * the enum.
 */
using System;
using UnityEngine;

public class PurchaseManager {
	
	/// <summary>
	/// This class handles all logic related to the store.
	/// This includes finding out what we have bought and what the store is offering.
	/// </summary>
	
	public enum GameChunk
	{
		/// <summary>
		/// Only values 0 to 11 are valid indices into IsConsumable, VGCost and the two per-instance
		/// arrays; eGameChunkCount sizes them.
		/// </summary>
		eInvalidChunk						= -1,
		eNormalPack							= 0,
		eInfernoPack						= 1,
		eMagnetPack							= 2,
		eScrapMultiplier					= 3,
		eForceFieldBreaker					= 4,
		eInvincibility						= 5,
		eConsummablesPack					= 6,
		eOuterRimPack						= 7,
		eSpaceBucksPack						= 8,
		eSpaceBucksPack2					= 9,
		eSpaceBucksPack3					= 10,
		eSpaceBucksPack4					= 11,
		eGameChunkCount						= 12
	};
	
	/// <summary>
	/// A consumable is granted again on each purchase instead of being stored as owned.
	/// </summary>
	public static bool[] IsConsumable =
	{
		false,	false,	true,	true,	true,	true,	true,	false,	true,	true,	true, 	true
	};
	
	/// <summary>
	/// This array is static and shared, and Init overwrites entry 0 with a price that depends on
	/// the build.
	/// </summary>
	public static int[] VGCost =
	{
		0,	500,	300,	300,	300,	300, 	600,	500,	0,	0,	0, 	0
	};
	
	public void Init( bool isLiteVersion, bool isAmazonVersion )
	{
		int gameChunksSize = (int)GameChunk.eGameChunkCount;
		m_chunksBought = new bool[gameChunksSize];
		for( int i = 0; i < gameChunksSize; ++i )
		{
			// A missing key reads as 0, so a pack with nothing saved counts as not owned.
			m_chunksBought[i] = PlayerPrefs.GetInt("GameChunkBought"+i) != 0;
		}

		if(!isLiteVersion)
		{
			m_chunksBought[(int)GameChunk.eNormalPack] = true;
		}
		
		// This flag grants two packs in memory without touching PlayerPrefs.
		if(isAmazonVersion)
		{
			m_chunksBought[(int)GameChunk.eInfernoPack] = true;
			m_chunksBought[(int)GameChunk.eOuterRimPack] = true;
		}
		
		m_chunkAvailableForPurchase = new bool[gameChunksSize];
		for( int i = 0; i < gameChunksSize; ++i )
		{
			m_chunkAvailableForPurchase[i] = true;
		}

		if(!isLiteVersion)
		{
			m_chunkAvailableForPurchase[(int)GameChunk.eNormalPack] = false;
		}
		
		// This needs the Game singleton to exist before Init runs; an HD build prices the normal
		// pack at 2000.
		VGCost[(int)GameChunk.eNormalPack] = Game.Instance().GetIsHDVersion() ? 2000 : 800;
	}
	
	//! Accessor for the update flag.
	public bool InternalStateUpdated
	{
		get { return m_internalStateUpdated; }
		set { m_internalStateUpdated = value; }
	}
	
	/// <summary>
	/// chunkIn must be 0 to 11. For consumables setIn is ignored and every call adds stock again:
	/// one eConsummablesPack call adds 3 magnets, 2 multipliers, 4 breakers and 1 invincibility.
	/// </summary>
	public void SetGameChunkPurchased( int chunkIn, bool setIn )
	{
		if( IsConsumable[chunkIn] )
		{
			//it is a consumable, so the count of such should be incremented
			switch( chunkIn )
			{
			case (int)GameChunk.eMagnetPack:
				Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.Magnet, 6);
				break;
			case (int)GameChunk.eScrapMultiplier:
				Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.ScrapMultiplier, 3);
				break;
			case (int)GameChunk.eForceFieldBreaker:
				Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.ForceFieldBreaker, 10);
				break;
			case (int)GameChunk.eInvincibility:
				Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.Invincibility, 2);
				break;
			case (int)GameChunk.eConsummablesPack:
				Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.Magnet, 3);
				Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.ScrapMultiplier, 2);
				Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.ForceFieldBreaker, 4);
				Game.Instance().GetInventoryManager().AddItem(InventoryItem.EItemType.Invincibility, 1);
				break;
			// The four currency packs award points through the game's points service instead of
			// inventory.
			case (int)GameChunk.eSpaceBucksPack:
				Game.Instance().GetTapJoy().AwardTapPoints(400);
				break;
			case (int)GameChunk.eSpaceBucksPack2:
				Game.Instance().GetTapJoy().AwardTapPoints(800);
				break;
			case (int)GameChunk.eSpaceBucksPack3:
				Game.Instance().GetTapJoy().AwardTapPoints(2000);
				break;
			case (int)GameChunk.eSpaceBucksPack4:
				Game.Instance().GetTapJoy().AwardTapPoints(4000);
				break;
			default:
				Debug.Log("Attempted to purchase erroneous package");
				break;
			}
		}
		else
		{
			//Non consumable
			m_chunksBought[chunkIn] = setIn;
			// The value is written and saved at once, so the flag survives a restart even without
			// any later save.
			int setLocal = setIn ? 1 : 0;
	        PlayerPrefs.SetInt("GameChunkBought"+chunkIn, setLocal);
	        PlayerPrefs.Save();
			
			// The flag is raised so other code can notice the change; nothing in this class clears
			// it.
			InternalStateUpdated = true;
		}
	}
	
	public bool GetGameChunkPurchased( int chunkIn )
	{
		return m_chunksBought[chunkIn];
	}
	
	public bool GetIsChunkAvailableForPurchase( GameChunk chunk )
	{
		return m_chunkAvailableForPurchase[(int)chunk];
	}
	
	public int GetVCurrencyCost( GameChunk chunk )
	{
		return VGCost[(int)chunk];
	}
	
	public void PurchaseNormalPack( bool useVirtualCurrency )
	{	
		// On non-lite builds Init marked this pack unavailable, so the call does nothing there.
		if(m_chunkAvailableForPurchase[(int)GameChunk.eNormalPack])
		{
			Game.Instance().GetStoreKit().Purchase( GameChunk.eNormalPack, useVirtualCurrency );
		}
	}

    protected void OpenURL(string URL)
    {
        // The URL is only opened when some network is reachable.
        if (iPhoneSettings.internetReachability != iPhoneNetworkReachability.NotReachable)
        {
            Application.OpenURL(URL);
        }
    }
	
	public void PurchaseInfernoPack( bool useVirtualCurrency )
	{
		if(m_chunkAvailableForPurchase[(int)GameChunk.eInfernoPack])
		{
			Game.Instance().GetStoreKit().Purchase( GameChunk.eInfernoPack, useVirtualCurrency );
		}
	}
	
	public void Purchase( GameChunk chunkToPurchase, bool useVirtualCurrency )
	{
		// A chunk marked unavailable is silently ignored; otherwise the chunk and payment choice
		// go to the store object.
		if(m_chunkAvailableForPurchase[(int)chunkToPurchase])
		{
			Game.Instance().GetStoreKit().Purchase( chunkToPurchase, useVirtualCurrency );
		}
	}
		
	public bool IsPurchasing()
	{
		return Game.Instance().GetStoreKit().IsPurchasing();
	}

	public bool HasNormalPack()
	{
		return GetGameChunkPurchased((int)GameChunk.eNormalPack);
	}
	
	public bool HasInfernoPack()
	{
		return GetGameChunkPurchased((int)GameChunk.eInfernoPack);
	}

	public void SetShadowFingerPurchased( bool setIn )
	{
		int setLocal = setIn ? 1 : 0;
        PlayerPrefs.SetInt("ShadowFingerBought", setLocal);
        PlayerPrefs.Save();
	}

	public bool GetShadowFingerPurchased()
	{
		int iShadowFingerBought = PlayerPrefs.GetInt("ShadowFingerBought", 0);
		return iShadowFingerBought != 0;
	}
    
	public bool IsShadowFingerAvailable()
	{
		if( GetShadowFingerPurchased() == false )
		{
			// You have not purchased the shadow finger.
			return false;
		}
		
		// The stored time is read from PlayerPrefs once and cached; SetShadowFingerTime keeps that
		// cache in step afterwards.
		if( m_HaveCachedShadowFingerTime == false )
		{
			// Convert the time to a local structure.
			if(PlayerPrefs.GetInt("ShadowFingerTimeValid", 0) == 0)
			{
				// With no use recorded the feature is available at once, and the cache stays
				// unset, so the keys are read again next call.
				return true;
			}
			
			int Year = PlayerPrefs.GetInt("ShadowFingerTimeYear");
			int Month = PlayerPrefs.GetInt("ShadowFingerTimeMonth");
			int Day = PlayerPrefs.GetInt("ShadowFingerTimeDay");
			int Hour = PlayerPrefs.GetInt("ShadowFingerTimeHour");
			int Minute = PlayerPrefs.GetInt("ShadowFingerTimeMinute");
			int Second = PlayerPrefs.GetInt("ShadowFingerTimeSecond");
			
			m_HaveCachedShadowFingerTime = true;
			m_CachedShadowFingerTime = new DateTime(Year, Month, Day, Hour, Minute, Second);
		}
		
	    // The comparison uses local time and is strict. For example, after a use at 10:00, this
	    // returns false at exactly 11:00 and true just after.
	    if(m_CachedShadowFingerTime.Add(kShadowFingerUseTimer) < DateTime.Now)
		{
			return true;
		}		
		
		return false;
	}
	
    /// <summary>
    /// Only SetInt is called here, so the keys reach disk on the next PlayerPrefs.Save.
    /// </summary>
    public void SetShadowFingerTime()
	{
		m_HaveCachedShadowFingerTime = true;
		m_CachedShadowFingerTime = DateTime.Now;

		PlayerPrefs.SetInt("ShadowFingerTimeYear", m_CachedShadowFingerTime.Year);
 	    PlayerPrefs.SetInt("ShadowFingerTimeMonth", m_CachedShadowFingerTime.Month);
		PlayerPrefs.SetInt("ShadowFingerTimeDay", m_CachedShadowFingerTime.Day);
		PlayerPrefs.SetInt("ShadowFingerTimeHour", m_CachedShadowFingerTime.Hour);
		PlayerPrefs.SetInt("ShadowFingerTimeMinute", m_CachedShadowFingerTime.Minute);
		PlayerPrefs.SetInt("ShadowFingerTimeSecond", m_CachedShadowFingerTime.Second);
		
		PlayerPrefs.SetInt("ShadowFingerTimeValid", 1);
	}

	public void ReadChunksBought()
	{
	}
	
	/// <summary>
	/// This writes the in-memory flags, including grants forced by Init. It does not call Save,
	/// which ClearSaveData does afterwards.
	/// </summary>
	public void WriteChunksBought()
	{
		int gameChunksSize = (int)GameChunk.eGameChunkCount;
		for(int i = 0; i < gameChunksSize; ++i)
		{
			PlayerPrefs.SetInt("GameChunkBought"+i, m_chunksBought[i] ? 1 : 0);			
		}
	}

	
	
	/// <summary>
	/// The currency packs and any invalid value fall through to the log and return an empty string.
	/// </summary>
	public static string GameChunkToTitle( GameChunk chunk )
	{
		switch( chunk )
		{
		case GameChunk.eNormalPack:
			return Language.Get("NormalPackName");
		case GameChunk.eInfernoPack:
			return Language.Get("InfernoPackName");	
        case GameChunk.eOuterRimPack:
            return Language.Get("OuterRimPack");	
		case GameChunk.eMagnetPack:
			return Language.Get("MagnetName");	
		case GameChunk.eScrapMultiplier:
			return Language.Get("ScrapMultiplierName");		
		case GameChunk.eForceFieldBreaker:
			return Language.Get("ForceFieldBreakerName");		
		case GameChunk.eInvincibility:
			return Language.Get("InvincibilityName");		
		case GameChunk.eConsummablesPack:
			return Language.Get("ConsummablesPackName");		
		}
		
		Debug.Log("Attempted to get the name of an invalid pack.");
		return string.Empty;
	}
	
	static int kShadowFingerUseDays = 0;
	static int kShadowFingerUseHours = 1;
	static int kShadowFingerUseMinutes = 0;
	
	/// <summary>
	/// Static initializers run in textual order, so the three ints must stay declared above this
	/// line or the span would be zero; the span is one hour.
	/// </summary>
	static TimeSpan kShadowFingerUseTimer = new TimeSpan(kShadowFingerUseDays, kShadowFingerUseHours, kShadowFingerUseMinutes);

	private bool m_internalStateUpdated = false;
	/// <summary>
	/// Both arrays are null until Init, so lookups made before it throw.
	/// </summary>
	private bool[] m_chunksBought = null;
	private bool[] m_chunkAvailableForPurchase = null;
	private bool m_HaveCachedShadowFingerTime = false;
    private DateTime m_CachedShadowFingerTime;
}
