/*
 * Sends the game's analytics through SwrveAnalytics and reads balance overrides back from it.
 * Event names are string constants, and ReportEvent sends a name with an optional string payload.
 * All three store reports start from the payload StorePayload builds, so they share the item and
 * source keys. A completed purchase also adds signature and token. PostprocessBalance writes
 * resource values into the Balance object by reflection, and UpdateUserProperties sends a snapshot
 * of the saved profile.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

/// <summary>
/// The game's analytics over the Swrve SDK: events, store reports, user properties and the balance values
/// that Swrve's "balance" resource overrides.
/// </summary>
public static class SwrveManager
{
	/// <summary>
	/// Event names; some get "." and a product or a page appended.
	/// </summary>
	public static class Events
	{
		public const string MenuMain = "MenuMain";
		public const string MenuShop = "MenuShop";
		public const string MenuLives = "MenuLives";
		public const string MenuPlay = "MenuPlay";
		public const string MenuPlayOutOfLives = "MenuPlayOutOfLives";
		public const string MenuLeaderboard = "MenuLeaderboard";
		public const string MenuInfo = "MenuInfo";
		public const string MenuHelp = "MenuHelp";
		public const string GameplaySlowUse = "GameplaySlowUse";
		public const string ContinueEnter = "ContinueEnter";
		public const string ContinueUseCredit = "ContinueUseCredit";
		public const string ContinueStartPurchase = "ContinueStartPurchase";
		public const string ContinueCompletePurchase = "ContinueCompletePurchase";
		public const string ContinueCancelPurchase = "ContinueCancelPurchase";
		public const string ContinueVideoWatch = "ContinueVideoWatch";
		public const string ContinueVideoClose = "ContinueVideoClose";
		public const string SummaryEnter = "SummaryEnter";
		public const string SummaryReplay = "SummaryReplay";
		public const string SummaryLives = "SummaryLives";
		public const string SummaryMenu = "SummaryMenu";
		public const string SummaryShop = "SummaryShop";
		public const string SummaryLeaderboard = "SummaryLeaderboard";
		public const string ShareClick = "ShareClick";
		public const string NoLivesEnter = "NoLivesEnter";
		public const string NoLivesStartPurchase = "NoLivesStartPurchase";
		public const string NoLivesCompletePurchase = "NoLivesCompletePurchase";
		public const string NoLivesCancelPurchase = "NoLivesCancelPurchase";
		public const string NoLivesVideoWatch = "NoLivesVideoWatch";
		public const string NoLivesVideoClose = "NoLivesVideoClose";
		public const string NoLivesExit = "NoLivesExit";
		public const string ShopEnter = "ShopEnter";
		public const string ShopStartPurchase = "ShopStartPurchase";
		public const string ShopStartPurchaseAll = "ShopStartPurchaseAll";
		public const string ShopCompletePurchase = "ShopCompletePurchase";
		public const string ShopCompletePurchaseAll = "ShopCompletePurchaseAll";
		public const string ShopCancelPurchase = "ShopCancelPurchase";
		public const string ShopCancelPurchaseAll = "ShopCancelPurchaseAll";
		public const string DailyRewardClaimDay = "DailyRewardClaimDay";
		public const string TutorialStart = "TutorialStart";
		public const string TutorialPrevious = "TutorialPrevious";
		public const string TutorialNext = "TutorialNext";
		public const string TutorialFinish = "TutorialFinish";
	}

	public static void ReportEvent(string name)
	{
		// Events without extra data go out with a null payload instead of an empty dictionary.
		SwrveAnalytics.NamedEvent(name, null);
	}

	public static void ReportEvent(string name, Dictionary<string, string> payload)
	{
		SwrveAnalytics.NamedEvent(name, payload);
	}

	/// <summary>
	/// The product id without the package name, e.g. "lives".
	/// </summary>
	public static string GetProductIDForReporting(string productId)
	{
		// LastIndexOf gives -1 when there is no dot, so the whole id is kept. For example,
		// "com.game.lives" has its last dot at 8, which yields "lives". A null id throws.
		return productId.Substring(productId.LastIndexOf('.') + 1);
	}

	public static void ReportStoreStartPurchase(string productId, string source)
	{
		ReportStore("StoreStartPurchase", productId, source);
	}

	public static void ReportStoreCompletePurchase(string productId, string source, string signature, string token)
	{
		// Same item and source keys as the other store events; signature and token are added only
		// for the completed purchase.
		Dictionary<string, string> payload = StorePayload(productId, source);
		payload["signature"] = signature;
		payload["token"] = token;
		ReportEvent("StoreCompletePurchase", payload);
	}

	public static void ReportStoreCancelPurchase(string productId, string source)
	{
		ReportStore("StoreCancelPurchase", productId, source);
	}

	/// <summary>
	/// Sets each Balance field named in Swrve's "balance" resource to the resource's value.
	/// </summary>
	public static void PostprocessBalance()
	{
		// Changes the object GetBalance returns in place, so later reads of that object see the
		// overrides.
		Balance balance = BalanceInterface.Instance.GetBalance();
		foreach(KeyValuePair<string, string> pair in SwrveAnalytics.GetResource("balance"))
		{
			// Keys must match a public field name of Balance exactly, case included. Keys with no
			// such field are skipped without error.
			FieldInfo field = typeof(Balance).GetField(pair.Key);
			if(field != null)
			{
				// Invariant culture makes "0.5" parse the same on every device locale. A value
				// that cannot convert to the field's type throws out of the loop, and fields set
				// before it keep their new values.
				field.SetValue(balance, System.Convert.ChangeType(pair.Value, field.FieldType, CultureInfo.InvariantCulture));
			}
		}
	}

	public static void UpdateUserProperties()
	{
		var properties = new Dictionary<string, string>();
		// Values are read from UserInterface at call time and sent as text, so the call has to
		// come after they change. Vip is sent as "True" or "False".
		properties["TopScore"] = UserInterface.Instance.TopScore.ToString();
		properties["StartupCount"] = UserInterface.Instance.StartupCount.ToString();
		properties["Continues"] = UserInterface.Instance.Continues.ToString();
		properties["TimeFreezers"] = UserInterface.Instance.TimeFreezers.ToString();
		properties["Vip"] = UserInterface.Instance.IsVipPackActive().ToString();
		SwrveAnalytics.UserUpdate(properties);
	}

	private static void ReportStore(string name, string productId, string source)
	{
		ReportEvent(name, StorePayload(productId, source));
	}

	private static Dictionary<string, string> StorePayload(string productId, string source)
	{
		var payload = new Dictionary<string, string>();
		payload["item"] = GetProductIDForReporting(productId);
		payload["source"] = source;
		return payload;
	}
}
