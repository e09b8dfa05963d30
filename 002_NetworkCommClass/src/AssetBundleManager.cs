using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

public class AssetBundleManager : Singleton<AssetBundleManager>
{
	/// <summary>
	/// Registry entry pairing a bundle URL with the version passed to the cache.
	/// </summary>
	private class AssetBundleInfo
	{
		public int version_ = 0;
		public string url_ = string.Empty;
	}

	/// <summary>
	/// Called with finished false and the current progress while downloading, then once with
	/// finished true, progress 1 and the error text, which is null on success.
	/// </summary>
	public delegate void DownloadCallback(string url, bool finished, float progress, string error);

	public delegate void SingleAbLoadCallback(Dictionary<string, UnityEngine.Object> output, string error);

	public delegate void MultiAbLoadCallback(Dictionary<string, UnityEngine.Object[]> output, string error);

	private static bool bCompleteSyncDown_;

	private static UnityEngine.Object objectForSyncDownload_;

	/// <summary>
	/// Keyed by the exact URL given to AddBundleInfo; the Load methods look up the same string, so
	/// callers must pass it unchanged.
	/// </summary>
	private static Dictionary<string, AssetBundleInfo> assetBundleList_ = new Dictionary<string, AssetBundleInfo>();

	private class SaveFileTextureInfo
	{
		public string targetPath_ = null;
		public string savePath_ = null;
	};

	/// <summary>
	/// Each entry maps a substring of a download URL to a folder under persistentDataPath where the
	/// matching bundle's main texture is written as PNG.
	/// </summary>
	private static List<SaveFileTextureInfo> saveFileTextureInfo_ = new List<SaveFileTextureInfo>();

	//--------------------------------------------------
	// アセットバンドルのプレフィックスを返します
	//--------------------------------------------------
	public static string GetPlatformString()
	{
		string prefix = "/";
		// Returns "/android/" on every call; it is placed between the resource URL and the bundle
		// path.
		prefix = "/android/";
		return prefix;
	}

	//--------------------------------------------------
	// アセットバンドルの情報を追加します
	//--------------------------------------------------
	public static void AddBundleInfo( string url, int version )
	{
		AssetBundleInfo add = new AssetBundleInfo();
		add.version_ = version;
		add.url_ = url;

		// urlが同じだった場合は一つのアセットバンドルにまとまる
		if ( !assetBundleList_.ContainsKey(url) )
		{
			assetBundleList_.Add(add.url_,add);
		}
		else
		{
			// A repeated URL keeps the version from its first registration; the new version is
			// dropped after the warning.
			CLog.Log( "AddBundleInfo : Have Same Url", CLog.LEVEL.WARNING );
		}
	}

	//--------------------------------------------------
	// ダウンロードしたファイル中のTextureを保存するよう設定します
	//--------------------------------------------------
	public static void AddFileSaveTexturePath( string targetPath , string savePath )
	{
		SaveFileTextureInfo info = new SaveFileTextureInfo();
		info.targetPath_ = targetPath;
		info.savePath_ = savePath;
		saveFileTextureInfo_.Add( info );
	}


	//--------------------------------------------------
	// 指定した空き容量があるかをチェックします
	//--------------------------------------------------
	public static bool IsEnoughDiskSpace( int mb )
	{
		// Returns true for any value of mb; no storage query is made.
		return true;
	}
	
	//--------------------------------------------------
	// アセットバンドルの情報をリセットします
	//--------------------------------------------------
	public static void ClearBundleInfo()
	{
		// Clears both registries, so later Load calls find no URLs and Download saves no textures
		// until they are registered again.
		assetBundleList_.Clear();
		saveFileTextureInfo_.Clear();
	}

	//--------------------------------------------------
	// シングルアセットバンドルをロードします
	//--------------------------------------------------
	public static void LoadSingleAssetbundle( string url, SingleAbLoadCallback callback )
	{
		List<string> urllist = new List<string>();
		// An unregistered URL leaves the list empty, and the coroutine then calls back straight
		// away with an empty result and an empty error string.
		if ( assetBundleList_.ContainsKey(url) )
		{
			urllist.Add(url);
		}
		Singleton<AssetBundleManager>.Instance.StartCoroutine(Singleton<AssetBundleManager>.Instance.OnLoadSingleAssetbundle( urllist, callback ));
	}

