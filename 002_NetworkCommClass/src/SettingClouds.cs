/*
 * Inspector-editable cloud layout: rows and columns per area, and stages per area.
 */
using UnityEngine;

[System.Serializable]
public class SettingClouds
{
	public Vector2 rowColumsSetting = new Vector2(3,6);
	public int maxStagesArea = 24;
}
