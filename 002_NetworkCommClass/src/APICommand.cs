/// <summary>
/// Defines named string constants, each a lowercase snake_case segment ending in a slash, so other
/// code can refer to a segment by name instead of repeating the literal. The class holds no state
/// and has no methods. Because every member is const, C# copies each value into any caller when
/// that caller is compiled, so a changed value only reaches code that is recompiled against this
/// class.
/// </summary>
public class APICommand
{
	/// <summary>
	/// Like every value here, this ends in a slash, so joining a segment onto a base that ends in a
	/// slash yields one separator between parts.
	/// </summary>
	public const string DESTINATION = "destination/";

	public const string PLAYER_LOGIN = "player_login/";

	/// <summary>
	/// The value uses the same word as the name; renaming the constant keeps the string the same,
	/// but editing the string changes what every reference reads.
	/// </summary>
	public const string PLAYER_REGIST = "player_regist/";

	public const string SC_COMM_VALUE = "sc_comm_value/";

	public const string UNIT_ALL = "unit_all/";

	/// <summary>
	/// The trailing slash means "unit/" is not a prefix of "unit_all/", so a prefix test cannot
	/// confuse the two, although the bare words are prefixes of each other.
	/// </summary>
	public const string UNIT = "unit/";

	public const string PLAYER_EXP_ALL = "player_exp_all/";

	public const string PLAYER_STAGE_CLEAR_INFO = "player_stage_clear_info/";

	public const string UNIT_EXP_ALL = "unit_exp_all/";

	public const string UNIT_GROW_TYPE_VALUE_ALL = "unit_grow_type_value_all/";

	public const string ITEM_ALL = "item_all/";

	public const string PLAYER_UNIT_ALL = "player_unit_all/";

	public const string PLAYER_UNIT = "player_unit/";

	public const string PLAYER_TEAM_ALL = "player_team_all/";

	public const string PLAYER_TEAM_EDIT = "player_team_edit/";

	public const string PLAYER_ITEM_ALL = "player_item_all/";

	public const string UNIT_SELL_PRICE_ALL = "unit_sell_price_all/";

	public const string COMPOSITION_RARE_EXP_ALL = "composition_rare_exp_all/";

	public const string COMPOSITION_SC_PERCENT_ALL = "composition_sc_percent_all/";

	public const string PLAYER_FACEBOOK_ID_REGIST = "player_facebook_id_regist/";

	public const string PLAYER_FACEBOOK_FRIEND = "player_facebook_friend/";

	public const string FRIEND_ALL = "friend_all/";

	public const string UNIT_LEADER_SKILL_ALL = "unit_leader_skill_all/";

	public const string COLLECTION_ALL = "collection_all/";

	public const string COLLECTION_REWARD = "collection_reward/";

	public const string STAGE_STATE_ALL = "stage_state_all/";

	public const string REMAIN_MINIGAME_COIN = "remain_minigame_coin/";

	public const string GAIN_MINIGAME_COIN = "gain_minigame_coin/";

	public const string PROGRESS_TUTORIAL_STEP = "progress_tutorial_step/";

	/// <summary>
	/// This value and ACTIVE_BOOSTER below are different strings; one carries a player_ prefix and
	/// the other does not.
	/// </summary>
	public const string PLAYER_ACTIVE_BOOSTER = "player_active_booster/";

	public const string PLAYER_HEART = "player_heart/";

	public const string SEAL_PRODUCT_ALL = "seal_product_all/";

	public const string COIN_PRICE_ALL = "coin_price_all/";

	public const string HEART_PRICE_ALL = "heart_price_all/";

	public const string BOOSTER_ALL = "booster_all/";

	public const string UPGRADE_ALL = "upgrade_all/";

	public const string PLAYER_UNIT_SELL = "player_unit_sell/";

	public const string PLAYER_UNIT_COMPOSITION = "player_unit_composition/";

	public const string BUY_SEAL = "buy_seal/";

	public const string BUY_COIN = "buy_coin/";

	public const string BUY_HEART = "buy_heart/";

	public const string BUY_ITEM = "buy_item/";

	public const string ACTIVE_BOOSTER = "active_booster/";

	public const string UPGRADE_PRICE_ALL = "upgrade_price_all/";

	public const string PLAYER_UPGRADE = "player_upgrade/";

	public const string PLAYER_UPGRADE_LEVEL_ALL = "player_upgrade_level_all/";

	public const string PLAYER_TREASURE_ALL = "player_treasure_all/";

	public const string TREASURE_ALL = "treasure_all/";

	/// <summary>
	/// The value reads treasure_find_position, which is not the spelling of the constant's name;
	/// callers get the value, so renaming the constant would not change the string.
	/// </summary>
	public const string TREASURE_FINE_POSITION = "treasure_find_position/";

