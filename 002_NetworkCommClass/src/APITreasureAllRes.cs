using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Master data for big and small treasures.
/// </summary>
public class APITreasureAllRes : APIResponse
{
	public List<Field> field;

	public class Field
	{
		public List<BigTreasure> big_treasures;
		public List<SmallTreasure> small_treasures;

		public class BigTreasure
		{
			/*
			 * id (int)
			 * area (int)
			 * name (String)
			 * value (int) 価値 オールどんだけ効果あるか
			 * func (int) 0 コイン 1 シール 2 宝のサポート数 3 ? 4 フレンド枠 5 ガイドポイント 6 3桁プロフ 7 限界突破 8 マット 9 アバター 10 称号
			 * difficulty Normal=0 hard=1 VeryHard=2
			 * small_treasure_1
			 * small_treasure_2
			 * small_treasure_3
			 * desc (String)
			 */
			public int id;
			public int area;
			public string name;
			public int value;
			public int func;
			public int difficulty;
			/// <summary>
			/// These three fields hold SmallTreasure ids, linking each big treasure to its small
			/// ones.
			/// </summary>
			public int small_treasure_1;
			public int small_treasure_2;
			public int small_treasure_3;
			public string desc;
		}

		/// <summary>
		/// Small treasures are the parts named by the big treasure's small_treasure fields.
		/// </summary>
		public class SmallTreasure
		{
			/*
			 * id (int)
			 * name (String)
			 */
			public int id;
			public string name;
		}
	}
}
