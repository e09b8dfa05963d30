/*
 * Fills one small treasure slot and lets the player jump to a stage where that piece drops.
 * InitItem resets the slot to locked and shows the name, icon and drop stage range. If the user
 * owns the piece, it unlocks the slot and clears its new mark, and it picks the move button sprite
 * from IsMoveable. IsMoveable and OnMoveStage apply the same stage and difficulty rules to the
 * piece's stage list. On success both write the chosen stage and difficulty into
 * GlobalSceneDataManager, and OnMoveStage then loads the battle lobby; on failure it shows a
 * message.
 */
using UnityEngine;
using System.Collections.Generic;

public class SmallTreasureItem : MonoBehaviour
{
	const string MoveSpriteName = "24_button_0{0}";
	public GameObject[] lockObjectSet;
	public GameObject[] unlockObjectSet;
	public UISprite itemIconSprite_;
	public UILabel nameLabel_;
	public UILabel locationLabel_;
	public UILabel dropStageLabel_;
	private int smallTreasureIndex_;

	public void InitItem(int smallTreasureIndex)
	{
		//初期化
		foreach (GameObject lockObject in lockObjectSet)
		{
			// Every call starts locked, so a reused slot drops whatever an earlier piece left;
			// unlocking happens further down only for owned pieces.
			lockObject.SetActive(true);
		}
		foreach (GameObject unlockObject in unlockObjectSet)
		{
			unlockObject.SetActive(false);
		}

		smallTreasureIndex_ = smallTreasureIndex;	

		TreasureMaster.SmallTreasureInfo	smallTreaureInfo = TreasureMaster.GetSmallTreasureInfo(smallTreasureIndex);
		// Without small treasure info, the slot shows placeholder text and stays locked, and the
		// move button and drop stage label are left untouched.
		if (smallTreaureInfo == null)
		{
			nameLabel_.text = "small id is null";
			locationLabel_.text = "small id is null";
			return;
		}

		// The icon sprite is named after the numeric id, e.g. id 12 uses sprite "12".
		itemIconSprite_.spriteName = smallTreasureIndex.ToString();
		itemIconSprite_.MakePixelPerfect();

		nameLabel_.text = smallTreaureInfo.name_;
		locationLabel_.text = "SmallTreasure ID : " + smallTreaureInfo.id_.ToString();
		// IsMoveable may also set the stage selection, which OnMoveStage sets again when tapped.
		if (IsMoveable() == true)
		{
			// MoveSpriteName gives "24_button_01" when movable and "24_button_02" otherwise. The
			// name is set both as the button's normal sprite and as the current sprite.
			transform.FindChild("MoveButton").GetComponent<UIButton>().normalSprite = string.Format(MoveSpriteName, 1);
			transform.FindChild("MoveButton").GetComponent<UISprite>().spriteName = string.Format(MoveSpriteName, 1);
		}
		else
		{
			transform.FindChild("MoveButton").GetComponent<UIButton>().normalSprite = string.Format(MoveSpriteName, 2);
			transform.FindChild("MoveButton").GetComponent<UISprite>().spriteName = string.Format(MoveSpriteName, 2);
		}

		if (Singleton<UserInfoManager>.Instance.IsHaveTreasure(smallTreaureInfo.id_) == true)
		{
			if(Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.TREASURE).IsNewById(string.Empty + smallTreaureInfo.id_))
			{
				Debug.Log ("new treasure" + smallTreaureInfo.id_);
				Singleton<NewMarkManager>.Instance.GetNewInfo(NewMarkManager.Kind.TREASURE).IdentifyData(string.Empty + smallTreaureInfo.id_);
			}
			
			//ロックを外す
			foreach (GameObject lockObject in lockObjectSet)
			{
				lockObject.SetActive(false);
			}
			foreach (GameObject unlockObject in unlockObjectSet)
			{
				unlockObject.SetActive(true);
			}
		}

