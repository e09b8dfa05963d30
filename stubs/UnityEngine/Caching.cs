// Stands in for UnityEngine.Caching (replacement: remembers in memory which bundle url and version were downloaded).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Caching
	{
		static readonly Dictionary<string, int> cached_ = new Dictionary<string, int>();

		public static bool ready { get { return true; } }

		public static long spaceFree { get { return 4L * 1024 * 1024 * 1024; } }

		public static bool IsVersionCached(string url, int version)
		{
			lock (cached_) {
				int v;
				return cached_.TryGetValue(Key(url), out v) && v == version;
			}
		}

		internal static void MarkCached(string url, int version)
		{
			lock (cached_) { cached_[Key(url)] = version; }
		}

		// The cache is kept in memory only, so a fresh start of the host begins with none.
		internal static void Clear()
		{
			lock (cached_) { cached_.Clear(); }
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
