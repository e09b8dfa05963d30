// Plain stand-in of the game's server: the one player's state in memory and the rules that change it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		// Commands answered without a login token.
		static readonly string[] OpenCommands = {
			"destination", "player_login", "player_regist", "support_id", "preview_migration", "migration",
			"server_time", "gcm_project_number", "gcm_id_regist" };

		int P(string key) { return (int)player_[key]; }
		void Add(string key, int value) { player_[key] = P(key) + value; }
		JArray List(string key) { return (JArray)player_[key]; }
		int Limit(string key) { return (int)master_["limits"][key]; }
		int Comm(string key) { return (int)master_["sc_comm_value"][0][key]; }
		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
		static string Today { get { return DateTime.Now.ToString("yyyy-MM-dd"); } }
		int Remain(string key) { return (int)Math.Max(0, (long)player_[key] - Now); }

		static JObject Obj(params object[] pairs)
		{
			JObject o = new JObject();
			for (int i = 0; i < pairs.Length; i += 2) { o[(string)pairs[i]] = pairs[i + 1] == null ? JValue.CreateNull() : JToken.FromObject(pairs[i + 1]); }
			return o;
		}

		bool Spend(string paid, string free, int cost)
		{
			if (P(paid) + P(free) < cost) { return false; }
			int fromFree = Math.Min(P(free), cost);
			Add(free, -fromFree);
			Add(paid, -(cost - fromFree));
			return true;
		}

		bool SpendCoin(int cost) { return Spend("coin", "coin_free", cost); }
		bool SpendSeal(int cost) { return Spend("android_seal", "android_seal_free", cost); }

		JObject Coins() { return Obj("coin", P("coin"), "coin_free", P("coin_free")); }

		JObject Seals()
		{
			return Obj("ios_seal", 0, "ios_seal_free", 0, "android_seal", P("android_seal"), "android_seal_free", P("android_seal_free"));
		}

		JObject Wallet()
		{
			JObject o = Seals();
			o.Merge(Coins());
			return o;
		}

		JObject FindOther(string key, string value)
		{
			return others_.Cast<JObject>().FirstOrDefault(o => (string)o[key] == value);
		}

		JObject UnitMaster(int unitId)
		{
			return master_["unit_all"].Cast<JObject>().FirstOrDefault(u => (int)u["unit_id"] == unitId);
		}

		JObject FindUnit(long id)
		{
			return List("units").Cast<JObject>().FirstOrDefault(u => (long)u["id"] == id);
		}

		/// <summary>Level from an exp table whose entry i is the total exp needed for level i + 1.</summary>
		int LevelOf(string table, int exp, int maxLevel)
		{
			JArray rows = (JArray)master_[table];
			int level = rows.Count - 1;
			for (int i = 0; i < rows.Count; i++)
			{
				if ((int)rows[i]["total"] > exp) { level = i; break; }
			}
			return Math.Max(1, Math.Min(level, maxLevel));
		}

		int ExpFor(string table, int level)
		{
			JArray rows = (JArray)master_[table];
			return (int)rows[Math.Max(0, Math.Min(level - 1, rows.Count - 1))]["total"];
		}

		JObject NewUnit(int unitId, int level)
		{
			long id = (long)player_["next_unit_id"];
			player_["next_unit_id"] = id + 1;
			JObject unit = Obj("id", id, "unit_id", unitId, "exp", ExpFor("unit_exp_all", level), "level", level, "sc_count", 0);
			List("units").Add(unit);
			if (!List("collection_units").Any(u => (int)u == unitId)) { List("collection_units").Add(unitId); }
			return unit;
		}

		bool UnitsFull() { return List("units").Count >= Comm("max_unit_count"); }

		JObject ItemRow(int itemId)
		{
			JObject row = List("items").Cast<JObject>().FirstOrDefault(i => (int)i["item_id"] == itemId);
			if (row == null) { row = Obj("item_id", itemId, "count", 0); List("items").Add(row); }
			return row;
		}

		/// <summary>Gives a reward to the player; the answer carries the new totals as the client reads them.</summary>
		int Give(string type, int id, int count, out JObject reward)
		{
			reward = Obj("reward_type", type, "count", count);
			switch (type.ToUpper())
			{
			case "COIN":
				if (P("coin") + P("coin_free") + count > Limit("max_coin")) { return Code.MAX_COIN; }
				Add("coin_free", count);
				reward.Merge(Coins());
				break;
			case "SEAL":
				if (P("android_seal") + P("android_seal_free") + count > Limit("max_seal")) { return Code.MAX_SEAL; }
				Add("android_seal_free", count);
				reward.Merge(Seals());
				break;
			case "HEART":
				if (P("heart") + count > Limit("max_heart")) { return Code.MAX_HEART; }
				Add("heart", count);
				reward["heart"] = P("heart");
				break;
			case "RAID_HEART":
				if (P("raid_heart") + count > Limit("max_raid_heart")) { return Code.MAX_RAID_HEART; }
				Add("raid_heart", count);
				reward["raid_heart"] = P("raid_heart");
				break;
			case "CLEAR_TICKET":
				if (P("clear_ticket") + count > Limit("max_clear_ticket")) { return Code.MAX_CLEAR_TICKET; }
				Add("clear_ticket", count);
				reward["clear_ticket"] = P("clear_ticket");
				break;
			case "ITEM":
				JObject row = ItemRow(id);
				if ((int)row["count"] + count > Limit("max_item")) { return Code.MAX_ITEM; }
				row["count"] = (int)row["count"] + count;
				reward["item_id"] = id;
				reward["count"] = row["count"];
				break;
			case "UNIT":
				if (UnitsFull()) { return Code.OVER_PLAYER_UNIT_COUNT; }
				JObject unit = NewUnit(id, Math.Max(1, count));
				reward["id"] = unit["id"];
				reward["unit_id"] = id;
				reward["level"] = unit["level"];
				reward["exp"] = unit["exp"];
				break;
			}
			return Code.SUCCESS;
		}

		/// <summary>Puts a gift into the player's box, as the operators would send one.</summary>
		public void SendGift(string type, int typeId, int count, string title)
		{
			lock (lock_) { AddGift(type, typeId, count, title, ""); }
		}

		void AddGift(string type, int typeId, int count, string title, string message)
		{
			long id = (long)player_["next_gift_id"];
			player_["next_gift_id"] = id + 1;
			List("gifts").Add(Obj("id", id, "type", type, "type_id", typeId, "count", count, "title", title,
				"receive_date", (int)Now, "message", message));
		}

		int UpgradeLevel(string type)
		{
			return (int)List("upgrades").Cast<JObject>().First(u => (string)u["type"] == type)["level"];
		}

		JObject UpgradeRow(string type)
		{
			int level = UpgradeLevel(type);
			return master_["upgrade_all"].Cast<JObject>().First(r => (int)r["level"] == level);
		}

		JObject UpgradeInfo()
		{
			JObject max = UpgradeRow("sigen_max");
			return Obj("sigen_min", max["sigen_min"], "sigen_max", max["sigen_max"],
				"sigen_speed", (float)UpgradeRow("sigen_speed")["sigen_speed"], "tower_hp", UpgradeRow("tower_hp")["tower_hp"]);
		}

		JObject StartPlayer()
		{
			JObject o = Wallet();
			o.Merge(Obj("heart", P("heart"), "stage_id", P("stage_id"), "level", P("level"), "exp", P("exp")));
			return o;
		}

		JObject ResultPlayer()
		{
			return Obj("stage_id", P("stage_id"), "heart", P("heart"), "heart_recharge_time", 0, "raid_heart", P("raid_heart"),
				"raid_heart_recharge_time", 0, "clear_ticket", P("clear_ticket"));
		}

		/// <summary>Takes the battle's cost and opens it; an error code, or SUCCESS with the new battle token.</summary>
		int OpenBattle(string type, int id, int difficulty, out string token)
		{
			token = null;
			JObject cost = (JObject)master_["battle_cost"][type];
			string heart = (string)cost["heart_type"];
			if (P(heart) < (int)cost["count"]) { return Code.NO_HEART; }
			if (UnitsFull() && type != "pvp") { return Code.OVER_PLAYER_UNIT_COUNT; }
			Add(heart, -(int)cost["count"]);
			token = Guid.NewGuid().ToString("N");
			player_["battle"] = Obj("type", type, "token", token, "id", id, "difficulty", difficulty, "start", Now);
			return Code.SUCCESS;
		}

		JObject BattleStartField(string type, string token, int id)
		{
			return Obj("player", new JArray(StartPlayer()),
				"battle_log", new JArray(Obj("battle_type", type, "battle_token", token, "stage_id", id.ToString())),
				"upgrade_info", new JArray(UpgradeInfo()));
		}

		/// <summary>Closes the open battle of this type; null when the token does not name it.</summary>
		JObject CloseBattle(Req req, string type)
		{
			JObject battle = player_["battle"] as JObject;
			if (battle == null || (string)battle["type"] != type || (string)battle["token"] != req.Str("battle_token", true)) { return null; }
			player_["battle"] = null;
			UseItems(req.List("use_item_list"));
			return battle;
		}

		void UseItems(List<string> ids)
		{
			foreach (string s in ids)
			{
				JObject row = ItemRow(int.Parse(s));
				row["count"] = Math.Max(0, (int)row["count"] - 1);
			}
		}

		/// <summary>Exp and coins of a won battle for the player and the team's units; fills the result's lists.</summary>
		void WinRewards(JObject field, int scale)
		{
			JObject rates = (JObject)master_["battle_reward"];
			int oldLevel = P("level");
			Add("exp", (int)rates["exp"] * scale);
			player_["level"] = LevelOf("player_exp_all", P("exp"), 999);
			int seal = (P("level") - oldLevel) * (int)rates["levelup_seal"];
			Add("android_seal_free", seal);
			Add("coin_free", (int)rates["coin"] * scale);
			field["reward"] = new JArray(Obj("reward_type", "EXP", "exp", P("exp")), Obj("reward_type", "COIN", "coin", P("coin"), "coin_free", P("coin_free")));
			field["levelup_reward"] = new JArray(Obj("is_level_up", P("level") > oldLevel ? 1 : 0, "level", P("level"), "seal", seal));
			JArray units = new JArray();
			JObject team = (JObject)List("teams")[0];
			for (int s = 1; s <= 5; s++)
			{
				JObject unit = FindUnit((long)team["slot" + s]);
				if (unit == null) { continue; }
				int max = (int)UnitMaster((int)unit["unit_id"])["max_level"] + 5 * (int)unit["sc_count"];
				unit["exp"] = (int)unit["exp"] + (int)rates["unit_exp"] * scale;
				unit["level"] = LevelOf("unit_exp_all", (int)unit["exp"], max);
				units.Add(Obj("id", unit["id"], "exp", unit["exp"], "level", unit["level"], "sc_count", unit["sc_count"]));
			}
			field["unit"] = units;
		}

		JObject BattleEndField(int result, int scale)
		{
			JObject field = Obj("extra_bonus", new JArray(), "battle_result", new JArray(result));
			if (result == 1)
			{
				WinRewards(field, scale);
			}
			else
			{
				field["reward"] = new JArray();
				field["unit"] = new JArray();
				field["levelup_reward"] = new JArray(Obj("is_level_up", 0, "level", P("level"), "seal", 0));
			}
			field["player"] = new JArray(ResultPlayer());
			return field;
		}

		/// <summary>Clear info, the next stage, a first-clear unit and the treasure hidden there.</summary>
		void StageCleared(JObject field, int stageId, int difficulty)
		{
			JArray clear = List("stage_clear");
			bool first = !clear.Any(c => (int)c["stage_id"] == stageId && (int)c["difficulty"] == difficulty);
			if (first) { clear.Add(Obj("stage_id", stageId, "difficulty", difficulty)); }
			if (stageId == P("stage_id") && stageId <= Comm("last_stage")) { Add("stage_id", 1); }
			JArray drops = (JArray)master_["stage_reward"];
			if (first && drops.Count > 0 && !UnitsFull())
			{
				JObject reward;
				Give("UNIT", (int)drops[(stageId - 1) % drops.Count]["reward_id"], 1, out reward);
				((JArray)field["extra_bonus"]).Add(reward);
			}
			JObject spot = master_["treasure_find_position"].Cast<JObject>().FirstOrDefault(
				t => (int)t["stage_id"] == stageId && (int)t["difficulty"] == difficulty);
			JObject have = spot == null ? null : List("treasures").Cast<JObject>().FirstOrDefault(t => (int)t["small_treasure"] == (int)spot["treasure_id"]);
			if (spot != null && (have == null || (int)have["count"] == 0))
			{
				if (have == null) { List("treasures").Add(Obj("small_treasure", spot["treasure_id"], "count", 1)); }
				else { have["count"] = 1; }
				field["treasure"] = new JArray(Obj("treasure_id", spot["treasure_id"], "count", 1));
			}
			else
			{
				field["treasure"] = null;
			}
			field["player"] = new JArray(ResultPlayer());
		}

		JObject LoginField()
		{
			JObject o = Obj("token", token_, "player_id", player_["player_id"], "nick", player_["nick"], "public_id", player_["public_id"],
				"level", P("level"), "exp", P("exp"), "booster_remaining_time", Remain("booster_end"), "stage_id", P("stage_id"),
				"profile_unit_id", P("profile_unit_id"), "monthly_ticket_remaining_time", Remain("monthly_ticket_end"),
				"clear_ticket", P("clear_ticket"), "tutorial_step", P("tutorial_step"));
			o.Merge(Wallet());
			return o;
		}

		JObject FriendField(JObject other)
		{
			return Obj("player_id", other["player_id"], "fb_id", other["fb_id"], "player_type", other["player_type"], "level", other["level"],
				"nick", other["nick"], "stage_id", other["stage_id"], "profile_unit_id", other["profile_unit_id"],
				"help_remaining_time", 0, "pvp_remaining_time", 0);
		}

		IEnumerable<JObject> OthersIn(string key)
		{
			return List(key).Select(id => FindOther("player_id", (string)id)).Where(o => o != null);
		}

		bool IsMe(string playerId) { return playerId == (string)player_["player_id"]; }

		/// <summary>The units of a team: the player's first team or another player's team.</summary>
		IEnumerable<JObject> TeamUnits(string playerId)
		{
			if (IsMe(playerId))
			{
				JObject team = (JObject)List("teams")[0];
				return Enumerable.Range(1, 5).Select(s => FindUnit((long)team["slot" + s])).Where(u => u != null);
			}
			JObject other = FindOther("player_id", playerId);
			return other == null ? null : ((JArray)other["units"]).Cast<JObject>();
		}

		JArray Ranking(IEnumerable<JObject> players)
		{
			List<JObject> rows = players.Select(o => Obj("player_id", o["player_id"], "nickname", o["nick"], "is_me", false,
				"score", o["infinity_score"], "profile_unit_id", o["profile_unit_id"], "level", o["level"])).ToList();
			rows.Add(Obj("player_id", player_["player_id"], "nickname", player_["nick"], "is_me", true,
				"score", player_["infinity_score"], "profile_unit_id", P("profile_unit_id"), "level", P("level")));
			return new JArray(rows.OrderByDescending(r => (int)r["score"]));
		}

		JObject FindRaid(string uuid)
		{
			return List("raids").Cast<JObject>().FirstOrDefault(r => (string)r["raid_uuid"] == uuid);
		}

		JObject RaidField(JObject raid)
		{
			return Obj("raid_id", raid["raid_id"], "raid_uuid", raid["raid_uuid"], "player_id", player_["player_id"], "boss_id", raid["boss_id"],
				"level", raid["level"], "raid_hp", raid["raid_hp"], "raid_max_hp", raid["raid_max_hp"], "finder_player_id", raid["finder_player_id"],
				"remain_time", Math.Max(0, (long)raid["end"] - Now), "rejoin_remain_time", Math.Max(0, (long)raid["rejoin_end"] - Now), "status", raid["status"],
				"join_player_nickname", "", "join_remain_time", 0, "join_player_profile_unit_id", 0);
		}
	}
}
