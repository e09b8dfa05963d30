/*
 * Declares the Stage (PVE) payloads: battle start and end, fetching a stage's state as JSON, and
 * claiming a stage reward, mostly keyed by stage_id together with difficulty. Req classes extend
 * APIRequest, and Res classes extend APIResponse and wrap their data in a List<Field>. The end
 * response reuses NetworkCommClass result types that it shares with the Raid end response, while
 * the start response declares its own nested types.
 */
using System.Collections.Generic;

// ステージ
// Stage（PVE）対戦終了
public class APIStageBattleEndReq : APIRequest {
    public int battle_result;							// 戦闘結果
    public string battle_token;						// 戦闘ログトークン
    public int playtime;								// プレイ時間(秒単位)
    /// <summary>
    /// The list starts empty, so a request with no items added carries an empty list rather than
    /// null.
    /// </summary>
    public List<int> use_item_list = new List<int>();	// 使用アイテムリスト
}

public class APIStageBattleEndRes : APIResponse {
    public List<Field> field;

    public class Field {
        public List<NetworkCommClass.BattleResult.Player> player;
        public List<NetworkCommClass.BattleResult.Unit> unit;
        public List<NetworkCommClass.Reward> reward;
		public List<NetworkCommClass.Reward> extra_bonus;
        public List<NetworkCommClass.LevelupReward> levelup_reward;
        /// <summary>
        /// is_raid, battle_result, stage_id and difficulty are all List&lt;int&gt; rather than
        /// single ints, so readers index into them.
        /// </summary>
        public List<int> is_raid;
        public List<int> battle_result;
        public List<NetworkCommClass.BattleResult.Treasure> treasure;
        public List<int> stage_id;
        public List<int> difficulty;
    }
}

// Stage（PVE）対戦開始
// Req : リクエストパラメータ
public class APIStageBattleStartReq : APIRequest {
    public int stage_id;					// ステージ番号
    public int player_team;				// バトルに使用する編成番号(1〜3)
    public int difficulty;					// 難易度
    public string select_friend_id;			// 選択中のお助けフレンドのユーザID(なければ、0を指定してください)
    public List<int> select_item_list = new List<int>();	// 使用するアイテムのIDリスト
}

// Stage（PVE）対戦開始response
// Res : レスポンスパラメータ
public class APIStageBattleStartRes : APIResponse {
    public List<Field> field;
    public class Field {
        public List<Player> player;
        public List<BattleLog> battle_log;
        public List<UpgradeInfo> upgrade_info;			// 各ユーザーのレベルに応じた最新パラメータ
        public class Player {
            public int heart;
            public int stage_id;
            public int level;
            // 所持シール
            public int ios_seal;
            public int ios_seal_free;
            public int android_seal;
            public int android_seal_free;
            // ーー
            public int exp;
            public int coin;
            public int coin_free;
        }
        public class BattleLog {
            public string battle_type;
            public string battle_token;
            public string stage_id;
        }
        public class UpgradeInfo {
            public int sigen_min;
            public int sigen_max;
            public float sigen_speed;
            public int tower_hp;
        }
    }
}

// 戦況JSON取得リクエスト
public class APIStageJsonReq : APIRequest {
    /// <summary>
    /// The stage_id and difficulty pair selects which stage variant to fetch, and APIStageRewardReq
    /// takes the same pair.
    /// </summary>
    public int stage_id;
    public int difficulty;
}

// 戦況取得レスポンス
public class APIStageJsonRes : APIResponse {
    public List<Field> field;
    public class Field {
        public string stage_json;
    }
}

// 報酬受取リクエスト
public class APIStageRewardReq : APIRequest {
    public int stage_id;
    public int difficulty;
}

public class APIStageRewardRes : APIResponse {
    public List<Field> field;
    public class Field {
        /// <summary>
        /// Only a reward_id is returned, not the reward contents.
        /// </summary>
        public int reward_id;
    }
}
