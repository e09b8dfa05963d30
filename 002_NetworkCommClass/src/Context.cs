/*
 * Declares request and response payloads for boosters, for buying coin, heart, items and seal, and
 * for price lists, teams and units, friends, events, gifts, gashapon, tutorials, migration,
 * support IDs, upgrades and raids. Each Req class extends APIRequest with the parameters to send.
 * Each Res class extends APIResponse and usually holds its data in a List<Field> of a nested Field
 * class. Classes with empty bodies add nothing to their base type. The types hold only public
 * fields, with no methods or shared state, and System is imported for the DateTime in
 * APIRaidAllRes.
 */
using System;
using System.Collections.Generic;

// ブースター シール使用
public class APIActiveBoosterReq : APIRequest {
    public int booster_id;
}

public class APIActiveBoosterRes : APIResponse {
    public List<Field> field;

    public class Field {
		/// <summary>
		/// The response reports the seal counts for both platforms, paid and free, together with a
		/// list of Booster entries, each a category and a remaining_time.
		/// </summary>
		public List<Player> player;
        public List<Booster> booster;

        public class Player {
            // 所持シール
            public int ios_seal;
            public int ios_seal_free;
            public int android_seal;
            public int android_seal_free;
            // ーー
        }

        public class Booster {
            public string category;
            /// <summary>
            /// This has the same shape as APIPlayerActiveBoosterRes.Field, but the two are separate
            /// types, so values must be copied field by field between them.
            /// </summary>
            public int remaining_time;
        }
    }
}

// ブースター一覧
public class APIBoosterAllReq : APIRequest {}

public class APIBoosterAllRes : APIResponse {
    public List<Field> field;

    /// <summary>
    /// Each listing entry pairs a booster id and category with a time_second duration and a seal
    /// cost.
    /// </summary>
    public class Field {
        public int id;
        public string category;
        public int time_second;
        public int seal;
    }
}
// おコイン買う
public class APIBuyCoinReq : APIRequest {

    public int coin_id;		// おコインID
}

/// <summary>
/// Buying coin returns both coin balances and all four seal balances in one flat Field, not split
/// into nested lists.
/// </summary>
public class APIBuyCoinRes : APIResponse {

    public List<Field> field;

    public class Field {
        public int coin_id;
        public int coin;
        public int coin_free;
        // 所持シール
        public int ios_seal;
        public int ios_seal_free;
        public int android_seal;
        public int android_seal_free;
        // ーー
    }
}
// 体力購入リクエスト
public class APIBuyHeartReq : APIRequest {

	/// <summary>
	/// heart_type is a string sent alongside the int heart_id, and the response echoes both.
	/// </summary>
	public string heart_type;
    public int heart_id;				// 体力ID
}

public class APIBuyHeartRes : APIResponse {
	public List<Field> field;

    /// <summary>
    /// The response reports both heart and raid_heart, plus the four seal counts.
    /// </summary>
    public class Field {
        public int heart_id;			//　体力ID
		public string heart_type;		// 種別
        public int heart;				// 所持スタミナ
		public int raid_heart;			// 所持Raid体力
        // 所持シール
        public int ios_seal;
        public int ios_seal_free;
        public int android_seal;
        public int android_seal_free;
        // ーー
    }
}
// アイテム購入
public class APIItemBuyReq : APIRequest {

	public int item_id;
	/// <summary>
	/// count is how many of the item to buy in one request, while Item.count in the response is a
	/// held count.
	/// </summary>
	public int count;
}

public class APIItemBuyRes : APIResponse {

	public List<Field> field;

	public class Field {

		// 通貨情報
		public List<Player> player;

		/// <summary>
		/// item is a list, so one purchase can report several entries, each with an item_id and a
		/// held count.
		/// </summary>
		public List<Item> item;
		
		// アイテム情報
		public class Item {
			public int item_id;					// アイテムID
			public int count;					// アイテムの所持数
		}
		
