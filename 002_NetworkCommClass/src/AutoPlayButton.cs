/*
 * Shows the auto-play toggle in raid battles. Outside the StageLevelDesign scene it hides the
 * toggle when the selected stage's clear info is below the battle difficulty, and otherwise leaves
 * it as it is. Each change of the toggle is passed to PlayerController's auto control.
 */
using UnityEngine;

public class AutoPlayButton : MonoBehaviour {
    UIToggle toggle_;

	void Start ()
    {
        toggle_ = GetComponent<UIToggle>();
		Define.BattleType battleType = Singleton<BattleDataController>.Instance.GetBattleType();
		if (battleType == Define.BattleType.RAID) {
				gameObject.SetActive (true);
		} else if (Application.loadedLevelName != "StageLevelDesign" && Singleton<UserInfoManager>.Instance.GetStageClearInfo(Singleton<GlobalSceneDataManager>.Instance.selectStage) < Singleton<BattleDataController>.Instance.GetBattleSettingData().GetStageBattleDifficulty()) {
				gameObject.SetActive (false);
		}
	}

	public void OnToggleValueChange() {
		Singleton<PlayerController>.Instance.AutoControl (toggle_.value);
	}
}
