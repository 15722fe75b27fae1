using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PlayerSpawnManager))]
[RequireComponent(typeof(UIScreenManager))]
public class Game : MonoBehaviour
{
	[System.Serializable]
	public class LevelInfo
	{
	    public string   m_levelName;				// name of level
		public int 		m_numCollectablesInLevel;	// num scrap pieces in level for percentage calc on result screen
		public int		m_valueOfCollectablesInLevel;// value of all scrap pieces in level for percentage calc on result screen
		public float	m_parTimeInSeconds;			// par time for time bonus
		public string	m_fancyNameOfGame;			// use this on the result screen to show what was just played
		public string	m_numericalLevelName;		// use this on the result screen to show what number the level is on
		public string	m_youtubeURL;				// use this to get a video for the helpscreen
		public string	m_LocLookup;				// the localized display name to look up
	}
	
	[System.Serializable]
	public class LevelInfoForMap
	{
		public int 		m_numCollectablesInLevel;	// num scrap pieces in level for percentage calc on result screen
		public int		m_valueOfCollectablesInLevel;// value of all scrap pieces in level for percentage calc on result screen
		public float	m_parTimeInSeconds;			// par time for time bonus
		public string	m_fancyNameOfGame;			// use this on the result screen to show what was just played
		public string	m_numericalLevelName;		// use this on the result screen to show what number the level is on
		public string	m_youtubeURL;				// use this to get a video for the helpscreen
	}

	static private Game m_instance = null;			// singleton instance
	static private bool m_bHaveCreatedInstance = false;	// Is there an actual valid singleton instance? Use this only for unit tests!!!

	private bool m_alreadyShownSplashScreens = false;
	private bool m_alreadyShownFrontEndBuyPrompt = false;
	private bool m_bShouldSkipStory = false;

	static private bool m_bIsFirstLevel = true;		// need to send OnLevelStart to the first level too

	public LevelInfo[]		m_levelInfos;			// total levels and number of scraps in each
	
	LoadingScreen	m_loadingScreen;
	
	private Dictionary<string, LevelInfoForMap>		m_levelNameToLevelInfo;

	private int 	m_cachedControlScheme = -1;	// cache the control scheme so we don't need to get it from the save manager (which loads from playerprefs) all the time
	static private GameVersion m_version = new GameVersion();

	private float m_timeInLevel = 0.0f;

	UnityEngine.Time m_LastShadowFingerUseTime;

	UIScreenManager 	m_UIScreenManager;			// manages all of our UI elements
	Interactables		m_interactableManager;		// tracks all of the currently active interactables in the scene
	public GameInputManager		m_inputManager;				// tracks our current control scheme, input settings, etc
	PlayerSpawnManager	m_playerSpawnManager;		// handles spawning new players
	CollectablesManager m_collectablesManager;		// handles all things Collectable
	GlassManager		m_glassManager;				// handles player health
	CheckpointManager	m_checkpointManager;		// handles checkpoints
	UnlockablesManager	m_unlockablesManager;		// handles unlockable superpowers
	PurchaseManager		m_purchaseManager;			// handles in-app purchases

	GameObject			m_storeKitManager;			// necessary for detecting when IAP messages are finished
	StoreKit			m_storeKit;					// in-app purchase store

	GameObject			m_tapJoyVGManager;			// necessary for detecting when TapJoy messages are finished
	TapJoyInterface		m_tapJoy;					// iOS fork of TapJoy

	GameObject			m_saveToWeb;			// fork of save to web

	SaveManager			m_saveManager;				// handles all things save/load related
	AchievementsManager m_achievementsManager;		// handles achievements & leaderboards
	InventoryManager 	m_inventoryManager;			// handles all things inventory

	PlayerController	m_playerController;			// this is the currently controlled player

	private bool		m_isLevelLoaded;
	
	private int			m_numDeaths;		// Sum of all the player deaths in this level.
	
	private int			m_curLevelId = -1;

	private string		m_bonusLevelName = string.Empty;	// name of the bonus level to be unlocked
	