		//出現ステージ
		TreasureMaster.TreasurePositionInfo posInfo = TreasureMaster.GetTreasurePosition(smallTreasureIndex_);
		if (posInfo == null)
		{
			Debug.LogError("TreasurePositionInfo is null. smallindex ID : " + smallTreasureIndex_);
			return;
		}
		// Shows the first and last stage list entries as the range, e.g. [4, 5, 6] gives stages
		// 4~6.
		dropStageLabel_.text = string.Format("ステージ　{0}~{1}", posInfo.getStageList_[0], posInfo.getStageList_[posInfo.getStageList_.Count - 1]);
	}

	// Use this for initialization
	void Start ()
	{
	}

	/// <summary>
	/// Logs up to the first three entries of the stage list.
	/// </summary>
	bool IsMoveable()
	{
		// The checks run in order. The first listed stage must be 1, or the stage before it must
		// have nonzero clear info. The current stage must reach the first listed stage. Finally,
		// some listed stage must pass the loop test below.
		TreasureMaster.TreasurePositionInfo posInfo = TreasureMaster.GetTreasurePosition(smallTreasureIndex_);
		if (posInfo == null)
		{
			Debug.LogError("TreasurePositionInfo is null. smallindex ID : " + smallTreasureIndex_);
			return false;
		}

		Debug.Log(posInfo.getStageList_[0]);
		if (posInfo.getStageList_.Count > 1) Debug.Log(posInfo.getStageList_[1]);
		if (posInfo.getStageList_.Count > 2) Debug.Log(posInfo.getStageList_[2]);

		Debug.Log(Singleton<UserInfoManager>.Instance.CurrentStage);

		//ひとつ前のステージをクリアしていない場合は移動できない
		if (posInfo.getStageList_[0] != 1 &&
		    (int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(posInfo.getStageList_[0] - 1) == 0)
		{
			return false;
		}
		
		if (Singleton<UserInfoManager>.Instance.CurrentStage < posInfo.getStageList_[0])
		{
			return false;
		}
		
		bool isMovable = false;
		
		List<int> stageList = TreasureMaster.GetTreasurePosition(smallTreasureIndex_).getStageList_;

		//ソートされてるという保障がないから一旦最後から取り出してみる
		for (int i = stageList.Count - 1; i >= 0; --i)
		{
			// Scanning from the end means the highest passing index wins. Example: difficulty 2,
			// stages [5, 6, 7], current stage 6, clear info 1 for stage 6. Index 2 fails because 7
			// > 6; index 1 passes since 2 - 1 <= 1, so stage 6 is selected.
			if (Singleton<UserInfoManager>.Instance.CurrentStage >= stageList[i] &&
				(int)posInfo.difficulty_ - 1 <= (int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(posInfo.getStageList_[i]))
			{
				Debug.Log(stageList[i]);
				Singleton<GlobalSceneDataManager>.Instance.selectStage = stageList[i];
				Singleton<GlobalSceneDataManager>.Instance.selectDifficulty = (int)posInfo.difficulty_;
				isMovable = true;
				break;
			}
		}
		
		return isMovable;
	}
	
	/// <summary>
	/// Runs the same checks as IsMoveable, but answers each failure with a dialog, and loads the
	/// battle lobby scene once a stage is selected.
	/// </summary>
	public void OnMoveStage()
	{
		TreasureMaster.TreasurePositionInfo posInfo = TreasureMaster.GetTreasurePosition(smallTreasureIndex_);
		if (posInfo == null)
		{	
			Debug.LogError("TreasurePositionInfo is null. smallindex ID : " + smallTreasureIndex_);
			return;
		}
		
		Debug.Log(posInfo.getStageList_[0]);
		if (posInfo.getStageList_.Count > 1) Debug.Log(posInfo.getStageList_[1]);
		if (posInfo.getStageList_.Count > 2) Debug.Log(posInfo.getStageList_[2]);

		Debug.Log(Singleton<UserInfoManager>.Instance.CurrentStage);
		//ひとつ前のステージをクリアしていない場合は移動できない
		if (posInfo.getStageList_[0] != 1 &&
		    (int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(posInfo.getStageList_[0] - 1) == 0)
		{
			//メッセージ
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "このステージはまだクリアしてないゾ");
			return;
		}
		
		if (Singleton<UserInfoManager>.Instance.CurrentStage < posInfo.getStageList_[0])
		{
			//メッセージ
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "このステージはまだクリアしてないゾ");
			return;
		}

		bool isMovable = false;

		List<int> stageList = TreasureMaster.GetTreasurePosition(smallTreasureIndex_).getStageList_;

		//ソートされてるという保障がないから一旦最後から取り出してみる
		for (int i = stageList.Count - 1; i >= 0; --i)
		{
			if (Singleton<UserInfoManager>.Instance.CurrentStage >= stageList[i] &&
				(int)posInfo.difficulty_ - 1 <= (int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(posInfo.getStageList_[i]))
			{
				Debug.Log(stageList[i]);
				Singleton<GlobalSceneDataManager>.Instance.selectStage = stageList[i];
				Singleton<GlobalSceneDataManager>.Instance.selectDifficulty = (int)posInfo.difficulty_;
				isMovable = true;
				break;
			}
		}

		// Stage and difficulty reach GlobalSceneDataManager only on the path where isMovable
		// became true.
		if (isMovable)
		{
			//しーんのいどおー
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_LOBBY_SCENE, true);	
		}
		else
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "ひとつ前の難易度をクリアしてないゾ");
		}
	}
}
