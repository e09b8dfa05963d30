/*
 * Static in-memory table of stages, matched by stage id and difficulty, holding each stage's place
 * name and state, plus one shared array of map path objects. Init must run before AddStageInfo or
 * any lookup, because the list is null until then. Entries are appended without a duplicate check,
 * and lookups scan linearly and return the first match.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageStateMaster
{
	public static void Init()
	{
		if (StageStateMaster.stageInfoList_ == null)
		{
			StageStateMaster.stageInfoList_ = new List<StageStateMaster.StageInfo>();
		}
		else
		{
			// Re-running Init empties the table rather than replacing it.
			StageStateMaster.stageInfoList_.Clear();
		}
	}

	public static void AddStageInfo(int stage, int diffculty, string placeName, StageStateMaster.State state)
	{
		StageStateMaster.StageInfo stageInfo = new StageStateMaster.StageInfo();
		stageInfo.stageId_    = stage;
		stageInfo.diffculty_  = diffculty;
		stageInfo.placeName_  = placeName;
		stageInfo.state_      = state;
		StageStateMaster.stageInfoList_.Add(stageInfo);
	}

	public static string GetStagePlaceName(int stage, int diffculty)
	{
		for (int i = 0; i < StageStateMaster.stageInfoList_.Count; i++)
		{
			if (StageStateMaster.stageInfoList_[i].stageId_ == stage && StageStateMaster.stageInfoList_[i].diffculty_ == diffculty)
			{
				return StageStateMaster.stageInfoList_[i].placeName_;
			}
		}
		// An empty string means that no stage and difficulty pair matched.
		return string.Empty;
	}

	/// <summary>
	/// difficulty defaults to 1, and no match yields State.NONE.
	/// </summary>
	public static StageStateMaster.State GetStageState(int stage, int diffculty = 1)
	{
		for (int i = 0; i < StageStateMaster.stageInfoList_.Count; i++)
		{
			if (StageStateMaster.stageInfoList_[i].stageId_ == stage && StageStateMaster.stageInfoList_[i].diffculty_ == diffculty)
			{
				return StageStateMaster.stageInfoList_[i].state_;
			}
		}
		return StageStateMaster.State.NONE;
	}

	public static void SetMapPath(GameObject[] list)
	{
		// Keeps the caller's array reference, so later changes to that array show through
		// GetMapPath.
		StageStateMaster.stageMapPathArry_ = list;
	}

	public static GameObject[] GetMapPath()
	{
		return StageStateMaster.stageMapPathArry_;
	}

	private static List<StageStateMaster.StageInfo> stageInfoList_;

	private static GameObject[] stageMapPathArry_;

	public enum State
	{
		NONE,
		NORMAL,
		BOSS
	}

	public class StageInfo
	{
		public int stageId_;

		public int diffculty_;

		public string placeName_;

		public StageStateMaster.State state_;
	}
}
