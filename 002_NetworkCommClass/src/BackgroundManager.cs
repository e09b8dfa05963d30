/*
 * Builds a horizontally tiled stage background as children of this object, using the sprite sheet
 * in BattleLoadingMain.stageBgImage_. CreateBackground is the entry point. InitBackground clears
 * old children, selects the BackgroundExtension for the current spawn info and prebuilds strip
 * textures for REPEAT_IMAGE areas. Sprites are then counted per layer ("layer0", "layer1", ...),
 * and CreateCompleteBackground lays out stageSize_ + 8 tiles, adding random layer objects and edge
 * strips to each. The resulting width is stored for GetBackgroundWidthSize and passed to the
 * camera, and FILL_COLOR areas are stretched and tinted last.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundManager : MonoBehaviour
{
	/// <summary>
	/// Indexed by the spawn info's backgroundIndex; entry 0 is the fallback, so the list must not
	/// be empty.
	/// </summary>
	[SerializeField] private List<BackgroundExtension> backgroundsInfo;

    [SerializeField] private GameObject top;
    [SerializeField] private GameObject bottom;

    /// <summary>
    /// One slot per layer holding the object index placed on the previous tile, with 0 meaning
    /// nothing was placed; this keeps the same object, or sky, off adjacent tiles.
    /// </summary>
    private int[] previousBackgrounsIds;
    private Sprite[] spriteSheet_;
    /// <summary>
    /// For each consecutive layer index starting at 0, how many sprite names contain "layer" plus
    /// that index.
    /// </summary>
    private List<int> numElements;
    private string key_ = "layer";
    private string backGroundKey_ = "layer0";
    private int minImagesBack_;
    private float backgroundWidthSize;
    /// <summary>
    /// Each tile is pulled left by this amount per tile index, so neighbouring tiles overlap
    /// slightly.
    /// </summary>
    private float gapCorrection_ = 0.0157f;
    private float upScaleSpriteBackGround_X = 1.25f;
    private float upScaleSpriteBackGround_Y = 1.25f;
    private float upScaleSprite_ = 1.25f;
    private Texture2D extensionBackgroundTop;
    private Texture2D extensionBackgroundBottom;
    private BackgroundExtension backgroundExtension;
    private int indexSky;

    private CameraController cameraController;
    
    public int stageSize_ {get; set;}
	
	public void CreateBackground(int stageSize)
	{
        cameraController = GameObject.Find("CameraController").GetComponent<CameraController>();
        InitBackground(stageSize);
		int j = 0;
        // Counting stops at the first layer index with no matching sprite, so layers must be
        // numbered without gaps; any layer after a gap is never counted.
        while(CountObjects(key_ + j) > 0)
        {
            numElements.Add(CountObjects(key_ + j));
            j++;
        }

        // j stays 0 when the sheet is null or no sprite name contains "layer0", and then nothing
        // is built.
        if(j == 0)
            return;
            previousBackgrounsIds = new int[numElements.Count];
            for(int i = 0; i < previousBackgrounsIds.Length; i++)
                previousBackgrounsIds[i] = 0;

        // With no percentages configured, every layer gets 50. These values are added to the
        // BackgroundExtension held in backgroundsInfo, so they remain for later calls.
        if(backgroundExtension.percentageAppearenceObject.Count == 0)
            for(int i = 0; i < numElements.Count ; i++)
                backgroundExtension.percentageAppearenceObject.Add(50);

		CreateCompleteBackground();
	}

    private void InitBackground(int stageSize)
    {
        indexSky = 0;
        ResetBackground();
        
        stageSize_ = stageSize;
        // Both index 0 and any out-of-range index end up using the first entry.
        int backgroundIndex = Singleton<EnemiesSpawnManager>.Instance.enemiesSpawnInfo.backgroundIndex_;

        if(backgroundsInfo.Count > backgroundIndex && backgroundIndex > 0)
            backgroundExtension = backgroundsInfo[backgroundIndex];
        else 
        {
            backgroundIndex = 0;
            backgroundExtension = backgroundsInfo[backgroundIndex];
        }

        spriteSheet_ = BattleLoadingMain.stageBgImage_;

        // Without a sheet the method stops here; CreateBackground then counts zero layers and
        // returns.
        if(spriteSheet_ == null)
            return;

        numElements = new List<int>();
        // Eight tiles are always added on top of the stage size.
        minImagesBack_ = 8;
        
        backgroundExtension = backgroundsInfo[backgroundIndex];

        if(backgroundExtension.backgroundExtTop == TypeBackgroundExtenstion.REPEAT_IMAGE)
        {
            top.SetActive(false);
            // Top and bottom strips use the same computed height; the fill object is hidden
            // because the repeated strip replaces it.
            int heightTop = CalculateHeightExtensionBackground();
            extensionBackgroundTop = ColorBackground.CreateExtensionBackground(
                spriteSheet_[SpriteMethods.GetIndex(spriteSheet_,backGroundKey_)],
                backgroundExtension.pixelsTop,
                Area_Background.TOP,
                heightTop);
        }
        else
            top.SetActive(true);

        if(backgroundExtension.backgroundExtBottom == TypeBackgroundExtenstion.REPEAT_IMAGE)
        {
            bottom.SetActive(false);
            int heightBottom = CalculateHeightExtensionBackground();
            extensionBackgroundBottom = ColorBackground.CreateExtensionBackground(
                spriteSheet_[SpriteMethods.GetIndex(spriteSheet_,backGroundKey_)],
                backgroundExtension.pixelsBottom,
                Area_Background.BOTTOM,
                heightBottom);
        }
        else
            bottom.SetActive(true);
    }

    private void ResetBackground()
    {
        // Destroy is deferred to the end of the frame, so childCount does not shrink inside this
        // loop and every child index is visited.
        for(int i = 0; i < gameObject.transform.childCount; i++)
            Destroy(gameObject.transform.GetChild(i).gameObject);
    }
    
    /// <summary>
    /// Adds a child sprite from the sheet entry named name, drawn on the "Background" sorting layer
    /// at order depth. The child is named "bg_" plus the sheet index, not plus the requested name.
    /// </summary>
    private GameObject CreateSpriteBackground(string name, Vector3 position, int depth, bool backGround)
    {
        int indexSpriteInSheet = SpriteMethods.GetIndex(spriteSheet_,name);
        GameObject BackgroundSpriteGO = new GameObject("bg_" + indexSpriteInSheet);

        BackgroundSpriteGO.layer = LayerMask.NameToLayer("Background");
        SpriteRenderer spriteRenderer = BackgroundSpriteGO.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = spriteSheet_[indexSpriteInSheet];
        spriteRenderer.sortingLayerName = "Background";
        spriteRenderer.sortingOrder = depth;
  
        BackgroundSpriteGO.transform.localScale = new Vector3(upScaleSprite_,upScaleSprite_,0.0F);
        BackgroundSpriteGO.transform.position = position;
        BackgroundSpriteGO.transform.parent = gameObject.transform;

        // Tiles get the separate background scale and are lowered by half their world-space
        // height, which is measured after that scale is applied.
        if(backGround)
        {
            BackgroundSpriteGO.transform.localScale = new Vector3(upScaleSpriteBackGround_X,upScaleSpriteBackGround_Y,0.0f);
            BackgroundSpriteGO.transform.position = new Vector3(BackgroundSpriteGO.transform.position.x,
            (-BackgroundSpriteGO.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f),
            BackgroundSpriteGO.transform.position.z);
        }
            
        return BackgroundSpriteGO;
    }

    private void CreateCompleteBackground()
    {
        Vector3 backgroundSpriteSize = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_,backGroundKey_)].bounds.size;
        int numberImagesBackground = stageSize_ + minImagesBack_;
        GameObject lastSprite = null;

        for(int i = 0; i < numberImagesBackground; i++)
        {
            // Spacing example: with a tile 4 units wide, tile 3 sits at round(4 × 1.25 × 3 × 100)
            // / 100 − 0.0157 × 3 = 15 − 0.0471 = 14.9529.
            float positionX = (Mathf.Round(backgroundSpriteSize.x * upScaleSpriteBackGround_X * i * 100) / 100) - (gapCorrection_ * i);
            lastSprite = CreateSpriteBackground(backGroundKey_, new Vector3(positionX,0,0),0,true);

            if(backgroundExtension.backgroundExtTop == TypeBackgroundExtenstion.REPEAT_IMAGE)
                CreateBackgroundExtension(i, lastSprite, Area_Background.TOP);
            if(backgroundExtension.backgroundExtBottom == TypeBackgroundExtenstion.REPEAT_IMAGE)
                CreateBackgroundExtension(i, lastSprite, Area_Background.BOTTOM);
            
            // Layer 0 is the tile itself, so decoration starts at layer 1, and each layer rolls
            // once per tile.
            for (int j = 1; j < numElements.Count; j++)
            {
                if(RandomObject(j))
                {
                    // For every layer other than 1 this is true. Layer 1 fails only when hasSky is
                    // set and the previous tile already got a sky, so sky never appears on two
                    // tiles in a row; the else branch clears that memory so the next tile may get
                    // one.
                    if(!((j == 1) && previousBackgrounsIds[j] != 0) || ((j == 1) && !backgroundExtension.hasSky))
                    {
                        GameObject bgObjectGO;
                        if((j == 1) && backgroundExtension.hasSky)
                            bgObjectGO = CreateSky();
                        else
                            bgObjectGO = CreateRandomObject(j);

                        // Decorations take the tile's x position and the same downward offset the
                        // tile received.
                        float positionY = (-lastSprite.GetComponent<SpriteRenderer>().bounds.size.y * 0.5f);
                        bgObjectGO.transform.position = new Vector3(lastSprite.transform.position.x, positionY, 0f);
                    }
                    else
                        previousBackgrounsIds[j] = 0;
                }
                else
                    previousBackgrounsIds[j] = 0;
            }
        }  
            
        // Width example: with tile bounds of 5 units and 10 tiles, 5 × 9.5 − 0.0157 × 10 = 47.5 −
        // 0.157 = 47.343. The camera receives the same expression as its second argument.
        backgroundWidthSize = lastSprite.GetComponent<SpriteRenderer>().bounds.size.x * (numberImagesBackground - 0.5f) - (gapCorrection_ * numberImagesBackground);

        cameraController.InitCamera (0, lastSprite.GetComponent<SpriteRenderer>().bounds.size.x * (numberImagesBackground - 0.5f) - (gapCorrection_ * numberImagesBackground));

        Vector3 parentPosition = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
        gameObject.transform.position = parentPosition;

        // Fill areas are sized only after the tiles exist, because FillBackground looks up a child
        // named "bg_0".
        if(backgroundExtension.backgroundExtTop == TypeBackgroundExtenstion.FILL_COLOR)
            FillBackground(Area_Background.TOP);
        if(backgroundExtension.backgroundExtBottom == TypeBackgroundExtenstion.FILL_COLOR)
            FillBackground(Area_Background.BOTTOM);

        // The offset is added to the parent's current position, so each call lowers the parent by
        // another half unit.
        transform.parent.position = transform.parent.position + Vector3.down * 0.5f;
    }

    public float GetBackgroundWidthSize()
    {
        return backgroundWidthSize;
    }

    private float GetRandomX(float max_X)
    {
        // The float overload of Random.Range includes both ends, so the result lies in [-max_X,
        // max_X].
        float positionX = Random.Range(-max_X, max_X);
        return positionX;
    }

    private GameObject CreateSky()
    {
        // Cycles through sky sprites 1..numElements[1] in order, wrapping back to 1, and records
        // the index so the next tile skips sky.
        indexSky++;

        if(indexSky > numElements[1])
            indexSky = 1;

        previousBackgrounsIds[1] = indexSky;
        
        // Sky sprites are named like "layer1_2"; sorting order 1 draws them just above the tiles.
        string skyGameObjectName = key_ + "1_" + indexSky.ToString();

        return CreateSpriteBackground(skyGameObjectName , Vector3.zero, 1, false);
    }

    private int CountObjects(string key)
    {
        // Matching uses String.Contains, so a key matches any name that includes it, not only an
        // exact name.
        if(spriteSheet_ == null)
            return 0;

        int numObjects = 0;

        for(int i = 0; i < spriteSheet_.Length; i++)
            if(spriteSheet_[i].name.Contains(key))
                numObjects++;

        return numObjects;
    }

    private bool RandomObject(int layer)
    {
        // The int overload excludes the upper bound, so the roll is 1 to 99. A percentage of 50
        // passes 50 of 99 values, and 99 or more always passes. Percentages are indexed from
        // position 0 for layer 1.
        int randomIndex = Random.Range(1,100);

        if(randomIndex <= backgroundExtension.percentageAppearenceObject[layer - 1]) 
            return true;
        else 
            return false;
    }

    private GameObject CreateRandomObject(int layer)
    {
        // The int overload excludes the upper bound, so this picks 1 to numElements[layer]
        // inclusive.
        int randomIndex = Random.Range(1, numElements[layer] + 1);
        string name = string.Empty;

        // Re-rolls until the index differs from the previous tile's. With only one sprite in the
        // layer, or nothing placed last time, the first roll stands.
        while(previousBackgrounsIds[layer] > 0 && randomIndex == previousBackgrounsIds[layer] && numElements[layer] > 1)
            randomIndex = Random.Range(1, numElements[layer] + 1);

        previousBackgrounsIds[layer] = randomIndex;
        
        name = key_ + layer + "_" + randomIndex.ToString();

        // The layer number doubles as the sorting order, so higher layers draw in front.
        return CreateSpriteBackground(name , Vector3.zero, layer, false);
    }

    private int CalculateHeightExtensionBackground()
    {
        int numImagesBackground = stageSize_ + minImagesBack_;
        Vector3 backgroundSpriteSize = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_,backGroundKey_)].bounds.size * upScaleSpriteBackGround_Y;
        // Example: a 4-unit tile scaled by 1.25 is 5 units; 5 / 3.4 × 10 tiles ≈ 14.7 world units,
        // which Camera.main converts to a screen-space y that is then truncated to int.
        float calculateBackgroundSpriteSizeY = backgroundSpriteSize.x / 3.4f * numImagesBackground;

        return (int)Camera.main.WorldToScreenPoint(new Vector3(0, calculateBackgroundSpriteSizeY, 0)).y;
    }

    private void FillBackground(Area_Background area)
    {
        float correctionFillBackgrounds = 0.25f;
        float correctionScaleBackgrounds = 0.3f;
        float numberImagesBackground = (stageSize_ + minImagesBack_);
        GameObject lastSprite = gameObject.transform.FindChild("bg_0").gameObject;
        Vector3 backgroundSpriteSize = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_,backGroundKey_)].bounds.size * upScaleSpriteBackGround_X;
        Sprite sprite = spriteSheet_[SpriteMethods.GetIndex(spriteSheet_,backGroundKey_)];
        float calculateBackgroundSpriteSizeY = backgroundSpriteSize.x / 3.4f * numberImagesBackground;

        if(area == Area_Background.TOP)
        {
            // Resetting first makes the z value read on the next line equal 1.
            top.transform.localScale = Vector3.one;
            top.transform.localScale = new Vector3(numberImagesBackground * (backgroundSpriteSize.x / correctionScaleBackgrounds), calculateBackgroundSpriteSizeY * backgroundSpriteSize.y, top.transform.localScale.z);
            top.transform.position = new Vector3(-backgroundSpriteSize.x * 0.5f, backgroundSpriteSize.y * 0.5f - correctionFillBackgrounds, 0.0f);
            // The tint is the most common color near the background sprite's top edge, as chosen
            // by ColorBackground.
            top.GetComponent<SpriteRenderer>().color = ColorBackground.CalculateFillColor(sprite, Area_Background.TOP, backgroundExtension.numPixelsShift, backgroundExtension.numColors);
        }
        else if(area == Area_Background.BOTTOM)
        {
            bottom.transform.localScale = Vector3.one;
            bottom.transform.localScale = new Vector3(numberImagesBackground * (backgroundSpriteSize.x / correctionScaleBackgrounds), calculateBackgroundSpriteSizeY * backgroundSpriteSize.y * 0.5f, top.transform.localScale.z);
            // The fill's own height, read after the new scale, is subtracted so the fill sits
            // below the tiles.
            bottom.transform.position = new Vector3(-backgroundSpriteSize.x * 0.5f, (-lastSprite.transform.position.y) - backgroundSpriteSize.y * 0.5f - bottom.renderer.bounds.size.y + correctionFillBackgrounds, 0.0f);
            bottom.GetComponent<SpriteRenderer>().color = ColorBackground.CalculateFillColor(sprite, Area_Background.BOTTOM, backgroundExtension.numPixelsShift, backgroundExtension.numColors);
        }
    }

    private void CreateBackgroundExtension(int idBackGroundExtension, GameObject sourceImage, Area_Background area)
    {
        // This local 0.025 overlap hides the field of the same name inside this method.
        float gapCorrection_ = 0.025f;
        GameObject bgObjectGO = new GameObject("bg_ext" + idBackGroundExtension);
        bgObjectGO.layer = LayerMask.NameToLayer("Background");
        bgObjectGO.AddComponent<SpriteRenderer>();

        if(area == Area_Background.BOTTOM)
        {
            // The pivot is at top-center, so the strip hangs down from the tile's position, raised
            // by the overlap.
            bgObjectGO.GetComponent<SpriteRenderer>().sprite =  Sprite.Create(extensionBackgroundBottom,
             new Rect(0, 0, extensionBackgroundBottom.width, extensionBackgroundBottom.height), new Vector2(0.5f, 1));
             
             bgObjectGO.transform.position = new Vector3(sourceImage.transform.position.x, sourceImage.transform.position.y + gapCorrection_ , sourceImage.transform.position.z);
        }
        else
        {
            // The pivot is at bottom-center, and the strip is placed at the tile's top minus the
            // overlap, so it grows upward.
            bgObjectGO.GetComponent<SpriteRenderer>().sprite =  Sprite.Create(extensionBackgroundTop,
             new Rect(0, 0, extensionBackgroundTop.width, extensionBackgroundTop.height), new Vector2(0.5f, 0));

             Vector2 backgroundSpriteSize = sourceImage.GetComponent<SpriteRenderer>().bounds.size;
            
            bgObjectGO.transform.position = new Vector3(sourceImage.transform.position.x,sourceImage.transform.position.y + backgroundSpriteSize.y - gapCorrection_, sourceImage.transform.position.z);
        }
        
        bgObjectGO.transform.parent = gameObject.transform;
        // Scale is set after parenting, so it is relative to this object.
        bgObjectGO.transform.localScale = new Vector3(upScaleSpriteBackGround_X,upScaleSpriteBackGround_Y,0.0f);
    }

    public void ChangeColorBackground(Color newColor)
    {
        if(backgroundExtension.backgroundExtBottom == TypeBackgroundExtenstion.FILL_COLOR)
            bottom.GetComponent<SpriteRenderer>().color = newColor;
        if(backgroundExtension.backgroundExtTop == TypeBackgroundExtenstion.FILL_COLOR)
            top.GetComponent<SpriteRenderer>().color = newColor;

        // Every child is expected to carry a SpriteRenderer, and all children created by this
        // class do.
        for(int i = 0; i < gameObject.transform.childCount; i++)
            gameObject.transform.GetChild(i).GetComponent<SpriteRenderer>().color = newColor;
    }

    public void ChangeAlphaBackground(float alphaValue)
    {
        if(backgroundExtension.backgroundExtBottom == TypeBackgroundExtenstion.FILL_COLOR)
        {
            Color colorBottom = bottom.GetComponent<SpriteRenderer>().color;
            // Only alpha changes; the existing RGB values are kept.
            bottom.GetComponent<SpriteRenderer>().color = new Color(colorBottom.r, colorBottom.g, colorBottom.b, alphaValue);
        }
        if(backgroundExtension.backgroundExtTop == TypeBackgroundExtenstion.FILL_COLOR)
        {
            Color colorTop = top.GetComponent<SpriteRenderer>().color;
            top.GetComponent<SpriteRenderer>().color = new Color(colorTop.r, colorTop.g, colorTop.b, alphaValue);
        }

        for(int i = 0; i < gameObject.transform.childCount; i++)
        {
            Color colorBackground = gameObject.transform.GetChild(i).GetComponent<SpriteRenderer>().color;
            gameObject.transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(colorBackground.r, colorBackground.g, colorBackground.b, alphaValue);
        }
    }

    public Color GetOriginalColor()
    {
        // Returns white when there is no child named "bg_0" or that child has no SpriteRenderer.
        Transform backgroundTransform = gameObject.transform.FindChild("bg_0");
        GameObject backgroundObj = backgroundTransform != null ? backgroundTransform.gameObject : null;
        if(backgroundObj != null && backgroundObj.GetComponent<SpriteRenderer>() != null){
            return backgroundObj.GetComponent<SpriteRenderer>().color;
        } else {
            return Color.white;
        }
    }
}
