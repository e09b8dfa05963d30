// Stands in for the Metaps offer-wall ad component; plain stand-in: ads never pay, Show reports a failed install.
using System;
using UnityEngine;

public class MetapsAd : MonoBehaviour
{
	public event Action<string> appInstallSucCallback_;
	public event Action appInstallFailCallback_;

	public void Show()
	{
		Debug.Log("MetapsAd.Show: no ads here");
		if (appInstallFailCallback_ != null)
			appInstallFailCallback_();
	}

	// For tests only; nothing in the program calls it: the ad network reports an installed app.
	public void TestRaiseAppInstallSucceeded(string appId)
	{
		if (appInstallSucCallback_ != null)
			appInstallSucCallback_(appId);
	}
}
