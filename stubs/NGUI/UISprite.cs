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
}
