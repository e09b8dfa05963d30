// NGUI replacement: UISprite, a widget showing an atlas sprite by name; no atlas is loaded here (replacement).
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] private string mSpriteName = "";

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	// With no atlas the sprite's pixel size is not known, so the size is left as it is.
	public override void MakePixelPerfect() { }
}
