/*
 * Caches unit, missile, effect and general prefab Transforms in one dictionary per kind, so each
 * later lookup returns the stored Transform. Unit, missile and effect prefabs are read from
 * BattleLoadingMain's object dictionaries, using a kind prefix plus the id as the key. General
 * prefabs are read from Resources. Units can also be loaded from an asset bundle:
 * GetUnitPrefabAsyncLoad queues callbacks per id, so requests for an id already loading share one
 * load, and OnSingleAbLoadCallback fills the unit cache and answers that queue.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;


/// <summary>
/// attached on Stage Script
/// be destroyed when the BattleLoadBackScene is loaded
/// </summary>
public class PrefabManager : Singleton<PrefabManager> {
	/// <summary>
	/// Receives the Transforms from a load; a cache hit in GetUnitPrefabAsyncLoad passes a list
	/// with exactly one element.
	/// </summary>
	public delegate void AsyncLoadCallback(List<Transform> prefabList);

	const string fileExtension = ".prefab.unity3d";

	[SerializeField] private GameObject shadowPrefab;

	Dictionary< int, Transform > unitPrefabList = new Dictionary<int, Transform>();
	Dictionary< int, Transform > missilePrefabList = new Dictionary<int, Transform>();
	Dictionary< int, Transform > effectPrefabList = new Dictionary<int, Transform>();
	Dictionary< string, Transform > generalPrefabList = new Dictionary<string, Transform>();

	/// <summary>
	/// An id has a key here only while its bundle load is pending; OnSingleAbLoadCallback removes
	/// it once the queue is answered.
	/// </summary>
	Dictionary< int, List<AsyncLoadCallback> > callbackAssetLoadedList = new Dictionary<int, List<AsyncLoadCallback>>();


	protected override void OnAwake () 
	{
		// Keeps the object across scene loads, so the caches are not rebuilt for each scene.
		DontDestroyOnLoad(this);
	}

	public void Clear()
	{
		unitPrefabList.Clear();
		missilePrefabList.Clear();
		effectPrefabList.Clear();
		generalPrefabList.Clear();

		// The caches are emptied first, so prefabs that only these dictionaries still refer to can
		// be unloaded here.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
		
	public Transform GetUnitPrefab( int id , AsyncLoadCallback callback = null)
	{
		Debug.Log (id);
		// Order is cache, then the "unit_" + id key (id 12 gives "unit_12"). A missing key and a
		// null entry both return null with a warning and are not cached, so the next call checks
		// again.
		if( unitPrefabList.ContainsKey( id ) )
			return unitPrefabList[ id ];
        if (BattleLoadingMain.unitObject_.ContainsKey("unit_" + id) == false)
        {
			CLog.Log("Unit prefab is Null. Unitid : " + id, CLog.LEVEL.WARNING);

            return null;
        }
        GameObject obj = BattleLoadingMain.unitObject_["unit_" + id];
		if( obj == null )
		{
			CLog.Log("Unit prefab is Null. Unitid : " + id, CLog.LEVEL.WARNING);

			return null;
		}
		// Add cannot meet a duplicate here, because the cache was checked at the top.
		unitPrefabList.Add( id , obj.transform );
		return obj.transform;
	}

	public void GetUnitPrefabAsyncLoad(int id, AsyncLoadCallback callback = null)
	{
		if (unitPrefabList.ContainsKey(id))
		{
			List<Transform> prefabList = new List<Transform>();
			prefabList.Add(unitPrefabList[id]);
			if (callback != null)
				callback(prefabList);
			return;
		}

		// A load for this id is already pending, so the callback only joins its queue and that
		// load answers it.
		if (callbackAssetLoadedList.ContainsKey(id))
		{
			callbackAssetLoadedList[id].Add(callback);
			return;
		}
		string url = "Assets/ABResource/_Resources/AB/Prefab/Units/" + "unit_" + id + fileExtension;

		// The caller's callback is stored even when it is null. Null entries are skipped when the
		// load completes. It is stored before the load starts, because a bundle that is not listed
		// answers at once.
		List<AsyncLoadCallback> callbackList = new List<AsyncLoadCallback>();
		callbackList.Add(callback);
		callbackAssetLoadedList.Add(id, callbackList);

		// The lambda captures id, so the handler answers this id's queue whatever keys the bundle
		// returns.
		AssetBundleManager.LoadSingleAssetbundle(new List<string>
		{
			url
		}, (output, error) => OnSingleAbLoadCallback(output, error, id));
	}

	/// <summary>
	/// Each output key must look like "unit_&lt;id&gt;", or int.Parse throws. The queued callbacks
	/// of the requested id are answered even when the output is empty, with an empty list.
	/// </summary>
	void OnSingleAbLoadCallback(Dictionary<string, UnityEngine.Object> output, string error, int id)
	{
		List<Transform> prefabList = new List<Transform>();

		var keys = new List<string>(output.Keys);
		for (int i = 0; i < keys.Count; i++)
		{
			Debug.Log (keys[i].Substring("unit_".Length, keys[i].Length - "unit_".Length));
			// Each loaded object is cast to GameObject; any other type throws here.
			GameObject go = (GameObject)output[keys[i]];
			prefabList.Add (go.transform);

			// The text after "unit_" is parsed as the id ("unit_305" gives 305). The indexer
			// overwrites an existing entry where Add would throw.
			unitPrefabList[int.Parse (keys [i].Substring ("unit_".Length, keys [i].Length - "unit_".Length))] = go.transform;
		}

		if (callbackAssetLoadedList.ContainsKey(id))
		{
			foreach (var callback in callbackAssetLoadedList[id])
			{
				if (callback != null)
					callback(prefabList);
			}
			// Removing the key means a later request after an empty result starts a fresh load
			// instead of waiting forever.
			callbackAssetLoadedList.Remove(id);
		}
	}

	/// <summary>
	/// Follows GetUnitPrefab with the "missile_" key, but a miss is not logged.
	/// </summary>
	public Transform GetMissilePrefab( int id )
	{
		if( missilePrefabList.ContainsKey( id ) )
			return missilePrefabList[ id ];
		if (BattleLoadingMain.missileObject_.ContainsKey("missile_" + id) == false)
		{
			return null;
		}
		GameObject obj = BattleLoadingMain.missileObject_["missile_" + id];
		if( obj == null )
			return null;
		missilePrefabList.Add( id , obj.transform );
		return obj.transform;
	}

	public Transform GetEffectPrefab( int id )
	{
		if( effectPrefabList.ContainsKey( id ) )
			return effectPrefabList[ id ];
		if (BattleLoadingMain.effectObject_.ContainsKey("effect_" + id) == false)
		{
			return null;
		}
		GameObject obj = BattleLoadingMain.effectObject_["effect_" + id];
		if( obj == null )
			return null;
		effectPrefabList.Add( id , obj.transform );
		return obj.transform;
	}
		
	public Transform GetGeneralPrefab( string prefabName )
	{
		if( generalPrefabList.ContainsKey( prefabName ) )
			return generalPrefabList[ prefabName ];

		// Looks under Resources "Prefabs/General/"; a missing name is not cached and is loaded
		// again on every call.
		GameObject obj = Resources.Load( "Prefabs/General/" + prefabName ) as GameObject;;
		if( obj == null )
			return null;
		generalPrefabList.Add( prefabName , obj.transform );
		return obj.transform;
	}

	public GameObject GetShadowPrefab()
	{
		return shadowPrefab;
	}


}
