/*
 * Response for clearing a stage battle, shaped as a field list; each Field groups lists of
 * players, units, rewards, extra bonuses, level-up rewards, raid flags, battle results and
 * treasures.
 */
using System.Collections.Generic;
using NetworkCommClass;

public class APIClearStageBattleRes : APIResponse
{
	public class Field
	{
		public List<BattleResult.Player> player;
		public List<BattleResult.Unit> unit;
		public List<Reward> reward;
		public List<Reward> extra_bonus;
		public List<LevelupReward> levelup_reward;
		public List<int> is_raid;
		public List<int> battle_result;
		public List<BattleResult.Treasure> treasure;
	}
	public List<Field> field;
}
