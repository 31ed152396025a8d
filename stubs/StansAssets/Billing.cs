// Stand-in for Stan's Assets' Android billing (AndroidInAppPurchaseManager): setup and product retrieval succeed with
// an empty inventory; nothing is ever bought unless a test calls AndroidInAppPurchaseManager.TestCompletePurchase.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GooglePurchaseState { Purchased, Cancelled, Refunded }

public class GooglePurchaseTemplate
{
	public string SKU;
	public GooglePurchaseState State;
}

public class GoogleProductTemplate
{
	public string SKU;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
}

public class BillingResult
{
	public int Response { get; private set; }
	public string Message { get; private set; }
	public GooglePurchaseTemplate Purchase { get; private set; }
	public bool IsSuccess { get { return Response == 0; } }
	public bool IsFailure { get { return !IsSuccess; } }

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		Response = response; Message = message; Purchase = purchase;
	}
}

public class AndroidInAppPurchaseManager
{
	public static event Action<BillingResult> ActionProductPurchased, ActionBillingSetupFinished, ActionRetrieveProducsFinished;

	public static readonly AndroidInAppPurchaseManager Client = new AndroidInAppPurchaseManager();

	static AndroidInAppPurchaseManager() { Engine.Restarted += () => ActionProductPurchased = ActionBillingSetupFinished = ActionRetrieveProducsFinished = null; }

	public AndroidInventory Inventory { get; } = new AndroidInventory();

	public void Connect()
	{
		Debug.Log("Android billing: Connect");
		Engine.Post(() => { if (ActionBillingSetupFinished != null) ActionBillingSetupFinished(new BillingResult(0, "Setup successful.")); });
	}

	public void RetrieveProducDetails()
	{
		Debug.Log("Android billing: RetrieveProducDetails");
		// Success is reported without filling Inventory, which stays empty. The library fills it
		// with the store's products and the user's purchases.
		Engine.Post(() => { if (ActionRetrieveProducsFinished != null) ActionRetrieveProducsFinished(new BillingResult(0, "Products retrieved.")); });
	}

	/// <summary>
	/// Consume only logs here. The library asks Google Play to consume the purchase and reports the
	/// outcome.
	/// </summary>
	public void Consume(string sku) { Debug.Log("Android billing: Consume " + sku); }

	// Test hook, for tests only: the store reports that the user paid for this SKU (in the next frame).
	public static void TestCompletePurchase(string sku)
	{
		var purchase = new GooglePurchaseTemplate { SKU = sku, State = GooglePurchaseState.Purchased };
		Engine.Post(() => { if (ActionProductPurchased != null) ActionProductPurchased(new BillingResult(0, "Purchased.", purchase)); });
	}
}
