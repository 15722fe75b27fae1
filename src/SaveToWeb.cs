/*
 * Backs up and restores owned packs and inventory through a web endpoint, one request at a time.
 * RemoteSave builds a payload and RemoteRestore empties it; both first register the device. Update
 * polls the request each frame. After registration it fetches when the payload is empty and stores
 * otherwise. A fetched save is applied to the purchase and inventory managers. Awake keeps running
 * restores at each start until one succeeds.
 */
using System;
using UnityEngine;

public class SaveToWeb : MonoBehaviour {
    /// <summary>
    /// The payload begins with this value, and restore only accepts an exact match.
    /// </summary>
    protected const string SaveGaveVersionNumber = "1";

    /// <summary>
    /// This single request object is reused by every step; the m_State guard prevents overlap.
    /// </summary>
    private WWW m_WWW = null;
    private eSaveToWebState m_State = eSaveToWebState.Idle;
    private string m_SaveGameData = string.Empty;
    private string m_AppId = string.Empty;
    private string m_Udid = string.Empty;

    void Awake()
    {
        gameObject.name = this.GetType().ToString();
        // The object is renamed to its class name and survives scene loads, so a request in flight
        // can finish.
        DontDestroyOnLoad(this);

        m_AppId = GetApplicationId();
        m_Udid = GetDeviceId();

        if (PlayerPrefs.GetInt("SavedInventory", 0) == 0)
        {
            RemoteRestore();
        }
    }

    public void RemoteSave()
    {
        // A call made while a request is in flight is dropped with an error log.
        if (m_State != eSaveToWebState.Idle)
        {
            Debug.LogError("SaveToWeb class is busy!");            
            return;
        }
        Debug.Log("SaveToWeb starting save.");        

        string chunkData = string.Empty;
        for (int i = 0; i < (int)PurchaseManager.GameChunk.eGameChunkCount; ++i)
        {
            // Only non-consumables are sent, as pairs like "eNormalPack-1-eInfernoPack-0-", each
            // ending in a dash.
            if (!PurchaseManager.IsConsumable[i])
            {
                PurchaseManager.GameChunk nextChunk = (PurchaseManager.GameChunk)i;
                int valueOfChunk = Game.Instance().GetPurchasesManager().GetGameChunkPurchased(i) ? 1 : 0;
                chunkData += nextChunk.ToString() + "-" + valueOfChunk + "-";
            }
        }

        string inventoryData = Game.Instance().GetInventoryManager().ToString();
        // The layout is "1|<chunks>|<inventory>". If the inventory text contains '|', restore sees
        // more than three parts and ignores the save.
        m_SaveGameData = SaveToWeb.SaveGaveVersionNumber + "|" + chunkData + "|" + inventoryData;

        LaunchRegisterDevice();
    }

    public void RemoteRestore()
    {
        if (m_State != eSaveToWebState.Idle)
        {
            Debug.LogError("SaveToWeb class is busy!");
            return;
        }

        Debug.Log("SaveToWeb starting restore.");        

        // Clear save game data.
        m_SaveGameData = string.Empty;

        // The empty payload is what Update uses after registration to choose the fetch step.
        LaunchRegisterDevice();
    }

    private void Update()
    {
        if (m_State == eSaveToWebState.Idle)
        {
            return;
        }
        else if(m_State == eSaveToWebState.RegisteringDevice)
        {
            if (m_WWW.isDone)
            {
                Debug.Log("SaveToWeb registered the device.");
                if (m_SaveGameData.Length == 0)
                {
                    // Call on Get Save Game
                    LaunchGetSaveGameFromLorleTec();
                }
                else
                {
                    // Call on Send save.
                    LaunchSendSaveGameToLorleTec();
                }
            }
        }
        else if (m_State == eSaveToWebState.StoringSaveGame)
        {
            // The response is not examined, so the store step returns to Idle whatever the
            // outcome.
            if (m_WWW.isDone)
            {
                Debug.Log("SaveToWeb completed storing save game.");
                m_State = eSaveToWebState.Idle;
            }
        }
        else if (m_State == eSaveToWebState.RequestingSaveGame)
        {
            if (m_WWW.isDone)
            {
                // Don't know if it's a save game or not. Non-existence of data reads to the same thing.
                m_SaveGameData = m_WWW.text;
                Debug.Log("SaveToWeb Save data: " + m_SaveGameData);
                ProcessSaveGame();
                m_SaveGameData = string.Empty;
                m_State = eSaveToWebState.Idle;
                // a request that did not reach the server is tried again at the next start
                if (string.IsNullOrEmpty(m_WWW.error))
                {
                    PlayerPrefs.SetInt("SavedInventory", 1);
                    PlayerPrefs.Save();
                }
                // Init re-runs so PurchaseManager reloads owned flags from PlayerPrefs and
                // reapplies the build grants.
                Game.Instance().GetPurchasesManager().Init(Game.Instance().GetIsLiteVersion(), Game.Instance().GetIsAmazonVersion());
                Debug.Log("SaveToWeb completed restoring save game from LorleTec.");
            }
        }
        else
        {
            // An unknown state is logged and reset to Idle, so later save and restore calls are
            // not blocked.
            Debug.LogError("Invalid m_State in SaveToWeb.Udpate()");
            m_State = eSaveToWebState.Idle;
        }
    }

