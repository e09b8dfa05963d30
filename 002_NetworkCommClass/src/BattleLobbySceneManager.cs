/*
 * Runs the pre-battle lobby for stage, raid and event battles. OnAwake settles the difficulty from
 * saved clear progress. Start then shows the object group and background for the current battle
 * type and, for stages, asks for the reward list. StartGame sets off a chain of network calls
 * where each response sends the next request: the optional helper team, the enemy spawn JSON, unit
 * master data, player unit data, and finally battle start, after which the loading scene is
 * scheduled. The clear-ticket path skips the battle and loads the result scene directly, and the
 * whole chain shares difficultyStage, the selected helper fields and requestUnitMasterIdList_ with
 * the global singletons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using CsvReader;
using CsvReader.CsvData;
using CsvReader.Master;
using JsonFx.Json;

/*********************************************
 * CLASS : BattleLobbySceneManager
 * 
 * --use--
 * バトル前の準備画面処理
 * 
 */
public class BattleLobbySceneManager : Singleton<BattleLobbySceneManager>, IBattleLobbySelectHelperTeam
{
    public GameObject[]             firstPanelSet;

    public GameObject[]             secondPanelSet;

    /// <summary>
    /// Receives the reward list from ResponseStageReward. It is only filled for STAGE battles with
    /// a non-zero difficulty.
    /// </summary>
    public StageInfoPanel           stageInfoPanel; 

    /// <summary>
    /// OnAwake hands this manager to the panel, which then uses it as its
    /// IBattleLobbySelectHelperTeam. The panel may be left unassigned.
    /// </summary>
    public HelperScrollPanel        helperPanel;

    public GameObject               StartButton;

    /// <summary>
    /// Hidden together with clearTicketButton once a battle start succeeds, so the player can't
    /// leave or spend tickets while the loading scene is pending.
    /// </summary>
    public GameObject               backButton;

    public GameObject               clearTicketButton;

    public UILabel                  stageLabel;

    /// <summary>
    /// UnSelectedHelpItem expects every child of this object to carry a BattleLobbyHelpItem
    /// component.
    /// </summary>
    public GameObject               gridItems;

    /// <summary>
    /// Start and BackgroundChangeByDifficult replace this texture, and OnDestroy unloads whatever
    /// it shows at that moment.
    /// </summary>
    public UITexture                bgTexture;

    /// <summary>
    /// Paired with selectFriendId and passed into FriendTeamData when the helper team arrives.
    /// </summary>
    private Texture                 selectFriendTexture = null;

    /// <summary>
    /// Start deactivates this group, raidObjectList and eventStageObjectList, then activates only
    /// the group that matches the current battle type.
    /// </summary>
    public GameObject[]             stageObjectList;

    public GameObject[]             raidObjectList;

    public GameObject[]             eventStageObjectList;

    /// <summary>
    /// StartGame reads the final difficulty from here, overriding the value OnAwake chose.
    /// </summary>
    public LevelGroupController     levelGroupController;

    /// <summary>
    /// Animated when a stage or event battle start succeeds. raidBattleStartButton is used for raid
    /// battles.
    /// </summary>
    public BattleStartButton        battleStartButton;

    public BattleStartButton        raidBattleStartButton;

    /// <summary>
    /// Item ids read by GetEquipSkillItem, GetSelectHelpItemPrice, DecreaseSelectHelpItem and the
    /// stage and raid battle start requests.
    /// </summary>
    private List<int>               selectBattleHelpItemList_ = new List<int>();

    /// <summary>
    /// An empty string means no helper was chosen. StartGame, RequestBattleStart and
    /// CommonBattleSceneMoveProcess compare against string.Empty.
    /// </summary>
    private string selectFriendId   = string.Empty;

    /// <summary>
    /// OnAwake overwrites this, so an inspector value does not survive past OnAwake. StartGame
    /// overwrites it again from the level group.
    /// </summary>
    public Define.BattleDifficulty difficultyStage = Define.BattleDifficulty.NORMAL;

    /// <summary>
    /// Deduplicated unit ids rebuilt by each spawn JSON response and sent by RequestUnitMasterData.
    /// </summary>
    private List<int>               requestUnitMasterIdList_ = new List<int>();

