// Stands in for UnityEngine.AssetBundle (replacement: reads the bundle's assets from Resources under "AB/...").
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		const string RootPrefix = "Assets/ABResource/_Resources/";

		string resourcePath_;
		string extension_;
		bool mainLoaded_;
		Object mainAsset_;

		internal AssetBundle(string url)
		{
			string path = url ?? string.Empty;
			int query = path.IndexOf('?');
			if (query >= 0) path = path.Substring(0, query);
			int root = path.IndexOf(RootPrefix);
			if (root >= 0) {
				path = path.Substring(root + RootPrefix.Length);
			} else {
				int scheme = path.IndexOf("://");
				if (scheme >= 0) {
					int slash = path.IndexOf('/', scheme + 3);
					path = slash >= 0 ? path.Substring(slash + 1) : string.Empty;
				}
			}
			// Every extension on the last segment is cut: "unit_5.prefab.unity3d" -> "unit_5".
			int lastSlash = path.LastIndexOf('/');
			int dot = path.IndexOf('.', lastSlash + 1);
			extension_ = string.Empty;
			if (dot > 0) {
				string rest = path.Substring(dot + 1);
				int next = rest.IndexOf('.');
				extension_ = (next >= 0 ? rest.Substring(0, next) : rest).ToLowerInvariant();
				path = path.Substring(0, dot);
			}
			resourcePath_ = path;
			name = path.Substring(path.LastIndexOf('/') + 1);
		}

		// The asset the bundle was built around; its type follows the file extension. A missing
		// prefab is null, missing art is a blank placeholder.
		public Object mainAsset
		{
			get
			{
				if (!mainLoaded_) {
					mainAsset_ = LoadMain();
					mainLoaded_ = true;
				}
				return mainAsset_;
			}
		}

		Object LoadMain()
		{
			if (resourcePath_.Length == 0) return null;
			Object asset;
			switch (extension_) {
			case "png":
			case "jpg":
			case "jpeg":
			case "tga":
			case "psd":
				asset = Resources.Load<Texture2D>(resourcePath_);
				break;
			case "wav":
			case "mp3":
			case "ogg":
				asset = Resources.Load<AudioClip>(resourcePath_);
				break;
			case "txt":
			case "json":
			case "bytes":
			case "csv":
				asset = Resources.Load<TextAsset>(resourcePath_);
				break;
			default:
				asset = Resources.Load(resourcePath_);
				break;
			}
			if (asset != null && string.IsNullOrEmpty(asset.name)) {
				asset.name = name;
			}
			return asset;
		}

		public Object[] LoadAll()
		{
			Object[] all = resourcePath_.Length == 0 ? null : Resources.LoadAll(resourcePath_);
			if (all != null && all.Length > 0) return all;
			Object main = mainAsset;
			return main == null ? new Object[0] : new Object[] { main };
		}

		/// <summary>
		/// The argument is ignored: this stub only forgets the cached main asset, while Unity with
		/// true also destroys the objects loaded from the bundle.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			mainAsset_ = null;
			mainLoaded_ = false;
		}
	}
}
