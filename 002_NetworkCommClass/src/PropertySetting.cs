/*
 * A per-scene checklist that PropertyManager reads on each scene load, from the object tagged
 * Property, to decide which displays to build.
 */
using UnityEngine;

/// <summary>
/// PropertyManager PropertySetting
/// 外部、シーンから特性表示を表示させるためのスクリプト
/// </summary>
public class PropertySetting : MonoBehaviour 
{
	// フラグ
	public bool coinDisplay_		= false;
	public bool sealDisplay_		= false;
	public bool heartDisplay_		= false;
	public bool raidHeartDisplay_	= false;
	public bool clearTicketDisplay_	= false;
};