		// 通貨情報
		public class Player {
	        public int coin;
	        public int coin_free;
		}
	}
}
// シール購入
public class APIBuySealReq : APIRequest {

    /// <summary>
    /// product_id, order_info and signature are plain strings that this class neither checks nor
    /// parses.
    /// </summary>
    public string product_id;
    public string order_info;
    public string signature;
}

public class APIBuySealRes : APIResponse {

    public List<Field> field;

    public class Field {
        public string product_type;
        // 所持シール
        public int ios_seal;
        public int ios_seal_free;
        public int android_seal;
        public int android_seal_free;
        // ーー
		public int monthly_ticket_remaining_time;
    }
}
// おコイン価格一覧
// Req : リクエストパラメータ
public class APICoinPriceAllReq : APIRequest {}

// おコイン価格一覧
// Res : レスポンスパラメータ
public class APICoinPriceAllRes : APIResponse {

    public List<Field> field;

    /// <summary>
    /// coin and extra_coin are reported as separate ints next to the seal price.
    /// </summary>
    public class Field {
        public int id;
        public int coin;
        public int extra_coin;
        public int seal;
    }
}
// 現在の編成情報
// Req : リクエストパラメータ
public class APICurrentTeamUnitReq : APIRequest {

    public string target_player_id;		// 情報の取得対象となるプレイヤーのID
}

// 現在の編成情報
// Res : レスポンスパラメータ
public class APICurrentTeamUnitRes : APIResponse {

    /// <summary>
    /// Each entry has only level, unit_id and sc_count, with no unique unit ID.
    /// </summary>
    public List<Field> field;

    public class Field {
        public int level;			// ユニットの現在レベル
        public int unit_id;			// ユニットの種別ID
        public int sc_count;		// 進化状態
    }
}
// 全てのイベント
// Req : リクエストパラメータ
public class APIEventAllReq : APIRequest {}

// 全てのイベント
// Res : レスポンスパラメータ
public class APIEventAllRes : APIResponse {

	public List<Field> field;
	
	/// <summary>
	/// Each event entry is just an id, an int value and a title.
	/// </summary>
	public class Field {
		public int id;
		public int value;
		public string title;
	}
}
// フレンド申請・承認要求への認可
// Req : リクエストパラメータ
public class APIFriendAnswerReq : APIRequest {

    public string friend_id;		// フレンドリクエストの相手
    public int answer;				// 認可（0．承認拒否、1.承認)
}

//　フレンド申請・承認要求への認可
// Res : レスポンスパラメータ
public class APIFriendAnswerRes : APIResponse {}
// フレンド解除
// Req : リクエストパラメータ
public class APIFriendDeleteReq : APIRequest {

    public string friend_id;		// 解除するフレンド相手
}

// フレンド解除
// Res : レスポンスパラメータ
public class APIFriendDeleteRes : APIResponse {}
// フレンド申請受注 全件取得
// Req : リクエストパラメータ
public class APIFriendRequestReceiveAllReq : APIRequest {}

// フレンド申請受注 全件取得
// Res : レスポンスパラメータ
public class APIFriendRequestReceiveAllRes : APIResponse {
	
    public List<Field> field;
	
    /// <summary>
    /// Each pending request carries the sender's player_id and fb_id together with level, nick,
    /// stage_id and profile_unit_id.
    /// </summary>
    public class Field {
        public string player_id;		// プレイヤーID
        public string fb_id;			// facebookID
        public int level;				// レベル
        public string nick;				// 名前
        public int stage_id;			// 到達ステージ番号
        public int profile_unit_id;		// プロフィールユニットのID
    }
}

// フレンド申請リクエスト
// Req : リクエストパラメータ

public class APIFriendRequestReq : APIRequest {
    public string target;				// フレンド申請する相手（フレンドコードまたはプレイヤーのID）対象のID
    public int request_type;			// フレンド申請に使用するID種別（1.フレンドコード 2.プレイヤーのID
    /// <summary>
    /// The enum mirrors request_type's values but is not that field's type, so callers cast, as in
    /// (int)Type.ID. ID equals 2 because it follows CODE = 1 without its own value.
    /// </summary>
    public enum Type {
        CODE = 1,
        ID,
    }
}

