// Stands in for UnityEngine.Caching (replacement: remembers which bundle url and version were downloaded, in a JSON file
// under Application.persistentDataPath, so that the cache lasts between starts as the engine's does).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Caching
	{
		const string FileName = "Caching.json";
		static readonly object lock_ = new object();

		public static bool ready { get { return true; } }

		public static long spaceFree { get { return 4L * 1024 * 1024 * 1024; } }

		public static bool IsVersionCached(string url, int version)
		{
			lock (lock_) {
				int v;
				return Table().TryGetValue(Key(url), out v) && v == version;
			}
		}

		internal static void MarkCached(string url, int version)
		{
			lock (lock_) {
				Dictionary<string, int> table = Table();
				table[Key(url)] = version;
				File.WriteAllText(FilePath, Newtonsoft.Json.JsonConvert.SerializeObject(table, Newtonsoft.Json.Formatting.Indented));
			}
		}

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		// Read from the file each time, so a start sees what an earlier start of the host kept.
		static Dictionary<string, int> Table()
		{
			string path = FilePath;
			Dictionary<string, int> read = File.Exists(path) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(path)) : null;
			return read ?? new Dictionary<string, int>();
		}

		// The query string is not part of the key, so "path?3" and "path" are one entry.
		static string Key(string url)
		{
			if (url == null) return string.Empty;
			int query = url.IndexOf('?');
			return query >= 0 ? url.Substring(0, query) : url;
		}
	}
}
