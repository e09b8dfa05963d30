/*
 * Static sprite-array lookups: first exact-name index or -1, first name containing a text or
 * empty; plus the number after the first underscore, where "x_4" gives 4.
 */
using UnityEngine;

public class SpriteMethods{
	public static int GetIndex(Sprite[] spriteSheet, string name)
	{
		for(int i=0; i<spriteSheet.Length; i++)
		{
			if(spriteSheet[i].name == name)
				return i;
		}
		return -1;
	}

	public static string GetNameSprite (Sprite[] spriteSheet, string nameContains)
	{
		for(int i=0; i<spriteSheet.Length; i++)
		{
			if(spriteSheet[i].name.Contains(nameContains))
				return spriteSheet[i].name;
		}
		return string.Empty;
	}

	public static int GetRepeatSpriteFrecuency(string name)
	{
		return int.Parse(name.Split('_')[1]);
	}
}
