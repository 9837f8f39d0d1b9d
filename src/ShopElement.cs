/*
 * Backs one shop entry. DoInitialize fills the amount labels for its Type from the balance config,
 * and the price from store info. Buy resolves the product ID, reports the purchase start, runs the
 * store purchase and, on success, calls AddVG. AddVG grants the goods and refreshes the shop
 * menu's bottom texts. GetItemIDForShopElementType maps a type and VIP index to a product ID. It
 * returns an empty string when nothing matches, and Buy then does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopElement : DynamicTableElement
{
	public ShopElementType Type;
	/// <summary>
	/// Index into the balance VipPacks list; used only when Type is Vip.
	/// </summary>
	public int VipPackageID;
	public tk2dTextMesh ContinueCountText;	
	public tk2dTextMesh LifeCountText;
	public tk2dTextMesh FreezerCountText;
	public tk2dTextMesh PriceText;
	public tk2dTextMesh DisableAdsText;	
	
	protected override void DoInitialize(DynamicTableElementData data)
	{
		switch (Type)
		{
			case ShopElementType.Continue:
				ContinueCountText.text = "x" + BalanceInterface.Instance.GetBalance().ContinuesPack1Amount.ToString();
			break;
			
			case ShopElementType.Life:
				LifeCountText.text = "x" + BalanceInterface.Instance.GetBalance().LivesPack1Amount.ToString();
			break;
			
			case ShopElementType.Freezer:
				FreezerCountText.text = "x" + BalanceInterface.Instance.GetBalance().SlowPack1Amount.ToString();
			break;
			
			case ShopElementType.Vip:
					ContinueCountText.text = "x" + BalanceInterface.Instance.GetBalance().VipPacks[VipPackageID].Continues.ToString();
					LifeCountText.text = "x" + BalanceInterface.Instance.GetBalance().VipPacks[VipPackageID].Lives.ToString();
					FreezerCountText.text = "x" + BalanceInterface.Instance.GetBalance().VipPacks[VipPackageID].SlowCount.ToString();
					// Converts AdDisableTime from seconds to days between two localized texts; for
					// example, 172800 becomes 2.
					DisableAdsText.text = LanguageManager.Instance.Text[34] + " " + BalanceInterface.Instance.GetBalance().VipPacks[VipPackageID].AdDisableTime / 60 / 60 / 24 + " "+ LanguageManager.Instance.Text[91]; 
					break;
		}

			// The store lookup may return null, in which case PriceText keeps its existing text.
			string id = GetItemIDForShopElementType(Type,VipPackageID);

		GoogleSkuInfo info = InAppBillingAND.Instance.GetInfoById(id);
		if (info != null)
		{
			PriceText.text = info.price;
		}		
	}
	
	public void Buy()
	{
		string productIDToBuy = GetItemIDForShopElementType(Type,VipPackageID);
		
		Debug.LogError ("prodcut id = " + productIDToBuy);

		// An empty product ID skips both reporting and the purchase.
		if (!string.IsNullOrEmpty(productIDToBuy))
		{	
			SwrveManager.ReportEvent(SwrveManager.Events.ShopStartPurchase + "." + SwrveManager.GetProductIDForReporting(productIDToBuy));
			SwrveManager.ReportEvent(SwrveManager.Events.ShopStartPurchaseAll, new Dictionary<string, string>() {{"item", SwrveManager.GetProductIDForReporting(productIDToBuy)}});			
			SwrveManager.ReportStoreStartPurchase(productIDToBuy, "shop");
			
			
			InAppBillingAND.Instance.PurchaseProduct(productIDToBuy, "", 
				delegate(GooglePurchase.GooglePurchaseState status, string token, string signature, string purchaseToken)
				{
					// Only the purchased status grants goods; every other status is reported as a
					// cancel.
					if (status == GooglePurchase.GooglePurchaseState.purchased)
					{
						AchievementManager.Instance.NotifyAction(AchievementManager.ActionType.Purchuase);
						SwrveManager.ReportEvent(SwrveManager.Events.ShopCompletePurchase + "." + SwrveManager.GetProductIDForReporting(productIDToBuy));
						SwrveManager.ReportEvent(SwrveManager.Events.ShopCompletePurchaseAll, new Dictionary<string, string>() {{"item", SwrveManager.GetProductIDForReporting(productIDToBuy)}});
						SwrveManager.ReportStoreCompletePurchase(productIDToBuy, "shop", signature, token);
						// Goods are granted after the completion analytics have been reported.
						AddVG (productIDToBuy);

						Debug.LogError ("Purchase successful");
					
					}
					else
					{
						SwrveManager.ReportEvent(SwrveManager.Events.ShopCancelPurchase + "." + SwrveManager.GetProductIDForReporting(productIDToBuy));
						SwrveManager.ReportEvent(SwrveManager.Events.ShopCancelPurchaseAll, new Dictionary<string, string>() {{"item", SwrveManager.GetProductIDForReporting(productIDToBuy)}});
						SwrveManager.ReportStoreCancelPurchase(productIDToBuy, "shop");
						Debug.LogError ("Purchase failed");
					}
				}
			);	
		}
	}

	/// <summary>
	/// Grants the goods for a product ID. Single packs add their pack amount of lives, time
	/// freezers or continues. VIP small, medium and large use VipPacks entries 0, 1 and 2; each
	/// adds lives, continues and freezers and records the pack through SetVipPack. An unknown ID
	/// grants nothing but still refreshes the shop texts.
	/// </summary>
	public void AddVG(string productIDToBuy)
	{
		if (productIDToBuy == InAppBillingAND.productIDLives)			
		{
			UserInterface.Instance.Lifes.IncreaseLives(BalanceInterface.Instance.GetBalance().LivesPack1Amount);
		}
		else if(productIDToBuy == InAppBillingAND.productIDTimeStop)
		{
			UserInterface.Instance.TimeFreezers += BalanceInterface.Instance.GetBalance().SlowPack1Amount;
		}	
		else if(productIDToBuy == InAppBillingAND.productIDContinues)
		{
			UserInterface.Instance.Continues += BalanceInterface.Instance.GetBalance().ContinuesPack1Amount;
		}  
		else if(productIDToBuy == InAppBillingAND.productIDVIPSmall){
			UserInterface.Instance.Lifes.IncreaseLives(BalanceInterface.Instance.GetBalance().VipPacks[0].Lives);
			UserInterface.Instance.Continues += BalanceInterface.Instance.GetBalance().VipPacks[0].Continues;
			UserInterface.Instance.TimeFreezers += BalanceInterface.Instance.GetBalance().VipPacks[0].SlowCount;
			UserInterface.Instance.SetVipPack(BalanceInterface.Instance.GetBalance().VipPacks[0]);

		}else if(productIDToBuy == InAppBillingAND.productIDVIPMedium){
			UserInterface.Instance.Lifes.IncreaseLives(BalanceInterface.Instance.GetBalance().VipPacks[1].Lives);
			UserInterface.Instance.Continues += BalanceInterface.Instance.GetBalance().VipPacks[1].Continues;
			UserInterface.Instance.TimeFreezers += BalanceInterface.Instance.GetBalance().VipPacks[1].SlowCount;
			UserInterface.Instance.SetVipPack(BalanceInterface.Instance.GetBalance().VipPacks[1]);
			
		}else if(productIDToBuy == InAppBillingAND.productIDVIPLarge){
			UserInterface.Instance.Lifes.IncreaseLives(BalanceInterface.Instance.GetBalance().VipPacks[2].Lives);
			UserInterface.Instance.Continues += BalanceInterface.Instance.GetBalance().VipPacks[2].Continues;
			UserInterface.Instance.TimeFreezers += BalanceInterface.Instance.GetBalance().VipPacks[2].SlowCount;
			UserInterface.Instance.SetVipPack(BalanceInterface.Instance.GetBalance().VipPacks[2]);
		}

		(MainMenuManager.Instance.Menus["ShopMenu"].EventCallback as ShopMenu).UpdateBottomTexts();
	}


	/// <summary>
	/// Life is matched against the type parameter. The other branches test this element's own Type
	/// field, while the VIP index comes from the vipPackageID parameter. A VIP index outside 0 to 2
	/// falls through to the empty string.
	/// </summary>
	public string GetItemIDForShopElementType(ShopElementType type, int vipPackageID)
	{
		if (type == ShopElementType.Life)
		{
			return InAppBillingAND.productIDLives;
		}
		else if (Type == ShopElementType.Freezer)
		{
			return InAppBillingAND.productIDTimeStop;
		}
		else if (Type == ShopElementType.Continue)
		{
			return InAppBillingAND.productIDContinues;
		}
	    else if (Type == ShopElementType.Vip)
		{
			Debug.Log("VipPackageID "+VipPackageID);
			switch(vipPackageID)
			{
				case 0: { if(BalanceInterface.Instance.GetBalance().VipPacks.Count<0) { return string.Empty;} else {return InAppBillingAND.productIDVIPSmall;} }
				case 1: { if(BalanceInterface.Instance.GetBalance().VipPacks.Count<1) { return string.Empty;} else {return InAppBillingAND.productIDVIPMedium;} }
				case 2: { if(BalanceInterface.Instance.GetBalance().VipPacks.Count<2) { return string.Empty;} else {return InAppBillingAND.productIDVIPLarge;} }
			}
		}
		// No matching type or VIP index returns an empty string, which Buy treats as nothing to
		// purchase.
		return string.Empty;
	
	}
}
