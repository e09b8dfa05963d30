// The game's missing Define, rewritten from its callers: a replacement.

/// <summary>
/// The game's shared enums and constants.
/// </summary>
public class Define
{
	/// <summary>
	/// Build index of each scene; the opening scene is 0 and is never named.
	/// </summary>
	// Build indices: the code tests 3 (lobby), 4 (battle), 5 (team edit), 7 (combine), 9 (battle result)
	// and 10 (gacha shop) by number; the other scenes take the numbers left.
	public enum SceneIndex
	{
		TITLE_SCENE = 1,
		ENTRY_SCENE = 2,
		LOBBY_SCENE = 3,
		BATTLE_SCENE = 4,
		TEAM_EDIT_SCENE = 5,
		NOTICE_SCENE = 6,
		COMBINE_UNIT_SCENE = 7,
		BATTLE_LOBBY_SCENE = 8,
		BATTLE_RESULT_SCENE = 9,
		// Screens that SceneMoveButton / LobbyGameStartButton reach by an index set in the scene.
		GACHA_SHOP_SCENE = 10,
		BATTLE_LOADING_SCENE = 11,
		RAID_SCENE = 12,
		EVENT_STAGE_SCENE = 13,
		ENDLESS_BATTLE_LOBBY_SCENE = 14,
		PVP_BATTLE_LOBBY_SCENE = 15,
		GACHA_RESULT_SCENE = 16,
		FRIEND_SCENE = 17,
		UPGRADE_SCENE = 18,
		COLLECTION_SCENE = 19,
		TREASURE_SCENE = 20,
	}

	public enum BattleType
	{
		STAGE,
		RAID,
		EVENT,
		FRIEND_BATTLE,
		INFINITY_BATTLE,
	}

	public enum BattleHelpItemIndex
	{
	}

	// The numbers are the difficulty the server sends and the bg_stage_{n} textures use.
	public enum BattleDifficulty
	{
		NORMAL = 1,
		HARD,
		VERY_HARD,
	}

	// Item ids as the server sends them; each matches its battle_item_{n} sprite.
	public enum SkillItemIndex
	{
		SLOW = 1,
		METEO,
		FREEZE,
		TORNADO,
		INVINCIBLE,
	}

	public enum LeaderSkillType
	{
		MYTEAM_BUFF_ATTACK_POWER,
		MYTEAM_BUFF_ATTACK_RANGE,
		MYTEAM_BUFF_COOLTIME,
		MYTEAM_BUFF_CRITICAL_HIT,
		MYTEAM_BUFF_DROP_SIGEN,
		ENEMY_WEAKEN_FALLDOWN_DISTANCE,
		MYTEAM_BUFF_MOVESPEED,
		MYTEAM_BUFF_SIGEN,
		MYTEAM_BUFF_SPLASH_RANGE,
		MYTEAM_BUFF_STUN_TIME,
		ENEMY_WEAKEN_ATTACK_POWER,
		ENEMY_WEAKEN_CRITICAL_HIT,
		ENEMY_WEAKEN_MOVESPEED,
		ENEMY_WEAKEN_SPLASH_RANGE,
		ENEMY_WEAKEN_ATTACK_RANGE,
		ENEMY_WEAKEN_STUN_TIME,
		ACTIVE_ACTION_METEO,
		ACTIVE_ACTION_KAMEN,
		MAX_COUNT,
	}

	public enum PlayerType
	{
		PLAYER,
		NPC,
	}

	// Sent to the server as battle_result; the server answers 2 for a retire.
	public enum BattleResult
	{
		LOSE,
		WIN,
		RETIRE,
	}

	// EntryMain matches the names, lower-cased, with the server's types below NUM.
	public enum PlayerUpgradeType
	{
		SIGEN_MAX,
		SIGEN_SPEED,
		TOWER_HP,
		NUM,
	}

	public enum TreasureFuncType
	{
		UNIT_ATTACK_SPEED_UP,
		UNIT_COOL_TIME_DOWN,
		UNIT_HP_UP,
		UNIT_MOVE_SPEED_UP,
		UNIT_POWER_UP,
		UNIT_RANGE_UP,
	}

	/// <summary>
	/// Unit types (UnitInfo.type) that attack from range.
	/// </summary>
	public static class RangeProperty
	{
		public const int RANGE = 4;
		public const int SUPPORT_RANGE = 5;
	}

	public enum ResponseResult
	{
		SUCCESS = (int)ResponseCode.SUCCESS,
	}
}
