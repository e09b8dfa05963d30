/*
 * Static texture helpers that each return a new applied ARGB32 texture without mipmaps: a pixel
 * copy, a circular cut-out, an alpha stamp and an alpha-over merge. Sources must be readable for
 * the GetPixels calls.
 */
using UnityEngine;

public class ImageEffecter 
{
	public static Texture2D CopyTexture( Texture2D srcTex )
	{
		Texture2D outTex = new Texture2D( srcTex.width, srcTex.height, TextureFormat.ARGB32, false );
		Color32[] pix32 = srcTex.GetPixels32();
		outTex.SetPixels32( pix32 );
		outTex.Apply();
		return outTex;
	}
	
	public static Texture2D CalculateTexture( Texture2D srcTex )
	{
		// The default radius is half the width by integer division, e.g. width 255 gives 127.
		return CalculateTexture( srcTex, srcTex.width / 2 );
	}
	
	public static Texture2D CalculateTexture( Texture2D srcTex, float radius )
	{
		// Both sizes come from srcTex.height, so the output is a square whose side is the source
		// height, and the circle is centred at (height/2, height/2).
		float originHeight = srcTex.height;
		float originWidth = srcTex.height;
		Color[] srcColors = srcTex.GetPixels(0,0,(int)originWidth,(int)originHeight);
		Texture2D outTexture = new Texture2D((int)originWidth,(int)originHeight,TextureFormat.ARGB32,false);
		for ( int i = 0; i < (int)(originHeight * originWidth); i++ )
		{
			// i walks the pixels row by row: with side 4, i = 9 gives yPos 2 and xPos 1.
			int yPos = Mathf.FloorToInt((float)i / (float)originWidth);
			int xPos = Mathf.FloorToInt((float)i - yPos * originWidth);
			// A pixel whose squared distance from the centre is at most radius squared keeps its
			// colour; every other pixel becomes transparent.
			if ( radius * radius >= (xPos - originHeight/2) * (xPos - originHeight/2) + (yPos - originHeight/2) * (yPos - originHeight/2) )
			{
				outTexture.SetPixel( xPos, yPos, srcColors[i] );
			}
			else
			{
				outTexture.SetPixel( xPos, yPos, Color.clear );
			}
		}
		outTexture.Apply();
		return outTexture;
	}
	
	/// <summary>   
	/// 引数で指定されたテクスチャにアルファ値を焼きこんだテクスチャを作成します
	/// </summary>
	/// <returns>The stamp.</returns>
	/// <param name="srcTex">Source tex.</param>
	/// <param name="stampTex">Stamp tex.</param>
	public static Texture2D AlphaStamp(Texture2D srcTex, Texture2D stampTex)
	{
		// The loops walk stampTex's dimensions after TextureScale.Point is called with the source
		// size.
		TextureScale.Point( stampTex, srcTex.width, srcTex.height );
		Texture2D outTex = new Texture2D(srcTex.width, srcTex.height, TextureFormat.ARGB32, false);
		Color[] outCol = srcTex.GetPixels();
		outTex.SetPixels(outCol);
		for ( int x = 0; x < stampTex.width; x++ )
		{
			for ( int y = 0; y < stampTex.height; y++ )
			{
				Color col = stampTex.GetPixel( x, y );
				Color src = srcTex.GetPixel( x, y );
				
				// RGB comes from the source and alpha is the product, e.g. stamp 0.5 over source
				// 0.8 gives 0.4.
				outTex.SetPixel(x, y, new Color( src.r, src.g, src.b,col.a * src.a));
			}
		}
		outTex.Apply();
		return outTex;
	}
	
	/// <summary>
	/// 引数で指定されたテクスチャを合成します
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="originTex">Origin tex.</param>
	/// <param name="srcTex">Source tex.</param>
	public static Texture2D MergeTexture(Texture2D originTex, Texture2D srcTex)
	{
		TextureScale.Point( srcTex, originTex.width, originTex.height );
		Texture2D outTex = new Texture2D(originTex.width, originTex.height, TextureFormat.ARGB32, false);
		Color[] outCol = originTex.GetPixels();
		outTex.SetPixels(outCol);
		for ( int x = 0; x < srcTex.width; x++ )
		{
			for ( int y = 0; y < srcTex.height; y++ )
			{
				Color col = srcTex.GetPixel( x, y );
				Color src = originTex.GetPixel( x, y );

				// srcTex is drawn over originTex: each colour channel is col * col.a + src * (1 -
				// col.a), e.g. col.r 1, src.r 0 and col.a 0.25 give 0.25.
				float aph = col.r * col.a +  src.r * (1.0f-col.a);
				float hue = col.g * col.a +  src.g * (1.0f-col.a);
				float let = col.b * col.a +  src.b * (1.0f-col.a);
								
				// Output alpha is col.a + src.a * (1 - col.a), so an opaque origin stays opaque.
				outTex.SetPixel(x, y, new Color( aph, hue, let, col.a + src.a * (1.0f-col.a) ));
			}
		}
		outTex.Apply();
		
		return outTex;
	}
	
	
}
