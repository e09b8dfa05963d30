/*
 * Loads a unit's face or body texture from asset bundles into this object's UITexture. While
 * loading is incomplete, the object spins with a TweenRotation started on enable. The completion
 * callbacks stop the tween, reset the rotation and mark loading done, so later enables do not spin
 * it again. Face loads can also merge a background texture with the face and stamp the result with
 * rounded corners.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitPhotoLoader : MonoBehaviour {
	private bool bCompleteLoading_ = false;
	private int unitId_;
	private int bgId_;
	private bool bRounding_;
	
	void OnEnable(){
		// The object spins only while no texture has finished loading.
		if(!bCompleteLoading_){
			UITweener.Begin<TweenRotation>(gameObject,1f);
		}
	}

	public void LoadFace(int unitId,bool bRounding = false, int bgId = 0){
		unitId_ = unitId;
		bgId_ = bgId;
		bRounding_ = bRounding;
        // Bundle paths are built from the ids, and the face callback looks the assets up by the
        // matching keys up<id> and rare<bgId>.
        string faceTexturePath = "Assets/ABResource/_Resources/AB/Texture/UnitPhotos/up" + unitId_ + ".png.unity3d";
        string bgTexturePath = "Assets/ABResource/_Resources/AB/Texture/UnitPhotosBG/rare" + bgId_ + ".png.unity3d";

        List<string> pathList = new List<string>();
        pathList.Add(faceTexturePath);

        // A bgId of 0 or less loads only the face.
        if(bgId > 0)
            pathList.Add(bgTexturePath);

        AssetBundleManager.LoadSingleAssetbundle(pathList,LoadUnitFaceComplete);
	}

    public void LoadBody(int unitId)
    {
        unitId_ = unitId;
        string abPath = "Assets/ABResource/_Resources/AB/Texture/UnitBody/ub" + unitId + ".png.unity3d";
        AssetBundleManager.LoadSingleAssetbundle(abPath, LoadUnitBodyComplete);
    }

	private void LoadUnitFaceComplete(Dictionary<string,Object> output,string error){
		// Any non-empty error aborts, so the spinner keeps turning and loading stays incomplete.
		if(error != string.Empty){
			CLog.Log("LoadUnitFaceComplete Fail - Error : " + error,CLog.LEVEL.ERROR);
			return;	
		}
		Texture obTexture = new Texture();
		Texture texture = new Texture();

		// The bgId_ stored by the last LoadFace call decides whether a background is merged in.
		if(bgId_ > 0)
		{
			if(output.ContainsKey("up"+unitId_))
			{
				obTexture = (Texture)output["up"+unitId_];
				texture = ImageEffecter.CopyTexture((Texture2D)obTexture);
			}

			if(texture != null && output.ContainsKey("rare"+bgId_))
			{
				Texture obBG = (Texture)output["rare"+bgId_];
				Texture bg_texture = ImageEffecter.CopyTexture((Texture2D)obBG);
				texture = ImageEffecter.MergeTexture((Texture2D)bg_texture, (Texture2D)texture);
			}
		}
		else
		{
			if(output.ContainsKey("up"+unitId_))
			{
				obTexture = (Texture)output["up"+unitId_];
				texture = ImageEffecter.CopyTexture((Texture2D)obTexture);
			}
		}
        
        // Rounding applies only when the result is a Texture2D; the texture is stamped with
        // roundCorner loaded from Resources.
        if(bRounding_ && texture is Texture2D){
            Texture2D roundTexture = Resources.Load<Texture2D>("Texture/roundCorner");
            texture = ImageEffecter.AlphaStamp((Texture2D)texture,roundTexture);
        }
		// The texture is assigned even if the face key was missing, in which case it is the empty
		// Texture created above.
		GetComponent<UITexture>().mainTexture = texture;
        GetComponent<TweenRotation>().enabled = false;
        transform.rotation = Quaternion.identity;
        this.bCompleteLoading_ = true;

	}

    private void LoadUnitBodyComplete(Dictionary<string, Object> output, string error)
    {
        if (error != string.Empty)
        {
            CLog.Log("LoadUnitBodyComplete Fail - Error : " + error, CLog.LEVEL.ERROR);
            return;
        }
        Texture obTexture = new Texture();
        Texture texture = new Texture();


        // The body asset key ub<id> matches the bundle name built in LoadBody.
        if (output.ContainsKey("ub" + unitId_))
        {
            obTexture = (Texture)output["ub" + unitId_];
            texture = ImageEffecter.CopyTexture((Texture2D)obTexture);
        }
        
        GetComponent<UITexture>().mainTexture = texture;
        GetComponent<TweenRotation>().enabled = false;
        transform.rotation = Quaternion.identity;
        this.bCompleteLoading_ = true;

    }
}
