using System.Collections.Generic;
using Xunit;

// The player-state rules that the shops, team edit, combine, battle and friend jobs rest on, fed the
// way the loading steps and the jobs' responses feed them.
public class UserInfoManagerTests
{
	static UserInfoManager Fresh()
	{
		Host.Fresh();
		return Singleton<UserInfoManager>.Instance;
	}

	static PlayerUnitData Unit(long uniqueId, int unitId)
	{
		return new PlayerUnitData(uniqueId, unitId, 0, 1, 0);
	}

	static PlayerTeamData Team(int teamId, params long[] slots)
	{
		PlayerTeamData team = new PlayerTeamData();
		team.teamId = teamId;
		for (int i = 0; i < slots.Length; i++) team.SetTeamUnit(i, slots[i]);
		team.SetLeaderSlot(0);
		return team;
	}

	[Fact]
	public void TotalsAddPaidAndFree()
	{
		UserInfoManager user = Fresh();
		// As a purchase answer sets them.
		user.Coin = 120;
		user.FreeCoin = 30;
		user.Seal = 5;
		user.FreeSeal = 7;
		Assert.Equal(150, user.TotalCoin);
		Assert.Equal(12, user.TotalSeal);

		user.FreeSeal = 0;
		Assert.Equal(5, user.TotalSeal);
	}

	[Fact]
	public void AUnitInAnyTeamIsEquipped()
	{
		UserInfoManager user = Fresh();
		PlayerUnitData leader = Unit(11, 101), second = Unit(12, 102), spare = Unit(13, 103);
		user.AddUnit(leader, false);
		user.AddUnit(second, false);
		user.AddUnit(spare, false);
		user.AddMyTeam(Team(1, 11));
		user.AddMyTeam(Team(2, 0, 12));
		user.SetMyTeamIndex(0);

		Assert.True(user.IsEquipedUnit(leader));
		Assert.True(user.IsEquipedUnit(second));
		Assert.False(user.IsEquipedUnit(spare));

		// Team edit replaces the second team without the unit: it is free for combining again.
		user.SetMyTeam(1, Team(2, 13));
		Assert.False(user.IsEquipedUnit(second));
		Assert.True(user.IsEquipedUnit(spare));
	}

	[Fact]
	public void UnitsComeAndGoWhileTheCollectionRemembers()
	{
		UserInfoManager user = Fresh();
		// The loading step adds owned units without touching the collection, which comes from its own list.
		user.AddUnit(Unit(21, 201), false);
		user.AddUnitCollection(201);
		Assert.Equal(201, user.GetMyInventoryUnit(21).UnitId);
		Assert.True(user.CheckUnitCollection(201));

		// A gacha or gift unit enters the collection as well.
		user.AddUnit(Unit(22, 202), true);
		Assert.NotNull(user.GetMyInventoryUnit(22));
		Assert.True(user.CheckUnitCollection(202));
		Assert.False(user.CheckUnitCollection(203));

		// Selling or combining removes by unique id, even through another copy of the unit's data.
		user.RemoveUnit(Unit(22, 202));
		Assert.Null(user.GetMyInventoryUnit(22));
		Assert.NotNull(user.GetMyInventoryUnit(21));
		Assert.True(user.CheckUnitCollection(202));

		// The same unique id again replaces the unit (the answer after a combine).
		user.AddUnit(new PlayerUnitData(21, 201, 50, 7, 0), false);
		Assert.Equal(7, user.GetMyInventoryUnit(21).Level);
		Assert.Single(user.GetAllUnitList());
	}

	[Fact]
	public void ItemCountsFollowSetAddAndUse()
	{
		UserInfoManager user = Fresh();
		Assert.Equal(0, user.GetItemCount(Define.SkillItemIndex.METEO));

		user.SetItemsUser(Define.SkillItemIndex.METEO, 2);
		user.AddItemsUser(Define.SkillItemIndex.METEO, 3);
		user.AddItemsUser(Define.SkillItemIndex.FREEZE, 1);
		Assert.Equal(5, user.GetItemCount(Define.SkillItemIndex.METEO));
		Assert.Equal(1, user.GetItemCount(Define.SkillItemIndex.FREEZE));

		// A battle use takes one; it never goes below zero; a shop answer sets the count outright.
		user.UseItem(Define.SkillItemIndex.FREEZE);
		user.UseItem(Define.SkillItemIndex.FREEZE);
		Assert.Equal(0, user.GetItemCount(Define.SkillItemIndex.FREEZE));
		user.SetItemsUser(Define.SkillItemIndex.METEO, 1);
		Assert.Equal(1, user.GetItemCount(Define.SkillItemIndex.METEO));
	}

	[Fact]
	public void FriendsAreFoundAndRemovedByPlayerId()
	{
		UserInfoManager user = Fresh();
		List<FriendInfo> friends = new List<FriendInfo>();
		foreach (string id in new[] { "p100", "p200" })
		{
			FriendInfo info = new FriendInfo();
			info.friendId_ = id;
			info.nickname_ = "nick " + id;
			friends.Add(info);
		}
		user.SetFriendList(friends);

		Assert.True(user.IsFriend("p200"));
		Assert.False(user.IsFriend("p300"));
		Assert.Equal("nick p200", user.GetFriendInfo("p200").nickname_);
		Assert.Null(user.GetFriendInfo("p300"));

		user.RemoveFriend("p100");
		user.RemoveFriend("p300");
		Assert.False(user.IsFriend("p100"));
		Assert.True(user.IsFriend("p200"));
		Assert.Single(user.GetFriendList());
	}
}
