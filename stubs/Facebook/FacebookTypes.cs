// Stands in for the Facebook SDK's delegates and enum (namespace Facebook); plain stand-in.
namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void InitDelegate();

	public enum HttpMethod
	{
		GET,
		POST
	}
}
