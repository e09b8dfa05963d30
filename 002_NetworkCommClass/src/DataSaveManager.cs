/*
 * Keeps values as JSON strings in a string-keyed dictionary and writes or reads it whole through
 * ES2 under fileName_. AddData serializes with JsonFx, and GetData or GetListTypeData deserializes
 * on read, so values live only in memory until Save. The file name must be set, by constructor or
 * SetFileName, before Save, Load, CheckDataFileExists or DeleteDataFile.
 */
using UnityEngine;
using System.Collections.Generic;
using JsonFx.Json;
using System.Security.Cryptography;

public class DataSaveManager
{
	private Dictionary<string, string> saveData_;

	private string fileName_;

	public DataSaveManager()
	{
		saveData_ = new Dictionary<string, string>();
	}

	public DataSaveManager(string fileName)
	{
		saveData_ = new Dictionary<string, string>();
		SetFileName(fileName);
	}

	public void SetFileName( string fileName )
	{
		CLog.Log ("DataSaveManager SetFileName: "+fileName, CLog.LEVEL.NORMAL);
		fileName_ = fileName;
	}

	public void AddData<T>( string key, T data )
	{
		CLog.Log ("DataSaveManager AddData: "+key, CLog.LEVEL.NORMAL);

		if (!saveData_.ContainsKey (key))
		{
			saveData_.Add (key, JsonWriter.Serialize (data));
		}
		else
		{
			// An existing key is overwritten with the new JSON.
			saveData_[key] = JsonWriter.Serialize (data);
		}
	}

	public bool GetData<T>( string key, out T data, T defaultData = default(T) )
	{
		CLog.Log ("DataSaveManager GetData: " + key, CLog.LEVEL.NORMAL);

		if ( !saveData_.ContainsKey( key ) )
		{
			CLog.Log ("DataSaveManager GetData Fail : not found key", CLog.LEVEL.NORMAL);
			// A missing key yields defaultData with true when it is non-null, otherwise default(T)
			// with false.
			if ( defaultData != null )
			{				
				data = defaultData;
				return true;
			}
			data = default(T);
			return false;
		}
		data = JsonReader.Deserialize<T>( saveData_[key] );
		return true;
	}

	public bool GetListTypeData<T>( string key, out List<T> data ,  List<T> defaultData = null )
	{
		CLog.Log("DataSaveManager GetListTypeData: " + key, CLog.LEVEL.NORMAL);

		if ( !saveData_.ContainsKey( key ) )
		{
			CLog.Log ("DataSaveManager GetListTypeData Fail : not found key", CLog.LEVEL.NORMAL);
			if ( defaultData != null )
			{				
				data = defaultData;
				return true;
			}
			data = null;
			return false;
		}
		// A list is read as a JSON array of T and copied into a new List.
		data = new List<T>( JsonReader.Deserialize<T[]>(saveData_[key]) );
		return true;
	}


	public void Save()
	{
		ES2.Save<string, string>( saveData_ , fileName_);
	}
	
	public bool Load()
	{
		if ( CheckDataFileExists() )
		{
			// Replaces the whole dictionary, discarding entries added since the last Save; with no
			// file the dictionary stays as it is.
			saveData_ = ES2.LoadDictionary<string, string>( fileName_ );
			return true;
		}
		return false;
	}
	
	public bool CheckDataFileExists()
	{
		return ES2.Exists( fileName_ );
	}
	
	public void DeleteDataFile()
	{
		ES2.Delete( fileName_ );
	}
}
