/*
 * Registers the device for Google Cloud Messaging push once for each project number the server
 * supplies. Start subscribes to the plugin's events and asks the server for the project number.
 * The response calls Regist, which calls the plugin's register only when no saved "GCM" data
 * exists or the saved number differs. A successful registration sends the new ID to the server.
 * The project number is saved only when the server accepts that ID, so a chain that stops partway
 * is retried on a later run.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class GCMManager : Singleton<GCMManager> {

	/// <summary>
	/// Persisted store named "GCM"; its "project_number" entry records the number for which
	/// registration last completed.
	/// </summary>
	private DataSaveManager registInfo_ = null;
	private string registrationId_ = null;
	private string projectNumber_ = null;

	protected override void OnAwake()
	{
		DontDestroyOnLoad(this);
	}

	void Start ()
	{	
		RequestProjectNumber();
		PushEnable ();

		registInfo_ = new DataSaveManager("GCM");
	}

    private void notificationReceivedEvent( Dictionary<string,object> dict )
    {
    	CLog.Log("GCM - notificationReceivedEvent", CLog.LEVEL.NORMAL);
        Utils.logObject( dict );
    }

    private void registrationSucceededEvent( string registrationId )
    {
		registrationId_ = registrationId;

		CLog.Log("GCM - registrationSucceededEvent. ID : " + registrationId_, CLog.LEVEL.NORMAL);
		RequestGcmIdRegist();
    }

    private void unregistrationFailedEvent( string error )
    {
		CLog.Log("GCM - unregistrationFailedEvent", CLog.LEVEL.WARNING);
    }

    private void registrationFailedEvent( string error )
    {
    	CLog.Log("GCM - registrationFailedEvent", CLog.LEVEL.WARNING);
    }

    private void unregistrationSucceededEvent()
    {
		CLog.Log("GCM - UnregistrationSucceededEvent", CLog.LEVEL.NORMAL);
    }

    private void RequestProjectNumber()
	{
		APIGcmProjectNumberReq req = new APIGcmProjectNumberReq();

		NetworkProcesser.SendProcess("gcm_project_number/", req, ResponsGcmProjectNumber);
	}

	/// <summary>
	/// Only a SUCCESS result continues; any other result leaves projectNumber_ unset and no
	/// registration is attempted.
	/// </summary>
	private void ResponsGcmProjectNumber(WWW respons)
	{
		APIGcmProjectNumberRes res = NetworkProcesser.RecvProcess<APIGcmProjectNumberRes>(respons, null);	

		if(res.result == APIGcmProjectNumberRes.RESULT_CODE.SUCCESS)
		{
			projectNumber_ = res.field[0].project_number;
			Regist();
		}
	}

	private void RequestGcmIdRegist()
	{
		APIGcmIdRegistReq req = new APIGcmIdRegistReq();
		req.gcm_id = registrationId_;

		NetworkProcesser.SendProcess("gcm_id_regist/", req, ResponsGcmIdRegist);
	}

	private void ResponsGcmIdRegist(WWW respons)
	{
		APIGcmIdRegistRes res = NetworkProcesser.RecvProcess<APIGcmIdRegistRes>(respons, null);	

		if(res.result == APIGcmIdRegistRes.RESULT_CODE.SUCCESS)
		{
			// Saving here, after the server has accepted the ID, keeps the stored number from
			// claiming a registration that never reached the server.
			registInfo_.AddData<string>("project_number", projectNumber_);
			registInfo_.Save();
		}
	}

	/// <summary>
	/// Example: with "A" saved and "A" returned by the server, nothing is sent; if the server
	/// returns "B", register runs again.
	/// </summary>
	public void Regist()
	{
		bool isRegist = false;
		string prevData = string.Empty;
	
		if(registInfo_.CheckDataFileExists() == false)
		{
			isRegist = true;
		}
		else
		{
			registInfo_.Load();
			registInfo_.GetData<string>("project_number", out prevData);

			if(prevData != projectNumber_)
			{
				isRegist = true;
			}
		}

		if(isRegist == true)
		{
		    GoogleCloudMessaging.register(projectNumber_);
		}
	}

    /// <summary>
    /// Each call adds the handlers again, so calling it twice without PushDisable makes every
    /// handler run twice per event.
    /// </summary>
    public void PushEnable()
    {
		GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceivedEvent;
		GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
		GoogleCloudMessagingManager.unregistrationFailedEvent += unregistrationFailedEvent;
		GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
		GoogleCloudMessagingManager.unregistrationSucceededEvent += unregistrationSucceededEvent;        
    }

    public void PushDisable()
    {
		GoogleCloudMessagingManager.notificationReceivedEvent -= notificationReceivedEvent;
		GoogleCloudMessagingManager.registrationSucceededEvent -= registrationSucceededEvent;
		GoogleCloudMessagingManager.unregistrationFailedEvent -= unregistrationFailedEvent;
		GoogleCloudMessagingManager.registrationFailedEvent -= registrationFailedEvent;
		GoogleCloudMessagingManager.unregistrationSucceededEvent -= unregistrationSucceededEvent;        
    }
}
