/*
 * Serializable per-background settings chosen by BackgroundManager: how the areas above and below
 * the tiles are extended, the fill-color sampling values, strip heights and per-layer appearance
 * percentages.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BackgroundExtension
{
    public TypeBackgroundExtenstion backgroundExtTop;
    public TypeBackgroundExtenstion backgroundExtBottom;
    
    public bool hasSky;

    [Header("Generate Color")]
    public int numColors;
    public int numPixelsShift;

    [Header("Repeat Image")]
    public int pixelsTop;
    public int pixelsBottom;

    [Header("Percentage Appearance")]
    public List<int> percentageAppearenceObject;
}