	List<string> 	m_levelsInThisStar = new List<string>();		// List of level names for current star
	
	private bool		m_bIsHUDVisible = true;		// a state you can turn off from LevelModifier

	private string		m_curPlanetName = string.Empty;
	public static Game Instance()
	{
		if (m_instance == null && !m_bHaveCreatedInstance)
		{
			m_bHaveCreatedInstance = true;
			GameObject newGame = (GameObject) GameObject.Instantiate(Resources.Load("Framework/Game"));
			GameObject.DontDestroyOnLoad(newGame);
			m_instance = newGame.GetComponent<Game>();
			
			if(!m_instance)
			{
				Debug.Log("Couldn't create Game!");
			}
			
			m_instance.m_UIScreenManager = m_instance.GetComponent<UIScreenManager>();
				
			m_instance.m_interactableManager = new Interactables();
			m_instance.m_interactableManager.Init();
			
			m_instance.m_inputManager = new GameInputManager();
			m_instance.m_inputManager.Init();
			
			m_instance.m_collectablesManager = new CollectablesManager();
			m_instance.m_collectablesManager.Init();

			m_instance.m_glassManager = new GlassManager();
			
			m_instance.m_checkpointManager = new CheckpointManager();

			m_instance.m_storeKitManager = (GameObject) GameObject.Instantiate(Resources.Load("Framework/IABAndroidManager"));
			m_instance.m_storeKit = m_instance.gameObject.AddComponent<StoreKit>();

			m_instance.m_tapJoyVGManager = (GameObject) GameObject.Instantiate(Resources.Load("Framework/TapJoyVGManager"));
			m_instance.m_tapJoy = m_instance.gameObject.AddComponent<TapJoyInterface>();

			m_instance.m_saveToWeb = (GameObject) GameObject.Instantiate(Resources.Load("Framework/SaveToWeb"));

			m_instance.m_purchaseManager = new PurchaseManager();
			m_instance.m_purchaseManager.Init(m_instance.GetIsLiteVersion(), m_instance.GetIsAmazonVersion());
			
			m_instance.m_saveManager = new SaveManager();
			
			m_instance.m_playerSpawnManager = m_instance.GetComponent<PlayerSpawnManager>();
			
			m_instance.m_unlockablesManager = new UnlockablesManager();
			m_instance.m_unlockablesManager.Init();

			m_instance.m_achievementsManager = new AchievementsManager();
			m_instance.m_achievementsManager.Init();

			m_instance.m_inventoryManager = new InventoryManager();
			m_instance.m_inventoryManager.Init();

			// map the numCollectables to the level reported by the level itself.
			m_instance.m_levelNameToLevelInfo = new Dictionary<string, LevelInfoForMap>();
			foreach(LevelInfo info in m_instance.m_levelInfos)
			{
				LevelInfoForMap mapInfo = new LevelInfoForMap();
				mapInfo.m_numCollectablesInLevel 	= info.m_numCollectablesInLevel;
				mapInfo.m_valueOfCollectablesInLevel = info.m_valueOfCollectablesInLevel;
				mapInfo.m_parTimeInSeconds 		= info.m_parTimeInSeconds;
				mapInfo.m_fancyNameOfGame 		= info.m_fancyNameOfGame;
				mapInfo.m_numericalLevelName 	= info.m_numericalLevelName;
				mapInfo.m_youtubeURL 			= info.m_youtubeURL;
				
				m_instance.m_levelNameToLevelInfo.Add(info.m_levelName, mapInfo);
			}

			// find/init the loading screen
			m_instance.m_loadingScreen = newGame.GetComponentInChildren<LoadingScreen>();
			m_instance.m_loadingScreen.SetState(LoadingScreen.State.Hidden);

			// cache the player's saved control scheme
			m_instance.m_cachedControlScheme = m_instance.m_saveManager.GetCurrentControlScheme();
		}
		
		return m_instance;
	}
	
	
	// Use this for initialization
	void Start()
	{
		m_saveManager.SetMuteState(m_saveManager.GetMuteState());// restore mute state from saved state
		if(LevelAttributes.Instance().m_spawnPlayer == true)
		{
			m_playerController = m_playerSpawnManager.SpawnNewPlayer(LevelAttributes.Instance().m_defaultSpawnPoint);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if(m_bIsFirstLevel)
		{
			m_bIsFirstLevel = false;
			SendOnLevelStart(0);
		}
		
		m_interactableManager.Update();
		m_inputManager.Update();
		m_collectablesManager.Update();
		
		m_timeInLevel += Time.deltaTime;
	}
	
	void OnDisable()
	{
		m_interactableManager.Reset();
		m_inputManager.Reset();
	}

	IEnumerator OnLevelWasLoaded(int level)
	{
		yield return new WaitForEndOfFrame();

		// hide loading screen
		m_loadingScreen.SetState(LoadingScreen.State.Hidden);

		SendOnLevelStart(level);
	}

	public void PlayerDied()
	{
		m_collectablesManager.PlayerDied();	// handle effect on collected collectibles
		m_glassManager.PlayerDied();
		
		m_numDeaths++;
	}

	private void SendOnLevelStart(int level)
	{
		m_isLevelLoaded = true;
		m_curLevelId = level;
		
		m_interactableManager.OnLevelStartPre();	// we need to track the interactables BEFORE sending the other startups
		m_inputManager.OnLevelStartPre();			// in case they want to deactivate any interactables
		m_collectablesManager.OnLevelStartPre();	// in case we need to deactivate elements based on powerups won in previous levels.
		m_unlockablesManager.OnLevelStartPre();

		// move the player (if any) to the spawn point
		m_playerSpawnManager.MoveToSpawnPoint(LevelAttributes.Instance().m_defaultSpawnPoint);

		// tell everyone who cares that we started
		BroadcastMessageToAll("OnLevelStart", level);
		
		m_timeInLevel = 0.0f;
		
		// handle player state according to level attributes
		if(LevelAttributes.Instance().m_spawnPlayer == true)
		{
			if(m_playerController == null)
			{
				m_playerController = m_playerSpawnManager.SpawnNewPlayer(LevelAttributes.Instance().m_defaultSpawnPoint);
			}
		}
		else
		{
			if(m_playerController != null)
			{
				GameObject.Destroy(m_playerController.gameObject);
				m_playerController = null;
			}
		}
		
		if(m_playerController != null)
		{
			(m_playerController as HermesController).DeActivateAllPowerups();
			
		}
	}

	public void LoadLevel(string levelName)
	{
		BroadcastMessageToAll("LevelExit", null);
		
		m_isLevelLoaded = false;
		
		if(null != m_UIScreenManager)
		{
			m_UIScreenManager.ClearAllScreens();
		}
		
		m_unlockablesManager.UpdateUnlockablesOnLevelExit(m_collectablesManager.GetValueOfRecievedCollectablesOverHighscore(), m_collectablesManager.HasInfernoScrap());
		m_glassManager.CheckpointReached();
		m_collectablesManager.OnLevelStart();
		
		int totalNumDeaths = PlayerPrefs.GetInt("TotalPlayerDeaths");
		totalNumDeaths += m_numDeaths;
		PlayerPrefs.SetInt("TotalPlayerDeaths", totalNumDeaths);
		m_numDeaths = 0;
	
		m_loadingScreen.SetState(LoadingScreen.State.Visible);
		Application.LoadLevel(levelName);

		if (PerformanceManager.Instance.PerformanceLevel == PerformanceManager.ePerformanceLevel.kLow )
		{
			AdjustSettingsForLowPerformance();
		}
		else if (PerformanceManager.Instance.PerformanceLevel == PerformanceManager.ePerformanceLevel.kMedium)
		{
			AdjustSettingsForMediumPerformance();
		}
	}

	private void AdjustSettingsForLowPerformance()
	{

	}

	private void AdjustSettingsForMediumPerformance()
	{
	}

	public void SetNumCollectablesInLevel(string levelName, int numCollectables, int valueOfCollectables)
	{
		// the getters read the map, so it takes the counts too (a level new to it gets no names, as when it was missing)
		if(!m_levelNameToLevelInfo.ContainsKey(levelName))
		{
			LevelInfoForMap newMapInfo = new LevelInfoForMap();
			newMapInfo.m_fancyNameOfGame = string.Empty;
			newMapInfo.m_numericalLevelName = string.Empty;
			newMapInfo.m_youtubeURL = string.Empty;
			m_levelNameToLevelInfo.Add(levelName, newMapInfo);
		}
		m_levelNameToLevelInfo[levelName].m_numCollectablesInLevel = numCollectables;
		m_levelNameToLevelInfo[levelName].m_valueOfCollectablesInLevel = valueOfCollectables;

		foreach(LevelInfo levelInfo in m_levelInfos)
		{
			if(levelInfo.m_levelName.CompareTo(levelName) == 0)
			{
				levelInfo.m_numCollectablesInLevel = numCollectables;
				levelInfo.m_valueOfCollectablesInLevel = valueOfCollectables;
				return;
			}	
		}
		
		// not found, so add it
		// we need to make a copy it or resize doesn't work
		LevelInfo[] tempArray = m_levelInfos;
		m_levelInfos = new LevelInfo[tempArray.Length+1];	// worls poorly for early numbers of levels
		tempArray.CopyTo(m_levelInfos, 0);
		LevelInfo newLevelInfo = new LevelInfo();
		newLevelInfo.m_levelName = levelName;
		newLevelInfo.m_numCollectablesInLevel = numCollectables;
		newLevelInfo.m_valueOfCollectablesInLevel = valueOfCollectables;
		m_levelInfos[m_levelInfos.Length-1 ] = newLevelInfo;
	}

	public bool HasLevelInfo(string levelName)
	{
		if(m_levelNameToLevelInfo != null && m_levelNameToLevelInfo.ContainsKey(levelName))
		{
			return true;
		}
		foreach(LevelInfo levelInfo in m_levelInfos)
		{
			if(levelInfo.m_levelName.CompareTo(levelName) == 0)
			{
				return true;
			}
		}
		return false;
	}

	public int GetNumCollectablesInLevel(string whichLevel)
	{
		if(m_levelNameToLevelInfo.ContainsKey(whichLevel))
		{
			return m_levelNameToLevelInfo[whichLevel].m_numCollectablesInLevel;
		}
		return 0;
	}

	public int GetValueOfCollectablesInLevel(string whichLevel)
	{
		if(m_levelNameToLevelInfo.ContainsKey(whichLevel))
		{
			return m_levelNameToLevelInfo[whichLevel].m_valueOfCollectablesInLevel;
		}
		return 0;
	}

	public float GetParTimeInLevel(string whichLevel)
	{
		if(m_levelNameToLevelInfo.ContainsKey(whichLevel))
		{
			return m_levelNameToLevelInfo[whichLevel].m_parTimeInSeconds;
		}
		return 0.0f;
	}

	public string GetLevelFancyName(string whichLevel)
	{
		if(m_levelNameToLevelInfo.ContainsKey(whichLevel))
		{
			return m_levelNameToLevelInfo[whichLevel].m_fancyNameOfGame;
		}
		return string.Empty;
	}

	public string GetNumericalLevelName(string whichLevel)
	{
		if(!m_levelNameToLevelInfo.ContainsKey(whichLevel))
		{
			Debug.LogError("Requested numerical level name for level '" + whichLevel + "', but none found!");
			return string.Empty;
		}
		return m_levelNameToLevelInfo[whichLevel].m_numericalLevelName;
	}

	public string GetYoutubeURLForLevelName(string whichLevel)
	{
		if(!m_levelNameToLevelInfo.ContainsKey(whichLevel))
		{
			Debug.LogError("Requested youtube video for level '" + whichLevel + "', but none found!");
			return string.Empty;
		}
		return m_levelNameToLevelInfo[whichLevel].m_youtubeURL;
	}

	public bool IsLevelLoaded()
	{
		return m_isLevelLoaded;
	}

	public int GetCurLevelId()
	{
		return m_curLevelId;
	}

	public UIScreenManager GetUIScreenManager()
	{
		return m_UIScreenManager;
	}

	public Interactables GetInteractableManager()
	{
		return m_interactableManager;
	}
	
	public GameInputManager GetGameInputManager()
	{
		return m_inputManager;
	}
	
	public PlayerSpawnManager GetPlayerSpawnManager()
	{
		return m_playerSpawnManager;
	}
	
	public int GetNumPlayerDeaths()
	{
		return m_numDeaths;
	}

	public UnlockablesManager GetUnlockablesManager()
	{
		return m_unlockablesManager;
	}
	
	public SaveManager GetSaveManager()
	{
		return m_saveManager;
	}

	public PurchaseManager GetPurchasesManager()
	{
		return m_purchaseManager;
	}

	public GameObject GetStoreKitManager()
	{
		return m_storeKitManager;
	}

	public StoreKit GetStoreKit()
	{
		return m_storeKit;
	}

	public TJVirtualGoodsStoreManager GetTJVirtualGoodsManager()
	{
		return m_tapJoyVGManager.GetComponent<TJVirtualGoodsStoreManager>();
	}

	public TapJoyInterface GetTapJoy()
	{
		return m_tapJoy;
	}

	public SaveToWeb GetSaveToWeb()
	{
		return m_saveToWeb.GetComponent<SaveToWeb>();
	}

	public bool IsInGameMode()
	{
		return m_UIScreenManager.IsInGameMode();
	}

	public AchievementsManager GetAchievementsManager()
	{
		return m_achievementsManager;
	}

	public InventoryManager GetInventoryManager()
	{
		return m_inventoryManager;
	}

	public CollectablesManager GetCollectablesManager()
	{
		return m_collectablesManager;
	}

	public GlassManager GetGlassManager()
	{
		return m_glassManager;
	}

	public CheckpointManager GetCheckpointManager()
	{
		return m_checkpointManager;
	}

	public PlayerController GetPlayerController()
	{
		return m_playerController;
	}

	public GameObject GetPlayerObject()
	{
		if (m_playerController)
			return m_playerController.gameObject;
		else
			return null;
	}

	public float GetTimeInLevel()
	{
		return m_timeInLevel;
	}
	
	// IPlayerControllerInterface ////////////////////////////////////////
	public void OnPlayerControllerLoaded(PlayerController pc)
	{
	}
	//////////////////////////////////////////////////////////////////////

	// called by the cheat menu
	public void SetStarsLevelNames(ref List<string> levelNames)	// cheat level select needs this
	{
		m_levelsInThisStar = levelNames;
	}
	
	public List<string> GetLevelsInThisStar()
	{
		return m_levelsInThisStar;
	}

	// visual bonus level stuff
	public bool IsBonusLevelUnlocked()
	{
		// get level names for this star
		return m_saveManager.IsBonusLevelUnlocked(m_levelsInThisStar);
	}
	
	public void SetBonusLevelName(string bonusLevel)
	{
		m_bonusLevelName = bonusLevel;
	}
	
	public bool HasBonusLevel()
	{
		return !(m_bonusLevelName.CompareTo(string.Empty) == 0);
	}
	
	public void LoadBonusLevel()
	{
		LoadLevel(m_bonusLevelName);
	}

	public string GetBuildVersion()
	{
		return m_version.getVersion();
	}

	public bool GetIsLiteVersion()
	{
		return m_version.m_isLiteVersion;
	}

	public bool GetIsAmazonVersion()
	{
		return m_version.m_isAmazonBuild;
	}

	public string GetBundleIdentifier()
	{
		return m_version.getBundleIdentifer();		
	}

	public bool GetIsHDVersion()
	{
		string id = GetBundleIdentifier();
		string lastCharacters = id.Substring(id.Length-2);
		return lastCharacters == "hd";
	}

	public void SetCurPlanetName(string planetName)
	{
		m_curPlanetName = planetName;
	}
	
	public string GetPlanetName()
	{
		return m_curPlanetName;
	}

	// sends to every active object once, children included (all of them are found, so a broadcast from each would repeat it)
	public static void BroadcastMessageToAll(string funcName, object funcParam)
	{
		Object[] allgo = GameObject.FindObjectsOfType(typeof(GameObject));
		foreach(GameObject go in allgo)
		{
			go.SendMessage(funcName, funcParam, SendMessageOptions.DontRequireReceiver);
		}				
	}
	
	public bool AlreadyShownSplashScreens()
	{
		return m_alreadyShownSplashScreens;
	}
	
	public void SetShownSplashScreens(bool bSeen)
	{
		m_alreadyShownSplashScreens = bSeen;
	}
	
	// allow user to access option screen without having to skip all checkpoint unlock or purchase screens
	public bool AlreadyShownFrontEndBuyPrompt()
	{
		return m_alreadyShownFrontEndBuyPrompt;
	}
	
	public void SetShownFrontEndBuyPrompt(bool bSeen)
	{
		m_alreadyShownFrontEndBuyPrompt = bSeen;
	}

	public void SetCurrentControlScheme(int schemeIn)
	{
		m_saveManager.SetCurrentControlScheme(schemeIn);
		m_cachedControlScheme = schemeIn;
	}
	
	public int GetCurrentControlScheme()
	{
		return m_cachedControlScheme;
	}
	
	public bool IsInTiltControlScheme()
	{
		UIScreenManager manager = Game.Instance().GetUIScreenManager();
		if(manager && manager.m_gameScreen)
		{
			return manager.m_gameScreen.IsTiltControlScheme(m_cachedControlScheme);
		}
		return false;
	}
	
	public bool ShouldSkipStory()
	{
		return m_bShouldSkipStory;
	}
	
	public void SetShouldSkipStory(bool bShouldSkip)
	{
		m_bShouldSkipStory = bShouldSkip;
	}
	
	public static bool DeveloperFeaturesEnabled()
	{
		return m_version.m_devBuild;
	}
	
	public void ToggleHUDVisible()
	{
		m_bIsHUDVisible = !m_bIsHUDVisible;
	}
	
	public bool IsHUDVisible()
	{
		return m_bIsHUDVisible;
	}

}

public class GameVersion
{
	private int m_major = 1;
	private int m_minor = 6;
	private int m_build = 125;
	
