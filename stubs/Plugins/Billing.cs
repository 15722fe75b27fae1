// Stand-in for the Android in-app billing plugin: answers unpaid; every purchase ends cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IABAndroid
{
	public static void init(string publicKey)
	{
		Engine.Out.WriteLine("Billing: service started");
	}

	public static void purchaseProduct(string productId)
	{
		Engine.Out.WriteLine("Billing: purchase of " + productId + " cancelled (no payment here)");
		// Every purchase ends cancelled in this stub, with no store dialog shown; Android in-app
		// billing instead shows the store's purchase flow and can report success or failure.
		IABAndroidManager.Post(delegate { IABAndroidManager.RaiseCancelled(productId); });
	}

	public static void restoreTransactions()
	{
		Engine.Out.WriteLine("Billing: no transactions to restore");
		IABAndroidManager.Post(IABAndroidManager.RaiseRestored);
	}

	public static void stopBillingService()
	{
		Engine.Out.WriteLine("Billing: service stopped");
	}
}

// The plugin's event object; answers arrive on its next Update (at once when none is live).
public class IABAndroidManager : MonoBehaviour
{
#pragma warning disable 0067 // never raised here: nothing is ever paid, failed or refused
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;
#pragma warning restore 0067

	static IABAndroidManager s_live;
	static readonly List<Action> s_pending = new List<Action>();

	internal static void Post(Action answer)
	{
		if (s_live == null)
		{
			Flush();
			answer();
		}
		else
			s_pending.Add(answer);
	}

	internal static void RaiseCancelled(string productId)
	{
		if (purchaseCancelledEvent != null)
			purchaseCancelledEvent(productId);
	}

	internal static void RaiseRestored()
	{
		if (transactionsRestoredEvent != null)
			transactionsRestoredEvent();
	}

	void OnEnable()
	{
		s_live = this;
	}

	void OnDisable()
	{
		if (s_live == this)
		{
			s_live = null;
			Flush();
		}
	}

	void Update()
	{
		Flush();
	}

	static void Flush()
	{
		List<Action> now = new List<Action>(s_pending);
		s_pending.Clear();
		foreach (Action a in now)
			a();
	}
}
