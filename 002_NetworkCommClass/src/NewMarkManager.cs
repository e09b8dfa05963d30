/*
 * Persistent singleton that keeps one NewInfo per Kind and stores them in the "NewFlag" save file.
 * On awake it creates the file if needed, loads each Kind's list stored under the enum name, and
 * starts saving every SAVE_TERM seconds. It also saves on quit, and on pause outside the title and
 * entry scenes. Save does nothing while the file is missing, and nothing in this class recreates
 * the file after DeleteAllNewMarkData.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewMarkManager : Singleton<NewMarkManager>
{
	public enum Kind
	{
		UNIT = 0,
		RAID,
		GIFT,
		TREASURE,
		FRIEND,
		
		MAX_COUNT,
	};
	private NewInfo[] newInfoArry_ = default(NewInfo[]);
	private DataSaveManager newMarkDataSave_ = default(DataSaveManager);
	private static float SAVE_TERM = 60f;

	protected override void OnAwake()
	{
		base.OnAwake();
		DontDestroyOnLoad(this);
		
		newMarkDataSave_ = new DataSaveManager("NewFlag");
		if(! newMarkDataSave_.CheckDataFileExists())
			newMarkDataSave_.Save();
		
		// MAX_COUNT sizes the array, so a Kind added before it gets a slot automatically. Saved
		// lists are keyed by the enum member's name.
		newInfoArry_ = new NewInfo[(int)Kind.MAX_COUNT];
		for(int i=0; i<newInfoArry_.Length; ++i)
			newInfoArry_[i] = new NewInfo();
		
		if(newMarkDataSave_.Load())
		{
			for(int i=0; i<newInfoArry_.Length; ++i)
			{
				List<NewInfo.Data> list;
				// A null list, such as a missing key, keeps the empty NewInfo created above.
				newMarkDataSave_.GetListTypeData<NewInfo.Data>(((Kind)i).ToString(), out list);
				if(list != null)
					newInfoArry_[i].List = list;
			}
		}
		
		InvokeSave();
	}
	
	void OnApplicationPause(bool Pause)
	{
		if(Singleton<SceneManager>.Instance.GetCurrentSceneIndex() == Define.SceneIndex.TITLE_SCENE
			|| Singleton<SceneManager>.Instance.GetCurrentSceneIndex() == Define.SceneIndex.ENTRY_SCENE)
		{
			return;
		}
		if(Pause)	Save();
	}

	void OnApplicationQuit()
	{
		Save();
	}
	
	/// <summary>
	/// Valid for UNIT through FRIEND. MAX_COUNT lies past the end of the array.
	/// </summary>
	public NewInfo GetNewInfo(Kind kind)
	{
		return newInfoArry_[(int)kind];
	}
	
	public void DeleteAllNewMarkData()
	{
		if(newMarkDataSave_.CheckDataFileExists())
			newMarkDataSave_.DeleteDataFile();
		
		for(int i=0; i<newInfoArry_.Length; ++i)
			newInfoArry_[i].ClearData();
	}
	
	private void InvokeSave()
	{
		Save();
		// Calls this method again by name, so it keeps saving every 60 seconds after the first
		// call from OnAwake.
		Invoke("InvokeSave", SAVE_TERM);
	}
	
	private void Save()
	{
		if(! newMarkDataSave_.CheckDataFileExists())	return;
		CLog.Log("Save New Mark Info", CLog.LEVEL.NORMAL);
		
		for(int i=0; i<newInfoArry_.Length; ++i)
			newMarkDataSave_.AddData(((Kind)i).ToString(), newInfoArry_[i].List);

		newMarkDataSave_.Save();
	}
}