	public const string FRIEND_REQUEST = "friend_request/";

	public const string FRIEND_ANSWER = "friend_answer/";

	public const string FRIEND_REQUEST_RECEIVE_ALL = "friend_request_receive_all/";

	public const string FRIEND_DELETE = "friend_delete/";

	public const string HELPER = "helper/";

	public const string PLAYER_DAILY_BONUS = "player_daily_bonus/";

	public const string DAILY_BONUS_ALL = "daily_bonus_all/";

	public const string PARTICULAR_LOGIN_REWARD = "particular_login_reward/";

	public const string MONTHLY_TICKET_REWARD = "monthly_ticket_reward/";

	public const string NOTICE_ALL = "notice_all/";

	public const string CURRENT_TEAM_UNIT = "current_team_unit/";

	public const string PLAYER_PROFILE_UNIT_ID = "player_profile_unit_id/";

	public const string GASHAPON = "gashapon/";

	public const string GASHAPON_ALL = "gashapon_all/";

	public const string GASHAPON_PROBABILITY = "gashapon_probability/";

	public const string STAGE_REWARD = "stage_reward/";

	public const string STAGE_JSON = "stage_json/";

	public const string STAGE_BATTLE_START = "stage_battle_start/";

	public const string STAGE_BATTLE_END = "stage_battle_end/";

	/// <summary>
	/// The value leaves out the word battle that appears in the name; the same holds for
	/// PVP_BATTLE_JSON below.
	/// </summary>
	public const string INFINITY_BATTLE_JSON = "infinity_json/";

	public const string INFINITY_BATTLE_START = "infinity_battle_start/";

	public const string INFINITY_BATTLE_END = "infinity_battle_end/";

	public const string INFINITY_SCORE_ALL = "infinity_score_all/";

	public const string PVP_BATTLE_JSON = "pvp_json/";

	public const string PVP_BATTLE_START = "pvp_battle_start/";

	public const string PVP_BATTLE_END = "pvp_battle_end/";

	public const string EVENT_STAGE_ALL = "event_stage_all/";

	public const string EVENT_STAGE_DETAIL = "event_stage_detail/";

	public const string EVENT_STAGE_JSON = "event_stage_json/";

	public const string EVENT_BATTLE_START = "event_battle_start/";

	public const string EVENT_BATTLE_END = "event_battle_end/";

	public const string EVENT_STAGE_REWARD = "event_stage_reward/";

	public const string EVENT_STAGE_CONTINUE = "event_stage_continue/";

	/// <summary>
	/// This value and EVENT_STAGE_CONTINUE above are different strings; the event form has an extra
	/// event_ prefix.
	/// </summary>
	public const string STAGE_CONTINUE = "stage_continue/";

	public const string CLEAR_STAGE_BATTLE = "clear_stage_battle/";

	public const string RAID_ALL = "raid_all/";

	public const string RAID_RECORD = "raid_record/";

	public const string RAID_REWARD = "raid_reward/";

	public const string RAID_JSON = "raid_json/";

	public const string RAID_BATTLE_START = "raid_battle_start/";

	public const string RAID_BATTLE_END = "raid_battle_end/";

	/// <summary>
	/// The words in the value come in a different order from the name, so a search for the value
	/// text will not find it by the constant name.
	/// </summary>
	public const string RAID_CHECK_TIME = "check_raid_time/";

	public const string GIFT_ALL = "gift_all/";

	public const string GIFT_RECEIVE = "gift_receive/";

	public const string GIFT_DELETE_MAIL = "gift_delete_mail/";

	public const string SUPPORT_INFO = "support_info/";

	public const string SUPPORT_ID = "support_id/";

	public const string PREVIEW_MIGRATION = "preview_migration/";

	public const string MIGRATION = "migration/";

	public const string SERVER_TIME = "server_time/";

	public const string PROMOTION_CODE = "promotion_code/";

	/// <summary>
	/// The value is spelled assetbundle_all, which differs from the constant's name;
	/// ASSETBUNDLE_UPDATE below spells the same prefix another way in its name while both values
	/// share assetbundle.
	/// </summary>
	public const string ASEETBUNDLE_ALL = "assetbundle_all/";

	public const string FORCE_DISCONNECT = "force_disconnect/";

	public const string EVENT_ALL = "event_all/";

	public const string AD_REWARD = "ad_reward/";

	public const string GCM_PROJECT_NUMBER = "gcm_project_number/";

	public const string GCM_ID_REGIST = "gcm_id_regist/";

	/// <summary>
	/// As with every constant in this class, changing this value only affects code compiled
	/// afterwards, since const values are copied into callers.
	/// </summary>
	public const string ASSETBUNDLE_UPDATE = "assetbundle_update/";
}