// フレンド申請リクエスト
// Res : レスポンスパラメータ
public class APIFriendRequestRes : APIResponse {

	public List<Field> field;
	
	public class Field {
        public string nick;			//　フレンド申請した相手の名前
	}
}
//　体力価格一覧
// Req : リクエストパラメータ
public class APIHeartPriceAllReq : APIRequest {}

// 体力価格一覧
// Res : レスポンスパラメータ
public class APIHeartPriceAllRes : APIResponse {

    public List<Field> field;

    /// <summary>
    /// A price entry adds heart plus extra_heart for its seal cost. For example, heart 5,
    /// extra_heart 2 and seal 10 give 7 heart for 10 seal.
    /// </summary>
    public class Field {
        public int id;				// 体力価格のID
        public int heart;			// 追加される体力量
        public int extra_heart;		// 追加ボーナス体力量
        public int seal;			// 必要なシール数
    }
}
// お助けフレンド一覧
// Req : リクエストパラメータ
public class APIHelperReq : APIRequest {}

// お助けフレンド一覧
// Res : レスポンスパラメータ

public class APIHelperRes : APIResponse {

    public List<Field> field;

    /// <summary>
    /// Each helper's player_id is the kind of value that the battle start requests send as
    /// select_friend_id.
    /// </summary>
    public class Field {
        public string player_id;
        public string nick;
        public int level;
		public int profile_unit_id;
    }
}
// 所持ブースター一覧
// Req : リクエストパラメータ
public class APIPlayerActiveBoosterReq : APIRequest {}

// 所持ブースター一覧
// Res : レスポンスパラメータ
public class APIPlayerActiveBoosterRes : APIResponse {

    public List<Field> field;

    /// <summary>
    /// This has the same category and remaining_time shape as APIActiveBoosterRes.Field.Booster but
    /// is declared separately.
    /// </summary>
    public class Field {
        public string category;
        public int remaining_time;
    }
}

// プレイヤーのFacebook登録
// Req : リクエストパラメータ
public class APIPlayerFacebookRegistReq : APIRequest {

    /// <summary>
    /// facebook_id is sent as a string, and the response adds nothing to APIResponse.
    /// </summary>
    public string facebook_id;
}

// プレイヤーのFacebook登録の結果
// Rec : レスポンスパラメータ
public class APIPlayerFacebookRegistRes : APIResponse {}
// プレイヤー体力回復時間
// Req : リクエストパラメータ
public class APIPlayerHeartReq : APIRequest {}

// プレイヤー体力回復時間
// Res : レスポンスパラメータ
public class APIPlayerHeartRes : APIResponse {
    public List<Field> field;
    /// <summary>
    /// Each heart pool comes with its own countdown. For example, heart 3 with next_recovery_sec
    /// 120 means the next recovery comes in 120 seconds.
    /// </summary>
    public class Field {
		public int heart;					// 体力
		public int next_recovery_sec;		// 次回回復までの秒数
		public int raid_heart;				// Raid体力
		public int raid_next_recovery_sec;	// Raid体力回復までの秒数
    }
}

// チュートリアル進行
// Req : リクエストパラメータ
public class APIProgressTutorialStepReq : APIRequest {
    /// <summary>
    /// The request sends an int step, and the response returns a step along with a reward list.
    /// </summary>
    public int step;
}

// チュートリアル進行
// Res : レスポンスパラメータ
public class APIProgressTutorialStepRes : APIResponse {
    public List<Field> field;

    public class Field {
        public List<NetworkCommClass.Reward> reward;
        public int step;
    }
}

// シール商品一覧
// Req : リクエストパラメータ
public class APISealProductAllReq : APIRequest {
    /// <summary>
    /// product_type is the only parameter, and each returned product also carries its own
    /// product_type.
    /// </summary>
    public string product_type;
}

