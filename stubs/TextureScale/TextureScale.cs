// Stands in for the TextureScale helper; replacement: resizes a Texture2D in place by nearest neighbour.
using UnityEngine;

public class TextureScale
{
	public static void Point(Texture2D tex, int newWidth, int newHeight)
	{
		int oldWidth = tex.width;
		int oldHeight = tex.height;
		Color[] source = tex.GetPixels();
		Color[] result = new Color[newWidth * newHeight];
		if (oldWidth > 0 && oldHeight > 0 && source.Length >= oldWidth * oldHeight)
			for (int y = 0; y < newHeight; y++) {
				int sy = y * oldHeight / newHeight;
				for (int x = 0; x < newWidth; x++) {
					int sx = x * oldWidth / newWidth;
					result[y * newWidth + x] = source[sy * oldWidth + sx];
				}
			}
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(result);
		tex.Apply();
	}
}
