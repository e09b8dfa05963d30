// Plain stand-in of the game's server: the result codes, the same numbers as the client's ResponseCode.
namespace GameServer
{
	public static class Code
	{
		public const int NO_RESULT_FIELD = -1;
		public const int SUCCESS = 0;
		public const int INVALID_PARAMETER = 1;
		public const int NG_MAINTENANCE = 2;
		public const int FAILURE = 11;
		public const int NOT_REGIST_PLAYER = 1101;
		public const int REGIST_INVALID_NICKNAME = 1102;
		public const int NOT_FOUND_PLAYER = 1103;
		public const int NO_HEART = 1201;
		public const int OVER_PLAYER_UNIT_COUNT = 1208;
		public const int INVALID_PROMOTION_CODE = 1222;
		public const int EXPIRED_PROMOTION_CODE = 1223;
		public const int USED_PROMOTION_CODE = 1224;
		public const int ALREADY_DAILY_BONUS = 1301;
		public const int EXPIRED_MONTHLY_TICKET = 1302;
		public const int ALREADY_GIVEN_MONTHLY = 1303;
		public const int ALREADY_TUTORIAL_REWARD = 1304;
		public const int ALREADY_FRIEND = 1401;
		public const int FAILED_FIND_PUBLIC_ID = 1402;
		public const int FAILED_FIND_FRIEND = 1403;
		public const int OVER_FRIEND_REQUEST_COUNT = 1406;
		public const int ALREADY_RAID_JOIN_PLAYER = 1501;
		public const int RAID_JOIN_COOLTIME = 1502;
		public const int EXPIRED_RAID_DISCOVERY = 1503;
		public const int USED_PROMOTION_KEY = 1610;
		public const int MAX_COIN = 1611;
		public const int MAX_SEAL = 1612;
		public const int FRIEND_REFUSE = 1613;
		public const int MAX_ACTIVE_BOOSTER = 1614;
		public const int MAX_HEART = 1615;
		public const int MAX_RAID_HEART = 1616;
		public const int MAX_ITEM = 1617;
		public const int MAX_CLEAR_TICKET = 1618;
		public const int INVALID_RECEIPT = 2001;
		public const int DUPLICATE_RECEIPT = 2002;
	}
}
