/*
 * Static helpers that read pixels from a background sprite's texture. CalculateFillColor picks the
 * most frequent color in a short row near the top or bottom edge, and CreateExtensionBackground
 * builds a new texture by stacking copies of an edge strip. Both read pixels with GetPixel or
 * GetPixels, so the texture must be readable.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorBackground
{
    public static Color CalculateFillColor(Sprite spriteBackground, Area_Background area, int pixelAway, int numColors)
    {
        Rect croppedImage = spriteBackground.rect;

        List<Color> colors = new List<Color>();
        List<int> countColors = new List<int>();

        if(area == Area_Background.TOP)
        {
            // Samples numColors pixels along one row, pixelAway in from the left and from the top
            // edge, since texture y grows upward. numColors must be at least 1, because index 0 is
            // always read.
            for (int i = 0; i < numColors; i ++)
                colors.Add(spriteBackground.texture.GetPixel((int)croppedImage.x + pixelAway + i, (int)croppedImage.y + (int)croppedImage.height - pixelAway));

            countColors = BuildCountColor(colors);

            // On a tie the earliest sample wins: colors A, B, A, B all count 2, so index 0 (A) is
            // returned.
            return colors[GetMostCommonColor(countColors)];
        }
        else if (area == Area_Background.BOTTOM)
        {
            for (int i = 0; i < numColors; i ++)
                colors.Add(spriteBackground.texture.GetPixel((int)croppedImage.x + pixelAway + i, (int)croppedImage.y + pixelAway));

            countColors = BuildCountColor(colors);

            return colors[GetMostCommonColor(countColors)];
        }

        // Any area other than TOP or BOTTOM yields black.
        return Color.black;
    }

    public static Texture2D CreateExtensionBackground(Sprite sourceImage, int numPixelsHeight, Area_Background area, int heightToFill)
    {
        Rect croppedImage = sourceImage.textureRect;
        Color[] pixels;
        int numCopies;

        if(area == Area_Background.TOP)
        {
            // Example: with heightToFill 500 and a 16-pixel strip, TOP makes ceil(400 / 16) = 25
            // copies (400 pixels tall), while BOTTOM makes ceil(250 / 16) = 16 copies (256
            // pixels).
            numCopies = Mathf.CeilToInt((heightToFill * 0.8f) / numPixelsHeight);
            pixels = sourceImage.texture.GetPixels((int)croppedImage.x, (int)(croppedImage.y + croppedImage.height - numPixelsHeight), (int)croppedImage.width,numPixelsHeight);
        }
        else
        {
            numCopies = Mathf.CeilToInt((heightToFill * 0.5f) / numPixelsHeight);
            pixels = sourceImage.texture.GetPixels((int)croppedImage.x, (int)croppedImage.y, (int)croppedImage.width,numPixelsHeight);
        }

        Texture2D newTexture = new Texture2D((int)croppedImage.width,numPixelsHeight * numCopies);
        for (int i = 0; i < numCopies; i ++)
        {
            // Each copy is written numPixelsHeight rows above the previous one, starting at row 0.
            newTexture.SetPixels(0,numPixelsHeight * i,(int)croppedImage.width,numPixelsHeight,pixels);
        }
        // Apply uploads the written pixels so the texture can be used for rendering.
        newTexture.Apply();

        return newTexture;
    }

    private static int CountColor(List<Color> colors, Color color)
	{
        int counteCoincidences = 0;

        for(int i = 0; i < colors.Count; i++)
		{
		      // Counts only exact Color equality, so two nearly equal shades count as different
		      // colors.
		      if(color == colors[i])
                counteCoincidences++;
		}
        return counteCoincidences;
	}

    private static List<int> BuildCountColor(List<Color> colors)
	{
        List<int> countColors = new List<int>();

        for(int i = 0; i < colors.Count; i++)
            countColors.Add(CountColor(colors,colors[i]));

        return countColors;
	}

    private static int GetMostCommonColor(List<int> countColors)
    {
        int mostCommonColorIndex = 0;
        int mostCommonColorValue = 0;

        for(int i = 0; i < countColors.Count; i++)
        {
            if(countColors[i] > mostCommonColorValue)
            {
                mostCommonColorValue = countColors[i];
                mostCommonColorIndex = i;
            }
        }

        return mostCommonColorIndex;
    }
}
