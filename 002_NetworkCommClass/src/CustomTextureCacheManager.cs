/*
 * Builds and caches two masked versions of each unit's profile photo, one with round corners and
 * one circular, by alpha-stamping a copy of the photo with a mask texture from Resources. The
 * getters build an entry on first request; when no photo exists nothing is cached and null is
 * returned, so the next request tries again. The cache survives scene loads and is emptied only by
 * ClearCache.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomTextureCacheManager : Singleton<CustomTextureCacheManager>
{
	private Dictionary<int, Texture> roundCornerProfileList = new Dictionary<int, Texture>();
	private Dictionary<int, Texture> circleProfileList = new Dictionary<int, Texture>();
	protected override void OnAwake ()
	{
		DontDestroyOnLoad(this);
		base.OnAwake();
	}

	/// <summary>
	/// Precaches round-corner textures for a list of units, skipping ones already cached.
	/// </summary>
	public void CacheUnitProfileRoundCorner(List<int> unitList)
	{
		foreach (int unitId in unitList) {
			AddUnitProfileRoundCorner(unitId);
		}
	}

	public void ClearCache()
	{
		roundCornerProfileList.Clear ();
		circleProfileList.Clear ();
		// Unloading after clearing lets Unity release textures the dictionaries no longer
		// reference.
		Resources.UnloadUnusedAssets ();
	}

	public void AddUnitProfileRoundCorner(int unitId)
	{
		// Already cached ids return early, so repeated precaching is cheap.
		if (roundCornerProfileList.ContainsKey (unitId)) {
			return;
		}

		Texture2D profile = UnitPhoto.GetProfilePhoto(unitId);
		if (profile == null) {
			return;
		}

		Texture2D copyProfile = ImageEffecter.CopyTexture (profile);
		Texture2D stamp = ImageEffecter.CopyTexture (Resources.Load ("Texture/roundCorner") as Texture2D);
		copyProfile = ImageEffecter.AlphaStamp (copyProfile, stamp);

		roundCornerProfileList [unitId] = copyProfile;
	}

	public Texture GetUnitProfileTextureRoundCorner(int unitId)
	{
		if (!roundCornerProfileList.ContainsKey (unitId)) {
			AddUnitProfileRoundCorner(unitId);
		}
		if (roundCornerProfileList.ContainsKey (unitId)) {
			return roundCornerProfileList[unitId];
		} else {
			Debug.Log("profile null");
			return null;
		}
	}


	public void AddUnitProfileCircle(int unitId)
	{
		if (circleProfileList.ContainsKey (unitId)) {
			return;
		}
		
		Texture2D profile = UnitPhoto.GetProfilePhoto(unitId);
        Debug.Log(profile);
		if (profile == null) {
			return;
		}
        Debug.Log(profile);
		
		Texture2D copyProfile = ImageEffecter.CopyTexture (profile);
		Texture2D stamp = ImageEffecter.CopyTexture (Resources.Load ("Texture/circle") as Texture2D);
		copyProfile = ImageEffecter.AlphaStamp (copyProfile, stamp);
		
		circleProfileList [unitId] = copyProfile;
	}
	
	public Texture GetUnitProfileTextureCircle(int unitId)
	{
		if (!circleProfileList.ContainsKey (unitId)) {
			AddUnitProfileCircle(unitId);
		}
		if (circleProfileList.ContainsKey (unitId)) {
			return circleProfileList[unitId];
		} else {
			return null;
		}
	}
}
