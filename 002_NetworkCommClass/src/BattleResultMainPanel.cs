/*
 * Builds the battle result screen from the shared battle result data, applies its rewards and
 * player state to UserInfoManager, and then runs the result presentation as a chain of steps
 * tracked in step_. Start fills the unit list, picks the stage, endless or raid layout, applies
 * the rewards and starts the exp bar animation. When the exp animation finishes, its completion
 * callback passes control on in a fixed order: the level-up panel, then the serial-code dialog,
 * then the treasure popup, then the friend-request dialog. Each of these closes into the next one
 * until step_ reaches COMPLETE. OnTouchEvent skips the exp animations while they run, and leaves
 * for the lobby once the screen is COMPLETE and the two-second lock has passed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleResultMainPanel : MonoBehaviour {
    /**
     * @brife 処理フェーズ
     */
    private enum Step : int
    {
        /// <summary>
        /// 経験値加算演出
        /// </summary>
        ADD_EXP_ANIMATION,

        /// <summary>
        /// レベルアップ演出
        /// </summary>
        LEVELUP_EFFECT,

        /// <summary>
        /// 秘宝ドロップ演出
        /// </summary>
        DETECT_TREASURE,

        /// <summary>
        /// フレンド申請
        /// </summary>
        REQUEST_FRIEND,

        /// <summary>
        /// リザルト画面終了
        /// </summary>
        COMPLETE,
    }

    // 経験値加算演出クラス
    public ExperienceProgressBar userLevelBar;

    // [知能]ユニット経験値加算演出クラス格納用リスト
    private List<BattleResultPanelUnitItem> resultUnitList = new List<BattleResultPanelUnitItem>();

    // リザルトユニットアイテム格納用プレハブ
    public GameObject resultUnitItemPrefab_;

    // ユニットグリッド
    public UIGrid unitGrid_;

    //レベルラベル
    public UILabel userLvLabel;

    //次の時経験値
    public UILabel userLvDetailLabel;

    //経験値割合（%）
    public UILabel userLvPercentLabel;

    /// <summary>
    /// レベルアップ演出オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject levelupAnimation_;

    /// <summary>
    /// 報酬表示対象オブジェクト格納用
    /// </summary>
    [SerializeField]
    private GameObject[] rewardObjectList_;

    /// <summary>
    /// アイテム獲得スプライト
    /// </summary>
    public UISprite itemSprite;

    /// <summary>
    /// ユニット獲得スプライト
    /// </summary>
    public UITexture unitTexture;

    /// <summary>
    /// ユニット該当無しスプライト
    /// </summary>
    [SerializeField]
    private GameObject unithazureObject_;

    /// <summary>
    /// コイン獲得スプライト
    /// </summary>
    public UISprite extraCoinSprite_;

    /// <summary>
    /// コイン獲得数ラベル
    /// </summary>
    public UILabel extraCoinLabel_;

    /// <summary>
    /// Popup shown by DetectTreasure and hidden by OnCloseTreasure.
    /// </summary>
    [SerializeField]
    private GameObject treasureOb_;

    /// <summary>
    /// Its sprite name is set to the treasure id as text, so the atlas has to hold a sprite with
    /// that name.
    /// </summary>
    [SerializeField]
    private UISprite treasureSprite_;

    /// <summary>
    /// Shown only while UserInfoManager.BoosterSec is above zero, the same test that drives
    /// boosterIcon.
    /// </summary>
    [SerializeField]
    private UISprite vipSprite_;

    //ユーザーのアイコンテクスチャ
    public UITexture userTexture;

    //獲得コイン用ラベル
    public UILabel coinLabel;
    // ブースターアイコン
    public UISprite boosterIcon;

    /// <summary>
    /// 処理フェーズ
    /// </summary>
    private Step step_;

    /// <summary>
    /// リザルト画面表示用データ
    /// </summary>
    private NetworkCommClass.BattleResult resultData_;

    //バックグラウンドテクスチャ
    public UITexture backgroundTexture_;

    //勝ち画面表示オブジェクト
    public GameObject[] winOb;

    //負け画面用オブジェクト
    public GameObject[] loseOb;

    //エンドレスオブジェクト
    public GameObject[] endlessOb;

    //レイド討伐成功時オブジェクト
    public GameObject[] raidWinOb;

    //レイド討伐失敗時オブジェクト
    public GameObject[] raidLoseOb;

    public UILabel raidBossDamageLabel; //与えたダメージのラベル
    public UILabel raidBossRemainTimeLabel; //残り時間ラベル
    public UILabel raidBossLevelLabel; //ボスレベルラベル
    public CharacterIconHelper raidBossTexture; //ボススプライト
    public UISlider raidBossSlider; //残りHP
    /// <summary>
    /// Raid time left, in seconds. RaidBattleResultSetting sets it and Update counts it down every
    /// frame, stopping at zero.
    /// </summary>
    private float raidRemainTime; //討伐残り時間
    /// <summary>
    /// Stays true for the first two seconds after Start, which schedules InvokeLimitSceneOut to
    /// clear it. While it is true, OnTouchEvent will not leave the screen even at COMPLETE.
    /// </summary>
    private bool bLimitSceneOut = true;
    static Dictionary<string, int> treasureCountDic;
    static Dictionary<string, int> uniqueTreasureCountDic;
    /// <summary>
    /// A result of 1 counts as a win and any other value as a loss. The win and lose layouts come
    /// from winOb and loseOb, and the matching background is loaded from Resources.
    /// </summary>
    private void StageBattleResultSetting(int result)
    {
        if (result == 1)
        {
            // Textures loaded here are released again in OnDestroy through Resources.UnloadAsset.
            backgroundTexture_.mainTexture = Resources.Load("Texture/UI_Background/bg_stage_win") as Texture;
            // The default case of the battle-type switch also calls this method, so the battle
            // type is checked again. Clear info is only written for real stage battles, and only
            // when it raises the stored difficulty. For example, stored 1 and result 2 records 2,
            // while stored 2 and result 1 leaves it alone.
            if (Singleton<BattleDataController>.Instance.GetBattleType() == Define.BattleType.STAGE
                && (int)Singleton<UserInfoManager>.Instance.GetStageClearInfo(resultData_.stage_id) < resultData_.difficulty)
            {
                Singleton<UserInfoManager>.Instance.AddStageClearInfo(resultData_.stage_id, (Define.BattleDifficulty)resultData_.difficulty);
            }
            foreach (GameObject g in winOb)
            {
                g.SetActive(true);
            }
        }
        else
        {
            backgroundTexture_.mainTexture = Resources.Load("Texture/UI_Background/bg_stage_lose") as Texture;
            foreach (GameObject g in loseOb)
            {
                g.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Frees whatever background texture the screen is showing when it is destroyed, and clears the
    /// reference.
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadAsset(backgroundTexture_.mainTexture) ;
        backgroundTexture_.mainTexture = null;
    }

    private void EndlessBattleResultSetting()
    {
        foreach (GameObject g in endlessOb)
        {
            g.SetActive(true);
        }
    }

    /// <summary>
    /// Needs both raidBattleResultData and raidInfoData from GlobalSceneDataManager. If either is
    /// null it returns before any layout is shown.
    /// </summary>
    private void RaidBattleResultSetting()
    {
        // 討伐ボスの倒したかどうかを見る **
        // 討伐報酬表示 **

        //討伐結果は、ゲームスタート時のレスポンスから得る
        //背景を出す。
        if (Singleton<GlobalSceneDataManager>.Instance.raidBattleResultData == null)
        {
            CLog.Log("raid battle raidBattleResultData is null", CLog.LEVEL.WARNING);
            return;
        }

        if (Singleton<GlobalSceneDataManager>.Instance.raidInfoData == null)
        {
            CLog.Log("raid battle raidInfoData is null", CLog.LEVEL.WARNING);
            return;
        }

        // The boss counts as defeated when raid_hp is zero or below. This comes from raidInfoData,
        // not from the battle result's boss_hp.
        if (Singleton<GlobalSceneDataManager>.Instance.raidInfoData.raid_hp <= 0 )
        {
            //討伐成功
            backgroundTexture_.mainTexture = Resources.Load("Texture/UI_Background/bg_raid_win") as Texture;
            foreach (GameObject g in raidWinOb)
            {
                g.SetActive(true);
            }
            FiveRocksUnity.FiveRocks.TrackEvent("raid", "raidclearuser", 0);
        }
        else
        {
            //討伐失敗
            backgroundTexture_.mainTexture = Resources.Load("Texture/UI_Background/bg_raid_lose") as Texture;
            foreach (GameObject g in raidLoseOb)
            {
                g.SetActive(true);
            }
            FiveRocksUnity.FiveRocks.TrackEvent("raid", "raidfailuser", 0);
        }

        // 残り時間を取得し、テキストに時間出すよ
        TimeSpan deltaTiem = DateTime.Now - Singleton<GlobalSceneDataManager>.Instance.raidInfoData.timeStamp;
        // The server's remain_time is reduced by the seconds that have passed since timeStamp. For
        // example, 600 seconds received 30 seconds ago starts the countdown at 570.
        raidRemainTime = Singleton<GlobalSceneDataManager>.Instance.raidInfoData.remain_time - ( float )deltaTiem.TotalSeconds;

        raidBossTexture.SetBodyTexture(Singleton<GlobalSceneDataManager>.Instance.raidInfoData.boss_id);
        raidBossDamageLabel.text = string.Format("{0:N0}",Singleton<GlobalSceneDataManager>.Instance.raidBattleResultData.score );
        // The slider fill is the battle result's boss_hp divided by BattleDataController's max HP.
        // Both are cast to float so the division is not an integer one.
        raidBossSlider.value = (float)Singleton<GlobalSceneDataManager>.Instance.raidBattleResultData.boss_hp / ( float )Singleton<BattleDataController>.Instance.GetRaidBossMaxHp();
        // The percent label is floored. A fill of 0.4567 shows "45%".
        raidBossSlider.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("{0:N0}%", Mathf.FloorToInt(raidBossSlider.value*100f) );
        raidBossLevelLabel.text = "Lv."+Singleton<GlobalSceneDataManager>.Instance.raidInfoData.level;
    }

    //オブジェクトを消す。PVで早送りに移行時にバグらないようにするため。
    private void Clear()
    {
        // Every layout group is switched off first, so that only the groups chosen later by the
        // battle type stay visible.
        foreach (GameObject g in winOb)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in loseOb)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in endlessOb)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in raidWinOb)
        {
            g.SetActive(false);
        }
        foreach (GameObject g in raidLoseOb)
        {
            g.SetActive(false);
        }

        //リザルト画面のBGMを流す。
        Singleton<SoundManager>.Instance.StopBGM();
        // Every presentation starts from the exp step, which is the state OnTouchEvent uses to
        // skip the bar animations.
        step_ = Step.ADD_EXP_ANIMATION;
    }

    /// <summary>
    /// The order here matters. The unit items are built before SetMasterData runs, and userLevelBar
    /// is set to the stored exp before the EXP reward overwrites it. Both animations need the
    /// pre-battle values as their starting point.
    /// </summary>
    void Start()
    {
        Singleton<PrefabManager>.Instance.Clear();
        BattleLoadingMain.Clear();
        // Invoke timers and Time.deltaTime both follow the time scale. Resetting it to 1 keeps the
        // two-second lock and the raid countdown at real-time speed.
        TimeScaleController.ForceSetTimeScale(1.0f);
        Clear();
        boosterIcon.gameObject.SetActive(Singleton<UserInfoManager>.Instance.BoosterSec > 0);
        // After Start returns, this field is the only reference to the result, because the shared
        // copy is set to null at the end of Start.
        resultData_ = Singleton<GlobalSceneDataManager>.Instance.battleResultData;
        //リザルト画面で、討伐イベントが終わったら以下のやり方で討伐ボスが消える
        Singleton<GlobalSceneDataManager>.Instance.raidBossAppearance = resultData_ != null && resultData_.is_raid == 1;
        //討伐が開始されたら以下の方法で討伐ボスを生成しましょう
        if (Singleton<GlobalSceneDataManager>.Instance.raidBossAppearance)
        {
            //FiveRocks用のイベント送信、一番最初に討伐ボスが出た時だけ、出現の信号を送る
            int cnt = 0;
            // The counter is kept in PlayerPrefs and goes up by one each time a result screen
            // opens with raidBossAppearance set. The running total is sent as the event value.
            if (PlayerPrefs.HasKey("raid_open_count"))
            {
                cnt = PlayerPrefs.GetInt("raid_open_count");
            }
            cnt++;
            PlayerPrefs.SetInt("raid_open_count", cnt);
            CLog.Log("FiveRocksUnity.FiveRocks : raidopen", CLog.LEVEL.NORMAL);
            FiveRocksUnity.FiveRocks.TrackEvent("raid", "raidopen", cnt);
        }

        userTexture.mainTexture = UnitPhoto.GetProfilePhoto( Singleton<UserInfoManager>.Instance.ProfileUnitId);
        if (Singleton<UserInfoManager>.Instance.BoosterSec > 0)
        {
            vipSprite_.gameObject.SetActive(true);
        }
        else
        {
            vipSprite_.gameObject.SetActive(false);
        }

        // Without result data, only the profile photo and booster marks get set. No layout or
        // reward processing takes place and step_ stays at ADD_EXP_ANIMATION.
        if (resultData_ == null)
        {
            CLog.Log("BattleResultdata is null", CLog.LEVEL.ERROR);
            return;
        }
        if (resultData_.unit != null)
        {
            foreach (NetworkCommClass.BattleResult.Unit unit in resultData_.unit)
            {
                // Each result unit becomes a grid child. InitData reads that unit's exp from the
                // inventory while it still holds the pre-battle value.
                GameObject ob = NGUITools.AddChild(unitGrid_.gameObject, resultUnitItemPrefab_);
                BattleResultPanelUnitItem tempExpBar = ob.GetComponent<BattleResultPanelUnitItem>();
                //リザルトアイテムのユニットIDチェック
                tempExpBar.InitData(unit.id, unit.exp, unit.level);

                resultUnitList.Add(tempExpBar);
            }

            // Tells the NGUI grid to lay out the newly added children again.
            unitGrid_.repositionNow = true;
        }

        // Only stage, endless and raid get their own layouts. Any other battle type falls back to
        // the stage layout.
        switch (Singleton<BattleDataController>.Instance.GetBattleType())
        {
            case Define.BattleType.STAGE:
                StageBattleResultSetting(resultData_.battle_result);
                break;
            case Define.BattleType.INFINITY_BATTLE:
                EndlessBattleResultSetting();
                break;
            case Define.BattleType.RAID:
                RaidBattleResultSetting();
                break;
            default:
                //とりあえずステージと同じ始末にしておく ** 
                StageBattleResultSetting(resultData_.battle_result);
                break;
        }

        if (resultData_.battle_result == 1)
        {
            Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.BATTLE_RESULT_WIN);
             
        }
        else
        {
            Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.BATTLE_RESULT_LOSE);
        }
            // 経験値テーブルをセット
        userLevelBar.SetTable(Singleton<UserInfoManager>.Instance.GetUserExpTable());
        // 経験値を設定
        userLevelBar.SetExp(Singleton<UserInfoManager>.Instance.Exp);
        //レベルテキストに入れる。
        userLvLabel.text = string.Format("Lv.{0}", userLevelBar.GetLevel() );
        // The progress value is floored to a whole percent. For example, 0.457 becomes "45%".
        userLvPercentLabel.text = string.Format("{0:N0}%", Mathf.FloorToInt(userLevelBar.GetProgressBarValue() * 100f) );

        // Records whether an EXP reward started the bar animation. If none did, the completion
        // callback is called by hand below.
        bool isExpAddAnimation = false;
        // 以下、ユーザー情報の更新
        for (int k = 0; k < resultData_.reward.Count; k++ )
        {
            // サーバから受け取ったデータを設定
            String tempRewardType = resultData_.reward[k].reward_type.ToUpper();

            // Reward types are upper-cased before matching, so a server value of "exp" is handled
            // the same as "EXP".
            switch (tempRewardType)
            {
                // 報酬種別「経験値」
                case "EXP":
                    // 経験値加算演出の開始
                    // 経験値差分 : サーバから指定された経験値 - 現在の経験値
                    userLevelBar.AddExpWithAnimation((resultData_.reward[k].exp - Singleton<UserInfoManager>.Instance.Exp), OnUserLevelUpCallBack, OnUserAddExpComplete);

                    // The stored exp jumps to the server value at once, while the bar only
                    // animates towards it. For example, stored 180 and server 260 animates +80 and
                    // stores 260.
                    Singleton<UserInfoManager>.Instance.Exp = resultData_.reward[k].exp;

                    isExpAddAnimation = true;
                    break;
                // 報酬種別「コイン（配布コイン）」
                case "COIN": 
                    int beforeCoin = Singleton<UserInfoManager>.Instance.TotalCoin;
                    // The server sends the new free-coin balance, not the amount gained. The gain
                    // is the change in TotalCoin across this assignment: a total of 500 before and
                    // 550 after shows 50.
                    Singleton<UserInfoManager>.Instance.FreeCoin = resultData_.reward[k].coin_free;

                    int totalCoin = Singleton<UserInfoManager>.Instance.TotalCoin - beforeCoin;

                    //獲得コインに入れる
                    coinLabel.text = totalCoin.ToString();
                    break;
            }
        }

        if (!isExpAddAnimation)
        {
            // Without this call the step chain would never leave ADD_EXP_ANIMATION. The argument
            // is not read by the callback.
            OnUserAddExpComplete(0);
        }
        
        // Table entry Level-1 is the exp at which the current level starts, and entry Level is
        // where the next one starts. With table [0,100,250], Level 2 and exp 180, the label shows
        // 80/150. Level 3 or above shows MAX.
        if (Singleton<UserInfoManager>.Instance.Level >= Singleton<UserInfoManager>.Instance.GetUserExpTable().Count)
        {
            userLvDetailLabel.text = "MAX";
        }
        else
        {
            int tmpExp = Singleton<UserInfoManager>.Instance.Exp - Singleton<UserInfoManager>.Instance.GetUserExpTable()[Singleton<UserInfoManager>.Instance.Level - 1];
            int tmpMaxExp = Singleton<UserInfoManager>.Instance.GetUserExpTable()[Singleton<UserInfoManager>.Instance.Level] - Singleton<UserInfoManager>.Instance.GetUserExpTable()[Singleton<UserInfoManager>.Instance.Level - 1];
            userLvDetailLabel.text = string.Format("[fcfb03]{0}[ccfdcc]/{1}", tmpExp, tmpMaxExp);
        }
        // Only the first treasure entry is added to the inventory here, and DetectTreasure shows
        // the same entry.
        if (resultData_.treasure != null)
        {
            int treasureID = resultData_.treasure[0].treasure_id;
            Singleton<UserInfoManager>.Instance.AddTreasure(treasureID);
        }
        
        //レベルアップの報酬がある場合はもらう
        if( resultData_.levelup_reward != null && resultData_.levelup_reward.is_level_up == 1)
        {
            //レベル、印を更新
            Singleton<UserInfoManager>.Instance.Level = resultData_.levelup_reward.level;
            // The level is set to the server's value. The seal reward is added on top of the
            // current free seals rather than replacing them.
            Singleton<UserInfoManager>.Instance.FreeSeal = Singleton<UserInfoManager>.Instance.FreeSeal + resultData_.levelup_reward.seal;
        }
        // Runs after the unit items were built, so it can overwrite their inventory level and exp
        // without changing where their animations start.
        SetMasterData();

        // All reward slots are hidden first. Each extra bonus entry then turns on only the slot
        // that matches its type.
        foreach(GameObject ob  in rewardObjectList_)
        {
            ob.SetActive(false);
        }
        if (resultData_.extra_bonus != null)
        {
            foreach (NetworkCommClass.Reward reward in resultData_.extra_bonus)
            {
                // Unlike the main rewards, these types are matched without upper-casing, so only
                // exact upper-case values are handled.
                switch (reward.reward_type)
                {
                    case "ITEM":
                        SpriteItemSetting(reward.item_id, reward.count);
                        break;
                    case "UNIT":
                        unitTexture.gameObject.SetActive(true);
                        // The reward's unit is shown through the texture's CharacterIconHelper,
                        // then added to the inventory using the reward's id and unit_id.
                        unitTexture.GetComponent<CharacterIconHelper>().SetBodyTexture(reward.unit_id);
                        Debug.Log("reward unit id : " + reward.unit_id);
                        // UserInfomanagerに登録
                        Singleton<UserInfoManager>.Instance.AddUnit(
                            new PlayerUnitData(reward.id,
                                                reward.unit_id,
                                                0,
                                                1,
                                                0),true);
                        break;

                    case "COIN":
                        extraCoinSprite_.gameObject.SetActive(true);
                        int beforeExtraCoin = Singleton<UserInfoManager>.Instance.TotalCoin;
                        // The gain is computed the same way as for the main coin reward: the
                        // server sends the new balance, and the difference in TotalCoin is what
                        // gets shown.
                        Singleton<UserInfoManager>.Instance.FreeCoin = reward.coin_free;

                        int totalExtraCoin = Singleton<UserInfoManager>.Instance.TotalCoin - beforeExtraCoin;

                        extraCoinLabel_.text = "" + totalExtraCoin;
                        break;
                }
            }
        }
        else
        {
            // A stage win with no extra bonus shows the no-reward marker. Losses and other battle
            // types show nothing in that slot.
            if (Singleton<BattleDataController>.Instance.GetBattleType() == Define.BattleType.STAGE && resultData_.battle_result==1)
            {
                unithazureObject_.gameObject.SetActive(true);
            }
        }
        // Starts the two-second lock that keeps taps from leaving the screen.
        Invoke("InvokeLimitSceneOut", 2f);

        Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.DAILY_BONUS, false);
        // Clears the shared copy, so a later Start does not apply the same rewards twice.
        Singleton<GlobalSceneDataManager>.Instance.battleResultData = null;
    }

    /// <summary>
    /// Invoked once, two seconds after Start, to allow the screen to be left.
    /// </summary>
    private void InvokeLimitSceneOut()
    {
        bLimitSceneOut = false;
    }

    void Update()
    {
        // Refreshed every frame so the percent follows the bar while it animates.
        userLvPercentLabel.text = string.Format("{0:N0}%", Mathf.FloorToInt(userLevelBar.GetProgressBarValue() * 100f) );

        // The countdown only runs for raid battles. The label is rewritten every frame from
        // raidRemainTime.
        if (Singleton<BattleDataController>.Instance.GetBattleType() == Define.BattleType.RAID)
        {
            // 残り時間更新 以下のように時分秒で表記する
            raidRemainTime -= Time.deltaTime;
            // Once the countdown reaches zero it is held at zero. The check below then also shows
            // 0:00:00.
            if (raidRemainTime < 0f)
            {
                raidRemainTime = 0f;
                raidBossRemainTimeLabel.text = string.Format("{0}時間{1:D2}分{2:D2}秒", 0, 0, 0);
            }

            if (raidRemainTime >= 0f)
            {

                // Hours, minutes and seconds come from integer division of the truncated seconds.
                // For example, 3725.4 gives 1 hour, 2 minutes and 5 seconds.
                int hou = (int)raidRemainTime / (60 * 60);
                raidBossRemainTimeLabel.text = string.Format("{0}時間{1:D2}分{2:D2}秒", hou, ((int)raidRemainTime)%3600 / 60, ((int)raidRemainTime) %60  );
            }
        }
    }

    /// <summary>
    /// アイテム獲得時のスプライト作成、所持数更新
    /// </summary>
    /// <param name="id"></param>
    /// <param name="count"></param>
    private void SpriteItemSetting(int id, int count)
    {
        // Turns the item slot on. Each item reward sets the sprite again, so if there are several
        // items, the last one decides what is shown.
        itemSprite.gameObject.SetActive(true);

        Define.SkillItemIndex index = (Define.SkillItemIndex)id;

        // Ids that are not listed leave the sprite name unchanged. Their count is still added.
        switch (index)
        {
            case Define.SkillItemIndex.FREEZE:
                itemSprite.spriteName = "battle_item_3";
                break;
            case Define.SkillItemIndex.INVINCIBLE:
                itemSprite.spriteName = "battle_item_5";
                break;
            case Define.SkillItemIndex.SLOW:
                itemSprite.spriteName = "battle_item_1";

                break;
            case Define.SkillItemIndex.METEO:
                itemSprite.spriteName = "battle_item_2";
                break;
            case Define.SkillItemIndex.TORNADO:
                itemSprite.spriteName = "battle_item_4";
                break;
        }

        // The size is fixed after the sprite name changes, so every item icon shows at 80 by 80.
        itemSprite.height = 80;
        itemSprite.width = 80;

        // Adds this reward's own count, whatever else the extra bonus holds.
        Singleton<UserInfoManager>.Instance.AddItemsUser(index, count);
    }

    private void SetMasterData()
    {
        // The current stage is only moved forward to ids up to ScCommValuse.lastStage_. Higher ids
        // leave CurrentStage unchanged.
        if (resultData_.player.stage_id <= ScCommValuse.lastStage_)
        {
            //ステージNO更新
            Singleton<UserInfoManager>.Instance.CurrentStage = resultData_.player.stage_id;
        }
        
        //スタミナ更新
        Singleton<UserInfoManager>.Instance.Heart = resultData_.player.heart;
        // Raid hearts and their recharge time are kept apart from the normal hearts, and each is
        // copied from its own player field.
        Singleton<UserInfoManager>.Instance.RaidHeart = resultData_.player.raid_heart;
        //再チャージ時間更新
        Singleton<UserInfoManager>.Instance.LeftHeartChargeSec = resultData_.player.heart_recharge_time;
        Singleton<UserInfoManager>.Instance.LeftRaidHeartChargeSec = resultData_.player.raid_heart_recharge_time;
        //特殊素材数
        Singleton<UserInfoManager>.Instance.ClearTicket = resultData_.player.clear_ticket;

        // For every unit in the result, the inventory copy is looked up by id. Its level and exp
        // are overwritten, and its stats are rebuilt for the new level.
        if (resultData_.unit != null)
        {
            for (int i = 0; i < resultData_.unit.Count; i++)
            {
                //編集ユニットの情報を更新
                PlayerUnitData tmpUnit = Singleton<UserInfoManager>.Instance.GetMyInventoryUnit(resultData_.unit[i].id);
                // レベル設定
                tmpUnit.Level = resultData_.unit[i].level;
                // 経験値設定
                tmpUnit.Exp = resultData_.unit[i].exp;
                
                //リビルドの再チェックのためステータスの強化数倍率を計算する。
                tmpUnit.GetUnitInfo().SetUserData(tmpUnit.Level, tmpUnit.SpecialComposeCount, 1f);
            }
        }
    }

    /// <summary>
    /// ユーザーレベルアップ時に呼ばれる
    /// </summary>
    /// <param name="level"></param>
    private void OnUserLevelUpCallBack(int level)
    {
        // Called by userLevelBar each time its animation crosses a level, so during one animation
        // it can run more than once.
        Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.LEVEL_UP, false );
        
        //レベルを加算
        Singleton<UserInfoManager>.Instance.Level = level;
        // The label text comes from the bar's own level, while UserInfoManager.Level comes from
        // the callback argument.
        userLvLabel.text = string.Format("Lv.{0}", userLevelBar.GetLevel());
        userLvPercentLabel.text = string.Format("{0:N0}%", Mathf.FloorToInt(userLevelBar.GetProgressBarValue() * 100f));

        // Uses the same table lookup as in Start, but with the level just received. For example,
        // Level 3 on a table of 3 entries shows MAX.
        if (Singleton<UserInfoManager>.Instance.Level >= Singleton<UserInfoManager>.Instance.GetUserExpTable().Count)
        {
            userLvDetailLabel.text = "MAX";
        }
        else
        {
            int tmpExp = Singleton<UserInfoManager>.Instance.Exp - Singleton<UserInfoManager>.Instance.GetUserExpTable()[Singleton<UserInfoManager>.Instance.Level - 1];
            int tmpMaxExp = Singleton<UserInfoManager>.Instance.GetUserExpTable()[Singleton<UserInfoManager>.Instance.Level] - Singleton<UserInfoManager>.Instance.GetUserExpTable()[Singleton<UserInfoManager>.Instance.Level - 1];
            userLvDetailLabel.text = string.Format("[fcfb03]{0}[ccfdcc]/{1}", tmpExp,tmpMaxExp);
        }

        //ログ送信用レベルアップ
        FiveRocksUnity.FiveRocks.SetUserLevel(Singleton<UserInfoManager>.Instance.Level);
    }

    /// <summary>
    /// ユーザー経験値加算終了時に呼ばれる
    /// </summary>
    /// <param name="level"></param>
    private void OnUserAddExpComplete(int level)
    {
        // ユーザーレベルにレベルアップ報酬がある場合は再生
        if ( resultData_.levelup_reward != null && resultData_.levelup_reward.is_level_up == 1)
        {
            // From this point OnTouchEvent ignores taps. The level-up panel calls
            // LevelupEventCallback when it closes, and that callback carries the chain on.
            step_ = Step.LEVELUP_EFFECT;

            // レベルアップ演出を再生
            levelupAnimation_.SetActive(true);
            levelupAnimation_.GetComponent<LevelupPanel>().SetCloseCallback(LevelupEventCallback);
            // Shows the seal count of the level-up reward on the panel.
            levelupAnimation_.GetComponent<LevelupPanel>().SetSealCount(resultData_.levelup_reward.seal);
        }
        // シリアルコードが発行されていれば
        else if( resultData_.promotion_code != null && resultData_.promotion_code != string.Empty)
        {
            // If there is no level-up reward but the result has a promotion code, a dialog shows
            // the code. Its callback, OnPromotionCode, continues with the treasure or friend
            // steps. step_ is left as it was until then.
            GameObject msgOb = Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("シリアルコードをゲットしたゾ！\n\nコード:{0}\n\nプレゼントでも確認できるゾ", resultData_.promotion_code) , OnPromotionCode,Dialog.Option.NONE );
            // The code dialog's label text is set to font size 24.
            msgOb.transform.FindChild("CommentLabel").GetComponent<UILabel>().fontSize = 24;

        }
        // レベルアップ報酬がない場合は親密度獲得報酬を判定
        else if (resultData_.treasure != null)
        {
            // The same continuation order appears in OnPromotionCode, LevelupEventCallback and
            // OnCloseTreasure: treasure first, then friend request, then COMPLETE.
            DetectTreasure();
        }
        

            else if (CheckRequestFriend())
            {
                OpenRequestFriendDlg();
            }
            else
            {
                // フレンド申請ダイアログが出ない場合はシーン移動可能状態に
                step_ = Step.COMPLETE;
            }
    }

    /// <summary>
    /// Continues the chain once the serial-code dialog closes. The button id is not checked.
    /// </summary>
    private void OnPromotionCode(string id)
    {
        if (resultData_.treasure != null)
        {
            DetectTreasure();
        }
        else if (CheckRequestFriend())
            {
                OpenRequestFriendDlg();
            }
            else
            {
                // フレンド申請ダイアログが出ない場合はシーン移動可能状態に
                step_ = Step.COMPLETE;
            }
    }

    /// <summary>
    /// Sets step_ to DETECT_TREASURE. In that state OnTouchEvent ignores taps, and the chain waits
    /// for OnCloseTreasure.
    /// </summary>
    public void DetectTreasure()
    {
        //秘宝獲得

        step_ = Step.DETECT_TREASURE;
        treasureOb_.SetActive(true);
        // Uses the first treasure entry's id as the sprite name.
        treasureSprite_.spriteName = resultData_.treasure[0].treasure_id.ToString();
        Singleton<SoundManager>.Instance.PlayEffect(SoundManager.EFFECT_INDEX.OMIYAGE_GET, false);
    }

    /// <summary>
    /// Hides the treasure popup, then either opens the friend dialog or marks the screen as
    /// COMPLETE.
    /// </summary>
    public void OnCloseTreasure()
    {
        treasureOb_.SetActive(false);

        if (CheckRequestFriend())
        {
            OpenRequestFriendDlg();
        }
        else
        {
            // フレンド申請ダイアログが出ない場合はシーン移動可能状態に
            step_ = Step.COMPLETE;
        }
    }

    /// <summary>
    /// Only two steps react to taps. ADD_EXP_ANIMATION skips the user bar and every unit bar to
    /// their end. COMPLETE leaves for the lobby once bLimitSceneOut has been cleared.
    /// </summary>
    public void OnTouchEvent()
    {
        switch (step_)
        {
            case Step.ADD_EXP_ANIMATION:
                // ユーザーの経過値加算アニメーションを即座に終了
                userLevelBar.SkipAddExpAnimation();
                foreach (BattleResultPanelUnitItem item in resultUnitList)
                {
                    // Skipping the unit bars too keeps them in step with the user bar when the
                    // player taps through.
                    item.expBar_.SkipAddExpAnimation();
                }
                break;
            // シーン移動が可能な状態
            case Step.COMPLETE:
                if (!bLimitSceneOut)
                {
                    //ゲームデータを初期化して、ロビー画面へ
                    Singleton<GlobalSceneDataManager>.Instance.ClearBattleData();
                    Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.LOBBY_SCENE, false);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// フレンド申し込みするかどうか
    /// </summary>
    /// <param name="buttonId"></param>
    private void RequestFriendCallback(string buttonId)
    {
        // Only "Yes" and "No" are handled. Any other button id leaves step_ unchanged.
        if(buttonId=="Yes")
        {
            RequestFriend();
        }
        else if(buttonId=="No")
        {
            step_ = Step.COMPLETE;
        }
    }

    /// <summary>
    /// フレンド申し込みを申請する。
    /// </summary>
    private void RequestFriend()
    {
        APIFriendRequestReq param = new APIFriendRequestReq();
        // The request targets the helper chosen for this battle, whose info CheckRequestFriend has
        // already checked.
        param.target = Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo.helperId_;
        param.request_type = 2;
        NetworkProcesser.SendProcess("friend_request/", param, ResponsFriendRequest
            , true);
    }

    /// <summary>
    /// フレンドリクエストを申請したときの結果
    /// </summary>
    /// <param name="respons"></param>
    private void ResponsFriendRequest(WWW respons)
    {
        // FRIEND_REFUSE and OVER_FRIEND_REQUEST_COUNT are passed here as expected codes and come
        // back through result. The two refusal branches set COMPLETE when their dialog closes.
        APIFriendRequestRes friendRequestRes = NetworkProcesser.RecvProcess<APIFriendRequestRes>(respons
            , new ResponseCode[] {
                                    ResponseCode.FRIEND_REFUSE,
                                    ResponseCode.OVER_FRIEND_REQUEST_COUNT
                                     }
            , true, true
            );
        //フレンド申請成功
        if (friendRequestRes.result == 0)
        {
            //フレンドが申請を要請されました。
            string message;
            
            
            // On success the dialog names the helper by nickname. Its Ok button, like those of the
            // two refusal dialogs, goes through RequestFriendMsgBoxCallback.
            message = Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo.nickname_ + "にフレンドリクエストを送ったゾ";
           Singleton<DialogManager>.Instance.AddDialog("DefaultOk", message, RequestFriendMsgBoxCallback, Dialog.Option.NONE);
        }
        //リクエスト制限
        else if (friendRequestRes.result == (int)ResponseCode.FRIEND_REFUSE)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "フレンド申請ができません。\n２４時間が立ったあとで申し込みしてください。", RequestFriendMsgBoxCallback, Dialog.Option.NONE); 
        }
        //相手が申請を受け取れない
        else if (friendRequestRes.result == (int)ResponseCode.OVER_FRIEND_REQUEST_COUNT)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "相手がこれ以上申請を受け取れない状態です。",  RequestFriendMsgBoxCallback, Dialog.Option.NONE);
        }
    }

    private void RequestFriendMsgBoxCallback(string buttonId)
    {
        // Only the "Ok" button moves the screen to COMPLETE.
        if(buttonId=="Ok")
        {
            step_ = Step.COMPLETE;
        }
    }

    /// <summary>
    /// レベルアップ演出終了時に呼ばれるコールバック
    /// </summary>
    private void LevelupEventCallback()
    {
        if (resultData_.treasure != null)
        {
            DetectTreasure();
        }

        else if (CheckRequestFriend())
        {
            OpenRequestFriendDlg();
        }
        else
        {
            // フレンド申請ダイアログが出ない場合はシーン移動可能状態に
            step_ = Step.COMPLETE;
        }
    }

    /// <summary>
    /// もっふり友達申請ダイアログを表示するかどうかチェックする
    /// </summary>
    /// <returns></returns>
    private bool CheckRequestFriend()
    {
        //　選択したもっふり友達情報が有り、その友達のＩＤが空っぽでない
        if (Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo != null && Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo.helperId_ != string.Empty)
        {
            // The battle type here comes from GlobalSceneDataManager.currentBattleType. A stage
            // battle only offers the dialog after a win, a raid offers it whatever the outcome,
            // and any other type never does.
            if (Singleton<GlobalSceneDataManager>.Instance.currentBattleType == Define.BattleType.STAGE)
            {
                if (resultData_.battle_result == 1)
                {
                    return true;
                }
            }
            else if (Singleton<GlobalSceneDataManager>.Instance.currentBattleType == Define.BattleType.RAID)
            {
                return true;
            }
        }
        return false;
    }

    #region リクエストフレンドダイアログ
    /// <summary>
    /// もっふり友達申請ダイアログを表示する
    /// </summary>
    private void OpenRequestFriendDlg()
    {
        // The dialog uses a black mask. Its buttons report back through RequestFriendCallback.
        GameObject friendOb = Singleton<DialogManager>.Instance.AddDialog("RequestFriendDlg",
            "フレンド申請する？",
            RequestFriendCallback, Dialog.Option.BLACK_MASK);
        RequestFriendDlg dlgScript = friendOb.GetComponent<RequestFriendDlg>();
        // The dialog gets the helper info and that helper's rounded profile texture from
        // CustomTextureCacheManager.
        dlgScript.SetPlayerData(Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo,
                                Singleton<CustomTextureCacheManager>.Instance.GetUnitProfileTextureRoundCorner(Singleton<GlobalSceneDataManager>.Instance.selectHelperInfo.profile_unit_id_));
    }
    #endregion リクエストフレンドダイアログ
}
