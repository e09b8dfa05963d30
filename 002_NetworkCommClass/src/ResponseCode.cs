// The game's missing ResponseCode, rewritten from its callers: a replacement.

/// <summary>
/// The result codes of the server protocol. SUCCESS, OK and NONE are the same success code.
/// NO_RESULT_FIELD is the -1 CommResponse starts with, and CommResponse sets FAILURE and CONNECTION_ERROR
/// itself; the numbers the screens compare with literally (1208, 16xx, 2001...) are the server's.
/// </summary>
public enum ResponseCode
{
	NO_RESULT_FIELD           = -1,
	SUCCESS                   = 0,
	OK                        = 0,
	NONE                      = 0,
	INVALID_PARAMETER         = 1,
	NG_MAINTENANCE            = 2,
	FAILURE                   = 11,	// the answer could not be decoded
	CONNECTION_ERROR          = 12,	// no answer

	NOT_REGIST_PLAYER         = 1101,
	REGIST_INVALID_NICKNAME   = 1102,
	NOT_FOUND_PLAYER          = 1103,

	NO_HEART                  = 1201,
	OVER_PLAYER_UNIT_COUNT    = 1208,
	INVALID_PROMOTION_CODE    = 1222,
	EXPIRED_PROMOTION_CODE    = 1223,
	USED_PROMOTION_CODE       = 1224,

	ALREADY_DAILY_BONUS       = 1301,
	EXPIRED_MONTHLY_TICKET    = 1302,
	ALREADY_GIVEN_MONTHLY     = 1303,
	ALREADY_TUTORIAL_REWARD   = 1304,

	ALREADY_FRIEND            = 1401,
	FAILED_FIND_PUBLIC_ID     = 1402,
	FAILED_FIND_FRIEND        = 1403,
	OVER_FRIEND_REQUEST_COUNT = 1406,

	ALREADY_RAID_JOIN_PLAYER  = 1501,
	RAID_JOIN_COOLTIME        = 1502,
	EXPIRED_RAID_DISCOVERY    = 1503,

	USED_PROMOTION_KEY        = 1610,
	MAX_COIN                  = 1611,
	MAX_SEAL                  = 1612,
	FRIEND_REFUSE             = 1613,
	MAX_ACTIVE_BOOSTER        = 1614,
	MAX_HEART                 = 1615,
	MAX_RAID_HEART            = 1616,
	MAX_ITEM                  = 1617,
	MAX_CLEAR_TICKET          = 1618,

	INVALID_RECEIPT           = 2001,
	DUPLICATE_RECEIPT         = 2002,
}
