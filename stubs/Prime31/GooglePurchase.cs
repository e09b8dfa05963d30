// Stands in for Prime31's GooglePurchase (one purchase of the billing plug-in); plain stand-in holding its values.
public class GooglePurchase
{
	public string productId { get; set; }
	public string originalJson { get; set; }
	public string signature { get; set; }
}
