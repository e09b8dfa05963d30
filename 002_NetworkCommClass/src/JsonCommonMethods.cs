/*
 * JSON helpers built on JsonFx: write an object to a .json file under the project's Resources/Json
 * folder, read one back through Resources.Load, fetch and deserialize one from a server as a
 * coroutine, and count numbered enemy spawn files. SerializeAndSave writes name.json, and
 * LoadAndDeserialize reads the same file as "Json/name", because Resources paths leave out the
 * extension.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using JsonFx.Json;

public class JsonCommonMethods : Singleton<JsonCommonMethods>{

	public JsonCommonMethods (){
	}
	
	public void SerializeAndSave< T >(string fileName, T classToCast) where T : class {
		string directoryPath = Application.dataPath + "/Resources/Json/";
		string jSerialized = JsonWriter.Serialize(classToCast);

		if(!Directory.Exists(directoryPath)){
			Directory.CreateDirectory(directoryPath);
		}

		StreamWriter sw = new StreamWriter(directoryPath+fileName+".json");
		sw.Write(jSerialized);
		sw.Close();

	}
	
	public T LoadAndDeserialize< T >(string fileName) where T : class
	{
		TextAsset jsonFile = Resources.Load("Json/"+fileName) as TextAsset;
		
		return JsonFx.Json.JsonReader.Deserialize< T >(jsonFile.text);
	}

	/// <summary>
	/// This must be run with StartCoroutine. The callback gets null when WWW reports an error, and
	/// otherwise the deserialized object.
	/// </summary>
	public IEnumerator LoadAndDeserializeServer< T >(string fileName, Action<T> result) where T : class {
		string PATH = "Server path";
		
		WWWForm form = new WWWForm ();
		form.AddField ("parameter1", "valueParameter1");
		
		WWW www = new WWW(PATH + fileName + ".json", form);
		yield return www;

		if (!string.IsNullOrEmpty (www.error))
		{
			Debug.Log ("Something is worng with the server side: "+www.error);
			result (null);
		}
		else
		{
			result (JsonFx.Json.JsonReader.Deserialize< T >(www.text));
		}
	}

	/// <summary>
	/// Counts consecutive files from EnemiesSpawnInfo1.json upward and stops at the first gap. If
	/// files 1 to 3 exist, count reaches 4 and 3 is returned; if file 1 is missing the result is 0.
	/// path is concatenated directly, so it needs a trailing separator.
	/// </summary>
	public int CountStagesDirectory(string path){

		int count = 1;
		while(true){
			if(File.Exists(path + string.Format("EnemiesSpawnInfo{0}",count)  +".json")){
				count++;
			}else {
				break;
			}		
		}
		return count-1;
	}
}
