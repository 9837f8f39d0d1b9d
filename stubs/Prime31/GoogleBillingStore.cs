// Stand-in for the Prime31 Google billing plugin's store: every product has a price, and every purchase
// answers unpaid (cancelled) unless a test sets the answer of the next one.
using System;
using UnityEngine;

public static class GoogleBillingStore
{
	private static GooglePurchase.GooglePurchaseState nextAnswer = GooglePurchase.GooglePurchaseState.canceled;

	/// <summary>
	/// Stand-in only, for tests: the answer of the next purchase; later ones answer unpaid again.
	/// </summary>
	public static void AnswerNextPurchase(GooglePurchase.GooglePurchaseState state)
	{
		nextAnswer = state;
	}

	public static GoogleSkuInfo[] QueryInventory(string[] productIds)
	{
		return Array.ConvertAll(productIds, delegate(string id)
		{
			var info = new GoogleSkuInfo();
			info.productId = id;
			info.price = "$0.99";
			return info;
		});
	}

	public static void PurchaseProduct(string productId, string developerPayload, Action<GooglePurchase> onResult)
	{
		var purchase = new GooglePurchase();
		purchase.productId = productId;
		purchase.developerPayload = developerPayload;
		purchase.purchaseState = nextAnswer;
		nextAnswer = GooglePurchase.GooglePurchaseState.canceled;
		if(purchase.purchaseState == GooglePurchase.GooglePurchaseState.purchased)
		{
			purchase.purchaseToken = Guid.NewGuid().ToString("N");
			purchase.originalJson = "{\"productId\":\"" + productId + "\",\"purchaseToken\":\"" + purchase.purchaseToken + "\"}";
			purchase.signature = string.Empty;
		}
		Debug.Log("Billing: " + productId + " " + purchase.purchaseState);
		onResult(purchase);
	}
}
