// Stands in for UnityEngine.SystemInfo (replacement: a random device id kept in "device_id" under Application.persistentDataPath).
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static readonly object lock_ = new object();

		public static string deviceUniqueIdentifier
		{
			get
			{
				lock (lock_) {
					string path = Path.Combine(Application.persistentDataPath, "device_id");
					if (File.Exists(path)) {
						string id = File.ReadAllText(path).Trim();
						if (id.Length > 0) return id;
					}
					string created = System.Guid.NewGuid().ToString("N");
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllText(path, created);
					return created;
				}
			}
		}
	}
}
