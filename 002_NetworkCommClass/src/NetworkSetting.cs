/*
 * Supplies network settings from a ScriptableObject loaded on first access from Resources at
 * "Setting/Network". It holds a connection view object, a timeout and four named URL blocks.
 */
using UnityEngine;

public class NetworkSetting : ScriptableObject
{
	// Static instance.
	private static NetworkSetting inst_;

	[System.Serializable] public class NetworkInfo
	{
		public string	appUrl_ = 	"http://";
		public string	resUrl_ = 	"http://";
	}

	public GameObject	connectionView_;
	[SerializeField] private NetworkInfo develop_ = new NetworkInfo();
	[SerializeField] private NetworkInfo test_ = new NetworkInfo();
	[SerializeField] private NetworkInfo staging_ = new NetworkInfo();
	[SerializeField] private NetworkInfo production_ = new NetworkInfo();
	public float timeout_;

	public static NetworkSetting Instance
	{
		get
		{
			// If it has not been created up.
			if( inst_ == null )
			{
				inst_ = Resources.Load( "Setting/Network" ) as NetworkSetting;
			}
			return inst_;
		}
	}

	/// <summary>
	/// Returns the production block. The read goes through Instance, so the asset is loaded on
	/// first use.
	/// </summary>
	public static NetworkInfo Data
	{
		get
		{
			return Instance.production_;
		}
	}
}
