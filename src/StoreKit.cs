/*
 * Runs one in-app purchase at a time, through Google Play billing or through Tapjoy points, and
 * records the bought chunk. Start subscribes to the billing and virtual goods events, and Stop
 * unsubscribes. Purchase stores the pending chunk and market and starts the store call. The
 * store's events, or the checks in Update, then end the purchase through PurchaseResult, where a
 * success marks the chunk purchased and triggers a remote save. A pending purchase is failed after
 * ten seconds of real time, or as soon as the network or the store becomes unavailable.
 */
using UnityEngine;

public class StoreKit : MonoBehaviour
{
    enum eMarket
    {
        None,
        Appstore,
        Google,
        Tapjoy
    }

    /// <summary>
    /// The purchase in progress; its market stays None when Purchase gives up before choosing a
    /// store.
    /// </summary>
    struct sTransaction
    {
        public PurchaseManager.GameChunk chunk;
        public eMarket market;
    }

    private bool mEnabled;
    private bool mIsPurchasing;
    /// <summary>
    /// Real time at which the current purchase began, compared against mTimeOutSeconds in Update.
    /// </summary>
    private float mPurchaseTimer;
    private float mTimeOutSeconds = 10.0f;
    private sTransaction mCurrentlyPurchasingChunk;
    /// <summary>
    /// Cleared when a success is recorded, so later results are ignored until Purchase sets it
    /// again.
    /// </summary>
    private bool mIsWaitingForSuccess = true;

    /// <summary>
    /// Setting mEnabled here is what lets CanMakeNetworkTransaction pass, so no purchase can start
    /// before Start runs.
    /// </summary>
    public void Start()
    {
        Debug.Log("StoreKit : Start");
        this.mEnabled = true;

        // init each store system here.
        string base64EncodedPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
        IABAndroid.init( base64EncodedPublicKey );

        // listen for purchasing events
		IABAndroidManager.purchaseSucceededEvent += this.purchaseSucceededEvent;
        IABAndroidManager.purchaseCancelledEvent += this.purchaseCancelledEvent;
        IABAndroidManager.purchaseFailedEvent += this.purchaseFailedEvent;
        IABAndroidManager.transactionsRestoredEvent += this.transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent += this.transactionRestoreFailedEvent;

        TJVirtualGoodsStoreManager.purchaseSucceededEvent += this.vgPurchaseSucceededEvent;	
		TJVirtualGoodsStoreManager.purchaseFailedEvent += this.vgPurchaseFailedEvent;
        TJVirtualGoodsStoreManager.restoreCompletedEvent += this.vgRestoreCompletedEvent;
	}

    /// <summary>
    /// Clearing mEnabled also makes Update abort a pending purchase on its next call.
    /// </summary>
    public void Stop()
    {
        Debug.Log("StoreKit : Stop");

        // unlisten for purchasing events
        IABAndroidManager.purchaseSucceededEvent -= this.purchaseSucceededEvent;
        IABAndroidManager.purchaseCancelledEvent -= this.purchaseCancelledEvent;
        IABAndroidManager.purchaseFailedEvent -= this.purchaseFailedEvent;
        IABAndroidManager.transactionsRestoredEvent -= this.transactionsRestoredEvent;
        IABAndroidManager.transactionRestoreFailedEvent -= this.transactionRestoreFailedEvent;

       	IABAndroid.stopBillingService();

        TJVirtualGoodsStoreManager.purchaseSucceededEvent -= this.vgPurchaseSucceededEvent;	
		TJVirtualGoodsStoreManager.purchaseFailedEvent -= this.vgPurchaseFailedEvent;
        TJVirtualGoodsStoreManager.restoreCompletedEvent -= this.vgRestoreCompletedEvent;

        this.mEnabled = false;
    }

    public void Update()
    {
        if( this.mIsPurchasing == true )
        {
            bool virtualPurchase = this.mCurrentlyPurchasingChunk.market == eMarket.Tapjoy;
            // Uses the market stored by Purchase, so a Tapjoy purchase asks the points store
            // whether it can still pay.
            if( this.CanMakePurchases(virtualPurchase) == false )
            {
                // just abort the purchase
                this.PurchaseResult(false, true);
            }
            else if (Time.realtimeSinceStartup - this.mPurchaseTimer > this.mTimeOutSeconds)
            {
                Debug.Log("StoreKit : Timeout reached");
                this.mPurchaseTimer = 0.0f;

                // handle purchase failure
                this.PurchaseResult(false, true);
            }
        }
    }

