/*
 * Infinity battle start response with the same shape as APIEventBattleStartRes, though its nested
 * Player, BattleLog and UpgradeInfo are separate types.
 */
using System.Collections.Generic;
using NetworkCommClass;

public class APIInfinityBattleStartRes : APIResponse
{
	public class Field
	{
		/// <summary>
		/// Same fields as the event start Player, but a distinct type, so values must be copied
		/// between the two.
		/// </summary>
		public class Player
		{
			public int heart;
			public int stage_id;
			public int level;
			public int ios_seal;
			public int ios_seal_free;
			public int android_seal;
			public int android_seal_free;
			public int exp;
			public int coin;
			public int coin_free;
		}
		public List<Player> player;

		public class BattleLog
		{
			public string battle_type;
			public string battle_token;
			public string stage_id;
		}
		public List<BattleLog> battle_log;

		public class UpgradeInfo
		{
            public int sigen_min;
            public int sigen_max;
            public float sigen_speed;
			public int tower_hp;
		}
		public List<UpgradeInfo> upgrade_info;
	}
	public List<Field> field;
}
