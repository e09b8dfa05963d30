/*
 * Event battle end response as a field list; each Field carries player, unit, reward, extra bonus
 * and level-up lists like the other battle results, plus event_id, step_id and promotion_code
 * lists.
 */
using System.Collections.Generic;
using NetworkCommClass;

public class APIEventBattleEndRes : APIResponse
{
	public class Field
	{
		public List<BattleResult.Player> player;
		public List<BattleResult.Unit> unit;
		public List<Reward> reward;
		public List<Reward> extra_bonus;

		public List<int> event_id;
		public List<int> step_id;

		public List<LevelupReward> levelup_reward;
		public List<int> battle_result;

		public List<string> promotion_code;
	}
    public List<Field> field;
}
