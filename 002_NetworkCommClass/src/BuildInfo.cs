/*
 * Exposes the private static version_ string as the read-only VERSION property.
 */
using UnityEngine;

public class BuildInfo : MonoBehaviour 
{
	static string version_;

	public static string VERSION
	{
		get
		{
			return version_;
		}
	}
}
