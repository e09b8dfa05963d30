/*
 * Infinity battle end response as a field list; each Field carries player, unit, reward, extra
 * bonus, level-up reward and battle result lists.
 */
using System.Collections.Generic;
using NetworkCommClass;

public class APIInfinityBattleEndRes : APIResponse
{
	public class Field
	{
		public List<BattleResult.Player> player;
		public List<BattleResult.Unit> unit;
		public List<Reward> reward;
		public List<Reward> extra_bonus;
		public List<LevelupReward> levelup_reward;
		public List<int> battle_result;
	}
	public List<Field> field;
}