// シール商品一覧
// Res : レスポンスパラメータ
public class APISealProductAllRes : APIResponse {
    public List<Field> field;

    public class Field {
        public string product_id;
        public string product_type;
        public int seal;
        /// <summary>
        /// seal and extra_seal are separate ints for each product, as in the coin and heart price
        /// lists.
        /// </summary>
        public int extra_seal;
    }
}

// アップグレード一覧
// Req : リクエストパラメータ
public class APIUpgradeAllReq : APIRequest {}

// アップグレード一覧
// Res : レスポンスパラメータ
public class APIUpgradeAllRes : APIResponse {
    public List<Field> field;

    public class Field {
        public int level;
        /// <summary>
        /// Here sigen_speed is an int, while the battle start responses carry it as a float;
        /// missile_pw appears only in this list.
        /// </summary>
        public int sigen_speed;
        public int sigen_min;
        public int sigen_max;
        public int tower_hp;
        public int missile_pw;
    }
}

// 広告報酬
// Req : リクエストパラメータ
public class APIAdRewardReq : APIRequest {
    /// <summary>
    /// app_id is the only parameter, and the response adds nothing to APIResponse.
    /// </summary>
    public string app_id;
}

// 広告報酬
// Res : レスポンスパラメータ
public class APIAdRewardRes : APIResponse {}

// GCM ID登録
// Req : リクエストパラメータ
public class APIGcmIdRegistReq : APIRequest {
    /// <summary>
    /// gcm_id is sent as a string, and APIGcmProjectNumberRes returns project_number, also as a
    /// string.
    /// </summary>
    public string gcm_id;
}

// GCM ID登録
// Res : レスポンスパラメータ
public class APIGcmIdRegistRes : APIResponse {}

// GCMプロジェクト番号取得
// Req : リクエストパラメータ
public class APIGcmProjectNumberReq : APIRequest {}

// GCMプロジェクト番号取得
// Res : レスポンスパラメータ
public class APIGcmProjectNumberRes : APIResponse {
    public List<Field> field;

    public class Field {
        public string project_number;
    }
}

// データ引き継ぎ
// Req : リクエストパラメータ
public class APIMigrationReq : APIRequest {
    /// <summary>
    /// APIPreviewMigrationReq takes the same support_id and support_pwd pair and returns an account
    /// summary, while APIMigrationRes returns nothing beyond its base.
    /// </summary>
    public string support_id;
    public string support_pwd;
}

// データ引き継ぎ
// Res : レスポンスパラメータ
public class APIMigrationRes : APIResponse {}

// データ引き継ぎ確認
// Req : リクエストパラメータ
public class APIPreviewMigrationReq : APIRequest {
    public string support_id;
    public string support_pwd;
}

// データ引き継ぎ確認
// Res : レスポンスパラメータ
public class APIPreviewMigrationRes : APIResponse {
    public List<Field> field;

    public class Field {
        public int level;
        public string nick;
        // 所持シール
        public int ios_seal;
        public int ios_seal_free;
        public int android_seal;
        public int android_seal_free;
        // ーー
        public int coin;
        public int coin_free;
        /// <summary>
        /// platform is a string reported beside the seal counts for both platforms.
        /// </summary>
        public string platform;
    }
}

// プロモーションコード
// Req : リクエストパラメータ
public class APIPromotionCodeReq : APIRequest {
    /// <summary>
    /// Rewards for the code come back as a list of NetworkCommClass.Reward.
    /// </summary>
    public string code;
}

// プロモーションコード
// Res : レスポンスパラメータ
public class APIPromotionCodeRes : APIResponse {
    public List<Field> field;

    public class Field {
        public List<NetworkCommClass.Reward> reward;
    }
}

// サーバー時刻取得
// Req : リクエストパラメータ
public class APIServerTimeReq : APIRequest {}

// サーバー時刻取得
// Res : レスポンスパラメータ
public class APIServerTimeRes : APIResponse {
    public List<Field> field;