    /// <summary>
    /// completed the initialize
    /// </summary>
    protected override void OnAwake ()
    {
        // fill the instance
        if(helperPanel != null)
        {
            // Gives the panel its callback target, so its selections arrive through
            // SetHelperPlayerId and SetEmptyHelper.
            helperPanel.helperTeamManager_ = this;
        }

		// Keeps the chosen difficulty only if the stage's clear info has reached the level just
		// below it. Example: clear info 1 keeps selectDifficulty 2 (1 >= 1) but rejects 3 (1 >= 2
		// fails).
		if((int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(Singleton<GlobalSceneDataManager>.Instance.selectStage) >= Singleton<GlobalSceneDataManager>.Instance.selectDifficulty - 1) {
			difficultyStage = (Define.BattleDifficulty)Singleton<GlobalSceneDataManager>.Instance.selectDifficulty;
		}
		else {
			// A rejected difficulty is reset in the shared value too, so later scenes read the
			// same 1 that difficultyStage gets.
			Singleton<GlobalSceneDataManager>.Instance.selectDifficulty = 1;
			difficultyStage = (Define.BattleDifficulty)Singleton<GlobalSceneDataManager>.Instance.selectDifficulty;
		}
        Debug.Log(difficultyStage);
    }

    void OnDestroy()
    {
        Debug.Log("BattleLobbySceneManager destroy");
        // Releases the background texture loaded from Resources. Clearing the reference afterwards
        // stops the UI from pointing at the unloaded asset.
        Resources.UnloadAsset(bgTexture.mainTexture);
        bgTexture.mainTexture = null;
    }

    /// <summary>
    /// Loads the stage background for the given difficulty, for example 2 gives
    /// Texture/UI_Background/bg_stage_2. The as-cast yields null when no texture is found, which
    /// leaves the background empty.
    /// </summary>
    public void BackgroundChangeByDifficult(int difficult){
        //background change
        Texture texture = Resources.Load("Texture/UI_Background/" + string.Format("bg_stage_{0}", difficult)) as Texture;
        bgTexture.mainTexture = texture;
    }

    void Start()
    {
        // 不要になったリソースアンロード
        Resources.UnloadUnusedAssets();

        // All three groups are hidden first so that only the current type's group ends up active
        // after the switch.
        foreach(GameObject go in stageObjectList)
        {
            go.SetActive(false);
        }
        foreach(GameObject go in raidObjectList)
        {
            go.SetActive(false);
        }
        foreach(GameObject go in eventStageObjectList)
        {
            go.SetActive(false);
        }

        // 選択ヘルパーを初期化
        SetEmptyHelper();
        // Clears the previous helper entry, so CommonBattleSceneMoveProcess removes only a helper
        // chosen in this lobby.
        Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo = null;

        switch (Singleton<GlobalSceneDataManager>.Instance.currentBattleType)
        {
            case Define.BattleType.STAGE:
                stageLabel.text = Singleton<GlobalSceneDataManager>.Instance.selectStage.ToString();
                // The STAGE case copies difficultyStage, which OnAwake has already set, into the
                // shared value here, so the shared value and the field agree until StartGame
                // reads the level group.
                Singleton<GlobalSceneDataManager>.Instance.selectDifficulty = (int)difficultyStage;
                BackgroundChangeByDifficult(Singleton<GlobalSceneDataManager>.Instance.selectDifficulty);
                // Only STAGE battles ask for a reward list. Raid and event battles show fixed
                // backgrounds instead.
                RequestStageReward();
                foreach(GameObject go in stageObjectList)
                {
                    go.SetActive(true);
                }

                // Non-raid types show the normal heart counter, and RAID shows RaidHeart, matching
                // the stamina each type checks in StartGame.
                Singleton<PropertyManager>.Instance.ChangeHeart(PropertyManager.Display.HEART);
                break;

            case Define.BattleType.RAID:
                foreach(GameObject go in raidObjectList)
                {
                    go.SetActive(true);
                }
                bgTexture.mainTexture = Resources.Load ("Texture/UI_Background/bg_raid_lobby") as Texture;
                Singleton<PropertyManager>.Instance.ChangeHeart(PropertyManager.Display.RAID_HEART);
                break;

        case Define.BattleType.EVENT:
            foreach(GameObject go in eventStageObjectList)
            {
                go.SetActive(true);
            }
            bgTexture.mainTexture = Resources.Load ("Texture/UI_Background/event_bg") as Texture;
            Singleton<PropertyManager>.Instance.ChangeHeart(PropertyManager.Display.HEART);
            break;
        }
    }

    public void RequestStageReward()
    {
        // A difficulty of 0 sends no request, so the reward grid keeps whatever it held.
        if ((int)difficultyStage == 0)
		{
			return;//何もしない
		}
        APIStageRewardReq req = new APIStageRewardReq();
        req.stage_id = Singleton<GlobalSceneDataManager>.Instance.selectStage;
        req.difficulty = (int)difficultyStage;
        CLog.Log("request reward :" + difficultyStage, CLog.LEVEL.NORMAL);
        NetworkProcesser.SendProcess("stage_reward/", req, ResponseStageReward, true);
    }
    
    void ResponseStageReward(WWW respons)
    {
        APIStageRewardRes res = NetworkProcesser.RecvProcess<APIStageRewardRes>(respons);
        // A non-zero result leaves the reward grid untouched.
        if (res.result == 0)
        {
            stageInfoPanel.InitRewardItemGrid(res.field);
        }
    }

    public void NextStepButton()
    {

    }









    #region IBattleLobbySelectHelperTeam members
    // ==============================================================
    // サポートパネル選択のインターフェイス実装
    // ==============================================================
    public void SetHelperPlayerId(string playerId, Texture texture)
    {
        // Called by the helper panel. A non-empty id makes StartGame fetch the helper team before
        // the spawn JSON.
        selectFriendId      = playerId;
        selectFriendTexture = texture;
    }

    public void SetEmptyHelper()
    {
        // Called from Start and by the panel. It returns StartGame to the direct path that uses
        // the player's own team only.
        selectFriendId      = string.Empty;
        selectFriendTexture = null;
    }

    public string GetFriendTeamPlayerId()
    {
        return selectFriendId;
    }

    public Texture GetFriendTeamPlayerTexture()
    {
        return selectFriendTexture;
    }

    public List<int> GetEquipSkillItem()
    {
        return selectBattleHelpItemList_;
    }

    /// <summary>
    /// Charges a flat 600 per entry, whatever the item id. Example: three selected items, including
    /// repeats, cost 1800, and an empty list costs 0.
    /// </summary>
    public int GetSelectHelpItemPrice()
    {
        int cost = 0;
        foreach(int currentItemId in selectBattleHelpItemList_)
        {
            cost += 600;
        }
        return cost;
    }
    #endregion

    //--------------

    /// <summary>
    /// クリアチケット制限判定と、確認ダイアログの表示
    /// </summary>
    public void OnClearTicketButton()
    {
        // スタミナ無しなら即NG
        if(Singleton<UserInfoManager>.Instance.Heart <= 0)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "クレヨンが足りないゾ", null, Dialog.Option.NONE);
            return;
        }

