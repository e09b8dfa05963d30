/*
 * Describes the result of a battle as nested classes: player counters, a level-up block, per-unit
 * progress, reward lists and treasure counts, plus the flags and ids of the battle. Reward is
 * declared outside BattleResult in the same namespace, so APIGainMinigameCoinRes also reuses it
 * for its reward list.
 */
using UnityEngine;
using System.Collections.Generic;


namespace NetworkCommClass
{
	public class BattleResult
	{
		public Player player;
		public LevelupReward levelup_reward;
		/// <summary>
		/// Per-unit exp, level and sc_count after the battle, keyed by the same long id the unit
		/// list uses.
		/// </summary>
		public List<Unit> unit;
		public List<Reward> reward;
		/// <summary>
		/// Uses the same Reward type as reward, kept as a separate list.
		/// </summary>
		public List<Reward> extra_bonus;
		public List<Treasure> treasure;
		
		/// <summary>
		/// battle_result and is_raid are ints rather than bools.
		/// </summary>
		public int battle_result;
		public int is_raid;
		public int stage_id;
		public int difficulty;
		public string promotion_code;

		public class Player
		{
			public int stage_id;
			public int heart;
			public int heart_recharge_time;
			public int raid_heart;
			public int raid_heart_recharge_time;
			public int clear_ticket;
		}
		public class Unit
		{
			public long id;
			public int exp;
			public int level;
			public int sc_count;
		}


		public class Treasure
		{
			public int treasure_id;
			public int count;
		}
	}

	/// <summary>
	/// One flat class holding currency, heart, item and unit fields together, with reward_type
	/// given as a string.
	/// </summary>
	public class Reward
	{
		public string reward_type;
		public int ios_seal;
		public int ios_seal_free;
		public int android_seal;
		public int android_seal_free;
		public int coin;
		public int coin_free;
		public int heart;
		public int raid_heart;
		public int raid_pt;
		public int clear_ticket;

		public int item_id;
		public int count;

		public long id;
		public int level;
		public int unit_id;
		public int exp;

		public int event_percent;

	}
	/// <summary>
	/// Level-up data sent with a battle result; is_level_up holds 1 or 0, not a bool.
	/// </summary>
	public class LevelupReward
	{
		public int is_level_up;	//1は上がったよ、 0 は上がってないよ
		public int level;		//レベルアップしてる時のレベルが表示される
		public int seal;		//どれだけの石がもらえるかを渡してくる おそらく宝と石10
	}


}
