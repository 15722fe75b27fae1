/*
 * Relays virtual goods purchase and restore results to static events, which StoreKit subscribes
 * to. Awake names its game object after the type and keeps it across scene loads. Each method
 * raises its event only when something is subscribed.
 */
using UnityEngine;

public class TJVirtualGoodsStoreManager : MonoBehaviour
{
    public delegate void VirtualGoodsPurchaseDelegate(string productId);
    public static event VirtualGoodsPurchaseDelegate purchaseSucceededEvent;
    public static event VirtualGoodsPurchaseDelegate purchaseFailedEvent;

    public delegate void VirtualGoodsEmptyDelegate();
    public static event VirtualGoodsEmptyDelegate restoreCompletedEvent;

    void Awake()
    {
        this.gameObject.name = this.GetType().ToString();
        DontDestroyOnLoad(this);
    }

    public void purchaseSucceeded(string productId)
    {
        if (purchaseSucceededEvent != null)
        {
            purchaseSucceededEvent(productId);
        }
    }

    public void purchaseFailed(string productId)
    {
        if (purchaseFailedEvent != null)
        {
            purchaseFailedEvent(productId);
        }
    }

    public void restoreCompleted()
    {
        if (restoreCompletedEvent != null)
        {
            restoreCompletedEvent();
        }
    }
}