    /// <summary>
    /// The time comes back only as separate year, month and day ints, with no time of day.
    /// </summary>
    public class Field {
        public int year;
        public int month;
        public int day;
    }
}

// サポートID取得
// Req : リクエストパラメータ
public class APISupportIdReq : APIRequest {}

// サポートID取得
// Res : レスポンスパラメータ
public class APISupportIdRes : APIResponse {
    public List<Field> field;

    public class Field {
        public string support_id;
    }
}

// サポート情報取得
// Req : リクエストパラメータ
public class APISupportInfoReq : APIRequest {}

// サポート情報取得
// Res : レスポンスパラメータ
public class APISupportInfoRes : APIResponse {
    public List<Field> field;

    /// <summary>
    /// APISupportIdRes returns only support_id, while this response returns it together with
    /// support_pwd.
    /// </summary>
    public class Field {
        public string support_id;
        public string support_pwd;
    }
}

// コレクション報酬
// Req : リクエストパラメータ
public class APICollectionRewardReq : APIRequest {
    public int collection_id;
}

// コレクション報酬
// Res : レスポンスパラメータ
public class APICollectionRewardRes : APIResponse {
    public List<Field> field;

    /// <summary>
    /// The response echoes collection_id along with its reward list.
    /// </summary>
    public class Field {
        public int collection_id;
        public List<NetworkCommClass.Reward> reward;
    }
}

// イベントステージ一覧
// Req : リクエストパラメータ
public class APIEventStageAllReq : APIRequest {}

// イベントステージ一覧
// Res : レスポンスパラメータ
public class APIEventStageAllRes : APIResponse {
    public List<Field> field;

    public class Field {
        public int event_id;
        public string event_name;
        public string event_image_url;
    }
}

// イベントステージ詳細
// Req : リクエストパラメータ
public class APIEventStageDetailReq : APIRequest {
    public int event_id;
}

// イベントステージ詳細
// Res : レスポンスパラメータ
public class APIEventStageDetailRes : APIResponse {
    public List<Field> field;

    public class Field {
        /// <summary>
        /// step_info and detail_info are separate lists, and every entry in each repeats event_id.
        /// </summary>
        public List<StepInfo> step_info;
        public List<DetailInfo> detail_info;

        public class StepInfo {
            public int event_id;
            public int step_id;
            public string image_url;
        }

        public class DetailInfo {
            public int event_id;
            public string event_link;
            public string detail_image_url;
            public string event_name;
            public string event_image_url;
        }
    }
}

// ガシャポン一覧
// Req : リクエストパラメータ
public class APIGashaponAllReq : APIRequest {}

// ガシャポン一覧
// Res : レスポンスパラメータ
public class APIGashaponAllRes : APIResponse {
    public List<Field> field;

    public class Field {
        /// <summary>
        /// list holds the GashInfo entries, and event_list is a separate list of ints.
        /// </summary>
        public List<GashInfo> list;
        public List<int> event_list;

        public class GashInfo {
            public int id;
            public string name;
            /// <summary>
            /// Each GashInfo lists both a coin price and a seal price, along with a count.
            /// </summary>
            public int coin;
            public int seal;
            public int count;
            public string description;
            public string image_url;
        }
    }
}

// ガシャポン排出確率
// Req : リクエストパラメータ
public class APIGashaponProbabilityReq : APIRequest {
    public int gashapon_id;
}

// ガシャポン排出確率
// Res : レスポンスパラメータ
public class APIGashaponProbabilityRes : APIResponse {
    public List<Field> field;

    public class Field {
        public int count;
        /// <summary>
        /// rate is a double, the only floating-point field in the gashapon types.
        /// </summary>
        public double rate;
        public int rarity;
    }
}

// ガシャポン実行
// Req : リクエストパラメータ
public class APIGashaponReq : APIRequest {
    public int gashapon_id;
}

// ガシャポン実行
// Res : レスポンスパラメータ
public class APIGashaponRes : APIResponse {
    public List<Field> field;

