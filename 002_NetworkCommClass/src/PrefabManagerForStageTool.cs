/*
 * Serves prefabs, textures, sprites, audio clips and a stage prefab for a stage tool, loading
 * everything with Resources.Load. Each getter first builds the asset's asset-bundle path.
 * MakeForLoadResourceUrl then turns that path into a Resources path by cutting the bundle root and
 * the file extensions. Unit, missile and effect prefabs are cached by id. Every other getter loads
 * again on each call. A miss returns null and is never cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabManagerForStageTool : Singleton<PrefabManagerForStageTool> {

	const string fileExtension = ".prefab.unity3d";

	public Transform tornadoPrefab;

	[SerializeField] private GameObject shadowPrefab;

	Dictionary< int, Transform > unitPrefabList = new Dictionary<int, Transform>();
	Dictionary< int, Transform > missilePrefabList = new Dictionary<int, Transform>();
	Dictionary< int, Transform > effectPrefabList = new Dictionary<int, Transform>();




	protected override void OnAwake () 
	{
		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// The input is returned unchanged when it lacks the root. Otherwise that many characters are
	/// cut from the start, which matches the root only when the url begins with it. The scan then
	/// cuts from the first dot of the last path segment. For example,
	/// ".../_Resources/AB/Prefab/Units/unit_7.prefab.unity3d" becomes "AB/Prefab/Units/unit_7".
	/// </summary>
	static string MakeForLoadResourceUrl( string url )
	{
		string returnUrl = string.Empty;
		if (url.IndexOf("Assets/ABResource/_Resources/") != -1)
		{
			returnUrl = url.Remove (0, "Assets/ABResource/_Resources/".Length);
		}
		else
		{
            return url;
		}

		// Zero doubles as "no dot found", because the loop below never looks at index 0.
		int pointIndex = 0;;
		// Scanning backward and overwriting pointIndex keeps the leftmost dot before the last '/',
		// so stacked extensions like ".prefab.unity3d" go in one cut.
		for (int i = returnUrl.Length - 1;i > 0;--i)
		{
			if (returnUrl [i] == '.')
			{
				pointIndex = i;
			}
			if (returnUrl [i] == '/')
			{
				break;
			}
		}

		if (pointIndex != 0)
		{
			returnUrl = returnUrl.Remove (pointIndex);
		}
		return returnUrl;
	}
		
	public Transform GetUnitPrefab( int id )
	{
		if( unitPrefabList.ContainsKey( id ) )
			return unitPrefabList[ id ];

		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Prefab/Units/" + string.Format("unit_{0}", id) + fileExtension;
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		// For id 7 this loads "AB/Prefab/Units/unit_7"; only a non-null result is cached.
		GameObject obj = Resources.Load( loadUrl ) as GameObject;
		if( obj == null )
			return null;
		unitPrefabList.Add( id , obj.transform );
		return obj.transform;
	}

	public Transform GetMissilePrefab( int id )
	{
		if( missilePrefabList.ContainsKey( id ) )
			return missilePrefabList[ id ];


		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Prefab/Missile/" + string.Format("missile_{0}", id) + fileExtension;
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		// Same pattern under "AB/Prefab/Missile/" with the "missile_" name.
		GameObject obj = Resources.Load( loadUrl ) as GameObject;
		if( obj == null )
			return null;
		missilePrefabList.Add( id , obj.transform );
		return obj.transform;
	}

	public Transform GetEffectPrefab( int id )
	{

		if( effectPrefabList.ContainsKey( id ) )
			return effectPrefabList[ id ];

		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Prefab/Effect/" + string.Format("effect_{0}", id) + fileExtension;
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		// Same pattern under "AB/Prefab/Effect/" with the "effect_" name.
		GameObject obj = Resources.Load( loadUrl ) as GameObject;;
		if( obj == null )
			return null;
		effectPrefabList.Add( id , obj.transform );
		return obj.transform;
	}
		
	public Transform GetGeneralPrefab( string prefabName )
	{
		// Not cached, unlike the id-based prefab getters.
		GameObject obj = Resources.Load( "Prefabs/General/" + prefabName ) as GameObject;;
		if( obj == null )
			return null;

		return obj.transform;
	}

	public GameObject GetShadowPrefab()
	{
		return shadowPrefab;
	}

	#region '아이콘, 인터페이스등에 사용하는 리소스'
	/// <summary>
	/// 유닛 대기실 유닛 사진
	/// </summary>
	public Texture GetUnitPhoto( int id )
	{
		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Texture/UnitPhotos/" + string.Format("up{0}.png.unity3d", id);
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		// For id 3 the Resources path is "AB/Texture/UnitPhotos/up3".
		Texture obj = Resources.Load(loadUrl) as Texture;
		if( obj == null )
			return null;

		return obj;
	}


	//스테이지 배경이미지 스프라이트 시트
	public Sprite[] GetStageSpriteSheet(int stageBgindex)
	{
		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Sprite/Stage/stage" + stageBgindex + "/stage" + stageBgindex + ".png.unity3d";
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		// For index 2 the path is "AB/Sprite/Stage/stage2/stage2". LoadAll returns every object
		// stored there, and only Sprite entries are kept, so a sliced sheet yields its sprites
		// without the texture. An empty result gives an empty array.
		Object[] objs = Resources.LoadAll (loadUrl);
		if (objs == null)
		{
			return null;
		}
			
		List<Sprite> spriteList = new List<Sprite> ();
		for (int i = 0; i< objs.Length; i++)
		{
			Sprite sp = objs[i] as Sprite;
			if (sp != null)
			{
				spriteList.Add (sp);
			}
		}

		return spriteList.ToArray();
	}

	//볼타워 갱신이미지
	public Sprite[] GetBallTowerSprite()
	{
		// 기존 Resources 경로
		string url = "Tower/crystalBall";
		// This path is already in Resources form, so it skips MakeForLoadResourceUrl.
		Object[] objs = Resources.LoadAll (url);
		if (objs == null)
		{
			return null;
		}

		List<Sprite> spriteList = new List<Sprite> ();
		for (int i = 0; i< objs.Length; i++)
		{
			Sprite sp = objs[i] as Sprite;
			if (sp != null)
			{
				spriteList.Add (sp);
			}
		}

		return spriteList.ToArray();
	}

	/// <summary>
	/// 지휘관 아이콘
	/// </summary>
	public Texture GetLeaderSkillIcon( int id )
	{
		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Texture/LeaderSkill/Icon/" + string.Format("ls{0}.png.unity3d", id);
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		// For id 4 the Resources path is "AB/Texture/LeaderSkill/Icon/ls4".
		Texture obj = Resources.Load (loadUrl) as Texture;
		if( obj == null )
			return null;

		return obj;
	}

	/// <summary>
	/// 지휘관 이펙트
	/// </summary>
	public Texture GetLeaderSkillCutin( int id )
	{
		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Texture/LeaderSkill/Cutin/" + string.Format("ls_cutin_{0}.png.unity3d", id);
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		Texture obj = Resources.Load(loadUrl) as Texture;
		if( obj == null )
			return null;

		return obj;
	}

	/// <summary>
	/// 지휘관 이펙트 텍스트
	/// </summary>
	public Texture GetLeaderSkillText( int id )
	{
		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Texture/LeaderSkill/Text/" + string.Format("ls_text_{0}.png.unity3d", id);
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		Texture obj = Resources.Load(loadUrl) as Texture;
		if( obj == null )
			return null;

		return obj;
	}

	/// <summary>
	/// 스킬 아이콘
	/// </summary>
	public Sprite[] GetSkillIconSprite()
	{
		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Sprite/Icons/icons.png.unity3d";
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		// One fixed sheet. The same Sprite filter as GetStageSpriteSheet applies.
		Object[] objs = Resources.LoadAll (loadUrl);
		if (objs == null)
		{
			return null;
		}

		List<Sprite> spriteList = new List<Sprite> ();
		for (int i = 0; i< objs.Length; i++)
		{
			Sprite sp = objs[i] as Sprite;
			if (sp != null)
			{
				spriteList.Add (sp);
			}
		}

		return spriteList.ToArray();
	}
	#endregion

	#region '사운드 사용하는 리소스' 





	public AudioClip GetAudioClicp( int unitIndex , UnitSoundPlayer.ActionID action )
	{
		// The file name comes from UnitSoundPlayer. ".unity3d" is added so the path has bundle
		// form, and the cut then starts at the first dot of the name itself.
		string url = Singleton<UnitSoundPlayer>.Instance.GetAudioFileName (unitIndex, action);
		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Sound/Unit/";

		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl + url + ".unity3d");

		AudioClip audioClip = Resources.Load( loadUrl ) as AudioClip;
		return audioClip;
	}

	public AudioClip GetLeaderSkillAudioClip( int id )
	{
		string url = "ls_sound_" + id;
		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Sound/LeaderSkill/";

		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl + url + ".unity3d");

		// For id 5 this loads "AB/Sound/LeaderSkill/ls_sound_5".
		AudioClip audioClip = Resources.Load( loadUrl ) as AudioClip;
		return audioClip;
	}
	#endregion

	public GameObject GetStageBgMngPrefab()
	{
		// AB경로
		string abUrl = "Assets/ABResource/_Resources/AB/Prefab/Etc/Stage.prefab.unity3d";
		// 미리보기 Resources.Load경로로 변경
		string loadUrl = MakeForLoadResourceUrl (abUrl);

		// Loads "AB/Prefab/Etc/Stage"; the ".prefab.unity3d" suffix is cut before loading.
		GameObject stageBgMng = Resources.Load( loadUrl ) as GameObject;
		return stageBgMng;
	}
}
