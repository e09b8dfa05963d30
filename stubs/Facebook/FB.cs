// Stands in for the Facebook SDK's FB; plain stand-in: sign-in always answers "not logged in", requests answer with an error.
using System.Collections.Generic;
using Facebook;
using UnityEngine;

public class FB
{
	const string NotLoggedIn = "not logged in";

	public static bool IsInitialized { get; private set; }

	public static bool IsLoggedIn { get { return false; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
	{
		IsInitialized = true;
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		Debug.Log("FB.Login: " + NotLoggedIn);
		Answer(callback);
	}

	/// <summary>
	/// The SDK's Logout ends the current session; this one does nothing, and IsLoggedIn stays false
	/// either way.
	/// </summary>
	public static void Logout()
	{
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback, WWWForm formData = null)
	{
		Answer(callback);
	}

	public static void AppRequest(string message, string[] to, object filters, string[] excludeIds, int? maxRecipients,
		string data, string title, FacebookDelegate callback)
	{
		Answer(callback);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "",
		string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "",
		string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null,
		FacebookDelegate callback = null)
	{
		Answer(callback);
	}

	static void Answer(FacebookDelegate callback)
	{
		if (callback != null)
			callback(new FBResult("", NotLoggedIn));
	}
}