	private int m_changelist = 272796;		// THIS NEEDS TO BE UPDATED NOW AUTOMATICALLY

	// this stuff should not need to be changed
	public bool m_devBuild;
	public bool m_isLiteVersion;
	public bool m_isAmazonBuild;

	// call this to get version back as a string.
	public string getVersion()
	{
		return string.Format("{0}.{1}.{2}.{3}.{4}", m_major, m_minor, m_build, m_changelist, getGenuineTag());
	}
	
	public string getVersionNoCheck()
	{
		return string.Format("{0}.{1}.{2}.{3}", m_major, m_minor, m_build, m_changelist);
	}

	public string getVersionExternal()
	{
		return string.Format("{0}.{1}", m_major, m_minor);
	}

	public string getBundleIdentifer()
	{
		return BundleIdentifier.Id;
	}

	public string getBundleVersion()
	{
		return BundleIdentifier.Version;
	}
	
	public string getGenuineTag()
	{
		if(getCanCheckGenuine())
		{
			return getGenuine() ? "+" : "-";			// docs say this is slow, so only do it on very rare occasions.
		}
		else
		{
			return "*";	// running in the editor, or mod version
		}
	}
	
	public bool getCanCheckGenuine()
	{
		return false;
	}
	
	public bool getGenuine()
	{
		return true;
	}
}
