using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton over Google Play billing. Init reads the products' info (price) from the store;
/// PurchaseProduct answers (state, receipt, signature, purchase token), the last three null unless bought.
/// </summary>
public class InAppBillingAND : MonoBehaviour
{
	public const string productIDContinues = GooglePlaySettings.package_name + ".continues";
	public const string productIDLives = GooglePlaySettings.package_name + ".lives";
	public const string productIDTimeStop = GooglePlaySettings.package_name + ".timestop";
	public const string productIDVIPSmall = GooglePlaySettings.package_name + ".vipsmall";
	public const string productIDVIPMedium = GooglePlaySettings.package_name + ".vipmedium";
	public const string productIDVIPLarge = GooglePlaySettings.package_name + ".viplarge";

	private static InAppBillingAND instance;

	private readonly Dictionary<string, GoogleSkuInfo> products = new Dictionary<string, GoogleSkuInfo>();

	public static InAppBillingAND Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(InAppBillingAND)) as InAppBillingAND;
			}
			return instance;
		}
	}

	public void Init()
	{
		string[] ids = { productIDContinues, productIDLives, productIDTimeStop, productIDVIPSmall, productIDVIPMedium, productIDVIPLarge };
		foreach(GoogleSkuInfo info in GoogleBillingStore.QueryInventory(ids))
		{
			products[info.productId] = info;
		}
	}

	/// <summary>
	/// Null for a product the store has not described (or before Init).
	/// </summary>
	public GoogleSkuInfo GetInfoById(string productId)
	{
		GoogleSkuInfo info;
		return products.TryGetValue(productId, out info) ? info : null;
	}

	public void PurchaseProduct(string productId, string developerPayload, ActionDelegate<GooglePurchase.GooglePurchaseState, string, string, string> onResult)
	{
		GoogleBillingStore.PurchaseProduct(productId, developerPayload, delegate(GooglePurchase purchase)
		{
			onResult(purchase.purchaseState, purchase.originalJson, purchase.signature, purchase.purchaseToken);
		});
	}
}
