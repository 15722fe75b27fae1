/*
 * Spends Tapjoy points for a product and later reports the outcome to the virtual goods manager.
 * PurchaseProduct keeps the product and the starting balance in static fields, so one purchase is
 * tracked at a time. NotifySpentPoints calls it a success only if the balance dropped, for example
 * from 50 to 30.
 */
using UnityEngine;

public class TJVirtualGoodsBinding
{
    static string productIdentifierPurchasing = string.Empty;
    static int pointsBeforePurchase = 0;

    public static bool canMakePayments()
    {
        return true;
    }

    public static void PurchaseProduct(string productIdentifier, int cost)
    {
        TapJoyInterface TJ = Game.Instance().GetTapJoy();
        bool isSpendingPoints = TJ.IsSpendingPoints();
        int currentPoints = TJ.GetNumTapPoints();
        productIdentifierPurchasing = string.Empty;
        pointsBeforePurchase = currentPoints;

        // Also proceeds when a spend is already under way, whatever the balance; a short balance
        // fails at once and leaves the pending product empty.
        if ((currentPoints >= cost) || isSpendingPoints)
        {
            TJ.SpendTapPoints(cost);
            productIdentifierPurchasing = productIdentifier;
        }
        else
        {
            Game.Instance().GetTJVirtualGoodsManager().purchaseFailed(productIdentifier);
        }
    }

    public static void NotifySpentPoints()
    {
        TapJoyInterface TJ = Game.Instance().GetTapJoy();
        int currentPoints = TJ.GetNumTapPoints();
        bool pointsSpent = (currentPoints < pointsBeforePurchase);

        if (pointsSpent)
        {
            Game.Instance().GetTJVirtualGoodsManager().purchaseSucceeded(productIdentifierPurchasing);
        }
        else
        {
            Game.Instance().GetTJVirtualGoodsManager().purchaseFailed(productIdentifierPurchasing);
        }
    }
}