    public class Field {
        public List<Player> player;
        /// <summary>
        /// The result list is named gashpon, and each Gashapon entry has a long unit_unique_id plus
        /// unit_id and level.
        /// </summary>
        public List<Gashapon> gashpon;

        public class Player {
            // 所持シール
            public int ios_seal;
            public int ios_seal_free;
            public int android_seal;
            public int android_seal_free;
            // ーー
            public int coin;
            public int coin_free;
        }

        public class Gashapon {
            public long unit_unique_id;
            public int unit_id;
            public int level;
        }
    }
}

// プレゼント一覧
// Req : リクエストパラメータ
public class APIGiftAllReq : APIRequest {}

// プレゼント一覧
// Res : レスポンスパラメータ
public class APIGiftAllRes : APIResponse {
    public List<Field> field;

    public class Field {
        /// <summary>
        /// id is a long, the same type that the delete and receive requests send as gift_id, and
        /// receive_date is an int.
        /// </summary>
        public long id;
        public string type;
        public int type_id;
        public int count;
        public string title;
        public int receive_date;
        public string message;
    }
}

// プレゼント削除
// Req : リクエストパラメータ
public class APIGiftDeleteMailReq : APIRequest {
    public long gift_id;
}

// プレゼント削除
// Res : レスポンスパラメータ
public class APIGiftDeleteMailRes : APIResponse {}

// プレゼント受取
// Req : リクエストパラメータ
public class APIGiftReceiveReq : APIRequest {
    public long gift_id;
}

// プレゼント受取
// Res : レスポンスパラメータ
public class APIGiftReceiveRes : APIResponse {
    public List<Field> field;

    public class Field {
        public int gift_id;
        public List<NetworkCommClass.Reward> reward;
    }
}

// Facebookフレンド取得
// Req : リクエストパラメータ
public class APIPlayerFaceookFriendReq : APIRequest {
    /// <summary>
    /// The list of string IDs starts empty, so a request with none added carries an empty list
    /// rather than null.
    /// </summary>
    public List<string> facebook_friend_id_list = new List<string>();
}

// Facebookフレンド取得
// Res : レスポンスパラメータ
public class APIPlayerFaceookFriendRes : APIResponse {
    public List<Field> field;

    public class Field {
        public string player_id;
        public int level;
        public string nick;
        public string fb_id;
    }
}

// プロフィールユニット設定
// Req : リクエストパラメータ
public class APIPlayerProfileUnitIdReq : APIRequest {
    public int profile_unit_id;
}

// プロフィールユニット設定
// Res : レスポンスパラメータ
public class APIPlayerProfileUnitIdRes : APIResponse {}

// 編成変更
// Req : リクエストパラメータ
public class APIPlayerTeamEditReq : APIRequest {
    public int team_id;
    /// <summary>
    /// The five slots are longs, like unit_unique_id elsewhere, and leader_slot is a separate int.
    /// </summary>
    public long slot1;
    public long slot2;
    public long slot3;
    public long slot4;
    public long slot5;
    public int leader_slot;
}

// 編成変更
// Res : レスポンスパラメータ
public class APIPlayerTeamEditRes : APIResponse {
    public List<Field> field;
    /// <summary>
    /// field and user_status share the Field type, so both carry only coin and coin_free.
    /// </summary>
    public List<Field> user_status;

    public class Field {
        public int coin;
        public int coin_free;
    }
}

// 研究所編成 進化・売却取得
// Req : リクエストパラメータ
public class APIPlayerUnitCompositionReq : APIRequest {
    public long base_unit;			// 対象ユニットのユニークID
    public long material_unit;		// 材料・売却のユニークID
}

// 研究所編成 進化・売却取得
// Res : レスポンスパラメータ
public class APIPlayerUnitCompositionRes : APIResponse {
    /// <summary>
    /// The response returns the resulting unit_info entries with unique id, exp, level and
    /// sc_count, plus the player's coin balances.
    /// </summary>
    public List<Field> field;

    public class Field {
        public List<UnitInfo> unit_info;
        public List<Player> player;

