/*
 * Dialog that shows one player unit's details. SetUnitData must be called first. It builds a
 * UnitInfoForBattle from the unit's master info; fills the labels, sliders, leader skill and
 * rarity frame; sets up the level bar and the button states; and then starts an asynchronous
 * prefab load whose callback places a display model. The button handlers use the stored unit and
 * team data to cycle the model's animations, open the OwakarePanel dialog, change the team leader
 * through a server request or the team edit screen, or move to the combine scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
/**
 * ユニットの情報表示パネル
 */
public class UnitInfoPanel : DialogBase {
	public Transform unitParentTrans;

	public UILabel name;
	public UILabel desc;
	public UILabel hp;
	public UILabel cost;
	public UILabel attack;
	public UISprite type;
	public UISlider attackspeed;
	public UISlider movespeed;
	public UILabel leaderSkill;
	public UILabel leaderSkillDesc;

	public ExperienceProgressBar lvBar;
	public UILabel lvLabel;
	public UILabel lvPercentLabel;
	public RareGradeObject rareGradeOb;

	private PlayerUnitData unitData;
	private Unit unitObject;
	private int animationIndex = 0;

	//リーダースキルのテクスチャ
	public UITexture leaderSkillTexture;

	private PlayerTeamData teamData_;
	private ILeaderChanger parentItem_;
	public UIButton owakareButton_;
	public UISprite charaBox_;
	private IUpdateInventoryPanel updateInventoryPanel;

    public GameObject leaderSkillContents;
    public GameObject leaderSkillEmpty;

	 public void SetUnitData(ILeaderChanger changer ,PlayerTeamData teamData, PlayerUnitData data,bool bMyUnit = true,IUpdateInventoryPanel callbackpanel = null){
		if(lvBar != null){
			// The exp table is set first, because SetExp and GetProgressBarValue are called on
			// this bar further down.
			lvBar.SetTable(Singleton<UnitInfoManager>.Instance.GetUnitExpTable());	
		}
		updateInventoryPanel = callbackpanel;
		parentItem_ = changer;
		teamData_ = teamData;
		unitData = data;
		UnitInfoForBattle unitInfo = new UnitInfoForBattle(unitData.GetUnitInfo());
		// No difficulty multiplier is passed, so the panel shows the plain level-scaled stats.
		unitInfo.SetUserData(data.Level,data.SpecialComposeCount);
		hp.text = string.Format("{0:N0}",unitInfo.GetHP());
		cost.text = unitInfo.GetSigen().ToString();
		attack.text = string.Format("{0:N0}",unitInfo.GetAttackPower());
		name.text = unitInfo.name;
		// Speed ratings map to slider values as rating*0.2+0.01: a rating of 3 gives 0.61.
		attackspeed.value = ((float)unitInfo.attack_speed_per_sec*0.2f)+0.01f;
		movespeed.value = ((float)unitInfo.move_speed_ui*0.2f)+0.01f;
		type.spriteName = MomoUtil.GetUnitTypeBIGSpriteName(unitInfo.type);
		rareGradeOb.InitGrade(unitInfo.rare);
		if(LeaderSkillMaster.LeaderSkillInfoList.ContainsKey(unitInfo.leader_skill_id)){
			leaderSkill.text = LeaderSkillMaster.LeaderSkillInfoList[unitInfo.leader_skill_id].name_;
			LeaderSkillInfo thisLeaderskillInfo = LeaderSkillMaster.LeaderSkillInfoList[unitInfo.leader_skill_id];
			// The shared master LeaderSkillInfo is given this unit's level before its current
			// value is formatted into the description.
			thisLeaderskillInfo.SetLevel(data.Level,unitData.GetUnitInfo());
			// desc_ is used as a format string, with the current value as argument 0 and
			// activeTime_ as argument 1.
			leaderSkillDesc.text = 
				string.Format(LeaderSkillMaster.LeaderSkillInfoList[unitInfo.leader_skill_id].desc_,
				              thisLeaderskillInfo.GetCurrentValue(),
				              (float)LeaderSkillMaster.LeaderSkillInfoList[unitInfo.leader_skill_id].activeTime_);
			leaderSkillContents.SetActive(true);
			leaderSkillEmpty.SetActive(false);
		}else{
            leaderSkillContents.SetActive(false);
            leaderSkillEmpty.SetActive(true);
			leaderSkill.text = string.Empty;
			leaderSkillDesc.text = string.Empty;
		}

		if(leaderSkillTexture != null){
			if(LeaderSkillMaster.LeaderSkillInfoList.ContainsKey(unitInfo.leader_skill_id)){
                int typeNumber = (int)LeaderSkillMaster.LeaderSkillInfoList[unitInfo.leader_skill_id].type_;
                Texture texture = LeaderSkillIcon.GetIcon(typeNumber);
				leaderSkillTexture.mainTexture = texture;
				leaderSkillTexture.gameObject.SetActive(true);
			}
			else{
				leaderSkillTexture.gameObject.SetActive(false);
			}
		}

		///レアリティー枠
		switch (unitInfo.rare) {
		// Rarities 1 to 3 share board 1, rarity 4 uses board 2 and rarities 5 to 6 use board 3;
		// any other rarity leaves the sprite unchanged.
		case 1:
		case 2:
		case 3:
			charaBox_.spriteName = string.Format("small_chara_board_{0}",1);
			break;
		case 4:
			charaBox_.spriteName = string.Format("small_chara_board_{0}",2);
			break;
		case 5:
		case 6:
			charaBox_.spriteName = string.Format("small_chara_board_{0}",3);
			break;
		}

		if(lvBar != null){
			lvBar.SetExp(data.Exp);
			// The displayed cap grows by 5 per special compose: max_level 40 with 2 composes shows
			// Lv.x/50.
			lvLabel.text = string.Format("Lv.{0}/{1}",data.Level, data.GetUnitInfo().max_level + data.SpecialComposeCount*5 );
			// At max level the bar is forced full and the label is fixed at 100%.
			if(unitData.IsMaxLevel()){
				lvPercentLabel.text = "100%";
				lvBar.GetComponent<UISlider>().value = 1f;
			}else{
				// The percentage is floored, so a progress of 0.999 shows 99%.
				lvPercentLabel.text = string.Format("{0:n0}%",Mathf.FloorToInt(lvBar.GetProgressBarValue()*100));
			}
		}
			
		// Without team data the leader button is disabled and Owakare is enabled. With team data,
		// the player's own units have Owakare disabled.
		if(teamData == null){
			if(transform.FindChild("LeaderButton") != null){
				transform.FindChild("LeaderButton").collider2D.enabled = false;
				transform.FindChild("LeaderButton").GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled,true);
			}
			if(owakareButton_ != null){
				owakareButton_.SetState(UIButtonColor.State.Normal,true);
				owakareButton_.collider2D.enabled = true;
			}
		}else if(bMyUnit){
			owakareButton_.SetState(UIButtonColor.State.Disabled,true);
			owakareButton_.collider2D.enabled = false;
		}
			
