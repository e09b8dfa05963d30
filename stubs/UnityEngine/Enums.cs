// Stands in for UnityEngine's small enums (plain stand-ins with the values the game uses).
namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		CancelOnInput = 2
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFit = 1
	}

	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	[System.Flags]
	public enum HideFlags
	{
		DontSave = 4
	}

	public enum SendMessageOptions
	{
		DontRequireReceiver = 1
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		ARGB32 = 5
	}
}
