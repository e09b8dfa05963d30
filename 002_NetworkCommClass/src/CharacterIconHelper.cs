/*
 * Fills the UITexture on this GameObject with a unit image taken from one of several sources: a
 * sprite region of a SpriteRenderer, a raw Texture, a unit id resolved through UnitPhoto or an
 * async prefab load, or a cached round-corner profile texture. Every entry point fetches uiTexture
 * lazily, so it works even while the field is still null. The widget's starting size is recorded
 * only by Awake and the unit-id paths. SetBodyTexture uses that size as a bounding box when
 * bFitWidgetSize is set. The async load reaches SetTexture(SpriteRenderer, float) through
 * OnAssetLoaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterIconHelper : MonoBehaviour
{
    UITexture uiTexture;
    /// <summary>
    /// Multiplies the sprite's pixel size in SetTexture(SpriteRenderer, float). For example, 0.5
    /// with upScale 1 turns a 200x100 region into a 100x50 widget.
    /// </summary>
    public float scaleRate = 0.5f;
    public bool bFitWidgetSize = false;
    /// <summary>
    /// Holds the widget size from the moment uiTexture was first found by Awake or a unit-id
    /// method. It stays 0 if uiTexture was first found by a path that does not record it.
    /// </summary>
    int originalWidth = 0;
    int originalHeight = 0;

	void Awake()
	{
		if (uiTexture == null)
		{
			uiTexture = GetComponent<UITexture>();

            originalWidth = uiTexture.width;
            originalHeight = uiTexture.height;
        }
	}

    public void SetTexture(SpriteRenderer spriteRenderer, float upScale = 1f)
    {
        if (spriteRenderer == null)
            return;

        if (uiTexture == null)
            uiTexture = GetComponent<UITexture>();

        uiTexture.mainTexture = spriteRenderer.sprite.texture;

        // Converts the sprite's pixel rectangle inside its atlas texture into 0..1 UV fractions.
        // For example, a 128x64 region at (256,0) in a 1024x512 texture gives (0.25, 0, 0.125,
        // 0.125).
        Rect textureRect = new Rect(
            spriteRenderer.sprite.textureRect.x / spriteRenderer.sprite.texture.width,
            spriteRenderer.sprite.textureRect.y / spriteRenderer.sprite.texture.height,
            spriteRenderer.sprite.textureRect.width / spriteRenderer.sprite.texture.width,
            spriteRenderer.sprite.textureRect.height / spriteRenderer.sprite.texture.height);

        uiTexture.uvRect = textureRect;

        // The int cast truncates, so fractional pixel sizes round down.
        uiTexture.width = (int)(spriteRenderer.sprite.textureRect.width * scaleRate * upScale);
        uiTexture.height = (int)(spriteRenderer.sprite.textureRect.height * scaleRate * upScale);
    }

    public void SetTextureFitWidget(SpriteRenderer spriteRenderer)
    {
        if(spriteRenderer == null)
            return;

        if (uiTexture == null)
            uiTexture = GetComponent<UITexture>();

        // The flag stays set on this component, so later SetBodyTexture calls also fit into the
        // original box instead of shrinking to 80%. The whole texture is used, not the sprite's
        // region.
        bFitWidgetSize = true;
        SetBodyTexture(spriteRenderer.sprite.texture);
    }

    public void SetTexture(Texture tex)
    {
        if (uiTexture == null)
            uiTexture = GetComponent<UITexture>();

        uiTexture.mainTexture = tex;

        // Resizes the widget to the texture's native pixel size.
        uiTexture.MakePixelPerfect();
        
    }

    void SetBodyTexture(Texture tex)
    {
        // The transform scale is captured here and written back at the end, so the call leaves
        // localScale as it found it.
        Vector3 scale = transform.localScale;

		if (uiTexture == null)
		{
			uiTexture = GetComponent<UITexture>();

            originalWidth = uiTexture.width;
            originalHeight = uiTexture.height;
        }

		uiTexture.mainTexture = tex;

        // Free lets MakePixelPerfect set width and height independently, before any fitting below
        // picks an aspect source.
        uiTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        uiTexture.MakePixelPerfect();

        if(bFitWidgetSize)
        {
            // Fitting only shrinks: a native size that already fits inside the original box is
            // kept. The two products compare the aspect ratios without dividing.
            if(originalWidth < uiTexture.width || originalHeight < uiTexture.height)
            {
                int wRatio = uiTexture.width * originalHeight;
                int hRatio = uiTexture.height * originalWidth;
                // The side that is larger by the greater ratio is clamped and the other follows the
                // aspect ratio; e.g. 300x200 in 200x200 gives width 200.
                if(wRatio > hRatio)
                {
                    uiTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                    uiTexture.width = originalWidth;
                }else
                {
                    uiTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                    uiTexture.height = originalHeight;
                }
            }
        }else
        {
		    // Without fitting, the native size is reduced to 80%, truncated. For example, 250x130
		    // becomes 200x104.
		    uiTexture.width = (int)(uiTexture.width * 0.8f);
		    uiTexture.height = (int)(uiTexture.height * 0.8f);
        }
		transform.localScale = scale;
		
	}

	void OnDestroy()
	{
		// Drops the texture reference from the widget. This relies on uiTexture having been found,
		// as Awake does.
		uiTexture.mainTexture = null;
	}

    /// <summary>
    /// Clears the current image first so a stale picture is not shown while waiting. A cached
    /// profile photo is used at once; otherwise the unit prefab is loaded and OnAssetLoaded draws
    /// its sprite.
    /// </summary>
    public void SetTexture( int unitId)
    {
        if (uiTexture == null)
        {
            uiTexture = GetComponent<UITexture>();

            originalWidth = uiTexture.width;
            originalHeight = uiTexture.height;
        }

        uiTexture.mainTexture = null;

        if (UnitPhoto.GetProfilePhoto(unitId) == null)
        {
            Singleton<PrefabManager>.Instance.GetUnitPrefabAsyncLoad(unitId, OnAssetLoaded);
        }
        else
        {
            SetTexture(UnitPhoto.GetProfilePhoto(unitId));
        }
    }

    public void SetBodyTexture(int unitId)
    {
		if (uiTexture == null)
		{
			uiTexture = GetComponent<UITexture>();

            originalWidth = uiTexture.width;
            originalHeight = uiTexture.height;
		}

		// The image is cleared first, so a missing body photo leaves the widget empty and only an
		// error is logged.
		uiTexture.mainTexture = null;

        if (UnitPhoto.GetUnitBodyPhoto(unitId) == null)
        {
            CLog.Log(string.Format("Unit body texture is null. check ub{0}.png", unitId), CLog.LEVEL.ERROR);
        }
        else
        {
            SetBodyTexture(UnitPhoto.GetUnitBodyPhoto(unitId));
        }
    }

    /// <summary>
    /// An empty list logs and returns. Only the first prefab is used, and a null first entry is
    /// silently ignored.
    /// </summary>
    void OnAssetLoaded(List<Transform> prefabList)
    {
        if (prefabList.Count == 0)
        {
            Debug.LogError("prefab not loaded. GetUnitPrefabAsyncLoad");
            return;
        }

        if (prefabList[0] != null)
        {
            Unit newUnit = prefabList[0].GetComponent<Unit>();
            SetTexture(newUnit.GetSpriteRenderer(), newUnit.upScale_);
        }
    }


    /// <summary>
    /// Unlike the other setters, this one and SetProfileTexture leave the widget size unchanged,
    /// because they do not call MakePixelPerfect.
    /// </summary>
    public void SetProfileTextureRoundCorner(int unitId)
    {
        if (uiTexture == null)
        {
            uiTexture = GetComponent<UITexture>();
        }

        uiTexture.mainTexture = Singleton<CustomTextureCacheManager>.Instance.GetUnitProfileTextureRoundCorner(unitId);
    }

    public void SetProfileTexture(int unitId)
    {
        if (uiTexture == null)
        {
            uiTexture = GetComponent<UITexture>();
        }

        uiTexture.mainTexture = UnitPhoto.GetProfilePhoto(unitId);
    }

    public void SetEmpty()
    {
        if (uiTexture == null)
        {
            uiTexture = GetComponent<UITexture>();
        }
        uiTexture.mainTexture = null;
    }
}