        // The three cases follow the same order. First the stage must be cleared at least up to
        // the selected difficulty, then tickets must cover that difficulty's count, and only then
        // is a Yes/No confirmation shown. Example: clear info HARD with VERY_HARD selected gives
        // the not-cleared dialog. Any other difficulty value shows nothing.
        switch (difficultyStage) {
		case Define.BattleDifficulty.NORMAL:
			if (Singleton<UserInfoManager>.Instance.GetStageClearInfo (Singleton<GlobalSceneDataManager>.Instance.selectStage) < difficultyStage) {
				Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "既にクリアしたステージにてのみ使用可能です。", null, Dialog.Option.NONE);
			} else if (Singleton<UserInfoManager>.Instance.ClearTicket < ScCommValuse.clearTicketNormalCount) {
				Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "クリアパスが足りません。\nクリアパスはVIPクーポンを\n購入するともらえます。", null, Dialog.Option.NONE);
			} else {//確認ダイアログ
				// Only this confirmation leads anywhere: OnCleakTicketDialog receives the pressed
				// button id.
				Singleton<DialogManager>.Instance.AddDialog ("DefaultYesNo", string.Format ("クリアパス{0}枚を消費して\nこのステージをクリアしますか？",
				                                                                          ScCommValuse.clearTicketNormalCount), OnCleakTicketDialog, Dialog.Option.NONE);
			}
			break;
		case Define.BattleDifficulty.HARD:
			if (Singleton<UserInfoManager>.Instance.GetStageClearInfo (Singleton<GlobalSceneDataManager>.Instance.selectStage) < difficultyStage) {
				Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "既にクリアしたステージにてのみ使用可能です。", null, Dialog.Option.NONE);
			} else if (Singleton<UserInfoManager>.Instance.ClearTicket < ScCommValuse.clearTicketHardCount) {
				Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "クリアパスが足りません。\nクリアパスはVIPクーポンを\n購入するともらえます。", null, Dialog.Option.NONE);
			} else {//確認ダイアログ
				Singleton<DialogManager>.Instance.AddDialog ("DefaultYesNo", string.Format ("クリアパス{0}枚を消費して\nこのステージをクリアしますか？",
					ScCommValuse.clearTicketHardCount), OnCleakTicketDialog, Dialog.Option.NONE);
			}
			break;
		case Define.BattleDifficulty.VERY_HARD:
			if (Singleton<UserInfoManager>.Instance.GetStageClearInfo (Singleton<GlobalSceneDataManager>.Instance.selectStage) < difficultyStage) {
				Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "既にクリアしたステージにてのみ使用可能です。", null, Dialog.Option.NONE);
			} else if (Singleton<UserInfoManager>.Instance.ClearTicket < ScCommValuse.clearTicketVeryHardCount) {
				Singleton<DialogManager>.Instance.AddDialog ("DefaultOk", "クリアパスが足りません。\nクリアパスはVIPクーポンを\n購入するともらえます。", null, Dialog.Option.NONE);
			} else {//確認ダイアログ
				Singleton<DialogManager>.Instance.AddDialog ("DefaultYesNo", string.Format ("クリアパス{0}枚を消費して\nこのステージをクリアしますか？",
					ScCommValuse.clearTicketVeryHardCount), OnCleakTicketDialog, Dialog.Option.NONE);
			}
			break;


        }
    }

    private void OnCleakTicketDialog(string id)
    {
        // Lower-casing lets any casing of yes match. Any other id closes the dialog without
        // sending a request.
        if(id.ToLower() == "yes")
        {
            RequestClearTicekt();
        }
    }

    /// <summary>
    /// 前のシーンへ戻る
    /// </summary>
    public void OnBackButton()
    {
        // The stored previous scene level is cast straight to SceneIndex, so it must be a valid
        // scene index.
        Singleton<SceneManager>.Instance.LoadScene((Define.SceneIndex)Singleton<GlobalSceneDataManager>.Instance.GetPreviousSceneLevel(), true, 0.3f, 0.0f);
    }

    /// <summary>
    /// ステージ開始可能チェック
    /// </summary>
    /// <returns></returns>
    public bool IsStageGameAble()
    {
        // 挑戦可能スタミナ
        if(Singleton<GlobalSceneDataManager>.Instance.currentBattleType == Define.BattleType.RAID)
        {
            // Repeats StartGame's stamina and unit-limit checks without showing dialogs. RAID
            // checks RaidHeart and every other type checks Heart.
            if (Singleton<UserInfoManager>.Instance.RaidHeart <= 0)
            {
                return false;
            }
        }
        else
        {
            if (Singleton<UserInfoManager>.Instance.Heart <= 0)
            {
                return false;
            }
        }

        // ユニット所持数
        if (Singleton<UserInfoManager>.Instance.GetAllUnitList().Count >= ScCommValuse.maxLimitUnitCount)
        {
            // Reaching the limit already blocks. Example: with a limit of 100, holding 100 units
            // returns false.
            return false;
        }

        return true;
    }


    /// <summary>
    /// スタミナ不足を表す回復アイテム不足の案内ダイアログ用コールバック
    /// </summary>
    private void OnHeartDialog(string id)
    {
        if(id.ToLower() == "yes")
        {
            // Reuses a shop dialog that is already open instead of stacking a second one.
            ShopDlg dlg = Singleton<DialogManager>.Instance.GetDialog<ShopDlg>("ShopDlg");
            if (dlg == null)
            {
                dlg = Singleton<DialogManager>.Instance.AddDialog<ShopDlg>("ShopDlg", null, null, Dialog.Option.BLACK_MASK);
            }

            dlg.OpenTab(ShopDlg.Tab.HEART);
        }
    }

    /// <summary>
    /// ゲームの開始
    /// </summary>
    public void StartGame()
    {
        // スタミナが無いと挑戦できないぞ！
        if(Singleton<GlobalSceneDataManager>.Instance.currentBattleType == Define.BattleType.RAID)
        {
            // A raid shortage only shows an OK dialog. Other types offer the shop through
            // OnHeartDialog.
            if (Singleton<UserInfoManager>.Instance.RaidHeart <= 0)
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "クレヨンが足りないゾ", null, Dialog.Option.NONE);
                return;
            }
        }
        else
        {
            if (Singleton<UserInfoManager>.Instance.Heart <= 0)
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "クレヨンが足りないゾ\nクレヨンを購入する?", OnHeartDialog, Dialog.Option.NONE);
                return;

            }
        }

        // ユニット数オーバーしてたら挑戦できないぞ！
        if (Singleton<UserInfoManager>.Instance.GetAllUnitList().Count >= ScCommValuse.maxLimitUnitCount)
        {
            // Same limit as IsStageGameAble, checked before any request is sent.
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上キャラを増やせないゾ。強化するかお別れしなきゃ！", null, Dialog.Option.NONE);
            return;
        }

        // 更新に必要な情報
        BattleSettingData battle = Singleton<BattleDataController>.Instance.CreateBattleSettingData(Singleton<GlobalSceneDataManager>.Instance.currentBattleType);

        // From here on the level group's difficulty is the one every later request uses:
        // stage_json, stage_battle_start and clear_stage_battle.
        difficultyStage = (Define.BattleDifficulty)(levelGroupController.GetSelectedDifficult());
        Debug.Log(difficultyStage);

        battle.SetStageBattleDifficulty(difficultyStage);

        // 契約キャラ選択状態に応じて要求処理を分岐
        if (GetFriendTeamPlayerId() == string.Empty)
        {
            // 選んでないので自分のチームで直送
            battle.SetFriendTeamData(null);

            // 選択中のステージごとにステージセットを作成
            switch(Singleton<GlobalSceneDataManager>.Instance.currentBattleType)
            {
                // This switch has no default, so any other battle type sends nothing and the chain
                // stops. ResponsHelperTeam falls back to the stage JSON instead.
                case Define.BattleType.STAGE:
                    RequestStageScenarioJson();
                    break;
                case Define.BattleType.RAID:
                    RequestRaidJson();
                    break;
                case Define.BattleType.EVENT:
                    RequestEventStageJson();
                    break;
            }
        }
        else
        {
            // 契約キャラの情報を要求。
            RequestHelperTeam();
        }

        // Played once the local checks pass, before any network response arrives.
        Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.BATTLE_START, false);
    }

    /// <summary>
    /// 契約キャラの情報を要求
    /// </summary>
    private void RequestHelperTeam()
    {
        APICurrentTeamUnitReq req = new APICurrentTeamUnitReq();
        req.target_player_id = GetFriendTeamPlayerId();
        Debug.Log(GetFriendTeamPlayerId());

        // The response continues the chain by requesting the spawn JSON for the current battle
        // type.
        NetworkProcesser.SendProcess("current_team_unit/", req, ResponsHelperTeam);
    }

    /// <summary>
    /// 契約キャラの情報を受信
    /// </summary>
    private void ResponsHelperTeam(WWW respons)
    {
        APICurrentTeamUnitRes res = NetworkProcesser.RecvProcess<APICurrentTeamUnitRes>(respons);

        if (res.result == 0)
        {
            // Friend data is attached only when battle setting data exists. The spawn JSON request
            // goes out either way.
            if(Singleton<BattleDataController>.Instance.GetBattleSettingData() != null)
            {
                Singleton<BattleDataController>.Instance.GetBattleSettingData().SetFriendTeamData(
                    new FriendTeamData(GetFriendTeamPlayerId(), res.field, GetFriendTeamPlayerTexture())
                    );
            }

            // 選択中のステージごとにステージセットを作成
            switch(Singleton<GlobalSceneDataManager>.Instance.currentBattleType)
            {
                case Define.BattleType.STAGE:
                    RequestStageScenarioJson();
                    break;
                case Define.BattleType.RAID:
                    RequestRaidJson();
                    break;
                case Define.BattleType.EVENT:
                    RequestEventStageJson();
                    break;
                default:
                    RequestStageScenarioJson();
                    break;
            }
        }
    }

    /// <summary>
    /// ステージジャソンを要求
    /// </summary>
    private void RequestStageScenarioJson()
    {
        APIStageJsonReq req = new APIStageJsonReq();
        req.stage_id = Singleton<GlobalSceneDataManager>.Instance.selectStage;
        // Sends the difficulty StartGame took from the level group.
        req.difficulty = (int)difficultyStage;

        NetworkProcesser.SendProcess("stage_json/", req, ResponsStageJson);
    }

    /// <summary>
    /// レイド情報を要求
    /// </summary>
    private void RequestRaidJson()
    {
        APIRaidJsonReq req = new APIRaidJsonReq();
        // Uses the raid id stored in raidInfoData, which must be set before StartGame runs.
        req.raid_id = Singleton<GlobalSceneDataManager>.Instance.raidInfoData.raid_id;
        NetworkProcesser.SendProcess("raid_json/", req, ResponsRaidJson);
    }
    private void ResponsRaidJson(WWW respons)
    {
        APIRaidJsonRes res = NetworkProcesser.RecvProcess<APIRaidJsonRes>(respons);
        if(res.result == 0)
        {
            // A success result is expected to carry at least one field entry holding the raid
            // JSON.
            EnemiesSpawnInfo info = JsonFx.Json.JsonReader.Deserialize<EnemiesSpawnInfo>(res.field[0].raid_json);

            if(Singleton<BattleDataController>.Instance.GetBattleSettingData() != null)
            {
                Singleton<BattleDataController>.Instance.GetBattleSettingData().SetEnemiesSpawnInfo(info);

                // レイド情報とJsonの情報が違う（起こらないはず）
                if(Singleton<GlobalSceneDataManager>.Instance.raidInfoData.boss_id != res.field[0].boss_id)
                {
                    Debug.LogError("raid boss id is invalid. not match raid_all info.");
                    // Jsonの情報を抜き取ってボスIDをセットしてしまう
                    Singleton<GlobalSceneDataManager>.Instance.raidInfoData.boss_id = res.field[0].boss_id;
                }
            }

            // Rebuilt from scratch, with enemy ids first, then own team units, then friend units,
            // skipping duplicates and empty slots. Example: enemies 3,3,7, team 7,12 and an empty
            // slot, and friend 12,20 give 3,7,12,20.
            requestUnitMasterIdList_.Clear();
            foreach(EnemySpawnInfo enemy in info.enemiesSpawnInfo)
            {
                if(!requestUnitMasterIdList_.Contains(enemy.idEnemy_))
                {
                    requestUnitMasterIdList_.Add(enemy.idEnemy_);
                }
            }
            foreach(PlayerUnitData data in Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList())
            {
                if(data == null)
                {
                    // キャラがいないので無視
                }
                else
                {
                    if(!requestUnitMasterIdList_.Contains(data.UnitId))
                    {
                        requestUnitMasterIdList_.Add(data.UnitId);
                    }
                }
            }
            // Friend units are added only when BattleDataController reports friend team data.
            if(Singleton<BattleDataController>.Instance.GetFriendTeamData() != null)
            {
                foreach(PlayerUnitData data in Singleton<BattleDataController>.Instance.GetFriendTeamData().GetTeamUnitList())
                {
                    if(data == null)
                    {
                        // キャラがいないので無視
                    }
                    else
                    {
                        if(!requestUnitMasterIdList_.Contains(data.UnitId))
                        {
                            requestUnitMasterIdList_.Add(data.UnitId);
                        }
                    }
                }
            }

            // Moves on to the unit master request. A failed result ends the chain with no further
            // request.
            RequestUnitMasterData();
        }        
    }

    /// <summary>
    /// ステージジャソンの受信
    /// </summary>
    /// <param name="respons"></param>
    private void ResponsStageJson(WWW respons)
    {
        APIStageJsonRes res = NetworkProcesser.RecvProcess<APIStageJsonRes>(respons);

        if (res.result == 0)
        {
            // The stage response fills the id list the same way as the raid response, without the
            // boss id check.
            EnemiesSpawnInfo info = JsonFx.Json.JsonReader.Deserialize<EnemiesSpawnInfo>(res.field[0].stage_json);
            
            if(Singleton<BattleDataController>.Instance.GetBattleSettingData() != null)
            {
                Singleton<BattleDataController>.Instance.GetBattleSettingData().SetEnemiesSpawnInfo(info);
            }

            requestUnitMasterIdList_.Clear();
            foreach(EnemySpawnInfo enemy in info.enemiesSpawnInfo)
            {
                if(!requestUnitMasterIdList_.Contains(enemy.idEnemy_))
                {
                    requestUnitMasterIdList_.Add(enemy.idEnemy_);
                }
            }
            foreach(PlayerUnitData data in Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList())
            {
                if(data == null)
                {
                    // キャラがいないので無視
                }
                else
                {
                    if(!requestUnitMasterIdList_.Contains(data.UnitId))
                    {
                        requestUnitMasterIdList_.Add(data.UnitId);
                    }
                }
            }
            if(Singleton<BattleDataController>.Instance.GetFriendTeamData() != null)
            {
                foreach(PlayerUnitData data in Singleton<BattleDataController>.Instance.GetFriendTeamData().GetTeamUnitList())
                {
                    if(data == null)
                    {
                        // キャラがいないので無視
                    }
                    else
                    {
                        if(!requestUnitMasterIdList_.Contains(data.UnitId))
                        {
                            requestUnitMasterIdList_.Add(data.UnitId);
                        }
                    }
                }
            }

            RequestUnitMasterData();
        }
    }

    /// <summary>
    /// イベントステージジャソンを要求
    /// </summary>
    private void RequestEventStageJson()
    {
        APIEventStageJsonReq req = new APIEventStageJsonReq();
        req.event_id             = Singleton<GlobalSceneDataManager>.Instance.selectEventId_;
        req.step_id              = Singleton<GlobalSceneDataManager>.Instance.selectEventStep_;

        NetworkProcesser.SendProcess("event_stage_json/", req, ResponsEventStageJson);
    }

    /// <summary>
    /// イベントステージジャソンの受信
    /// </summary>
    /// <param name="respons"></param>
    private void ResponsEventStageJson(WWW respons)
    {
        APIEventStageJsonRes res = NetworkProcesser.RecvProcess<APIEventStageJsonRes>(respons);

        if (res.result == 0)
        {
            // Event battles read their spawn data from battle_json rather than stage_json.
            EnemiesSpawnInfo info = JsonFx.Json.JsonReader.Deserialize<EnemiesSpawnInfo>(res.field[0].battle_json);
            
            if(Singleton<BattleDataController>.Instance.GetBattleSettingData() != null)
            {
                Singleton<BattleDataController>.Instance.GetBattleSettingData().SetEnemiesSpawnInfo(info);
            }

            requestUnitMasterIdList_.Clear();
            foreach(EnemySpawnInfo enemy in info.enemiesSpawnInfo)
            {
                if(!requestUnitMasterIdList_.Contains(enemy.idEnemy_))
                {
                    requestUnitMasterIdList_.Add(enemy.idEnemy_);
                }
            }
            foreach(PlayerUnitData data in Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList())
            {
                if(data == null)
                {
                    // キャラがいないので無視
                }
                else
                {
                    if(!requestUnitMasterIdList_.Contains(data.UnitId))
                    {
                        requestUnitMasterIdList_.Add(data.UnitId);
                    }
                }
            }
            if(Singleton<BattleDataController>.Instance.GetFriendTeamData() != null)
            {
                foreach(PlayerUnitData data in Singleton<BattleDataController>.Instance.GetFriendTeamData().GetTeamUnitList())
                {
                    if(data == null)
                    {
                        // キャラがいないので無視
                    }
                    else
                    {
                        if(!requestUnitMasterIdList_.Contains(data.UnitId))
                        {
                            requestUnitMasterIdList_.Add(data.UnitId);
                        }
                    }
                }
            }

            RequestUnitMasterData();
        }
    }



    /// <summary>
    /// ユニットマスタデータを要求
    /// </summary>
    private void RequestUnitMasterData()
    {
        APIUnitReq req = new APIUnitReq();
        // Sends the ids gathered by the last spawn JSON response.
        req.unit_id_list = requestUnitMasterIdList_;
        NetworkProcesser.SendProcess("unit/", req, ResponsUnit);
    }

    /// <summary>
    /// ユニットマスタデータを受信
    /// ・プレイヤーユニット情報も同時に要求
    /// </summary>
    /// <param name="respons"></param>
    private void ResponsUnit(WWW respons)
    {
        APIUnitRes res = NetworkProcesser.RecvProcess<APIUnitRes>(respons);
        if(res.result == 0)
        {
            // Stores the master data on the current battle setting, then requests the player's own
            // unit details. A failed result ends the chain here.
            Singleton<BattleDataController>.Instance.GetBattleSettingData().SetUnitMasterData(res.field);
            RequestPlayerUnitData();
        }
    }



    /// <summary>
    /// プレイヤーユニット情報を要求
    /// </summary>
    private void RequestPlayerUnitData()
    {
        APIPlayerUnitReq req = new APIPlayerUnitReq();
        // Only the player's own team is requested here. Empty slots are skipped, and helper units
        // came earlier through ResponsHelperTeam.
        req.target_player_id = Singleton<UserInfoManager>.Instance.PlayerId;

        foreach(PlayerUnitData data in Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList())
        {
            if(data == null)
            {
                // キャラがいないので無視
            }
            else
            {
                req.unit_unique_id_list.Add(data.UniqueID);
            }
        }
        NetworkProcesser.SendProcess("player_unit/", req, ResponsPlayerUnit);
    }

    /// <summary>
    /// プレイヤーユニット情報を受信
    /// </summary>
    /// <param name="respons"></param>
    private void ResponsPlayerUnit(WWW respons)
    {
        var res = NetworkProcesser.RecvProcess<APIPlayerUnitRes>(respons);
        List<PlayerUnitData> bufferList = new List<PlayerUnitData>();
        // Five slots, one per team position. Positions with no matching returned unit stay null.
        for(int i = 0; i < 5; ++i)
        {
            bufferList.Add(null);
        }

        if(res.result == 0)
        {
            for(int index = 0; index < res.field.Count; ++index)
            {
                PlayerUnitData data = new PlayerUnitData();
                data.UniqueID                = res.field[index].id;
                data.UnitId                  = res.field[index].unit_id;
                data.Level                   = res.field[index].level;
                data.Exp                     = res.field[index].exp;
                data.SpecialComposeCount     = res.field[index].sc_count;
                // 置き場所、チームに編成されているユーザーユニットと呼び出されたデータとにユニットIDが一致すればそこに代入します。
                for(int page = 0; page < 5; ++page)
                {
                    // Each returned unit goes into every team slot whose UnitId matches. Example:
                    // slot 2 holds unit id 105, so the entry with unit_id 105 fills bufferList[2].
                    // If two entries share a unit_id, the later one wins.
                    if(Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList()[page] == null)
                    {
                        continue;
                    }
                    if(Singleton<UserInfoManager>.Instance.GetMyTeam().GetMyTeamList()[page].UnitId == data.UnitId)
                    {
                        bufferList[page] = data;
                    }
                }
            }
            if(Singleton<BattleDataController>.Instance.GetBattleSettingData() != null)
            {
                Singleton<BattleDataController>.Instance.GetBattleSettingData().SetPlayerUnitData(bufferList);
            }
            // Battle start is requested only after player unit data succeeds.
            RequestBattleStart();
        }
    }


    /// <summary>
    /// バトル開始要求
    /// </summary>
    private void RequestBattleStart()
    {
        // The request fields differ by type. Stage sends difficulty and items, raid sends
        // raid_uuid and items, and event sends event and step ids with no items or difficulty.
        switch(Singleton<GlobalSceneDataManager>.Instance.currentBattleType)
        {
            case Define.BattleType.STAGE:
                APIStageBattleStartReq stageReq = new APIStageBattleStartReq();
                stageReq.stage_id         = Singleton<GlobalSceneDataManager>.Instance.selectStage;
                stageReq.player_team      = Singleton<UserInfoManager>.Instance.GetMyTeam().teamId;
                stageReq.difficulty       = (int)difficultyStage;
                stageReq.select_item_list = GetEquipSkillItem();
                stageReq.select_friend_id = GetFriendTeamPlayerId();
                
                NetworkProcesser.SendProcess("stage_battle_start/", stageReq, ResponsStageBattleStart);
                break;
            case Define.BattleType.RAID:
                APIRaidBattleStartReq raidReq = new APIRaidBattleStartReq();
                raidReq.raid_uuid         = Singleton<GlobalSceneDataManager>.Instance.raidInfoData.raid_uuid;
                raidReq.player_team       = Singleton<UserInfoManager>.Instance.GetMyTeam().teamId;
                raidReq.select_item_list  = GetEquipSkillItem();
                raidReq.select_friend_id  = GetFriendTeamPlayerId();
                NetworkProcesser.SendProcess("raid_battle_start/", raidReq, ResponsRaidBattleStart);
                break;
            case Define.BattleType.EVENT:
                APIEventBattleStartReq eventReq = new APIEventBattleStartReq();
                eventReq.event_id               = Singleton<GlobalSceneDataManager>.Instance.selectEventId_;
                eventReq.step_id                = Singleton<GlobalSceneDataManager>.Instance.selectEventStep_;
                eventReq.player_team            = Singleton<UserInfoManager>.Instance.GetMyTeam().teamId;
                eventReq.select_friend_id       = GetFriendTeamPlayerId();
                NetworkProcesser.SendProcess("event_battle_start/", eventReq, ResponsEventStageBattleStart);
                break;
        }
    }

    // 共通処理
    private void CommonBattleSceneMoveProcess()
    {
        // フレンドリストからプレイしたユーザーを検索して、次のフレンド情報更新まで表示させない
        if(GetFriendTeamPlayerId() != string.Empty)
        {
            bool bFriend = false;
            // Searches the friend list for the chosen helper. A match waits 24 * 3600 = 86400
            // seconds before it shows again and counts as a friend selection. No match counts as a
            // helper selection.
            foreach(FriendInfo info in Singleton<UserInfoManager>.Instance.GetFriendList())
            {
                if(info.friendId_ == GetFriendTeamPlayerId())
                {
                    // 次にみんなのお助け情報が取得される日まで。1日（ 24時間 ）
                    info.helpRemainSec_ = 24 * 3600;
                    bFriend = true;
                    break;
                }
            }
            HelperSelectLog(bFriend);
            // お手伝い者リストにいた人を減らす
            if(Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo != null)
            {
                // Removes that exact helper entry from the helper list. Start cleared
                // selectHelperInfo, so only a helper picked in this lobby is removed.
                Singleton<UserInfoManager>.Instance.GetHelperList().Remove(Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo);
            }
        }
    }
    private void InvokeBattleLoadingScene()
    {
        CommonBattleSceneMoveProcess();
        // Runs after a delay of 0.8 seconds, set by each successful battle start response.
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_LOADING_SCENE, true, 0.3f, 0.0f);
    }


    /// <summary>
    /// レイドバトル開始要求の受信
    /// </summary> 
    /// <param name="respons"></param>
    private void ResponsRaidBattleStart(WWW respons)
    {
        // The listed codes are exactly the ones this method handles in its own branches.
        // SetRaidBoss below reads raidInfoData.boss_id, which ResponsRaidJson may already have
        // corrected to the server's boss id.
        ResponseCode[] errorCode = new ResponseCode[]{ResponseCode.OVER_PLAYER_UNIT_COUNT, ResponseCode.ALREADY_RAID_JOIN_PLAYER, ResponseCode.RAID_JOIN_COOLTIME, ResponseCode.EXPIRED_RAID_DISCOVERY};
        APIRaidBattleStartRes res = NetworkProcesser.RecvProcess<APIRaidBattleStartRes>(respons, errorCode);

        // 必要データのセット

        if(res.result == 0)
        {
            // バトルトークン
            Singleton<BattleDataController>.Instance.GetBattleSettingData().SetBattleToken(res.field[0].battle_log[0].battle_token);

            // 拠点関連
            UserStatusForBattle status = new UserStatusForBattle();
            status.sigen_max    = res.field[0].upgrade_info[0].sigen_max;   // シゲン値最大上限
            status.sigen_min    = res.field[0].upgrade_info[0].sigen_min;   // シゲン値初期値
            status.sigen_speed  = res.field[0].upgrade_info[0].sigen_speed; // シゲン値回復速度
            status.tower_hp     = res.field[0].upgrade_info[0].tower_hp;    // わたみやHP
            
            // 消費したシゲン値等を精算
            Singleton<PropertyManager>.Instance.CoinSubtraction(0);
            
            // Currency values are replaced with the server's figures rather than adjusted locally.
            Singleton<UserInfoManager>.Instance.Seal = res.field [0].player [0].android_seal;
            Singleton<UserInfoManager>.Instance.FreeSeal = res.field [0].player [0].android_seal_free;
            Singleton<UserInfoManager>.Instance.Coin = res.field [0].player [0].coin;
            Singleton<UserInfoManager>.Instance.FreeCoin = res.field [0].player [0].coin_free;
            
            // わたみやの状態初期化
            Singleton<BattleDataController>.Instance.GetBattleSettingData().SetUserStatus(status);

            //イベントボス情報
            Singleton<BattleDataController>.Instance.GetBattleSettingData().SetRaidBoss
            (
                Singleton<GlobalSceneDataManager>.Instance.raidInfoData.boss_id,
                res.field[0].raid_info[0].level,
                res.field[0].raid_info[0].raid_max_hp,
                res.field[0].raid_info[0].raid_hp,
                res.field[0].raid_info[0].raid_join_time
            );
        
            // Invoke finds InvokeBattleLoadingScene by its string name, so renaming that method
            // breaks the scene change without any compile error.
            raidBattleStartButton.StartAnimation();
            // Sends an analytics event for a raid play.
            FiveRocksUnity.FiveRocks.TrackEvent("raid", "raidplayuser", 0);
            backButton.SetActive(false);
            clearTicketButton.SetActive(false);
            Invoke("InvokeBattleLoadingScene", 0.8f);
        }
        else if(res.result == (int)ResponseCode.OVER_PLAYER_UNIT_COUNT)
        {
            // ユニット数オーバーしてたら挑戦できないぞ！
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上キャラを増やせないゾ。強化するかお別れしなきゃ！", null, Dialog.Option.NONE);            
        }
        else if(res.result == (int)ResponseCode.ALREADY_RAID_JOIN_PLAYER)
        {
            // Three raid failures return to the raid scene when their dialog closes, while the
            // unit-limit failure keeps the player in the lobby.
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "フレンドが既にレイド戦に参加してるゾ\nロビーに戻るよ", OnReturnLobby, Dialog.Option.NONE);   
        }
        else if(res.result == (int)ResponseCode.RAID_JOIN_COOLTIME )
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "しばらくたってから挑戦してください。", OnReturnLobby, Dialog.Option.NONE);   
        }
        else if(res.result == (int)ResponseCode.EXPIRED_RAID_DISCOVERY)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk","タイムオーバーだゾ！\nロビーに戻るよ", OnReturnLobby, Dialog.Option.NONE);
        }
    }


    /// <summary>
    /// ステージバトル開始要求の受信
    /// </summary> 
    /// <param name="respons"></param>
    private void ResponsStageBattleStart(WWW respons)
    {
        // Stage battle start handles only the unit-limit code itself.
        ResponseCode[] errorCode = new ResponseCode[]{ResponseCode.OVER_PLAYER_UNIT_COUNT};
        APIStageBattleStartRes res = NetworkProcesser.RecvProcess<APIStageBattleStartRes>(respons, errorCode);
        
        // 必要データのセット


        if(res.result == 0)
        {
            // バトルトークン
            Singleton<BattleDataController>.Instance.GetBattleSettingData().SetBattleToken(res.field[0].battle_log[0].battle_token);

            // 拠点関連
            UserStatusForBattle status = new UserStatusForBattle();
            status.sigen_max    = res.field[0].upgrade_info[0].sigen_max;   // シゲン値最大上限
            status.sigen_min    = res.field[0].upgrade_info[0].sigen_min;   // シゲン値初期値
            status.sigen_speed  = res.field[0].upgrade_info[0].sigen_speed; // シゲン値回復速度
            status.tower_hp     = res.field[0].upgrade_info[0].tower_hp;    // わたみやHP

            // 消費したシゲン値等を精算
            Singleton<PropertyManager>.Instance.CoinSubtraction(0);

            Singleton<UserInfoManager>.Instance.Seal = res.field [0].player [0].android_seal;
            Singleton<UserInfoManager>.Instance.FreeSeal = res.field [0].player [0].android_seal_free;
            Singleton<UserInfoManager>.Instance.Coin = res.field [0].player [0].coin;
            Singleton<UserInfoManager>.Instance.FreeCoin = res.field [0].player [0].coin_free;

            // わたみやの状態初期化
            Singleton<BattleDataController>.Instance.GetBattleSettingData().SetUserStatus(status);
            
            battleStartButton.StartAnimation();
            backButton.SetActive(false);
            clearTicketButton.SetActive(false);
            // Same 0.8-second delay as the raid path, giving the button animation time to play.
            Invoke("InvokeBattleLoadingScene", 0.8f);
        }
        else if(res.result == (int)ResponseCode.OVER_PLAYER_UNIT_COUNT)
        {
            // ユニット数オーバーしてたら挑戦できないぞ！
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上キャラを増やせないゾ。強化するかお別れしなきゃ！", null, Dialog.Option.NONE);            
        }
    }

    /// <summary>
    /// Event battle start does the same as the stage response and also handles only the unit-limit
    /// code.
    /// </summary>
    private void ResponsEventStageBattleStart(WWW respons)
    {
        ResponseCode[] errorCode = new ResponseCode[]{ResponseCode.OVER_PLAYER_UNIT_COUNT};
        APIEventBattleStartRes res = NetworkProcesser.RecvProcess<APIEventBattleStartRes>(respons, errorCode);
        
        // 必要データのセット


        if(res.result == 0)
        {
            // バトルトークン
            Singleton<BattleDataController>.Instance.GetBattleSettingData().SetBattleToken(res.field[0].battle_log[0].battle_token);

            // 拠点関連
            UserStatusForBattle status = new UserStatusForBattle();
            status.sigen_max    = res.field[0].upgrade_info[0].sigen_max;   // シゲン値最大上限
            status.sigen_min    = res.field[0].upgrade_info[0].sigen_min;   // シゲン値初期値
            status.sigen_speed  = res.field[0].upgrade_info[0].sigen_speed; // シゲン値回復速度
            status.tower_hp     = res.field[0].upgrade_info[0].tower_hp;    // わたみやHP
            
            // 消費したシゲン値等を精算
            Singleton<PropertyManager>.Instance.CoinSubtraction(0);
            
            Singleton<UserInfoManager>.Instance.Seal = res.field [0].player [0].android_seal;
            Singleton<UserInfoManager>.Instance.FreeSeal = res.field [0].player [0].android_seal_free;
            Singleton<UserInfoManager>.Instance.Coin = res.field [0].player [0].coin;
            Singleton<UserInfoManager>.Instance.FreeCoin = res.field [0].player [0].coin_free;
            
            // わたみやの状態初期化
            Singleton<BattleDataController>.Instance.GetBattleSettingData().SetUserStatus(status);
            
            battleStartButton.StartAnimation();
            backButton.SetActive(false);
            clearTicketButton.SetActive(false);
            Invoke("InvokeBattleLoadingScene", 0.8f);
        }
        else if(res.result == (int)ResponseCode.OVER_PLAYER_UNIT_COUNT)
        {
            // ユニット数オーバーしてたら挑戦できないぞ！
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上キャラを増やせないゾ。強化するかお別れしなきゃ！", null, Dialog.Option.NONE);            
        }
    }

    private void OnReturnLobby(string name){
        // The name argument is ignored: this always loads RAID_SCENE.
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.RAID_SCENE, true, 0.3f, 0.0f);
    }


    /// <summary>
    /// クリアチケットによるステージクリア要求
    /// </summary>
    private void RequestClearTicekt()
    {
        APIClearStageBattleReq req = new APIClearStageBattleReq();
        req.stage_id = Singleton<GlobalSceneDataManager>.Instance.selectStage;
        req.player_team = Singleton<UserInfoManager>.Instance.GetMyTeam().teamId;
        // Uses difficultyStage as last set by OnAwake or StartGame.
        req.difficulty  = (int)difficultyStage;
        
        NetworkProcesser.SendProcess("clear_stage_battle/", req, ResponsClearStageBattle);
    }
    
    private void ResponsClearStageBattle(WWW respons)
    {
        // Only NO_HEART is handled here. Other non-zero results fall through with no dialog.
        var res = NetworkProcesser.RecvProcess<APIClearStageBattleRes>(respons, new ResponseCode[]{ ResponseCode.NO_HEART });

        if (res.result == 0)
        {
            // クリアチケット減算
            switch(difficultyStage)
            {
                // The local deduction matches the counts checked in OnClearTicketButton. For
                // example, HARD subtracts clearTicketHardCount.
                case Define.BattleDifficulty.NORMAL:
                    Singleton<UserInfoManager>.Instance.ClearTicket -= ScCommValuse.clearTicketNormalCount;
                    break;
                case Define.BattleDifficulty.HARD:
                    Singleton<UserInfoManager>.Instance.ClearTicket -= ScCommValuse.clearTicketHardCount;
                    break;
                case Define.BattleDifficulty.VERY_HARD:
                    Singleton<UserInfoManager>.Instance.ClearTicket -= ScCommValuse.clearTicketVeryHardCount;
                    break;
            }
            
            // クリア結果データをセットしてリザルト画面へ
            Singleton<GlobalSceneDataManager>.Instance.battleResultData = new NetworkCommClass.BattleResult();
            Singleton<GlobalSceneDataManager>.Instance.battleResultData.player = res.field[0].player[0];
            Singleton<GlobalSceneDataManager>.Instance.battleResultData.levelup_reward = res.field[0].levelup_reward[0];
            Singleton<GlobalSceneDataManager>.Instance.battleResultData.battle_result = res.field[0].battle_result[0];
            Singleton<GlobalSceneDataManager>.Instance.battleResultData.unit = res.field[0].unit;
            Singleton<GlobalSceneDataManager>.Instance.battleResultData.reward = res.field[0].reward;
            Singleton<GlobalSceneDataManager>.Instance.battleResultData.extra_bonus = res.field[0].extra_bonus;
            if(res.field[0].treasure != null )
            {
                Singleton<GlobalSceneDataManager>.Instance.battleResultData.treasure = res.field[0].treasure;
            }
            
            // 一発で終わるので、演出無しで
            Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_RESULT_SCENE, false, 0.3f, 0.0f);
        }
        else if (res.result == (int)ResponseCode.NO_HEART)
        {
            // リソースが足りない
            var dialog = Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "クレヨンが足りないゾ", null, Dialog.Option.NONE);
            
        }
    }

    /// <summary>
    /// Takes one of each selected item, never below zero. Example: a held count of 1 becomes 0, and
    /// a count of 0 stays 0. A repeated id is decremented once per occurrence.
    /// </summary>
    private void DecreaseSelectHelpItem()
    {
        // 消費個数挿入 and 消費する
        foreach(int currentId in selectBattleHelpItemList_)
        {
            int haveCount = Singleton<UserInfoManager>.Instance.GetItemCount((Define.SkillItemIndex)currentId);
            if (haveCount > 0)
            {
                Singleton<UserInfoManager>.Instance.SetItemsUser((Define.SkillItemIndex)currentId, haveCount - 1);
            }
        }
    }
    private void UnSelectedHelpItem()
    {
        for(int index = 0; index < gridItems.transform.childCount; ++index)
        {
            // GetComponent returns null for a child without BattleLobbyHelpItem, and calling
            // DeselectItem on it would then throw.
            gridItems.transform.GetChild(index).gameObject.GetComponent<BattleLobbyHelpItem>().DeselectItem();
        }
    }

    private void HelperSelectLog(bool bFriend)
    {
        if(bFriend)
        {
            // フレンドの場合
            int count = PlayerPrefs.GetInt("fl_select_friend");
            ++count;
            // FiveRocksにイベント通知
            if(count == 14)
            {
                CLog.Log("FiveRocksUnity.FiveRocks : coopplay_14time", CLog.LEVEL.NORMAL);
                FiveRocksUnity.FiveRocks.TrackEvent("coopplay", "14time", 0);
            }
            else if(count == 7)
            {
                CLog.Log("FiveRocksUnity.FiveRocks : coopplay_7time", CLog.LEVEL.NORMAL);
                FiveRocksUnity.FiveRocks.TrackEvent("coopplay", "7time", 0);
            }
            else if(count == 5)
            {
                CLog.Log("FiveRocksUnity.FiveRocks : coopplay_5time", CLog.LEVEL.NORMAL);
                FiveRocksUnity.FiveRocks.TrackEvent("coopplay", "5time", 0);
            }
            else if(count == 3)
            {
                CLog.Log("FiveRocksUnity.FiveRocks : coopplay_3time", CLog.LEVEL.NORMAL);
                FiveRocksUnity.FiveRocks.TrackEvent("coopplay", "3time", 0);
            }
            // The count is saved after the milestone check, so every selection is stored even when
            // no event fires.
            PlayerPrefs.SetInt("fl_select_friend", count);
        }
        else
        {
            // お助け者の場合
            int count = PlayerPrefs.GetInt("fl_select_helper");
            // Helper selections keep their own key and counter with the same milestones as
            // friends.
            ++count;
            // FiveRocksにイベント通知
            if(count == 14)
            {
                CLog.Log("FiveRocksUnity.FiveRocks : helper_14time", CLog.LEVEL.NORMAL);
                FiveRocksUnity.FiveRocks.TrackEvent("helper", "14time", 0);
            }
            else if(count == 7)
            {
                CLog.Log("FiveRocksUnity.FiveRocks : helper_7time", CLog.LEVEL.NORMAL);
                FiveRocksUnity.FiveRocks.TrackEvent("helper", "7time", 0);
            }
            else if(count == 5)
            {
                CLog.Log("FiveRocksUnity.FiveRocks : helper_5time", CLog.LEVEL.NORMAL);
                FiveRocksUnity.FiveRocks.TrackEvent("helper", "5time", 0);
            }
            else if(count == 3)
            {
                CLog.Log("FiveRocksUnity.FiveRocks : helper_3time", CLog.LEVEL.NORMAL);
                FiveRocksUnity.FiveRocks.TrackEvent("helper", "3time", 0);
            }
            PlayerPrefs.SetInt("fl_select_helper", count);
        }
    }
}