	public static void LoadSingleAssetbundle( List<string> urlList, SingleAbLoadCallback callback )
	{
		List<string> newurllist = new List<string>();
		for ( int i = 0; i < urlList.Count; i++ )
		{
			// Unregistered URLs are skipped silently, so the callback can hold fewer entries than
			// requested.
			if ( !assetBundleList_.ContainsKey(urlList[i]) )
				continue;
			newurllist.Add(urlList[i]);
		}

		Singleton<AssetBundleManager>.Instance.StartCoroutine(Singleton<AssetBundleManager>.Instance.OnLoadSingleAssetbundle( newurllist, callback ));
	}

	private IEnumerator OnLoadSingleAssetbundle( List<string> urlList, SingleAbLoadCallback callback )
	{
		string error = string.Empty;
		Dictionary<string,UnityEngine.Object> outPut = new Dictionary<string, UnityEngine.Object>();

		for ( int i = 0; i < urlList.Count; ++i )
		{
			// Bundles load one at a time; the registered version decides whether a cached copy can
			// be reused.
			WWW www = WWW.LoadFromCacheOrDownload( urlList[i], assetBundleList_[urlList[i]].version_ );
			
			// Wait for download to complete
			while ( !www.isDone && www.error == null)
			{
				// Yields one frame per check until the request finishes or reports an error.
				yield return 0;
			}

			if ( www.isDone && www.error == null )
			{
				// Results are keyed by the main asset's name, so when two bundles' main assets
				// share a name only the first is kept.
				if ( !outPut.ContainsKey(www.assetBundle.mainAsset.name) )
				{
					outPut.Add(www.assetBundle.mainAsset.name, www.assetBundle.mainAsset);
				}
				// Unload(false) frees the bundle but leaves the already loaded main asset usable
				// by the callback.
				www.assetBundle.Unload( false );
			}
			
			// The first failure ends the loop, and the callback still receives the assets loaded
			// before it; on full success error stays the empty string, not null.
			if (www.error != null)
			{
				error = www.error;
				break;
			}
		}
		callback(outPut, error);
	}

	//--------------------------------------------------
	// テクスチャをロードします
	//--------------------------------------------------
	public static Texture2D LoadTexture( string path )
	{
		// path is relative to persistentDataPath; a missing file returns null.
		string filePath = Application.persistentDataPath + "/" + path;
		Texture2D tex = null;
		if ( File.Exists(filePath) )
		{
			byte[] bytes = File.ReadAllBytes(filePath);
			// The 2x2 size is a placeholder; LoadImage replaces it with the image's own
			// dimensions.
			tex = new Texture2D(2,2,TextureFormat.ARGB32,false);
			tex.LoadImage( bytes );
		}

		return tex;
	}

	//--------------------------------------------------
	// マルチアセットバンドルをロードします
	//--------------------------------------------------
	public static void LoadMultiAssetbundle( string url, MultiAbLoadCallback callback )
	{
		List<string> urllist = new List<string>();
		if ( assetBundleList_.ContainsKey(url) )
		{
			urllist.Add(url);
		}
		Singleton<AssetBundleManager>.Instance.StartCoroutine(Singleton<AssetBundleManager>.Instance.OnLoadMultiAssetbundle( urllist, callback ));
	}
	
	public static void LoadMultiAssetbundle( List<string> urlList, MultiAbLoadCallback callback )
	{
		List<string> newurllist = new List<string>();
		for ( int i = 0; i < urlList.Count; i++ )
		{
			if ( !assetBundleList_.ContainsKey(urlList[i]) )
				continue;
			newurllist.Add(urlList[i]);
		}
		
		Singleton<AssetBundleManager>.Instance.StartCoroutine(Singleton<AssetBundleManager>.Instance.OnLoadMultiAssetbundle( newurllist, callback ));
	}
	

	
	private IEnumerator OnLoadMultiAssetbundle( List<string> urlList, MultiAbLoadCallback callback )
	{
		string error = string.Empty;
		Dictionary<string,UnityEngine.Object[]> outPut = new Dictionary<string, UnityEngine.Object[]>();
		
		for ( int i = 0; i < urlList.Count; ++i )
		{
			WWW www = WWW.LoadFromCacheOrDownload( urlList[i], assetBundleList_[urlList[i]].version_ );
			
			// Wait for download to complete
			while ( !www.isDone && www.error == null)
			{
				yield return 0;
			}
			
			if ( www.isDone && www.error == null )
			{
				// LoadAll gathers every object in the bundle, all stored under the main asset's
				// name.
				UnityEngine.Object[] objects = www.assetBundle.LoadAll();
				
				if ( !outPut.ContainsKey(www.assetBundle.mainAsset.name) )
				{
					outPut.Add(www.assetBundle.mainAsset.name,objects);
				}
				www.assetBundle.Unload(false);
			}
			
			if (www.error != null)
			{
				error = www.error;
				break;
			}
		}
		callback(outPut, error);
	}

