/*
 * Loads a leader skill icon texture from the asset bundle by type number.
 */
using UnityEngine;

public class LeaderSkillIcon
{
	public static Texture GetIcon(int type)
	{
		Texture2D t = AssetBundleManager.LoadTexture("LeaderSkill/ls"+type);
		return t;
	}
}
