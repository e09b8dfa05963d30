/*
 * Shared static game values: fields with initializers start at those values, while the rest have
 * none and read 0 until assigned; all of them are writable from anywhere.
 */
using UnityEngine;

public class ScCommValuse
{
	// 上限
	public static int maxLimitFriendCount	= 40;
	public static int maxLimitFriendRequestCount = 100;
	public static int maxLimitUnitCount		= 200;

	public static int clearTicketNormalCount	= 1;
	public static int clearTicketHardCount		= 2;
	public static int clearTicketVeryHardCount	= 3;
	
	// 最大値
	public static int maxLimitclearTicketCount	= 10;
	
	// 最終クリアステージID
	public static int lastStage_;
	public static int lastMapArea_;
	
	// 開放の必要レベル
	public static int minRaidLevel_;
	public static int minInfinityLevel_;
	public static int minPvpLevel_;	
	
	// プレゼント系保存日数
	public static int giftStorageDay_;
	
	// 新規作成料金
	public static int newTeamPrice_;

	// ステージを途中でたてると出るシールの数
	public static int stageContinueSeal_;
}
