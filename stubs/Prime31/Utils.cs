// Stands in for Prime31's Utils; plain stand-in: logObject writes the object to the log.
using System.Collections;
using UnityEngine;

namespace Prime31
{
	public class Utils
	{
		public static void logObject(object obj)
		{
			IDictionary dict = obj as IDictionary;
			if (dict == null) {
				Debug.Log(obj);
				return;
			}
			foreach (DictionaryEntry entry in dict)
				Debug.Log(entry.Key + ": " + entry.Value);
		}
	}
}
