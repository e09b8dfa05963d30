// Stands in for UnityEngine.PlayerPrefs (replacement: keeps the values in a JSON file under Application.persistentDataPath).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static readonly object lock_ = new object();
		static Dictionary<string, int> ints_;

		public static int GetInt(string key)
		{
			lock (lock_) {
				int value;
				return Values().TryGetValue(key, out value) ? value : 0;
			}
		}

		public static void SetInt(string key, int value)
		{
			lock (lock_) {
				Values()[key] = value;
				// Writes the whole file on every SetInt; Unity keeps changes in memory and writes
				// them to disk on PlayerPrefs.Save or on quit.
				Write();
			}
		}

		public static bool HasKey(string key)
		{
			lock (lock_) { return Values().ContainsKey(key); }
		}

		// Forgets the values read so far; the next call reads the file again.
		internal static void ResetForHost()
		{
			lock (lock_) { ints_ = null; }
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		static Dictionary<string, int> Values()
		{
			if (ints_ == null) {
				ints_ = new Dictionary<string, int>();
				string path = FilePath;
				if (File.Exists(path)) {
					var read = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(path));
					if (read != null) ints_ = read;
				}
			}
			return ints_;
		}

		static void Write()
		{
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, Newtonsoft.Json.JsonConvert.SerializeObject(ints_, Newtonsoft.Json.Formatting.Indented));
		}
	}
}
