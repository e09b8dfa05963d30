// Stands in for Prime31's GoogleSkuInfo (one product of the billing plug-in); plain stand-in holding its values.
public class GoogleSkuInfo
{
	public string productId { get; set; }
	public string title { get; set; }
	public string price { get; set; }
	public string priceCurrencyCode { get; set; }
	public string description { get; set; }
}
