/*
 * On Start, switches the diamond icon's UISprite to the Android art and hides any child named ios.
 */
using UnityEngine;

public class DiamondIconPlatformConverter : MonoBehaviour {

	void Start () {
		//ダイヤアイコンをOSに合わせて切り替える
		UISprite tmpSprite = GetComponent<UISprite>();

		// ダイヤアイコンがなければ終了
		if( tmpSprite == null )	return;

		tmpSprite.spriteName = "dia_android";

		Transform tmpTransform = transform.FindChild("ios");

		if( tmpTransform != null )
		{
			tmpTransform.gameObject.SetActive( false );
		}

		int height = tmpSprite.height;

		// MakePixelPerfect resizes the widget to the new sprite. The earlier height is then
		// restored with height-based aspect, so only the width follows the new art.
		tmpSprite.MakePixelPerfect();
		tmpSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
		tmpSprite.height = height;
	}
}
