// NGUI replacement: UITexture, a widget showing a texture; MakePixelPerfect takes the texture's size (replacement).
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] private Texture mTexture;
	[SerializeField] private Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Rect uvRect
	{
		get { return mRect; }
		set { mRect = value; }
	}

	/// <summary>
	/// Unlike NGUI, only the size changes here; position and scale are not rounded.
	/// </summary>
	public override void MakePixelPerfect()
	{
		if (mTexture == null) return;
		int w = Mathf.RoundToInt(mTexture.width * mRect.width);
		int h = Mathf.RoundToInt(mTexture.height * mRect.height);
		mWidth = Mathf.Max(w, 2);
		mHeight = Mathf.Max(h, 2);
		if (mKeepAspectRatio != AspectRatioSource.Free && mHeight > 0) aspectRatio = (float)mWidth / mHeight;
	}
}
