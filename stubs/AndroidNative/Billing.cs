// Stand-in for Android Native's Google Play billing: AndroidInAppPurchaseManager, its AndroidInventory,
// BillingResult, and the plug-in's GPaymnetManagerExample helper that connects to the store.
// In memory: the store answers at once, nothing is owned unless a test marks it bought
// (inventory.MarkPurchased) and a purchase never goes through; the log says what was asked and the answer.
using System.Collections.Generic;
using UnityEngine;

public class BillingResult
{
	public bool isSuccess;
}

public class AndroidInventory
{
	readonly List<string> purchased = new List<string>();

	public bool IsProductPurchased(string productId)
	{
		return purchased.Contains(productId);
	}

	/// <summary>Test entry: marks productId as bought.</summary>
	public void MarkPurchased(string productId)
	{
		if (!purchased.Contains(productId)) purchased.Add(productId);
	}
}

public class AndroidInAppPurchaseManager : EventDispatcher
{
	[System.NonSerialized] AndroidInventory mInventory;
	[System.NonSerialized] bool mConnected;

	public AndroidInventory inventory
	{
		get
		{
			if (mInventory == null) mInventory = new AndroidInventory();
			return mInventory;
		}
	}

	public bool IsConnected
	{
		get { return mConnected; }
	}

	/// <summary>Connects to the store, which answers at once.</summary>
	public void loadStore()
	{
		mConnected = true;
	}

	/// <summary>Dispatches "on_product_purchased" with an unsuccessful BillingResult: nothing is sold here.</summary>
	public void purchase(string productId)
	{
		BillingResult result = new BillingResult();
		result.isSuccess = false;
		Debug.Log("Google Play billing: purchase of " + productId + " asked for: not bought");
		dispatch("on_product_purchased", result);
	}
}

public static class GPaymnetManagerExample
{
	// The store connected by init(); when it is gone (e.g. a fresh engine) billing is not set up.
	static AndroidInAppPurchaseManager store;

	public static bool isInited
	{
		get { return store != null && store.IsConnected; }
	}

	public static void init()
	{
		store = Singletone<AndroidInAppPurchaseManager>.instance;
		store.loadStore();
	}
}
