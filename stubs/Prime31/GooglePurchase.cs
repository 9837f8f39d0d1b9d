// Stand-in for the Prime31 Google billing plugin's purchase, with the lower-case states the game compares.
public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		purchased,
		canceled,
		refunded
	}

	public string productId;
	public string developerPayload;
	public GooglePurchaseState purchaseState;
	public string purchaseToken;
	public string originalJson;
	public string signature;
}
