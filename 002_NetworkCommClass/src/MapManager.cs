/*
 * Builds the map background from per-area sprite sheets loaded from asset bundles, then sets the
 * camera bounds. Start fills the area ids, LoadImageFromAssetbundle queues them, and
 * RequestProcessQueue and MapImageLoadComplete load one bundle at a time; the head of the queue
 * marks the area in progress until its sprites are stored. Once the queue is empty, LoadAllAreas
 * lays out each area's tiles under mapsGroup and adds clouds from the first area past the last
 * reached stage onward. InitCameraLimits then uses the tile size and grid extents left by the last
 * laid-out area. OnGUI fades a black overlay out after loading, and OnDestroy unloads the stored
 * sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MapManager : Singleton<MapManager> {
	public GameObject mapsGroup;
	/// <summary>
	/// Area ids 1..lastMapArea_, in loading and layout order.
	/// </summary>
	List<int> listAreaId;
	/// <summary>
	/// Each tile step is shortened by this margin, x per row and y per column, so neighbouring
	/// tiles overlap slightly.
	/// </summary>
	[SerializeField] private Vector2 mapsCorrectionMargin = new Vector2(0.0025f,0.005f);
	/// <summary>
	/// Largest zero-based column and row index minus its margin; LoadArea resets these for each
	/// area, so only the last area's values reach InitCameraLimits.
	/// </summary>
	float highestColumn,highestRow;
	[SerializeField] SettingClouds settingClouds;

	[SerializeField] LayerMask layerBackground;
	/// <summary>
	/// Scale applied to every tile and cloud and to each size computed from sprite bounds.
	/// </summary>
	float upScaleSprite_ = 1.2f;
	[SerializeField] CameraController cameraController;
	Vector2 sizeImage;
	Sprite[] spriteSheet_ = null;
	/// <summary>
	/// Area id to that area's sprites; filled one entry per completed bundle load.
	/// </summary>
	private Dictionary<int,Sprite[]> spriteSheetDic_ = null;
	Texture blackImage_;
	float fadeValue_;
	private string AREA_KEY_WORD = "area";
	bool bMapLoadingCompelte = false;
	/// <summary>
	/// The head is the area whose bundle is being requested; it is dequeued only after its sprites
	/// are stored.
	/// </summary>
	private Queue<int> loadAssetbundleQueue = new Queue<int>();

	
	void Start ()
	{
		listAreaId = new List<int> ();
		
		// Ids are 1-based: a lastMapArea_ of 3 gives 1, 2, 3.
		for (int i = 0; i < ScCommValuse.lastMapArea_; i++) {
			listAreaId.Add ((i+1));
		}
		
		blackImage_ = Resources.Load("Texture/blackImage") as Texture;
		// 1 means a fully opaque overlay until loading completes.
		fadeValue_ = 1;
		
		// Without stored sheets the load chain starts and the layout happens in
		// MapImageLoadComplete; otherwise the map is built immediately.
		if (spriteSheetDic_ == null)
			LoadImageFromAssetbundle ();
		else {
			LoadAllAreas ();
			InitCameraLimits ();
			bMapLoadingCompelte = true;
		}
	}
	
	private void LoadImageFromAssetbundle()
	{
		loadAssetbundleQueue.Clear();
		foreach (int areaId in listAreaId) {
			loadAssetbundleQueue.Enqueue(areaId);
		}

		spriteSheetDic_ = new Dictionary<int,Sprite[]> (); 
		
		// Only the first request is sent here; each completion sends the next, so one bundle is in
		// flight at a time.
		RequestProcessQueue();
	}

	/// <summary>
	/// Loads the next queued area texture from its asset bundle... hold texture for future use.
	/// </summary>
	private void RequestProcessQueue()
	{
		if (loadAssetbundleQueue.Count == 0) { 
			return;
		}

		// For area 2 the path ends in "area2/area2.png.unity3d".
		string path = "Assets/ABResource/_Resources/AB/Sprite/Map/" + AREA_KEY_WORD + loadAssetbundleQueue.Peek () + "/" 
			+ AREA_KEY_WORD + loadAssetbundleQueue.Peek () + ".png.unity3d";
	
		AssetBundleManager.LoadMultiAssetbundle (path, MapImageLoadComplete);
	}
	


	private void MapImageLoadComplete(Dictionary<string, UnityEngine.Object[]> output, string error)
	{
		// On error nothing more is requested, the area stays at the head and completion is never
		// flagged.
		if (error != string.Empty) {
			CLog.Log("Map Fail - Error : " + error, CLog.LEVEL.ERROR);
			return;
		}

		// Only the first entry is read, and its first object is skipped: an entry of N objects
		// gives N-1 sprites, with any non-Sprite cast to null.
		List<string> keys = new List<string> (output.Keys);
		Sprite[] sprites = new Sprite[output [keys[0]].Length - 1];

		for(int i = 0; i < sprites.Length ; i++) {
			sprites[i] = output[keys[0]][i+1] as Sprite;
		}

		// Peek and Dequeue name the same area, so the sprites are stored under the id that was
		// requested.
		if (!spriteSheetDic_.ContainsKey (loadAssetbundleQueue.Peek ()))
			spriteSheetDic_.Add (loadAssetbundleQueue.Dequeue (), sprites);

		if (loadAssetbundleQueue.Count > 0) {
			RequestProcessQueue ();
		} else {
			LoadAllAreas ();
			InitCameraLimits ();
			bMapLoadingCompelte = true;
		}
	}

	public bool IsMapLoadComplete()
	{
		return bMapLoadingCompelte;
	}
	
	Vector3 GetSizeFirstImage()
	{
		// Reads the sheet LoadArea left in spriteSheet_, so it needs LoadAllAreas to have run
		// first.
		return spriteSheet_ [0].bounds.size;
	}

	/// <summary>
	/// Init the camera limits 
	/// </summary>
	void InitCameraLimits()
	{			 
		// With x at 0, a 2-unit first sprite, scale 1.2 and highestColumn 5.995, left is -1.2 and
		// right is 0 + 5.995*2.4 + 1.2 - 0.005*5.995, about 15.56.
		float limitLeft = transform.position.x-((GetSizeFirstImage ().x*0.5f)*upScaleSprite_);
		float limitRight = (transform.position.x + highestColumn*sizeImage.x+((GetSizeFirstImage ().x*0.5f)*upScaleSprite_))-mapsCorrectionMargin.y*highestColumn;
		
		float limitBottom = (transform.position.y -((GetSizeFirstImage ().y*0.5f)*upScaleSprite_));
		float limitTop = (transform.position.y + highestRow*sizeImage.y+((GetSizeFirstImage ().y*0.5f)*upScaleSprite_))-mapsCorrectionMargin.x*highestRow;
		
		cameraController.InitCameraMapStage (limitLeft, limitRight, limitBottom, limitTop);
	}

	void LoadAllAreas()
	{
		// True when the last stage is not a multiple of 24. Only the first cloud added receives
		// it, so it gets the half-width cloud.
		bool bEmtyRowColumns = ScCommValuse.lastStage_ % 24 == 0 ? false : true;
		for (int i=0; i<listAreaId.Count; i++) {
			LoadArea(listAreaId[i]);
			// Clouds cover areas whose stage range ends past the last stage. With 24 stages per
			// area and lastStage_ 30, area 1 (24) gets none, area 2 (48) a half cloud and area 3 a
			// full one.
			if (listAreaId[i] * settingClouds.maxStagesArea > ScCommValuse.lastStage_)
			{
				AddCloudArea (listAreaId[i], bEmtyRowColumns);				
				bEmtyRowColumns = false;
			}
		}
	}

	void OnGUI()
	{
		// Once fully faded, nothing more is drawn.
		if (fadeValue_ <= 0) { 
			return;
		}
		// Losing 3 alpha per second, the overlay clears about a third of a second after loading
		// completes.
		if (bMapLoadingCompelte)
           fadeValue_ -= Time.deltaTime*3;

		if (blackImage_ == null) { 
			return; 
		}

		if (fadeValue_ < 0) { 
			fadeValue_ = 0; 
		}
		GUI.color = new Color (1, 1, 1, fadeValue_);
		GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), blackImage_);
	}

	/// <summary>
	/// Loadss the single area prefab
	/// </summary>
	/// <returns>The area.</returns>
	/// <param name="areaId">Area identifier.</param>
	void LoadArea (int areaId)
	{
		if (spriteSheetDic_ == null) { 
			Debug.LogError("sprite sheet dic is null");
			return; 
		}
		if (!spriteSheetDic_.ContainsKey(areaId)) { 
			Debug.LogError("area image is null");
			return; 
		}

		spriteSheet_ = spriteSheetDic_ [areaId];
		// Every tile is placed with the first sprite's scaled size.
		sizeImage = new Vector2(spriteSheet_[0].bounds.size.x*upScaleSprite_, spriteSheet_[0].bounds.size.y*upScaleSprite_);

		int row = 1, column = 1;
		//sets the default values for the max row and column
		highestRow = 0f;
		highestColumn = 0f;
		for(int p=0; p<spriteSheet_.Length; p++)
		{
			// Sprite names must be "column-row": "3-2" gives column 3, row 2, placed 2 tiles right
			// and 1 tile up, less the margins. Any other form makes int.Parse throw.
			string[] index = spriteSheet_[p].name.Split('-');
			column = int.Parse(index[0]);
			row = int.Parse(index[1]);

			// Area 1, row 2, column 3 gives "Area12-3".
			string name="Area"+areaId.ToString()+row.ToString()+"-"+column.ToString()+"";
			Vector3 position = new Vector3((column-1)*sizeImage.x - (column-1)*mapsCorrectionMargin.y, (row-1)*sizeImage.y - (row-1)*mapsCorrectionMargin.x, 0);
			
			// A non-negative index skips the name lookup; depth -1 sorts tiles behind order 0.
			GameObject go = CreateImageArea(spriteSheet_, name, p, position, -1);

			if((row-1) > highestRow)
				highestRow = (row-1)-mapsCorrectionMargin.x;

			if((column-1) > highestColumn)
				highestColumn = (column-1)- mapsCorrectionMargin.y;
		}
	}

	/// <summary>
	/// Creates the image area.
	/// </summary>
	/// <param name="spriteSheet_">Sprite sheet_.</param>
	/// <param name="name">Name.</param>
	/// <param name="indexImage">Index image.</param>
	/// <param name="position">Position.</param>
	/// <param name="depth">Depth.</param>
	GameObject CreateImageArea(Sprite[] spriteSheet_, string name, int indexImage, Vector3 position, int depth)
	{
		int index = 0;
		
		// A negative indexImage switches to the name lookup, which returns -1 when no sprite has
		// that name.
		if (indexImage < 0)
			index = SpriteMethods.GetIndex (spriteSheet_, name);
		else
			index = indexImage;
		
		GameObject spriteTmp = new GameObject (name);
		spriteTmp.layer = LayerMask.NameToLayer("Background");
		SpriteRenderer rendererTmp = spriteTmp.AddComponent<SpriteRenderer>();
		rendererTmp.sprite = spriteSheet_[index];
		rendererTmp.sortingLayerName = layerBackground.ToString();
		rendererTmp.sortingOrder = depth;
		
		spriteTmp.transform.localScale = new Vector3 (upScaleSprite_, upScaleSprite_, 0);
		// The parent is set before localPosition, so the position is relative to mapsGroup.
		spriteTmp.transform.parent = mapsGroup.transform;
		spriteTmp.transform.localPosition = position;

		return spriteTmp;
	}

	void OnDestroy ()
	{
		// Unloads every non-null stored sprite, empties the dictionary and forces a garbage
		// collection.
		if (spriteSheetDic_ == null)
									return;
		foreach (var item in spriteSheetDic_.Values) {
			foreach (Sprite spriteItem in item) {
				if(spriteItem != null)
					Resources.UnloadAsset(spriteItem);
			}
		}
		spriteSheetDic_.Clear ();
		System.GC.Collect ();
	}

	void AnimationCloudArea(GameObject cloudArea, Vector3 positionCloudArea)
	{
		// Drifts up to 3 units on x and y and tilts up to 10 degrees around z, each in a ping-pong
		// loop; the integer Range gives 20 to 29 seconds.
		cloudArea.transform.TweenPosition()
			.SetStartValue(positionCloudArea)
				.SetEndValue(positionCloudArea+ new Vector3(UnityEngine.Random.Range(-1f,1f),UnityEngine.Random.Range(-1f,1f),0)*3f)
					.SetDuration(UnityEngine.Random.Range(20,30))
						.SetLoopType(DaikonForge.Tween.TweenLoopType.PingPong)
							.Play ();
		
		cloudArea.transform.TweenRotation()
			.SetStartValue(new Vector3(0,0,UnityEngine.Random.Range(-1f,1f))*10f)
				.SetEndValue(new Vector3(0,0,UnityEngine.Random.Range(-1f,1f))*10f)
					.SetDuration(UnityEngine.Random.Range(20,30))
						.SetLoopType(DaikonForge.Tween.TweenLoopType.PingPong)
							.Play ();
	}

	void AddCloudArea(int areaID, bool halfCloud)
	{ 
		// The cloud is sized from the area's first sprite.
		Sprite spriteCloudDialog = spriteSheetDic_[areaID] [0];
		Vector2 sizeImagesCloud = new Vector2(spriteCloudDialog.bounds.size.x*upScaleSprite_, spriteCloudDialog.bounds.size.y*upScaleSprite_);
		                            
		float centerYOffset = sizeImagesCloud.y * 0.5f;
		GameObject toInstantiate = Singleton<PrefabManager>.Instance.GetGeneralPrefab ("cloudArea").gameObject;

		if (!halfCloud) {
			// With rowColumsSetting (3,6) and tile width w, x = w*(6*areaID - 3.5), so area 2 sits
			// at 8.5w; y = 1.5h - 0.5h = h.
			float centerXOffset = (sizeImagesCloud.x * (settingClouds.rowColumsSetting.y/2f)) + sizeImagesCloud.x*0.5f;
			Vector3 positionCloudArea = new Vector3 (sizeImagesCloud.x * areaID * settingClouds.rowColumsSetting.y - centerXOffset,
		                             			      sizeImagesCloud.y * settingClouds.rowColumsSetting.x * 0.5f - centerYOffset, 1);
			GameObject cloud = Instantiate (toInstantiate, positionCloudArea, Quaternion.identity) as GameObject;
			cloud.transform.parent = mapsGroup.transform;
			AnimationCloudArea (cloud, positionCloudArea);
		} else {
			// The half cloud's offset is 2w, so area 2 sits at 10w, and its x scale is halved
			// below.
			float centerXOffset = (sizeImagesCloud.x * (settingClouds.rowColumsSetting.y/4f)) + sizeImagesCloud.x*0.5f;
			Vector3 positionCloudArea = new Vector3 (sizeImagesCloud.x * areaID * settingClouds.rowColumsSetting.y - centerXOffset,
			                             			 sizeImagesCloud.y * settingClouds.rowColumsSetting.x * 0.5f - centerYOffset, 1);
			GameObject cloud = Instantiate (toInstantiate, positionCloudArea, Quaternion.identity) as GameObject;
			cloud.transform.parent = mapsGroup.transform;
			cloud.transform.localScale = new Vector3(cloud.transform.localScale.x*0.5f, cloud.transform.localScale.y,cloud.transform.localScale.z);
			AnimationCloudArea (cloud, positionCloudArea);
		}
	}
}
