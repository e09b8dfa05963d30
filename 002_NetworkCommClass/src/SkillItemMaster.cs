/*
 * Static table of skill item names, prices and descriptions keyed by id. Init must run before
 * SetMaster because the dictionary starts null; calling Init again reuses and empties the same
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SkillItemMaster
{
	public class SkillItemInfo
	{
		public string name_;
		public int price_;
		public string desc_;
	}

	private static Dictionary<int, SkillItemInfo> skillInfoList_;
	public static Dictionary<int, SkillItemInfo>  SkillInfoList
	{
		get{ return skillInfoList_; }
	}

	public static void Init()
	{
		if( skillInfoList_ == null )
		{
			skillInfoList_ = new Dictionary<int, SkillItemInfo>();
		}
		else
		{
			skillInfoList_.Clear();
		}
	}

	public static void SetMaster( int id, string name, string desc, int price )
	{
		// A duplicate id keeps its first entry, and later calls for it are ignored.
		if ( !skillInfoList_.ContainsKey(id) )
		{
			SkillItemInfo skillInfo = new SkillItemInfo();
			skillInfo.name_  = name;
			skillInfo.price_ = price;
			skillInfo.desc_  = desc;
			skillInfoList_.Add( id, skillInfo );
		}
	}
};