    public bool IsPurchasing()
    {
        return this.mIsPurchasing;
    }

    public bool CanMakeNetworkTransaction()
    {
        if (this.mEnabled == false)
        {
            Debug.Log("StoreKit : CanMakeNetworkTransaction failed - not enabled.");
            return false;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("StoreKit : CanMakeNetworkTransaction - network not reachable.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// The enabled and network checks come first; Tapjoy then defers to the binding, while Google
    /// is taken as available.
    /// </summary>
    public bool CanMakePurchases(bool useVirtualCurrency)
    {
        bool canMake = this.CanMakeNetworkTransaction();
        if( canMake == false )
        {
            return false;
        }

        bool canMakeReal = false;
        if( useVirtualCurrency == true)
        {
            canMakeReal = TJVirtualGoodsBinding.canMakePayments();
        }
        else
        {
            canMakeReal = true; // google
        }

        return canMakeReal;
    }

    /// <summary>
    /// Chunks without a case give null, which Purchase treats as nothing to buy.
    /// </summary>
    private string GetProductName(PurchaseManager.GameChunk chunk)
    {
        string m_productName = null;

        switch (chunk)
        {
            case PurchaseManager.GameChunk.eNormalPack: m_productName = "normal_pack"; break;
            case PurchaseManager.GameChunk.eInfernoPack: m_productName = "infernolevelpack"; break;
            case PurchaseManager.GameChunk.eOuterRimPack: m_productName = "outerrimpack"; break;
            case PurchaseManager.GameChunk.eMagnetPack: m_productName = "packofmagnets"; break;
            case PurchaseManager.GameChunk.eForceFieldBreaker: m_productName = "packofforcefieldbreakers"; break;
            case PurchaseManager.GameChunk.eInvincibility: m_productName = "packofinvincibility"; break;
            case PurchaseManager.GameChunk.eScrapMultiplier: m_productName = "packofscrapmultiplier"; break;
            case PurchaseManager.GameChunk.eConsummablesPack: m_productName = "consummablespack"; break;
            case PurchaseManager.GameChunk.eSpaceBucksPack: m_productName = "spacebucks"; break;
            case PurchaseManager.GameChunk.eSpaceBucksPack2: m_productName = "spacebucks2"; break;
            case PurchaseManager.GameChunk.eSpaceBucksPack3: m_productName = "spacebucks3"; break;
            case PurchaseManager.GameChunk.eSpaceBucksPack4: m_productName = "spacebucks4"; break;
        }

        Debug.Log("StoreKit : product name=" + m_productName);
        return m_productName;
    }

    private string GetProductIdentifier(PurchaseManager.GameChunk chunk)
    {
        // one day this will be different for each store that we want to sell on.
        return this.GetProductName(chunk);
    }

    /// <summary>
    /// Acts only while waiting. A failure clears the purchasing flag but leaves waiting set, so a
    /// success event for the same product that arrives after a timeout is still recorded.
    /// </summary>
    private void PurchaseResult(bool success, bool wasAborted)
    {
        if( this.mIsWaitingForSuccess )
        {
            this.mIsPurchasing = false;
            if (success == true)
            {
                this.mIsWaitingForSuccess = false;
                // The chunk enum value is passed as the purchase manager's index.
                Game.Instance().GetPurchasesManager().SetGameChunkPurchased((int)this.mCurrentlyPurchasingChunk.chunk, true);

                Game.Instance().GetSaveToWeb().RemoteSave();
                Debug.Log("StoreKit : Purchase succeeded!");
            }
            else
            {
                Debug.Log("StoreKit : Purchase failed!");
            }
        }
    }

    public void Purchase(PurchaseManager.GameChunk chunk, bool useVirtualCurrency)
    {
        // The chunk is stored even when the purchase is refused, so IsPendingProduct then compares
        // against this chunk.
        this.mCurrentlyPurchasingChunk.market = eMarket.None;
        this.mCurrentlyPurchasingChunk.chunk = chunk;

        if (this.CanMakePurchases(useVirtualCurrency) == false)
        {
            return;
        }

        this.mCurrentlyPurchasingChunk.market = eMarket.Google;
        if (useVirtualCurrency == true)
        {
            this.mCurrentlyPurchasingChunk.market = eMarket.Tapjoy;
        }

        string product = this.GetProductIdentifier(chunk);
        Debug.Log("StoreKit : Product identifier=" + product);

        if (product != null)
        {
            this.mIsPurchasing = true;
            this.mIsWaitingForSuccess = true;
            // Starts the timeout that Update checks.
            this.mPurchaseTimer = Time.realtimeSinceStartup;

            Debug.Log("StoreKit : purchasing product : '" + product + "'");

            // purchasing must be called from the main unity thread
            if (useVirtualCurrency == true)
            {
                // The price in points comes from the purchase manager for this chunk.
                int gameChunkCost = Game.Instance().GetPurchasesManager().GetVCurrencyCost(chunk);
                Debug.Log("StoreKit : purchasing " + product + " at " + gameChunkCost + " from Tapjoy.");
                TJVirtualGoodsBinding.PurchaseProduct(product, gameChunkCost);
            }
            else
            {
                IABAndroid.purchaseProduct(product);
            }
        }
    }

    public void InitializePurchases()
    {
        if (this.CanMakePurchases(false) == false)
        {
            return;
        }

        this.RequestAllProducts();
    }
 
	public void RequestAllProducts()
	{
        if (this.CanMakePurchases(false) == false)
        {
            return;
        }
	}

    /// <summary>
    /// The restore runs only when purchases are possible, but the log line is written either way;
    /// the restore events themselves only log.
    /// </summary>
    public void RestorePurchases()
    {
        if (this.CanMakePurchases(false) == true)
        {
            IABAndroid.restoreTransactions();
        }
        Debug.Log("StoreKit : restoring completed transactions...");
    }

    #region IABAndroid Events

    void purchaseSucceededEvent(string productId)
    {
        Debug.Log("StoreKit : purchased product: " + productId);
        // Success events for any other product are ignored, so they cannot credit the pending
        // chunk.
        if (!this.IsPendingProduct(productId))
        {
            Debug.Log("StoreKit : purchased product does not match pending product, ignored.");
            return;
        }
        this.PurchaseResult(true, false);
    }

    /// <summary>
    /// Ordinal, case-sensitive comparison against the name of the pending chunk; a chunk with no
    /// name never matches.
    /// </summary>
    private bool IsPendingProduct(string productId)
    {
        string expected = this.GetProductIdentifier(this.mCurrentlyPurchasingChunk.chunk);
        return expected != null && string.Equals(productId, expected, System.StringComparison.Ordinal);
    }

    /// <summary>
    /// A cancel is handled as a failed purchase.
    /// </summary>
    void purchaseCancelledEvent(string error)
    {
        Debug.Log("StoreKit : purchase cancelled with error: " + error);
        this.PurchaseResult(false, true);
    }

    void purchaseFailedEvent(string error)
    {
        Debug.Log("StoreKit : purchase failed with error: " + error);
        this.PurchaseResult(false, false);
    }

    void transactionsRestoredEvent()
    {
        Debug.Log("StoreKit : restoreTransactionsFinished");
    }

    void transactionRestoreFailedEvent(string error)
    {
        Debug.Log("StoreKit : restoreTransactionsFailed: " + error);
    }

    #endregion

    #region TJVirtualGoodsBinding Events
    /// <summary>
    /// Tapjoy successes go through the same product match as Google ones.
    /// </summary>
    void vgPurchaseSucceededEvent(string productId)
    {
        Debug.Log("StoreKit : VG purchased product: " + productId);
        if (!this.IsPendingProduct(productId))
        {
            Debug.Log("StoreKit : VG purchased product does not match pending product, ignored.");
            return;
        }
        this.PurchaseResult(true, false);
    }

    void vgPurchaseFailedEvent(string error)
    {
        Debug.Log("StoreKit : VG purchase failed with error: " + error);
        this.PurchaseResult(false, false);
    }

    void vgRestoreCompletedEvent()
    {
        Debug.Log("StoreKit : VG restoreCompletedEvent");
    }
    #endregion
}
