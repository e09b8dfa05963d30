/*
 * Declares the request and response payloads for PVP and Raid battles: starting a battle, ending
 * it with its result, and fetching a battle's state as JSON. Each Req class extends APIRequest and
 * holds the values to send. Each Res class extends APIResponse and carries its data as a
 * List<Field>, so readers take the entry they need from that list. Player, BattleLog and
 * UpgradeInfo are declared again inside each response, which makes them distinct types that cannot
 * be assigned to one another, while the Raid end response reuses shared result types from
 * NetworkCommClass. The classes hold only public fields, with no methods or state.
 */
using System.Collections.Generic;

// PVP対戦終了
public class APIPvpBattleEndReq : APIRequest {
    public int battle_result;							// 戦闘結果
    public string battle_token;						// 戦闘ログトークン
    public int playtime;								// プレイ時間(秒単位)
    /// <summary>
    /// The list starts empty, so an end request with no items added carries an empty list rather
    /// than null; callers append item IDs to it.
    /// </summary>
    public List<int> use_item_list = new List<int>();	// 使用アイテムリスト
}

/// <summary>
/// The payload sits inside entries of this List&lt;Field&gt; rather than on the response object
/// itself.
/// </summary>
public class APIPvpBattleEndRes : APIResponse {
    public List<Field> field;

    public class Field {
        public List<Player> player;
        public List<BattleLog> battle_log;
        public List<UpgradeInfo> upgrade_info;	// 各ユーザーのレベルに応じた最新パラメータ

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
            /// <summary>
            /// Here stage_id is a string, while Player.stage_id above is an int, so comparing the
            /// two needs a conversion.
            /// </summary>
            public string stage_id;
        }

        public class UpgradeInfo {
            public int sigen_min;
            public int sigen_max;
            /// <summary>
            /// sigen_speed is a float in the battle responses, whereas APIUpgradeAllRes declares
            /// its sigen_speed as an int.
            /// </summary>
            public float sigen_speed;
            public int tower_hp;
        }
    }
}

// PVP対戦
// Req : リクエストパラメータ
public class APIPvpBattleStartReq : APIRequest {
    public int player_team;				// バトルに使用する編成番号(1〜3)
    public string target_id;			// PVP対戦相手のID
    public string select_friend_id;	// 選択中のお助けフレンドのユーザID(なければ、空文字""をセットしてください)
}

// PVP対戦開始response
// Res : レスポンスパラメータ
public class APIPvpBattleStartRes : APIResponse {
    public List<Field> field;
    public class Field {
        public List<Player> player;
        public List<BattleLog> battle_log;
        public List<UpgradeInfo> upgrade_info;			// 各ユーザーのレベルに応じた最新パラメータ
        /// <summary>
        /// Each entry carries only a single small_treasure int.
        /// </summary>
        public List<FriendSmallTreasuerInfo> enemy_treasure_info;	// お助けフレンドの小箱情報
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
		public class FriendSmallTreasuerInfo
		{
			public int small_treasure;
		}
        /// <summary>
        /// Unlike the UpgradeInfo in the end response and in the Stage and Raid start responses,
        /// this one nests the parameters under a player Info and an enemy Info, so readers must go
        /// through .player or .enemy.
        /// </summary>
        public class UpgradeInfo {
            public Info player;
            public Info enemy;
            public class Info {
                public int sigen_min;
                public int sigen_max;
                public float sigen_speed;
                public int tower_hp;
            }
        }
    }
}

// 戦況取得リクエスト
public class APIPvpJsonReq : APIRequest {
    /// <summary>
    /// The battle is picked by the int pvp_id, and the response returns its state as one raw
    /// string.
    /// </summary>
    public int pvp_id;
}

// 戦況取得レスポンス
public class APIPvpJsonRes : APIResponse {
    public List<Field> field;
    public class Field {
        /// <summary>
        /// battle_json is a plain string rather than typed fields, so whoever consumes it parses
        /// it.
        /// </summary>
        public string battle_json;
    }
}

// Raid(PVE)
public class APIRaidBattleEndReq : APIRequest {
    /// <summary>
    /// This class has the same fields as APIPvpBattleEndReq plus score, and use_item_list again
    /// starts empty, so it is not null by default.
    /// </summary>
    public int battle_result;							// 戦闘結果
    public string battle_token;						// 戦闘ログトークン
    public int score;									// 戦闘スコア
    public int playtime;								// プレイ時間(秒単位)
    public List<int> use_item_list = new List<int>();	// 使用アイテムリスト
}

public class APIRaidBattleEndRes : APIResponse {
    public List<Field> field;

    public class Field {
        /// <summary>
        /// Unlike the PVP responses, these lists use types declared in NetworkCommClass, so
        /// APIStageBattleEndRes shares the same Player, Unit, Reward and LevelupReward shapes.
        /// </summary>
        public List<NetworkCommClass.BattleResult.Player> player;
        public List<NetworkCommClass.BattleResult.Unit> unit;
        public List<NetworkCommClass.Reward> reward;
        public List<NetworkCommClass.Reward> extra_bonus;
        public List<NetworkCommClass.LevelupReward> levelup_reward;
        /// <summary>
        /// battle_result comes back as a list of ints, while the request sends a single int.
        /// </summary>
        public List<int> battle_result;
        public int boss_hp;
        public string raid_status;
        public int score;
    }
}

// Raid(PVE)開始
// Req : リクエストパラメータ
public class APIRaidBattleStartReq : APIRequest {
    /// <summary>
    /// The raid is named here by the string raid_uuid, whereas APIRaidJsonReq names it by the int
    /// raid_id.
    /// </summary>
    public string raid_uuid;
    public int player_team;					// バトルに使用する編成番号(1〜3)
    public string select_friend_id;			// 選択中のお助けフレンドのユーザID(なければ、空文字""をセットしてください)
    /// <summary>
    /// The list starts empty, so a start request with no items added carries an empty list rather
    /// than null.
    /// </summary>
    public List<int> select_item_list = new List<int>();	// 使用するアイテムのIDリスト
}

// Raid(PVE)開始response
// Res : レスポンスパラメータ
public class APIRaidBattleStartRes : APIResponse {
    public List<Field> field;
    public class Field {
        public List<Player> player;
        public List<BattleLog> battle_log;
        public List<UpgradeInfo> upgrade_info;			// 各ユーザーのレベルに応じた最新パラメータ
        public List<RaidInfo> raid_info;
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
        /// <summary>
        /// RaidInfo gives raid_hp against raid_max_hp. For example, raid_hp 300 with raid_max_hp
        /// 1000 means 700 of the 1000 HP are gone.
        /// </summary>
        public class RaidInfo {
            public int level;
            public int raid_hp;
            public int raid_max_hp;
            public int raid_join_time;
        }
    }
}

// Raid(PVE)戦況取得リクエスト
public class APIRaidJsonReq : APIRequest {
    public int raid_id;		// 強襲ID
}

// 戦況取得レスポンス
public class APIRaidJsonRes : APIResponse {
    public List<Field> field;
    public class Field {
        /// <summary>
        /// The raid state arrives as a raw string together with boss_id, and the caller parses
        /// raid_json itself.
        /// </summary>
        public string raid_json;
        public int boss_id;
    }
}
