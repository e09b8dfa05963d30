/*
 * Loads unit textures from asset bundles, building each path from a folder, a prefix and the unit
 * id: profile photos under UnitPhotos, full-body images under UnitBody.
 */
using UnityEngine;

public class UnitPhoto {

	/// <summary>
	/// プロフィール画像を返す
	/// </summary>
	/// <returns>プロフィール画像</returns>
	public static Texture2D GetProfilePhoto(int unitId)
    {
        Texture2D res = AssetBundleManager.LoadTexture("UnitPhotos/up" + unitId);
        return res;
	}

    /// <summary>
    /// 全身画像を返す
    /// </summary>
    /// <returns></returns>
    public static Texture GetUnitBodyPhoto(int unitId)
    {
        Texture2D res = AssetBundleManager.LoadTexture("UnitBody/ub" + unitId);
        return res;
    }
}