        /// <summary>
        /// This nested UnitInfo is separate from the UnitInfo used by APIUnitRes, and inside Field
        /// the name refers to this nested one.
        /// </summary>
        public class UnitInfo  {

            public long id;			// ユニークID
            public int unit_id;		// ユニットID
            public int exp;			// 経験値
            public int level;		// Lv
            public int sc_count;	// 進化回数
        }
        public class Player {
            public int coin;
            public int coin_free;
        }
    }
}
// 編成売却
// Req : リクエストパラメータ
public class APIPlayerUnitSellReq : APIRequest {

    public long unit_unique_id;		// 売却するユニットのユニークID
}

// 編成売却
// Res : レスポンスパラメータ
public class APIPlayerUnitSellRes : APIResponse {

    /// <summary>
    /// Selling returns only the updated coin and coin_free.
    /// </summary>
    public List<Field> field;

    public class Field {
        public int coin;
        public int coin_free;
    }
}
// アップグレード価格一覧
// Req : リクエストパラメータ
public class APIPlayerUpgradePriceAllReq : APIRequest {}

// アップグレード価格一覧
// Res : レスポンスパラメータ
public class APIPlayerUpgradePriceAllRes : APIResponse {

    public List<Field> field;

    public class Field {
        public int cost;		// アップグレードを購入する際に必要となる金額
        public int level;		// アップグレードしたいレベル
    }
}
// アップグレード
// Req : リクエストパラメータ
public class APIPlayerUpgradeReq : APIRequest {

    public string upgrade_type;			// アップグレードのタイプ
}

// アップグレード
// Res : レスポンスパラメータ
public class APIPlayerUpgradeRes : APIResponse {

    public List<Field> field;

    /// <summary>
    /// The response echoes the upgrade type and the level after the upgrade, together with
    /// player_id and the coin balances.
    /// </summary>
    public class Field {
        public string player_id;
        public string type;				// アップグレードの種別
        public int level;				// アップグレード後のレベル
        public int coin;
        public int coin_free;
    }
}
// Raidイベント一覧
// Req : リクエストパラメータ
public class APIRaidAllReq : APIRequest {}

// Raidイベント全件取得
// Res : レスポンスパラメータ
public class APIRaidAllRes : APIResponse {

    public List<Field> field;

    /// <summary>
    /// raid_id is an int and raid_uuid a string: APIRaidJsonReq uses the int, while
    /// APIRaidBattleStartReq and APIRaidRecordReq use the string.
    /// </summary>
    public class Field {
        public int raid_id;
        public string raid_uuid;
        public string player_id;
        public int boss_id;
        public int level;
        public int raid_hp;				// Raid残りHP
        public int raid_max_hp;			// RaidMaxHP
        public string finder_player_id;			// 発見者のID
        public long remain_time;				// Raid討伐可能時間
        public long rejoin_remain_time;			// Raid再参加可能時間
        public string status;
        public string join_player_nickname;
        /// <summary>
        /// remain_time and rejoin_remain_time are longs, but join_remain_time is an int.
        /// </summary>
        public int join_remain_time;
        public int join_player_profile_unit_id;
        /// <summary>
        /// timeStamp is the only DateTime field and the only camelCase name in this file.
        /// </summary>
        public DateTime timeStamp;
	}
}

//Raidランキング取得
// Req : リクエストパラメータ
public class APIRaidRecordReq : APIRequest {
    public string raid_uuid;		// RaidのID
}

// Raidランキング取得
// Res : レスポンスパラメータ
public class APIRaidRecordRes : APIResponse {

    public List<Field> field;

    /// <summary>
    /// Each ranking row pairs a player's nick, level and score with that player's rank.
    /// </summary>
    public class Field {
        public string player_id;
        public string nick;					// プレイヤー名
        public int level;					// レベル
        public int score;					// スコア
        public int rank;					// ランキング順位
    }
}

//Raid報酬獲得
// Req : リクエストパラメータ
public class APIRaidRewardReq : APIRequest {
    public int level;			// クリア時のレベル
}