	//--------------------------------------------------
	// キャッシュされているかチェックを行います
	//--------------------------------------------------
	public static bool IsLoadedCacahe( string url, int version )
	{
		string platform = GetPlatformString();
		// Same address format as OnDownload, e.g. resource URL R, url "ui/icon" and version 3 give
		// "R/android/ui/icon?3", so the check matches what Download cached.
		string key = NetworkSetting.Data.resUrl_ + platform + url + "?" + version;
		bool isCached = Caching.IsVersionCached( key, version);
		return isCached;
	}

	//--------------------------------------------------
	// ダウンロード(コールバックあり
	//--------------------------------------------------
	public static void Download( string url, int version, DownloadCallback callback = null )
	{
		// url serves both as the id reported to the callback and as the path used in the address.
		Singleton<AssetBundleManager>.Instance.StartCoroutine( 
			Singleton<AssetBundleManager>.Instance.OnDownload( url,
			url,
			version,
			callback
			));
	}

	//--------------------------------------------------
	// ダウンロードのキャンセル
	//--------------------------------------------------
	public static void Cancel()
	{
		// Stops every coroutine on the instance, Load coroutines included; a stopped coroutine
		// never invokes its callback.
		Singleton<AssetBundleManager>.Instance.StopAllCoroutines();
	}

	//--------------------------------------------------
	// ダウンロードを開始します
	//--------------------------------------------------
	private IEnumerator OnDownload ( string id, string url, int version, DownloadCallback callback )
	{
		// キャッシュが用意されるまでまつ
		while( !Caching.ready )
		{
			// No cache-backed request is made before Caching.ready.
			yield return 0;
		}
		
		string platform = GetPlatformString();
		string address = NetworkSetting.Data.resUrl_ + platform + url + "?" + version;
		WWW www = WWW.LoadFromCacheOrDownload(address, version);
	
		// タイムアウト用計測開始
		float timeout = Time.realtimeSinceStartup;
		
		while(!www.isDone && www.error == null )
		{
			if ( callback != null )
				callback(id, false, www.progress,null);
			
			// タイムアウト判定
			if ( Time.realtimeSinceStartup - timeout >=  (float)NetworkSetting.Instance.timeout_ && NetworkSetting.Instance.timeout_ > 0 )
			{
				// Gives up once timeout_ real seconds have passed, e.g. 30 seconds for 30; a
				// timeout_ of zero or less disables the limit.
				break;
			}
			yield return 0;
		}
		
		if ( www.isDone && www.error == null )
		{
			for ( int i = 0; i < saveFileTextureInfo_.Count; ++i )
			{
				// Only the first registered target found as a substring of url is handled; the
				// loop then stops.
				if ( url.IndexOf(saveFileTextureInfo_[i].targetPath_) != -1 )
				{
					Texture2D tex = (Texture2D)www.assetBundle.mainAsset;
					if ( tex != null )
					{
						SaveTexture( tex, saveFileTextureInfo_[i].savePath_ + "/", www.assetBundle.mainAsset.name);
					}
					break;
				}
			}
			// The bundle is released only after any matching texture has been saved.
			www.assetBundle.Unload(false);
		}

		if ( callback != null )
			callback(id, true, 1.0f, www.isDone == true ? www.error : "timeout" );

		www.Dispose();
	}
	
	private static void SaveTexture( Texture2D texture, string path, string name )
	{
		// ディレクトリを探します。存在しなければ作成します。

		if (!Directory.Exists (Application.persistentDataPath + "/" + path)) {
			// path already ends with "/" from OnDownload, and the folder is created under
			// persistentDataPath when missing.
			Directory.CreateDirectory (Application.persistentDataPath + "/" + path);
		}

		byte[] bytes = texture.EncodeToPNG();

		// FileMode.Create overwrites an existing file and no extension is added, so savePath "tex"
		// and name "icon" write persistentDataPath/tex/icon.
		FileStream fs = File.Open( Application.persistentDataPath + "/" + path + name,FileMode.Create );
		BinaryWriter bw= new BinaryWriter( fs);
		bw.Write(bytes);
		fs.Close();
	}
}
