// Stand-in for the Prime31 Google billing plugin's product info: the product and its price text.
public class GoogleSkuInfo
{
	public string productId;
	public string price;
}
