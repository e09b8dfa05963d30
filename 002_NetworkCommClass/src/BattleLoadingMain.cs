/*
 * Preloads the assets a battle needs through a chain of asynchronous AssetBundleManager calls,
 * then switches to the battle scene. Start resets the static caches, gathers the unit ids and the
 * background index, and calls UnitLoad. Each Complete callback stores its results and starts the
 * next load, in this order: units, missiles, effects, stage images, unit sounds, leader-skill
 * textures, stage prefab. The order matters because missile ids come from the loaded unit prefabs,
 * and effect ids come from the loaded missiles and units. A step that reports an error logs it and
 * returns, so the chain stops and the scene is never loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleLoadingMain : MonoBehaviour
{
	/// <summary> step6; texture list </summary>

	public static Sprite[] stageBgImage_ = null;
	/// <summary>
	/// Holds the stage prefab stored by StageBgMngLoadComplete; Start sets it back to null.
	/// </summary>
	public static GameObject stageBgMngOb_ = null;

	/// <summary>
	/// The static caches below are keyed by the names AssetBundleManager returns and outlive this
	/// component, so they keep their assets after this object is destroyed; Start and Clear empty
	/// them.
	/// </summary>
	public static Dictionary<string, GameObject> unitObject_ = new Dictionary<string, GameObject>();
	public static Dictionary<string, GameObject> missileObject_ = new Dictionary<string, GameObject>();
	public static Dictionary<string, GameObject> effectObject_ = new Dictionary<string, GameObject>();
	public static Dictionary<string, AudioClip> unitSound_ = new Dictionary<string, AudioClip>();
	public static Dictionary<string, Texture> generalTexture = new Dictionary<string, Texture>();

	/// <summary> step1; need unit object list </summary>
	List<int> needUnitList_;
	/// <summary> step5; step6 </summary>
	int stageBgIndex_;

	/// <summary>
	/// Start instantiates this as a child of the object tagged cameraUI.
	/// </summary>
	[SerializeField]
	GameObject unitInfoPrefab;

	[SerializeField]
	GameObject loading_text;



	// Use this for initialization
	void Start ()
	{
		Debug.Log ( "BattleLoadingMain start");

		// The caches are emptied first because static entries from an earlier battle would remain,
		// and the Add calls in UnitLoadComplete and MissileLoadComplete throw on a key that is
		// already present.
		unitObject_.Clear(); 
		missileObject_.Clear(); 
		effectObject_.Clear(); 
		generalTexture.Clear();
		unitSound_.Clear();

	    stageBgMngOb_ = null;

	    // Collecting after the references are dropped lets UnloadUnusedAssets treat the previous
	    // battle's assets as unused.
	    System.GC.Collect();

		Resources.UnloadUnusedAssets();
	
		// The unit ids are the keys of the battle's unit info data, plus two fixed ids that are
		// always loaded.
		needUnitList_ = new List<int>( Singleton<BattleDataController>.Instance.GetUnitInfoData().Keys );
		needUnitList_.Add( 100002 );
		needUnitList_.Add( 110001 );

		// Read now and used later by StageImageLoad to build the stage bundle path.
		stageBgIndex_ = Singleton<BattleDataController>.Instance.GetBattleSettingData().enemiesSpawnInfo_.backgroundIndex_;

		NGUITools.AddChild ( GameObject.FindGameObjectWithTag("cameraUI"), unitInfoPrefab);
		// Starts the load chain; everything after this runs from completion callbacks.
		UnitLoad ();
	}

	
	/// <summary>
	/// Clear
	/// </summary>
	public static void Clear()
	{
		// Unloads the background sprites and the cached textures, empties the unit, missile,
		// effect and sound caches, then frees unreferenced assets.
		if( stageBgImage_ != null )
		{
			for( int cnt =0;cnt< stageBgImage_.Length;cnt++ )
			{
				Resources.UnloadAsset( stageBgImage_[cnt] );
			}
		}
		
		if( generalTexture != null )
		{
			foreach( Texture tex in generalTexture.Values )
			{
				if( tex != null )
				{
					Resources.UnloadAsset( tex );
				}
			}
		}

		unitObject_.Clear(); 
		missileObject_.Clear(); 
		effectObject_.Clear(); 

		unitSound_.Clear();
		
		Resources.UnloadUnusedAssets(); 
		System.GC.Collect(); 
	}

	
	#region UnitLoad
	
	void UnitLoad()
	{
		List<string> abNameList = new List<string>() ;
		for( int cnt = 0; cnt < needUnitList_.Count ; cnt++ )
		{
			// For id 100002 this yields .../Prefab/Units/unit_100002.prefab.unity3d.
			string abName = "Assets/ABResource/_Resources/AB/Prefab/Units/unit_"+ needUnitList_[cnt] +".prefab.unity3d";
			abNameList.Add( abName );
		}
		AssetBundleManager.LoadSingleAssetbundle(abNameList, UnitLoadComplete );
	}

	void UnitLoadComplete( Dictionary<string,UnityEngine.Object> output , string error )
	{
		// Any error text other than the empty string, null included, ends the chain here.
		if( error != string.Empty )
		{//!Stage1
			CLog.Log( "UnitLoad Fail - Error : " + error ,CLog.LEVEL.ERROR );
			return; 
		}

		// misslie id user
		List<int> needMissileIdList = new List<int >();
		
		List<string > keys = new List<string>( output.Keys );
		for( int cnt =0;cnt< keys.Count;cnt++ )
		{
			unitObject_.Add( keys[cnt], output[ keys[cnt] ] as GameObject );
			// The as cast gives null for a Unit that is not a MoveableUnit, so only moveable units
			// whose missileId is not -1 add an id; ids are not deduplicated here.
			MoveableUnit moveableUnit = unitObject_[ keys[cnt] ].GetComponent<Unit>() as MoveableUnit;
			if( moveableUnit != null && moveableUnit.missileId != -1 )
			{
				needMissileIdList.Add( moveableUnit.missileId );
			}
		}
		needMissileIdList.Add( 3 ); //! common missile
		
		// Missile ids are only known once the unit prefabs have loaded, which is why this call
		// waits for the callback.
		MissileLoad( needMissileIdList );
	}
	#endregion
	
	#region MissileLoad
	

	void MissileLoad( List<int> missileIdList )
	{
		List<string> assetBundleName = new List<string>();
		
		for( int cnt =0;cnt< missileIdList.Count;cnt++ )
		{
			// For id 3 this yields .../Prefab/Missile/missile_3.prefab.unity3d.
			string missileStr = "Assets/ABResource/_Resources/AB/Prefab/Missile/missile_"+ missileIdList[cnt] +".prefab.unity3d";
			assetBundleName.Add( missileStr );
		}
		AssetBundleManager.LoadSingleAssetbundle(assetBundleName, 
		                                  MissileLoadComplete );
	}


	
	void MissileLoadComplete( Dictionary<string,UnityEngine.Object> output, string error  )
	{
		if( error != string.Empty )
		{
			CLog.Log( "MissileLoad Fail - Error : " + error ,CLog.LEVEL.ERROR );
			return; 
		}

		// effect id user
		List<int> needEffectIdList = new List<int >();
		
		List<string > keys = new List<string>( output.Keys );
		for( int cnt =0;cnt< keys.Count;cnt++ )
		{
			missileObject_.Add( keys[cnt], output[keys[cnt]] as GameObject );
			Missile missile = missileObject_ [ keys [cnt] ].GetComponent<Missile> ();
			// Effect ids from missiles are merged without repeats using Contains.
			if (missile != null && missile.GetEffectIdList().Count > 0)
            {
				foreach (int missileTmpEffect in missile.GetEffectIdList())
                {
                    if (needEffectIdList.Contains(missileTmpEffect) == false)
                    {
						needEffectIdList.Add(missileTmpEffect);
                    }
                }
			}
		}
		
		// add id unit
		foreach( GameObject obj in unitObject_.Values )
		{
			// Unit effect ids are merged into the same list, again skipping repeats.
			foreach( int unitTmpEffect in obj.GetComponent<Unit>().GetEffectIdList() )
			{
                if (needEffectIdList.Contains(unitTmpEffect) == false)
				{
					needEffectIdList.Add(unitTmpEffect);
				}
			}
		}
        // add id default
        needEffectIdList.AddRange(MomoUtil.GetDefaultEffectListInGame());
		// The default ids are appended without the Contains check, so the list may repeat ids;
		// EffectLoadComplete skips repeated keys.
		EffectLoad( needEffectIdList );
	}
	
	#endregion
	
	
	#region EffectLoad
	void EffectLoad( List<int> effectIdList )
	{
		List<string> assetBundleName = new List<string>();
		
		for( int cnt =0;cnt< effectIdList.Count;cnt++ )
		{
			// For id 12 this yields .../Prefab/Effect/effect_12.prefab.unity3d.
			string effectStr = "Assets/ABResource/_Resources/AB/Prefab/Effect/effect_"+ effectIdList[cnt] +".prefab.unity3d";
			assetBundleName.Add( effectStr );
            Debug.Log(effectStr);
		}
		AssetBundleManager.LoadSingleAssetbundle(assetBundleName, 
		                                  EffectLoadComplete );
	}
	
	/// <summary>
	/// Like the other steps, an error stops the chain here; otherwise it moves on to the
	/// stage images.
	/// </summary>
	void EffectLoadComplete( Dictionary<string,UnityEngine.Object> output ,string error)
	{
		if( error != string.Empty )
		{
			CLog.Log( "EffectLoad Fail - Error : " + error ,CLog.LEVEL.ERROR );
			return; 
		}

		List<string > keys = new List<string>( output.Keys );
		for( int cnt =0;cnt< keys.Count;cnt++ )
        {
            Debug.Log(keys[cnt]);
            // Only the first object under a repeated key is kept; later ones are logged and
            // dropped.
            if (effectObject_.ContainsKey(keys[cnt]) == false)
			{
				effectObject_.Add( keys[cnt], output[ keys[cnt] ] as GameObject );
            }
            else
            {
                Debug.Log("same key " + keys[cnt]);
            }
		}
		StageImageLoad ();
	}

	#endregion

	/// <summary>
	/// For background index 2 the path is .../Sprite/Stage/stage2/stage2.png.unity3d; the multi
	/// loader returns all objects in that bundle as one array per key.
	/// </summary>
	void StageImageLoad()
	{
		// Assets/ABResource/_Resources/AB/Sprite/Stage/stage0/stage0.png.unity3d
		string stageStr = "Assets/ABResource/_Resources/AB/Sprite/Stage/stage"+stageBgIndex_+"/stage"+stageBgIndex_+".png.unity3d";
		Debug.Log(stageStr);
		AssetBundleManager.LoadMultiAssetbundle(stageStr, StageImageLoadComplete);
	}


	void StageImageLoadComplete( Dictionary<string,UnityEngine.Object[]> output, string error  )
	{
		if( error != string.Empty )
		{
			CLog.Log( "UnitLoad Fail - Error : " + error ,CLog.LEVEL.ERROR );
			return; 
		}

		List<string > keys = new List<string>( output.Keys );
		// An empty result is not an error: background loading is skipped, stageBgImage_ is left as
		// it was, and the chain goes on to the sounds.
		if( keys.Count == 0 || output.Count==0 )
		{
			UnitSoundLoad();
			return;
		}

		if( output[ keys[0] ].Length == 0 )
		{
			UnitSoundLoad();
			return;
		}

		// Element 0 is skipped, so 4 loaded objects give a 3-element array holding elements 1 to
		// 3; any object that is not a sprite becomes null.
		stageBgImage_ = new Sprite[output[ keys[0] ].Length -1]; // 0 hiding sprite / 1 ~ 3 background
		for( int cnt = 0; cnt < stageBgImage_.Length; cnt++ )
		{
			stageBgImage_[cnt] = output[keys[0]][cnt+1] as Sprite;
		}
		UnitSoundLoad();
	}

	#region UnitSoundLoad
	/// <summary>
	/// Each unit adds five clip paths, one per action, built from the name GetAudioFileName
	/// returns, and one more if its leader skill is found.
	/// </summary>
	void UnitSoundLoad ()
	{
		List<string> totalUnitAudioStr = new List<string> ();
		for (int cnt =0; cnt<needUnitList_.Count; cnt++ )
		{
			string basePath = "Assets/ABResource/_Resources/AB/Sound/Unit/";
			string file;
			
			file = Singleton<UnitSoundPlayer>.Instance.GetAudioFileName (needUnitList_ [cnt], UnitSoundPlayer.ActionID.ATTACK);
			totalUnitAudioStr.Add( basePath + file + ".wav.unity3d");
			
			file = Singleton<UnitSoundPlayer>.Instance.GetAudioFileName (needUnitList_ [cnt], UnitSoundPlayer.ActionID.ATTACK_HIT);
			totalUnitAudioStr.Add( basePath + file + ".wav.unity3d");
			
			file = Singleton<UnitSoundPlayer>.Instance.GetAudioFileName (needUnitList_ [cnt], UnitSoundPlayer.ActionID.DAMAGE);
			totalUnitAudioStr.Add( basePath + file + ".wav.unity3d");
			
			file = Singleton<UnitSoundPlayer>.Instance.GetAudioFileName (needUnitList_ [cnt], UnitSoundPlayer.ActionID.STUN);
			totalUnitAudioStr.Add( basePath + file + ".wav.unity3d");

			file = Singleton<UnitSoundPlayer>.Instance.GetAudioFileName (needUnitList_ [cnt], UnitSoundPlayer.ActionID.CRITICAL);
			totalUnitAudioStr.Add( basePath + file + ".wav.unity3d");
			
            UnitInfo tmpInfo = Singleton<UnitInfoManager>.Instance.GetUnitInfo(needUnitList_[cnt]);
            if (tmpInfo != null)
            {
                LeaderSkillInfo leaderInfo = LeaderSkillMaster.GetLeaderSkillInfo(Singleton<UnitInfoManager>.Instance.GetUnitInfo(needUnitList_[cnt]).leader_skill_id);
                if (leaderInfo != null)
                {
					string leaderPath = "Assets/ABResource/_Resources/AB/Sound/LeaderSkill/";
					// The file name uses the leader skill type's integer value; for example, type
					// value 2 gives ls_sound_2.wav.unity3d.
					string leaderFile = "ls_sound_" + ((int)leaderInfo.type_) ;
					totalUnitAudioStr.Add(leaderPath + leaderFile + ".wav.unity3d");
                }
            }
		}

		AssetBundleManager.LoadSingleAssetbundle(totalUnitAudioStr, UnitSoundLoadComplete );
	}
	
	void UnitSoundLoadComplete( Dictionary<string,UnityEngine.Object> output , string error )
	{
		if( error != string.Empty )
		{
			CLog.Log( "UnitLoad Fail - Error : " + error ,CLog.LEVEL.ERROR );
			return; 
		}
		List<string > keys = new List<string>( output.Keys );
		for( int cnt =0;cnt< keys.Count;cnt++ )
		{
			// When a clip name appears more than once, only its first clip is kept.
			if (unitSound_.ContainsKey (keys [cnt]) == false)
			{
				unitSound_.Add (keys [cnt], output [keys [cnt]] as AudioClip);
			}
		}
		GeneralTextureLoad();
	}

	#endregion
	#region GeneralTextureLoad

	void GeneralTextureLoad()
	{
		List<string> assetBundleName = new List<string>();

		// Textures for the player's team leader skill come first: one cut-in image and one text
		// image.
		UnitInfo leaderUnitInfo = Singleton<UnitInfoManager>.Instance.GetUnitInfo(Singleton<UserInfoManager>.Instance.GetMyTeam().GetLeaderUnitID()) as UnitInfo;
		if (leaderUnitInfo != null)
		{
            LeaderSkillInfo leaderSkillInfo = LeaderSkillMaster.GetLeaderSkillInfo(leaderUnitInfo.leader_skill_id);
			if( leaderSkillInfo != null )
			{
				Debug.Log( leaderSkillInfo.type_ );
				Debug.Log( (int)leaderSkillInfo.type_ );
				assetBundleName.Add ("Assets/ABResource/_Resources/AB/Texture/LeaderSkill/Cutin/ls_cutin_" + ((int)leaderSkillInfo.type_).ToString() + ".png.unity3d");
				assetBundleName.Add ("Assets/ABResource/_Resources/AB/Texture/LeaderSkill/Text/ls_text_" + ((int)leaderSkillInfo.type_).ToString() + ".png.unity3d");
			}
		}

		// The friend leader is read only when the leader slot index is below the friend unit
		// count, so a missing or short list adds nothing.
		if (Singleton<BattleDataController>.Instance.GetFriendBattleUnitData() != null &&
			Singleton<BattleDataController>.Instance.GetFriendBattleUnitData().Count > Singleton<BattleDataController>.Instance.GetFriendBattleLeaderSlotIndex())
		{
			UnitInfoForBattle friendLeaderUnitInfo = Singleton<BattleDataController>.Instance.GetFriendBattleUnitData()[Singleton<BattleDataController>.Instance.GetFriendBattleLeaderSlotIndex()].GetUnitInfo();
            LeaderSkillInfo leaderSkillInfo = LeaderSkillMaster.GetLeaderSkillInfo(friendLeaderUnitInfo.leader_skill_id);
            if (leaderSkillInfo != null)
            {
                assetBundleName.Add("Assets/ABResource/_Resources/AB/Texture/LeaderSkill/Cutin/ls_cutin_" + ((int)leaderSkillInfo.type_).ToString() + ".png.unity3d");
                assetBundleName.Add("Assets/ABResource/_Resources/AB/Texture/LeaderSkill/Text/ls_text_" + ((int)leaderSkillInfo.type_).ToString() + ".png.unity3d");
            }
		}


		AssetBundleManager.LoadSingleAssetbundle(assetBundleName, GeneralTextureLoadComplete);
	}
	
	
	void GeneralTextureLoadComplete(  Dictionary<string,UnityEngine.Object>output , string error)
	{
		if( error != string.Empty )
		{
			CLog.Log( "GeneralTextureLoadComplete Fail - Error : " + error ,CLog.LEVEL.ERROR );
			return;  
		}
		List<string > keys = new List<string>( output.Keys );
		for( int cnt =0;cnt< keys.Count;cnt++ )
		{
			Debug.Log( keys[cnt] );
			// Both leaders may share a skill type and so produce the same paths; ContainsKey keeps
			// one texture per name.
			if (generalTexture.ContainsKey (keys [cnt]) == false)
			{
				generalTexture.Add (keys [cnt], output [keys [cnt]] as Texture);
			}
		}
		StageBgMngLoad();
	}



	#endregion

	void StageBgMngLoad()
	{
		string objectStr = "Assets/ABResource/_Resources/AB/Prefab/Etc/Stage.prefab.unity3d";
		// Unlike the other steps, this passes one path instead of a list.
		AssetBundleManager.LoadSingleAssetbundle(objectStr,StageBgMngLoadComplete);
	}

	void StageBgMngLoadComplete(  Dictionary<string,UnityEngine.Object>output , string error ) 
	{
		if( error != string.Empty )
		{
			CLog.Log( "StageBgMngLoadComplete Fail - Error : " + error ,CLog.LEVEL.ERROR );
			return; 
		}

		List<string> keys = new List<string>( output.Keys );
		// Only the object under the first returned key is kept.
		stageBgMngOb_ = output[keys[0]] as GameObject;

		// This is reached only when every earlier step succeeded; static fields keep the loaded
		// assets referenced across this scene load.
		Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.BATTLE_SCENE, false, 0.3f ); 

	}

	/// <summary>
	/// This only logs; the static caches are not released here, since Clear does that.
	/// </summary>
	void OnDestroy()
	{
		Debug.Log ( "BattleLoadingMain OnDestroy");

    }
}
