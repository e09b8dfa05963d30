// Stands in for Easy Save 2 (ES2); replacement: each save is a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class ES2
{
	static string PathOf(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}

	public static void Save<K, V>(Dictionary<K, V> data, string name)
	{
		string path = PathOf(name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonConvert.SerializeObject(data));
	}

	public static Dictionary<K, V> LoadDictionary<K, V>(string name)
	{
		return JsonConvert.DeserializeObject<Dictionary<K, V>>(File.ReadAllText(PathOf(name)));
	}

	public static bool Exists(string name)
	{
		return File.Exists(PathOf(name));
	}

	public static void Delete(string name)
	{
		if (File.Exists(PathOf(name)))
			File.Delete(PathOf(name));
	}
}