    private string GetApplicationId()
    {
		// Editor runs send a fixed id instead of the bundle identifier.
		if(SystemInfo.deviceModel == "UnityEditor")
		{
			return "Inertia-Developer";
		}
        return Game.Instance().GetBundleIdentifier();
    }

    private string GetDeviceId()
    {
        if (SystemInfo.deviceModel == "UnityEditor")
        {
            // In the editor the machine name replaces the device identifier.
            return Environment.MachineName;
        }

        return SystemInfo.deviceUniqueIdentifier;
    }

    private void ProcessSaveGame()
    {
        string inputTag = "savegame=";
        
        int index = m_SaveGameData.IndexOf(inputTag);
        if (index == -1)
        {
            Debug.Log("SaveToWeb detected malformed save game data, no header.");
            return;
        }

        // Get rid of the savegame= header
        string saveData = m_SaveGameData.Substring(index + inputTag.Length);
        Debug.Log("SaveToWeb detects save game data as " + saveData);

        // Break apart the string.
        string[] tokens = saveData.Split(new char[] { '|' });
        Debug.Log("SaveToWeb shows "  + tokens.Length + "splits in the data");
        
        // Any other part count is skipped without a log beyond the count printed above.
        if (tokens.Length == 3)
        {
            try
            {
                string version = tokens[0];
                Debug.Log("SaveToWeb save game version is " + version);
                if (version == SaveGaveVersionNumber)
                {
                    string chunkData = tokens[1];
                    string inventoryData = tokens[2];

                    string[] chunkTokens = chunkData.Split(new char[] { '-' });
                    // For "eNormalPack-1-eOuterRimPack-0-" the split gives 5 tokens, the last one
                    // empty; with the limit 3, i takes 0 and 2, so both pairs are read.
                    for (int i = 0; i < chunkTokens.Length - 2; i += 2 )
                    {
                        // Enum.Parse throws on an unknown name. The catch then skips the rest,
                        // including inventory, while chunks already applied stay set.
                        int chunkId = (int)System.Enum.Parse(typeof(PurchaseManager.GameChunk), chunkTokens[i]);
                        short chunkQuantity = Convert.ToInt16(chunkTokens[i + 1]);
                        // Only non-consumables arrive here, so each pair takes the path in
                        // SetGameChunkPurchased that persists the flag.
                        Game.Instance().GetPurchasesManager().SetGameChunkPurchased(chunkId, chunkQuantity > 0 ? true : false);
                        Debug.Log("Set game purchased with chunk " + ((PurchaseManager.GameChunk)chunkId).ToString() + " with quantity " + chunkQuantity);
                    }
                    
                    Game.Instance().GetInventoryManager().Deserialize(inventoryData);                    
                    Game.Instance().GetInventoryManager().SaveToPlayerPrefs();
                    Debug.Log("Consumable serialized " + inventoryData);
                }
                else
                {
                    Debug.LogError("SaveToWeb.GetSaveGameFromLorleTec returned an unexpected version number: " + version);
                }
            }
            catch
            {
                Debug.LogError("SaveToWeb.restoreCompletedTransactions detected error in savegame data");
            }
        }
    }

    private enum eSaveToWebState
    {
        Idle, RegisteringDevice, StoringSaveGame, RequestingSaveGame
    };

    private void SendToLorleTec(string postData)
    {
        WWWForm wwwForm = new WWWForm();
        // Every request sends one form field, "d", holding comma-separated values.
        wwwForm.AddField("d", postData);

        m_WWW = new WWW(LorleTecSaveGameUrl, wwwForm);
    }
    private const string LorleTecSaveGameUrl = "http://savegames.example/saveGames.php";

    private void LaunchRegisterDevice()
    {
        m_State = eSaveToWebState.RegisteringDevice;
        // The trailing number selects the operation: 0 registers, 1 fetches and 2 stores, with the
        // payload appended.
        SendToLorleTec(m_Udid + "," + m_AppId + "," + 0);
    }

    private void LaunchGetSaveGameFromLorleTec()
    {
        m_State = eSaveToWebState.RequestingSaveGame;
        SendToLorleTec(m_Udid + "," + m_AppId + "," + 1);
    }

    private void LaunchSendSaveGameToLorleTec()
    {
        m_State = eSaveToWebState.StoringSaveGame;
        SendToLorleTec(m_Udid + "," + m_AppId + "," + 2 + "," + m_SaveGameData);
    }
}
