/*
 * Returns the login state for the player: a token, ids and nick, and level and exp. Coin and seal
 * amounts come in paid and free pairs, and seals come per platform. It also carries remaining-time
 * counters, a clear ticket count and tutorial_step.
 */
using UnityEngine;
using System.Collections.Generic;

public class APIPlayerLoginRes : APIResponse
{
	public List<Field> field;

	public class Field 
	{
		public string token;
		public string player_id;
		public string nick;
		public string public_id;
		public int level;
		public int exp;
		public int coin;
		public int coin_free;
		public int ios_seal;
		public int ios_seal_free;
		public int android_seal;
		public int android_seal_free;
		public int booster_remaining_time;
		public int stage_id;
		public int profile_unit_id;
		public int monthly_ticket_remaining_time;	//月額課金終了時間
		public int clear_ticket;
		
		//****************************
		//あんどろキズナ用のフラグ（必須とか言われてもあんどろ以外で使わないんだが……）
		//0と1しか入ってこないが一応intで
		public int tutorial_step;
		//****************************
	}
}