		// Other players' units hide the level up, Owakare and leader buttons. The LevelupButton
		// child is looked up without a null check, so it must exist.
		if(!bMyUnit){
			transform.FindChild("LevelupButton").gameObject.SetActive(false);
			if(transform.FindChild("OwakareButton") != null){
				transform.FindChild("OwakareButton").gameObject.SetActive(false);
			}
			if(transform.FindChild("LeaderButton") != null){
				transform.FindChild("LeaderButton").gameObject.SetActive(false);
			}			
		}else{
			// An own unit that is in any of the player's teams also has Owakare disabled.
			for(int i = 0; i < Singleton<UserInfoManager>.Instance.GetMyTeamCount(); i++){
				if( Singleton<UserInfoManager>.Instance.GetMyTeam(i).GetMyTeamList().Contains(unitData)){
					owakareButton_.SetState(UIButtonColor.State.Disabled,true);
					owakareButton_.collider2D.enabled = false;
				}
			}
		}
		// The model loads asynchronously, so unitObject stays null until OnAssetLoaded has run;
		// the animation handlers need it to be set.
		Singleton<PrefabManager>.Instance.GetUnitPrefabAsyncLoad(unitData.UnitId, OnAssetLoaded);
	}

	private void OnAssetLoaded(List<Transform> prefabList){
		// With an empty list the error is logged and no model is shown.
		if(prefabList.Count == 0) {
			Debug.LogError("prefab not loaded. GetUnitPrefabAsyncLoad");
			return;
		}

		Transform unitTrans =  Instantiate(prefabList[0]) as Transform;
		unitTrans.parent = unitParentTrans;
		// The model is scaled up, placed at the unitFootPos child's position, and its whole
		// hierarchy is moved to the Dialog layer.
		unitTrans.localScale = Vector3.one * 60;
		unitTrans.localPosition = unitParentTrans.FindChild("unitFootPos").localPosition;
		unitObject = unitTrans.GetComponent<Unit>();
		unitObject.SetExhibitionUnit(unitData.IsMasterUnit(),AnimationController.AnimationCharacter.idle);
		MomoUtil.ChangeLayersRecursively(unitTrans,"Dialog");
	}

	public void OnChangeUnitAnimation(){
		animationIndex++;
		// After the increment the index wraps to 1 once it reaches Length-1, so it cycles through
		// 1 to Length-2. Value 0 and the last enum value are never chosen by this cycle.
		if(animationIndex >= Enum.GetNames(typeof(AnimationController.AnimationCharacter)).Length-1)animationIndex = 1;
		unitObject.unitController_.SelectAnimation((AnimationController.AnimationCharacter)animationIndex);
	}

	public override void Close(bool bAni)
    {
		// The bAni argument is ignored; this dialog always closes with animation.
		base.Close(true);
	}
	public void OnCharacterFrameClick()
	{
		animationIndex++;
		// Same cycle as OnChangeUnitAnimation, with the index shared between the two handlers.
		if(animationIndex >= Enum.GetNames(typeof(AnimationController.AnimationCharacter)).Length-1)animationIndex = 1;
		unitObject.unitController_.SelectAnimation((AnimationController.AnimationCharacter)animationIndex);
	}


	public void OnOwakareButtonClick(){
		// Only one OwakarePanel can be open at a time; further clicks do nothing while it is open.
		if(Singleton<DialogManager>.Instance.GetDialog("OwakarePanel") != null)return;
		GameObject owakareObj = Singleton<DialogManager>.Instance.AddDialog("OwakarePanel",string.Empty,null,Dialog.Option.BLACK_MASK);
		OwakarePanel owakarePanel = owakareObj.GetComponent<OwakarePanel>();
		owakarePanel.InitPanel(updateInventoryPanel,unitData);
	}

	public void OnLeaderClick(){
		if(teamData_ == null){
			Debug.LogError("leader setting error. teamdata is null");
			return;
		}
		// Outside the team edit scene the change goes to the server immediately; inside it, the
		// parent item applies the change. In both cases the dialog closes without waiting for a
		// response.
		if(Application.loadedLevelName != "TeamEditScene"){
			RequestLeaderChange();	
		}else{
			parentItem_.OnChangeLeader();
		}
		base.Close(true);
	}


	private void RequestLeaderChange(){
		APIPlayerTeamEditReq apiPramater = new APIPlayerTeamEditReq();
		apiPramater.team_id = teamData_.teamId;
		// The team's unique id list must hold at least five entries, which are sent in slot order.
		apiPramater.slot1 = teamData_.myTeamUnitListByUniqueId[0];
		apiPramater.slot2 = teamData_.myTeamUnitListByUniqueId[1];
		apiPramater.slot3 = teamData_.myTeamUnitListByUniqueId[2];
		apiPramater.slot4 = teamData_.myTeamUnitListByUniqueId[3];
		apiPramater.slot5 = teamData_.myTeamUnitListByUniqueId[4];
		Debug.Log(unitData.UniqueID);
		// The server's slots are 1-based, so slot index 0 is sent as leader_slot 1.
		apiPramater.leader_slot = teamData_.GetSlotIndex(unitData.UniqueID) + 1;
		Debug.Log(apiPramater.leader_slot);
		NetworkProcesser.SendProcess("player_team_edit/", apiPramater, 
		                             (WWW www) => ResponseTeamEdit(www),true);
	}

	private void ResponseTeamEdit(WWW respons){

		var res = NetworkProcesser.RecvProcess<APIPlayerTeamEditRes>(respons);
		// Only a result of 0 updates the coins, the leader slot, the parent item and the profile
		// unit; any other result changes nothing here.
		if(res.result == 0){
			if(res.field != null){
				// Both coin values come from the first field entry.
				Singleton<UserInfoManager>.Instance.Coin = res.field[0].coin;
				Singleton<UserInfoManager>.Instance.FreeCoin = res.field[0].coin_free;
			}
			teamData_.SetLeaderSlot(teamData_.GetSlotIndex(unitData.UniqueID));
			parentItem_.OnChangeLeader();
			Singleton<UserInfoManager>.Instance.ProfileUnitId = unitData.UnitId;
		}
	}

	public void CombineUnit(){
		// In the team edit scene the team is saved first, and the scene change waits for
		// TeamSaveCompleteCallback. In other scenes the unit is stored and the combine scene loads
		// immediately.
		if(Application.loadedLevelName == "TeamEditScene"){
			Singleton<TeamEditSceneManager>.Instance.teamEditmainPanel.ForceTeamSave(TeamSaveCompleteCallback);
		}
		else{
			Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData = unitData;
			Singleton<DialogManager>.Instance.CloseAll();
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.COMBINE_UNIT_SCENE,true,0.3f);
		}
	}
	private void TeamSaveCompleteCallback(){
		// The unit reaches the combine scene through the global scene data singleton.
		Singleton<GlobalSceneDataManager>.Instance.combineMainUnitData = unitData;
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.COMBINE_UNIT_SCENE,true,0.3f);
		base.Close(false);
	}
}
