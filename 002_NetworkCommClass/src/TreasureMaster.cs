/*
 * Static treasure master data held in three dictionaries: big treasures by id, small treasures by
 * id, and for each small treasure the stages where it can be obtained. Init creates or clears all
 * three and must run before any add or lookup. Each big treasure has an area, a difficulty, a
 * function type, a value and a set of small treasure ids. The queries find big treasures by area
 * and difficulty, check whether owned small treasures complete a set, and total values per
 * function type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TreasureMaster
{
	public static void Init()
	{
		if (TreasureMaster.treasureInfoList_ == null)
		{
			TreasureMaster.treasureInfoList_      = new Dictionary<int, TreasureMaster.TreasureInfo>();
			TreasureMaster.smallTreasureInfoList_ = new Dictionary<int, TreasureMaster.SmallTreasureInfo>();
			TreasureMaster.treasurePositionInfoList_ = new Dictionary<int, TreasureMaster.TreasurePositionInfo>();
		}
		else
		{
			TreasureMaster.treasureInfoList_.Clear();
			TreasureMaster.smallTreasureInfoList_.Clear();
			TreasureMaster.treasurePositionInfoList_.Clear();
		}
	}

	public static void AddTreasureMaster(TreasureMaster.TreasureInfo treasure)
	{
		// Adding an id that already exists is ignored, so the first entry wins.
		if (!TreasureMaster.treasureInfoList_.ContainsKey(treasure.id_))
		{
			TreasureMaster.treasureInfoList_.Add(treasure.id_, treasure);
		}
	}

	public static void AddSmallTreasure(TreasureMaster.SmallTreasureInfo treasure)
	{
		if (!TreasureMaster.smallTreasureInfoList_.ContainsKey(treasure.id_))
		{
			TreasureMaster.smallTreasureInfoList_.Add(treasure.id_, treasure);
		}
	}

	public static void AddTreasurePosition(int treasureSmallId, int difficulty, int getStageId)
	{
		// The first call for a small id fixes its difficulty. Later calls only append their stage,
		// and their difficulty argument is unused.
		if (!TreasureMaster.treasurePositionInfoList_.ContainsKey(treasureSmallId))
		{
			TreasureMaster.TreasurePositionInfo treasurePositionInfo = new TreasureMaster.TreasurePositionInfo();
			treasurePositionInfo.treasureSmallId_ = treasureSmallId;
			treasurePositionInfo.difficulty_      = (Define.BattleDifficulty)difficulty;
			treasurePositionInfo.getStageList_    = new List<int>();
			treasurePositionInfo.getStageList_.Add(getStageId);
			TreasureMaster.treasurePositionInfoList_.Add(treasurePositionInfo.treasureSmallId_, treasurePositionInfo);
		}
		else
		{
			TreasureMaster.treasurePositionInfoList_[treasureSmallId].getStageList_.Add(getStageId);
		}
	}

	public static TreasureMaster.TreasureInfo GetTreasureInfo(int bigTreasureId)
	{
		if (TreasureMaster.treasureInfoList_.ContainsKey(bigTreasureId))
		{
			return TreasureMaster.treasureInfoList_[bigTreasureId];
		}
		return null;
	}

	public static TreasureMaster.SmallTreasureInfo GetSmallTreasureInfo(int smallTeasureId)
	{
		if (TreasureMaster.smallTreasureInfoList_.ContainsKey(smallTeasureId))
		{
			return TreasureMaster.smallTreasureInfoList_[smallTeasureId];
		}
		return null;
	}

	public static int TotalTreasureAreaCount()
	{
		// Counts distinct area_ values; for example, treasures in areas 1, 1 and 2 give 2.
		List<int> list = new List<int>();
		List<int> list2 = new List<int>(TreasureMaster.treasureInfoList_.Keys);
		for (int i = 0; i < list2.Count; i++)
		{
			if (!list.Contains(TreasureMaster.treasureInfoList_[list2[i]].area_))
			{
				list.Add(TreasureMaster.treasureInfoList_[list2[i]].area_);
			}
		}
		return list.Count;
	}

	public static List<int> GetInAreaSmallTreasure(int areaId, Define.BattleDifficulty difficulty)
	{
		List<int> list = new List<int>(TreasureMaster.treasureInfoList_.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			// If several entries match, the first one found in key enumeration wins.
			if (TreasureMaster.treasureInfoList_[list[i]].area_ == areaId && TreasureMaster.treasureInfoList_[list[i]].difficulty_ == difficulty)
			{
				// Returns a copy of the id array, so callers can change it freely; no match
				// returns null.
				List<int> result = new List<int>(TreasureMaster.treasureInfoList_[list[i]].smallTreasureId_);
				return result;
			}
		}
		return null;
	}

	public static int GetInAreaBigTreasure(int areaId, Define.BattleDifficulty difficulty)
	{
		List<int> list = new List<int>(TreasureMaster.treasureInfoList_.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			if (TreasureMaster.treasureInfoList_[list[i]].area_ == areaId && TreasureMaster.treasureInfoList_[list[i]].difficulty_ == difficulty)
			{
				return list[i];
			}
		}
		// No match logs an error and returns 0 as the id.
		Debug.LogError("in area bigtreasure is null ");
		return 0;
	}

	public static float GetTreasureFuncValuse(int areaId, Define.BattleDifficulty difficulty)
	{
		List<int> list = new List<int>(TreasureMaster.treasureInfoList_.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			if (TreasureMaster.treasureInfoList_[list[i]].area_ == areaId && TreasureMaster.treasureInfoList_[list[i]].difficulty_ == difficulty)
			{
				// The int value_ is returned as a float; no match gives 0.
				return TreasureMaster.treasureInfoList_[list[i]].value_;
			}
		}
		return 0f;
	}

	public static TreasureMaster.TreasurePositionInfo GetTreasurePosition(int smallTeasureId)
	{
		if (TreasureMaster.treasurePositionInfoList_.ContainsKey(smallTeasureId))
		{
			return TreasureMaster.treasurePositionInfoList_[smallTeasureId];
		}
		return null;
	}

	public static bool IsCollectComplete(int bigtreasureIndex, List<int> haveSmallTreasureList)
	{
		// An unknown id makes GetTreasureInfo return null, which throws on the next line. Every
		// slot, including any 0 slots, must be in the owned list.
		TreasureMaster.TreasureInfo treasureInfo = TreasureMaster.GetTreasureInfo(bigtreasureIndex);
		int[] smallTreasureId_ = treasureInfo.smallTreasureId_;
		for (int i = 0; i < smallTreasureId_.Length; i++)
		{
			int item = smallTreasureId_[i];
			if (!haveSmallTreasureList.Contains(item))
			{
				return false;
			}
		}
		return true;
	}

	public static float GetFuncMaxValuse(Define.TreasureFuncType funcId)
	{
		// Returns 0 before Init. Otherwise it sums value_ over all treasures of this function
		// type, owned or not, which gives the maximum possible.
		if (TreasureMaster.treasureInfoList_ == null)
		{
			return 0f;
		}
		float num = 0f;
		List<int> list = new List<int>(TreasureMaster.treasureInfoList_.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			if (TreasureMaster.treasureInfoList_[list[i]].func_ == funcId)
			{
				num += TreasureMaster.treasureInfoList_[list[i]].value_;
			}
		}
		return num;
	}

	public static float GetFuncValuse(Define.TreasureFuncType funcId, List<int> haveSmallTreasureList)
	{
		float num = 0f;
		List<int> list = new List<int>(TreasureMaster.treasureInfoList_.Keys);
		for (int i = 0; i < list.Count; i++)
		{
			if (TreasureMaster.treasureInfoList_[list[i]].func_ == funcId)
			{
				// A treasure counts only if every id before its first 0 is owned, and a 0 in the
				// first slot means it never counts. For example, ids {5,7,0} with owned {5,7} adds
				// the value, while owned {5} does not.
				bool flag = false;
				for (int j = 0; j < TreasureMaster.treasureInfoList_[list[i]].smallTreasureId_.Length; j++)
				{
					int num2 = TreasureMaster.treasureInfoList_[list[i]].smallTreasureId_[j];
					if (num2 == 0)
					{
						break;
					}
					if (!haveSmallTreasureList.Contains(num2))
					{
						flag = false;
						break;
					}
					flag = true;
				}
				if (flag)
				{
					num += TreasureMaster.treasureInfoList_[list[i]].value_;
				}
			}
		}
		return num;
	}

	private static Dictionary<int, TreasureMaster.TreasureInfo> treasureInfoList_;

	private static Dictionary<int, TreasureMaster.SmallTreasureInfo> smallTreasureInfoList_;

	private static Dictionary<int, TreasureMaster.TreasurePositionInfo> treasurePositionInfoList_;

	public class TreasureInfo
	{
		public int id_;

		public int area_;

		public string name_;

		public Define.TreasureFuncType func_;

		public Define.BattleDifficulty difficulty_;

		public int value_;

		public string desc_;

		/// <summary>
		/// Three slots by default. GetFuncValuse treats a 0 as the end of the list, but
		/// IsCollectComplete does not.
		/// </summary>
		public int[] smallTreasureId_ = new int[3];
	}

	public class SmallTreasureInfo
	{
		public int id_;

		public string name_;
	}

	public class TreasurePositionInfo
	{
		public int treasureSmallId_;

		public Define.BattleDifficulty difficulty_;

		/// <summary>
		/// Stage ids in the order they were added, duplicates kept.
		/// </summary>
		public List<int> getStageList_;
	}
}
