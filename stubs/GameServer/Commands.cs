// Plain stand-in of the game's server: the commands that read or change the player; the rest answer master data by name.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	public partial class Server
	{
		Dictionary<string, Func<Req, JObject>> handlers_;

		Dictionary<string, Func<Req, JObject>> Handlers()
		{
			if (handlers_ != null) { return handlers_; }
			Dictionary<string, Func<Req, JObject>> h = new Dictionary<string, Func<Req, JObject>>();

			// Title, account and session.
			h["destination"] = r =>
			{
				Version version;
				bool old = !Version.TryParse(r.Str("version", true), out version) || version < Version.Parse((string)master_["min_version"]);
				return Ok1(Obj("destination", Destination ?? (old ? "CLOSE" : "REAL"), "game_server", BaseUrl, "resource_server", BaseUrl));
			};
			h["player_login"] = r =>
			{
				if (!(bool)player_["registered"]) { return Error(Code.NOT_REGIST_PLAYER, "not registered"); }
				token_ = Guid.NewGuid().ToString("N");
				return Ok1(LoginField());
			};
			h["player_regist"] = r =>
			{
				string nick = r.Str("nickname", true);
				if (nick.Length < 2 || nick.Length > 10 || nick.IndexOfAny(new char[] { '\'', '"', ' ', '\u3000' }) >= 0)
				{
					return Error(Code.REGIST_INVALID_NICKNAME, "invalid nickname");
				}
				player_["registered"] = true;
				player_["nick"] = nick;
				return Ok(null);
			};
			h["player_heart"] = r => Ok1(Obj("heart", P("heart"), "next_recovery_sec", 0, "raid_heart", P("raid_heart"), "raid_next_recovery_sec", 0));
			h["server_time"] = r =>
			{
				DateTime date = DateTime.Now.AddDays(DaysAhead);
				return Ok1(Obj("year", date.Year, "month", date.Month, "day", date.Day));
			};
			h["support_id"] = r => Ok1(Obj("support_id", player_["support_id"]));
			h["support_info"] = r => Ok1(Obj("support_id", player_["support_id"], "support_pwd", player_["support_pwd"]));
			// The account of another device (the player's "migration" data) is taken over once with its id and password.
			h["preview_migration"] = r =>
			{
				JObject other = player_["migration"] as JObject;
				if (other == null || r.Str("support_id", true) != (string)other["support_id"] || r.Str("support_pwd", true) != (string)other["support_pwd"])
				{
					return Error(Code.NOT_FOUND_PLAYER, "no such player");
				}
				return Ok1(Obj("level", other["level"], "nick", other["nick"], "platform", "ANDROID", "coin", other["coin"], "coin_free", other["coin_free"],
					"android_seal", other["android_seal"], "android_seal_free", other["android_seal_free"], "ios_seal", 0, "ios_seal_free", 0));
			};
			h["migration"] = r =>
			{
				JObject preview = h["preview_migration"](r);
				if ((int)preview["result"] != Code.SUCCESS) { return preview; }
				foreach (JProperty p in ((JObject)player_["migration"]).Properties()) { player_[p.Name] = p.Value.DeepClone(); }
				player_.Remove("migration");
				player_["registered"] = true;
				token_ = null;
				return Ok(null);
			};
			h["player_facebook_id_regist"] = r => { player_["fb_id"] = r.Str("facebook_id", true); return Ok(null); };
			h["player_facebook_friend"] = r =>
			{
				List<string> ids = r.List("facebook_friend_id_list");
				return Ok(new JArray(others_.Cast<JObject>().Where(o => ids.Contains((string)o["fb_id"]))
					.Select(o => Obj("player_id", o["player_id"], "level", o["level"], "nick", o["nick"], "fb_id", o["fb_id"]))));
			};
			h["gcm_id_regist"] = r => { r.Str("gcm_id", true); return Ok(null); };
			h["player_profile_unit_id"] = r => { player_["profile_unit_id"] = r.Int("profile_unit_id"); return Ok(null); };
			h["progress_tutorial_step"] = r =>
			{
				int step = r.Int("step");
				player_["tutorial_step"] = Math.Max(P("tutorial_step"), step);
				JArray rewards = new JArray();
				JObject row = master_["tutorial_reward"].Cast<JObject>().FirstOrDefault(t => (int)t["step"] == step);
				if (row != null)
				{
					if (List("tutorial_rewarded").Any(s => (int)s == step)) { return Error(Code.ALREADY_TUTORIAL_REWARD, "already given"); }
					List("tutorial_rewarded").Add(step);
					JObject reward;
					int code = Give((string)row["reward_type"], (int)row["reward_id"], (int)row["reward_count"], out reward);
					if (code != Code.SUCCESS) { return Error(code, "over the maximum"); }
					rewards.Add(reward);
				}
				return Ok1(Obj("reward", rewards, "step", P("tutorial_step")));
			};

			// Player data read at entry.
			h["player_stage_clear_info"] = r => Ok(List("stage_clear"));
			h["player_unit_all"] = r => Ok(List("units"));
			h["player_team_all"] = r => Ok(List("teams"));
			h["player_item_all"] = r => Ok(List("items"));
			h["player_upgrade_level_all"] = r => Ok(List("upgrades"));
			h["player_treasure_all"] = r => Ok(List("treasures"));
			h["player_active_booster"] = r => Ok(Remain("booster_end") > 0
				? new JArray(Obj("category", player_["booster_category"], "remaining_time", Remain("booster_end"))) : new JArray());
			h["remain_minigame_coin"] = r => Ok1(Obj("coin", P("minigame_coin")));
			h["gain_minigame_coin"] = r =>
			{
				int coin = Math.Max(0, Math.Min(r.Int("coin"), P("minigame_coin")));
				Add("minigame_coin", -coin);
				JObject reward;
				int code = Give("COIN", 0, coin, out reward);
				if (code != Code.SUCCESS) { return Error(code, "over the maximum"); }
				return Ok1(Obj("reward", new JArray(reward)));
			};
			h["collection_all"] = r => Ok1(Obj("collection", master_["collection"],
				"reward_result", new JArray(List("collection_rewarded").Select(id => Obj("collection_id", id, "reward", 1))),
				"unit_list", new JArray(List("collection_units").Select(id => Obj("unit_id", id)))));
			h["collection_reward"] = r =>
			{
				int id = r.Int("collection_id");
				JObject set = master_["collection"].Cast<JObject>().FirstOrDefault(c => (int)c["id"] == id);
				if (set == null || List("collection_rewarded").Any(c => (int)c == id)) { return Error(Code.FAILURE, "no reward"); }
				if (((string)set["unit_ids"]).Split(',').Any(u => !List("collection_units").Any(c => (int)c == int.Parse(u))))
				{
					return Error(Code.FAILURE, "collection not complete");
				}
				JObject reward;
				int code = Give((string)set["reward_type"], (int)set["reward_id"], (int)set["reward_count"], out reward);
				if (code != Code.SUCCESS) { return Error(code, "over the maximum"); }
				List("collection_rewarded").Add(id);
				return Ok1(Obj("collection_id", id, "reward", new JArray(reward)));
			};
			h["force_disconnect"] = r =>
			{
				JObject battle = player_["battle"] as JObject;
				if (battle != null && (string)battle["token"] == r.Str("battle_token", true)) { player_["battle"] = null; }
				UseItems(r.List("use_item_list"));
				return Ok(new JArray());
			};

			// Team, units, upgrades.
			h["player_team_edit"] = r =>
			{
				int teamId = r.Int("team_id");
				JObject team = List("teams").Cast<JObject>().FirstOrDefault(t => (int)t["team_id"] == teamId);
				for (int s = 1; s <= 5; s++)
				{
					long id = r.Long("slot" + s);
					if (id != 0 && FindUnit(id) == null) { return Error(Code.INVALID_PARAMETER, "not your unit"); }
				}
				if (team == null)
				{
					if (!SpendCoin(Comm("new_team_price"))) { return Error(Code.FAILURE, "not enough coin"); }
					team = Obj("team_id", teamId);
					List("teams").Add(team);
				}
				for (int s = 1; s <= 5; s++) { team["slot" + s] = r.Long("slot" + s); }
				team["leader_slot"] = r.Int("leader_slot");
				JObject answer = Ok1(Coins());
				answer["user_status"] = new JArray(Coins());
				return answer;
			};
			h["player_unit"] = r =>
			{
				string target = r.Str("target_player_id");
				List<long> ids = r.List("unit_unique_id_list").Select(long.Parse).ToList();
				IEnumerable<JObject> units = string.IsNullOrEmpty(target) || IsMe(target) ? List("units").Cast<JObject>()
					: (FindOther("player_id", target) ?? new JObject(new JProperty("units", new JArray())))["units"].Cast<JObject>();
				return Ok(new JArray(units.Where(u => ids.Contains((long)u["id"]))));
			};
			h["current_team_unit"] = r =>
			{
				IEnumerable<JObject> units = TeamUnits(r.Str("target_player_id", true));
				if (units == null) { return Error(Code.FAILED_FIND_FRIEND, "no such player"); }
				return Ok(new JArray(units.Select(u => Obj("level", u["level"], "unit_id", u["unit_id"], "sc_count", u["sc_count"]))));
			};
			h["unit"] = r =>
			{
				List<int> ids = r.List("unit_id_list").Select(int.Parse).Distinct().ToList();
				return Ok(new JArray(master_["unit_all"].Where(u => ids.Contains((int)u["unit_id"]))));
			};
			h["player_unit_sell"] = r =>
			{
				JObject unit = FindUnit(r.Long("unit_unique_id"));
				if (unit == null) { return Error(Code.INVALID_PARAMETER, "not your unit"); }
				if (List("teams").Any(t => Enumerable.Range(1, 5).Any(s => (long)t["slot" + s] == (long)unit["id"])))
				{
					return Error(Code.FAILURE, "unit is in a team");
				}
				int rare = (int)UnitMaster((int)unit["unit_id"])["rare"];
				JObject price = master_["unit_sell_price_all"].Cast<JObject>().Where(p => (int)p["rare"] == rare && (int)p["level"] <= (int)unit["level"])
					.OrderByDescending(p => (int)p["level"]).FirstOrDefault();
				unit.Remove();
				Add("coin_free", price == null ? 0 : (int)price["price"]);
				return Ok1(Coins());
			};
			h["player_unit_composition"] = r =>
			{
				JObject baseUnit = FindUnit(r.Long("base_unit"));
				JObject material = FindUnit(r.Long("material_unit"));
				if (baseUnit == null || material == null || baseUnit == material) { return Error(Code.INVALID_PARAMETER, "not your unit"); }
				if (!SpendCoin((int)material["level"] * 100)) { return Error(Code.FAILURE, "not enough coin"); }
				int rare = (int)UnitMaster((int)material["unit_id"])["rare"];
				int rareExp = (int)master_["composition_rare_exp_all"].First(c => (int)c["rare"] == rare)["exp"];
				int scPercent = (int)master_["composition_sc_percent_all"].First(c => (int)c["sc_count"] == (int)material["sc_count"])["composition_percent"];
				int gain = (int)Math.Round((rareExp + Math.Round((int)material["exp"] * 0.5)) * (1.0 + scPercent * 0.01));
				// The combine bonus event (id 21) raises the gain by its percent.
				JToken bonus = master_["event_all"].FirstOrDefault(e => (int)e["id"] == 21);
				gain = (int)Math.Round(gain * (1.0 + (bonus == null ? 0 : (int)bonus["value"]) * 0.01));
				if ((int)material["unit_id"] == (int)baseUnit["unit_id"]) { baseUnit["sc_count"] = Math.Min(4, (int)baseUnit["sc_count"] + 1); }
				int max = (int)UnitMaster((int)baseUnit["unit_id"])["max_level"] + 5 * (int)baseUnit["sc_count"];
				baseUnit["exp"] = Math.Min((int)baseUnit["exp"] + gain, ExpFor("unit_exp_all", max));
				baseUnit["level"] = LevelOf("unit_exp_all", (int)baseUnit["exp"], max);
				material.Remove();
				foreach (JObject team in List("teams"))
				{
					for (int s = 1; s <= 5; s++) { if ((long)team["slot" + s] == r.Long("material_unit")) { team["slot" + s] = 0; } }
				}
				return Ok1(Obj("unit_info", new JArray(baseUnit), "player", new JArray(Coins())));
			};
			h["player_upgrade"] = r =>
			{
				string type = r.Str("upgrade_type", true);
				JObject row = List("upgrades").Cast<JObject>().FirstOrDefault(u => (string)u["type"] == type);
				if (row == null) { return Error(Code.INVALID_PARAMETER, "unknown upgrade"); }
				JObject price = master_["upgrade_price_all"].Cast<JObject>().FirstOrDefault(p => (int)p["level"] == (int)row["level"] + 1);
				if (price == null || !master_["upgrade_all"].Any(u => (int)u["level"] == (int)row["level"] + 1)) { return Error(Code.FAILURE, "max level"); }
				if (!SpendCoin((int)price["cost"])) { return Error(Code.FAILURE, "not enough coin"); }
				row["level"] = (int)row["level"] + 1;
				JObject o = Obj("player_id", player_["player_id"], "type", type, "level", row["level"]);
				o.Merge(Coins());
				return Ok1(o);
			};

			// Shops.
			h["seal_product_all"] = r =>
			{
				string type = r.Str("product_type");
				return Ok(new JArray(master_["seal_product_all"].Where(p => string.IsNullOrEmpty(type) || (string)p["product_type"] == type)));
			};
			h["buy_seal"] = r =>
			{
				string productId = r.Str("product_id", true);
				JObject product = master_["seal_product_all"].Cast<JObject>().FirstOrDefault(p => (string)p["product_id"] == productId);
				JObject order = null;
				try { order = JObject.Parse(r.Str("order_info", true)); } catch (Newtonsoft.Json.JsonException) { }
				// Receipts cannot be verified here: all are refused unless a test set AcceptReceipts.
				if (!AcceptReceipts || product == null || order == null || (string)order["productId"] != productId || string.IsNullOrEmpty((string)order["orderId"])
					|| string.IsNullOrEmpty(r.Str("signature")))
				{
					return Error(Code.INVALID_RECEIPT, "invalid receipt");
				}
				if (List("orders").Any(o => (string)o == (string)order["orderId"])) { return Error(Code.DUPLICATE_RECEIPT, "duplicate receipt"); }
				List("orders").Add(order["orderId"]);
				if ((string)product["product_type"] == "MONTHLY_TICKET")
				{
					player_["monthly_ticket_end"] = Math.Max(Now, (long)player_["monthly_ticket_end"]) + 30L * 24 * 3600;
				}
				Add("android_seal", (int)product["seal"]);
				Add("android_seal_free", (int)product["extra_seal"]);
				JObject o = Obj("product_type", product["product_type"], "monthly_ticket_remaining_time", Remain("monthly_ticket_end"));
				o.Merge(Seals());
				return Ok1(o);
			};
			h["buy_coin"] = r =>
			{
				JObject price = master_["coin_price_all"].Cast<JObject>().FirstOrDefault(p => (int)p["id"] == r.Int("coin_id"));
				if (price == null) { return Error(Code.INVALID_PARAMETER, "unknown coin_id"); }
				if (P("coin") + P("coin_free") + (int)price["coin"] + (int)price["extra_coin"] > Limit("max_coin")) { return Error(Code.MAX_COIN, "too many coins"); }
				if (!SpendSeal((int)price["seal"])) { return Error(Code.FAILURE, "not enough seal"); }
				Add("coin", (int)price["coin"]);
				Add("coin_free", (int)price["extra_coin"]);
				JObject o = Wallet();
				o["coin_id"] = price["id"];
				return Ok1(o);
			};
			h["buy_heart"] = r =>
			{
				string type = r.Str("heart_type", true);
				string key = type == "RAID_HEART" ? "raid_heart" : "heart";
				JObject price = master_["heart_price_all"].Cast<JObject>().FirstOrDefault(p => (int)p["id"] == r.Int("heart_id"));
				if (price == null) { return Error(Code.INVALID_PARAMETER, "unknown heart_id"); }
				int count = (int)price["heart"] + (int)price["extra_heart"];
				if (P(key) + count > Limit("max_" + key)) { return Error(key == "heart" ? Code.MAX_HEART : Code.MAX_RAID_HEART, "too many hearts"); }
				if (!SpendSeal((int)price["seal"])) { return Error(Code.FAILURE, "not enough seal"); }
				Add(key, count);
				JObject o = Seals();
				o.Merge(Obj("heart_id", price["id"], "heart_type", type, "heart", P("heart"), "raid_heart", P("raid_heart")));
				return Ok1(o);
			};
			h["buy_item"] = r =>
			{
				int itemId = r.Int("item_id");
				int count = r.Int("count");
				JObject item = master_["item_all"].Cast<JObject>().FirstOrDefault(i => (int)i["item_id"] == itemId);
				if (item == null || count <= 0) { return Error(Code.INVALID_PARAMETER, "unknown item"); }
				JObject row = ItemRow(itemId);
				if ((int)row["count"] + count > Limit("max_item")) { return Error(Code.MAX_ITEM, "too many items"); }
				if (!SpendCoin((int)item["coin_price"] * count)) { return Error(Code.FAILURE, "not enough coin"); }
				row["count"] = (int)row["count"] + count;
				return Ok1(Obj("player", new JArray(Coins()), "item", new JArray(row)));
			};
			h["active_booster"] = r =>
			{
				JObject booster = master_["booster_all"].Cast<JObject>().FirstOrDefault(b => (int)b["id"] == r.Int("booster_id"));
				if (booster == null) { return Error(Code.INVALID_PARAMETER, "unknown booster"); }
				if (Remain("booster_end") > 0) { return Error(Code.MAX_ACTIVE_BOOSTER, "a booster is active"); }
				if (!SpendSeal((int)booster["seal"])) { return Error(Code.FAILURE, "not enough seal"); }
				player_["booster_category"] = booster["category"];
				player_["booster_end"] = Now + (int)booster["time_second"];
				return Ok1(Obj("player", new JArray(Seals()),
					"booster", new JArray(Obj("category", booster["category"], "remaining_time", Remain("booster_end")))));
			};
			h["ad_reward"] = r =>
			{
				string app = r.Str("app_id", true);
				if (List("ad_rewarded").Any(a => (string)a == app)) { return Error(Code.FAILURE, "already rewarded"); }
				List("ad_rewarded").Add(app);
				JObject row = (JObject)master_["ad_reward"];
				AddGift((string)row["reward_type"], (int)row["reward_id"], (int)row["reward_count"], (string)row["message"], "");
				return Ok(null);
			};
			h["promotion_code"] = r =>
			{
				string code = r.Str("code", true);
				JObject promo = master_["promotion_codes"].Cast<JObject>().FirstOrDefault(p => (string)p["code"] == code);
				if (promo == null) { return Error(Code.INVALID_PROMOTION_CODE, "invalid code"); }
				if ((bool)promo["expired"]) { return Error(Code.EXPIRED_PROMOTION_CODE, "expired code"); }
				if (List("used_codes").Any(c => (string)c == code)) { return Error(Code.USED_PROMOTION_CODE, "used code"); }
				if (List("used_keys").Any(k => (string)k == (string)promo["key"])) { return Error(Code.USED_PROMOTION_KEY, "used key"); }
				// The reward goes to the gift box, as the client's message tells the player.
				AddGift((string)promo["reward_type"], (int)promo["reward_id"], (int)promo["reward_count"], "Promotion code", "");
				List("used_codes").Add(code);
				List("used_keys").Add(promo["key"]);
				return Ok1(Obj("reward", new JArray(Obj("reward_type", promo["reward_type"], "count", promo["reward_count"]))));
			};

			// Gacha.
			h["gashapon_probability"] = r => Ok(new JArray(master_["gashapon_probability"].Where(p => (int)p["gashapon_id"] == r.Int("gashapon_id"))));
			h["gashapon"] = r =>
			{
				int id = r.Int("gashapon_id");
				JObject gacha = master_["gashapon_all"][0]["list"].Cast<JObject>().FirstOrDefault(g => (int)g["id"] == id);
				if (gacha == null) { return Error(Code.INVALID_PARAMETER, "unknown gashapon"); }
				int count = (int)gacha["count"];
				if (List("units").Count + count > Comm("max_unit_count")) { return Error(Code.OVER_PLAYER_UNIT_COUNT, "too many units"); }
				if (P("coin") + P("coin_free") < (int)gacha["coin"] || P("android_seal") + P("android_seal_free") < (int)gacha["seal"])
				{
					return Error(Code.FAILURE, "not enough coin or seal");
				}
				SpendCoin((int)gacha["coin"]);
				SpendSeal((int)gacha["seal"]);
				List<JObject> rates = master_["gashapon_probability"].Cast<JObject>().Where(p => (int)p["gashapon_id"] == id).ToList();
				JArray drawn = new JArray();
				for (int i = 0; i < count; i++)
				{
					double roll = random_.NextDouble() * rates.Sum(p => (double)p["rate"]);
					JObject pick = rates.First(p => (roll -= (double)p["rate"]) < 0 || p == rates.Last());
					List<JObject> pool = master_["unit_all"].Cast<JObject>().Where(u => (int)u["rare"] == (int)pick["rarity"] && (bool?)u["gacha"] == true).ToList();
					JObject unit = NewUnit((int)pool[random_.Next(pool.Count)]["unit_id"], 1);
					drawn.Add(Obj("unit_unique_id", unit["id"], "unit_id", unit["unit_id"], "level", unit["level"]));
				}
				return Ok1(Obj("player", new JArray(Wallet()), "gashpon", drawn));
			};

			// Friends.
			h["friend_all"] = r => Ok(new JArray(OthersIn("friends").Select(FriendField)));
			h["friend_request_receive_all"] = r => Ok(new JArray(OthersIn("friend_requests").Select(o => Obj("player_id", o["player_id"],
				"fb_id", o["fb_id"], "level", o["level"], "nick", o["nick"], "stage_id", o["stage_id"], "profile_unit_id", o["profile_unit_id"]))));
			h["helper"] = r => Ok(new JArray(others_.Cast<JObject>().Where(o => !List("friends").Any(f => (string)f == (string)o["player_id"]))
				.Select(o => Obj("player_id", o["player_id"], "nick", o["nick"], "level", o["level"], "profile_unit_id", o["profile_unit_id"]))));
			h["friend_request"] = r =>
			{
				string target = r.Str("target", true);
				JObject other = FindOther(r.Int("request_type") == 1 ? "public_id" : "player_id", target);
				if (other == null) { return Error(Code.FAILED_FIND_PUBLIC_ID, "no such player"); }
				string id = (string)other["player_id"];
				if (List("friends").Any(f => (string)f == id)) { return Error(Code.ALREADY_FRIEND, "already a friend"); }
				if ((bool)other["refuse"]) { return Error(Code.FRIEND_REFUSE, "refused"); }
				if (List("sent_requests").Count >= Comm("max_request_friend_count") || List("friends").Count >= Comm("max_friend_count"))
				{
					return Error(Code.OVER_FRIEND_REQUEST_COUNT, "too many requests");
				}
				if (!List("sent_requests").Any(f => (string)f == id)) { List("sent_requests").Add(id); }
				return Ok1(Obj("nick", other["nick"]));
			};
			h["friend_answer"] = r =>
			{
				string id = r.Str("friend_id", true);
				JToken request = List("friend_requests").FirstOrDefault(f => (string)f == id);
				if (request == null) { return Error(Code.FAILED_FIND_FRIEND, "no such request"); }
				request.Remove();
				if (r.Int("answer") == 1 && !List("friends").Any(f => (string)f == id))
				{
					if (List("friends").Count >= Comm("max_friend_count")) { return Error(Code.OVER_FRIEND_REQUEST_COUNT, "too many friends"); }
					List("friends").Add(id);
				}
				return Ok(null);
			};
			h["friend_delete"] = r =>
			{
				JToken friend = List("friends").FirstOrDefault(f => (string)f == r.Str("friend_id", true));
				if (friend == null) { return Error(Code.FAILED_FIND_FRIEND, "not a friend"); }
				friend.Remove();
				return Ok(null);
			};

			// Notice scene rewards and gifts.
			h["player_daily_bonus"] = r =>
			{
				if ((string)player_["daily_bonus_date"] == Today) { return Error(Code.ALREADY_DAILY_BONUS, "already given today"); }
				player_["daily_bonus_date"] = Today;
				int day = P("daily_bonus_day") % 7 + 1;
				player_["daily_bonus_day"] = day;
				JObject table = (JObject)master_["daily_bonus_all"][0];
				AddGift((string)table["reward_type_" + day], (int)table["reward_id_" + day], (int)table["reward_count_" + day], "ログインボーナス", "");
				JObject o = new JObject();
				for (int d = 1; d <= 7; d++) { o["reward_" + d] = d <= day ? 1 : 0; }
				return Ok1(o);
			};
			h["daily_bonus_all"] = r =>
			{
				JObject table = (JObject)master_["daily_bonus_all"][0].DeepClone();
				table["remaining_time"] = (long)(DateTime.Today.AddDays(7 - P("daily_bonus_day")) - DateTime.Now).TotalSeconds;
				return Ok1(table);
			};
			h["monthly_ticket_reward"] = r =>
			{
				if (Remain("monthly_ticket_end") <= 0) { return Error(Code.EXPIRED_MONTHLY_TICKET, "no monthly ticket"); }
				if ((string)player_["monthly_date"] == Today) { return Error(Code.ALREADY_GIVEN_MONTHLY, "already given today"); }
				player_["monthly_date"] = Today;
				AddGift("SEAL", 0, (int)master_["monthly_ticket_seal"], "月額チケット", "");
				return Ok(null);
			};
			h["particular_login_reward"] = r =>
			{
				if ((string)player_["particular_date"] == Today) { return Ok(new JArray()); }
				player_["particular_date"] = Today;
				foreach (JObject row in master_["particular_login_reward"])
				{
					AddGift((string)row["reward_type"], (int)row["reward_id"], (int)row["reward_count"], (string)row["message"], "");
				}
				return Ok(master_["particular_login_reward"]);
			};
			// The client shows receive_date as days since the gift came.
			h["gift_all"] = r => Ok(new JArray(List("gifts").Select(g =>
			{
				JObject gift = (JObject)g.DeepClone();
				gift["receive_date"] = (Now - (long)g["receive_date"]) / 86400;
				return gift;
			})));
			h["gift_receive"] = r =>
			{
				JObject gift = List("gifts").Cast<JObject>().FirstOrDefault(g => (long)g["id"] == r.Long("gift_id"));
				if (gift == null) { return Error(Code.INVALID_PARAMETER, "no such gift"); }
				if ((string)gift["type"] == "MAIL") { return Error(Code.FAILURE, "a mail holds no reward"); }
				JObject reward;
				int code = Give((string)gift["type"], (int)gift["type_id"], (int)gift["count"], out reward);
				if (code != Code.SUCCESS) { return Error(code, "over the maximum"); }
				gift.Remove();
				return Ok1(Obj("gift_id", gift["id"], "reward", new JArray(reward)));
			};
			h["gift_delete_mail"] = r =>
			{
				JObject gift = List("gifts").Cast<JObject>().FirstOrDefault(g => (long)g["id"] == r.Long("gift_id"));
				if (gift == null) { return Error(Code.INVALID_PARAMETER, "no such mail"); }
				gift.Remove();
				return Ok(null);
			};

			// Battles.
			h["stage_json"] = r => Ok1(Obj("stage_json", BattleJson(r.Int("stage_id"))));
			h["event_stage_json"] = r => Ok1(Obj("battle_json", BattleJson(r.Int("step_id"))));
			h["infinity_json"] = r => Ok1(Obj("battle_json", BattleJson(1)));
			h["pvp_json"] = r => Ok1(Obj("battle_json", BattleJson(1)));
			h["raid_json"] = r =>
			{
				JObject raid = List("raids").Cast<JObject>().FirstOrDefault(x => (int)x["raid_id"] == r.Int("raid_id"));
				int boss = raid == null ? 0 : (int)raid["boss_id"];
				// The boss comes once; its HP is the raid's.
				JObject json = JObject.Parse(BattleJson(1));
				foreach (JObject spawn in json["enemiesSpawnInfo"].Where(x => (int)x["idEnemy_"] == boss)) { spawn["spawnAmount_"] = 1; spawn["spawnRepeat_"] = 1; }
				return Ok1(Obj("raid_json", json.ToString(Newtonsoft.Json.Formatting.None), "boss_id", boss));
			};
			h["stage_reward"] = r => { r.Int("stage_id"); return Ok(master_["stage_reward"]); };
			h["stage_battle_start"] = r =>
			{
				int stageId = r.Int("stage_id");
				if (stageId < 1 || stageId > Math.Min(P("stage_id"), Comm("last_stage"))) { return Error(Code.INVALID_PARAMETER, "stage not open"); }
				string token;
				int code = OpenBattle("stage", stageId, r.Int("difficulty"), out token);
				return code != Code.SUCCESS ? Error(code, "cannot start") : Ok1(BattleStartField("stage", token, stageId));
			};
			h["event_battle_start"] = r =>
			{
				string token;
				int code = OpenBattle("event", r.Int("step_id"), 1, out token);
				if (code != Code.SUCCESS) { return Error(code, "cannot start"); }
				player_["battle"]["event_id"] = r.Int("event_id");
				return Ok1(BattleStartField("event", token, r.Int("step_id")));
			};
			h["infinity_battle_start"] = r =>
			{
				string token;
				int code = OpenBattle("infinity", 0, 0, out token);
				return code != Code.SUCCESS ? Error(code, "cannot start") : Ok1(BattleStartField("infinity", token, 0));
			};
			h["pvp_battle_start"] = r =>
			{
				if (FindOther("player_id", r.Str("target_id", true)) == null) { return Error(Code.FAILED_FIND_FRIEND, "no such player"); }
				string token;
				int code = OpenBattle("pvp", 0, 0, out token);
				if (code != Code.SUCCESS) { return Error(code, "cannot start"); }
				JObject field = BattleStartField("pvp", token, 0);
				JObject info = UpgradeInfo();
				field["upgrade_info"] = new JArray(Obj("player", info, "enemy", info));
				field["enemy_treasure_info"] = new JArray();
				return Ok1(field);
			};
			h["raid_battle_start"] = r =>
			{
				JObject raid = FindRaid(r.Str("raid_uuid", true));
				if (raid == null || (string)raid["status"] != "playing" || (long)raid["end"] <= Now) { return Error(Code.EXPIRED_RAID_DISCOVERY, "raid is over"); }
				if ((long)raid["rejoin_end"] > Now) { return Error(Code.RAID_JOIN_COOLTIME, "wait before joining again"); }
				string token;
				int code = OpenBattle("raid", (int)raid["raid_id"], 0, out token);
				if (code != Code.SUCCESS) { return Error(code, "cannot start"); }
				player_["battle"]["raid_uuid"] = raid["raid_uuid"];
				JObject field = BattleStartField("raid", token, (int)raid["raid_id"]);
				field["raid_info"] = new JArray(Obj("level", raid["level"], "raid_hp", raid["raid_hp"], "raid_max_hp", raid["raid_max_hp"],
					"raid_join_time", (int)Math.Max(0, (long)raid["end"] - Now)));
				return Ok1(field);
			};
			h["check_raid_time"] = r =>
			{
				JObject battle = player_["battle"] as JObject;
				if (battle == null || (string)battle["token"] != r.Str("battle_token", true)) { return Error(Code.INVALID_PARAMETER, "no such battle"); }
				JObject raid = FindRaid((string)battle["raid_uuid"]);
				return Ok1(Obj("join_remain_time", raid == null ? 0 : (int)Math.Max(0, (long)raid["end"] - Now)));
			};
			h["stage_continue"] = r =>
			{
				JObject battle = player_["battle"] as JObject;
				if (battle == null || (string)battle["token"] != r.Str("battle_token", true)) { return Error(Code.INVALID_PARAMETER, "no such battle"); }
				if (!SpendSeal(Comm("stage_continue_seal"))) { return Error(Code.FAILURE, "not enough seal"); }
				return Ok1(Wallet());
			};
			h["stage_battle_end"] = r =>
			{
				JObject battle = CloseBattle(r, "stage");
				if (battle == null) { return Error(Code.INVALID_PARAMETER, "no such battle"); }
				int stageId = (int)battle["id"];
				int difficulty = (int)battle["difficulty"];
				int result = r.Int("battle_result");
				JObject field = BattleEndField(result, stageId * Math.Max(1, difficulty));
				field["treasure"] = null;
				if (result == 1) { StageCleared(field, stageId, difficulty); }
				field["is_raid"] = new JArray(0);
				field["stage_id"] = new JArray(stageId);
				field["difficulty"] = new JArray(difficulty);
				return Ok1(field);
			};
			h["clear_stage_battle"] = r =>
			{
				int stageId = r.Int("stage_id");
				int difficulty = r.Int("difficulty");
				if (!List("stage_clear").Any(c => (int)c["stage_id"] == stageId && (int)c["difficulty"] == difficulty)) { return Error(Code.FAILURE, "stage not cleared"); }
				int tickets = Comm(new string[] { "clear_ticket_normal_count", "clear_ticket_hard_count", "clear_ticket_veryhard_count" }[Math.Max(0, Math.Min(2, difficulty - 1))]);
				if (P("clear_ticket") < tickets) { return Error(Code.FAILURE, "not enough clear tickets"); }
				string token;
				int code = OpenBattle("stage", stageId, difficulty, out token);
				if (code != Code.SUCCESS) { return Error(code, "cannot start"); }
				player_["battle"] = null;
				Add("clear_ticket", -tickets);
				JObject field = BattleEndField(1, stageId * Math.Max(1, difficulty));
				StageCleared(field, stageId, difficulty);
				field["is_raid"] = new JArray(0);
				return Ok1(field);
			};
			h["event_battle_end"] = r =>
			{
				JObject battle = CloseBattle(r, "event");
				if (battle == null) { return Error(Code.INVALID_PARAMETER, "no such battle"); }
				JObject field = BattleEndField(r.Int("battle_result"), 2);
				field["event_id"] = new JArray(battle["event_id"]);
				field["step_id"] = new JArray(battle["id"]);
				field["promotion_code"] = new JArray("");
				return Ok1(field);
			};
			h["infinity_battle_end"] = r =>
			{
				if (CloseBattle(r, "infinity") == null) { return Error(Code.INVALID_PARAMETER, "no such battle"); }
				player_["infinity_score"] = Math.Max(P("infinity_score"), r.Int("score"));
				return Ok1(BattleEndField(1, 1 + r.Int("score") / 10000));
			};
			h["pvp_battle_end"] = r =>
			{
				if (CloseBattle(r, "pvp") == null) { return Error(Code.INVALID_PARAMETER, "no such battle"); }
				return Ok1(BattleEndField(r.Int("battle_result"), 1));
			};
			h["raid_battle_end"] = r =>
			{
				JObject battle = CloseBattle(r, "raid");
				if (battle == null) { return Error(Code.INVALID_PARAMETER, "no such battle"); }
				JObject raid = FindRaid((string)battle["raid_uuid"]);
				int score = Math.Max(0, Math.Min(r.Int("score"), (int)raid["raid_hp"]));
				raid["raid_hp"] = (int)raid["raid_hp"] - score;
				if ((int)raid["raid_hp"] == 0) { raid["status"] = "succeed"; }
				raid["rejoin_end"] = Now + (int)master_["raid_rejoin_sec"];
				JObject record = ((JArray)raid["records"]).Cast<JObject>().FirstOrDefault(x => IsMe((string)x["player_id"]));
				if (record == null) { ((JArray)raid["records"]).Add(record = Obj("player_id", player_["player_id"], "score", 0)); }
				record["score"] = (int)record["score"] + score;
				JObject field = BattleEndField(r.Int("battle_result"), 2);
				field["boss_hp"] = raid["raid_hp"];
				field["raid_status"] = raid["status"];
				field["score"] = score;
				return Ok1(field);
			};
			h["raid_all"] = r => Ok(new JArray(List("raids").Cast<JObject>().Select(RaidField)));
			h["raid_record"] = r =>
			{
				JObject raid = FindRaid(r.Str("raid_uuid", true));
				if (raid == null) { return Ok(new JArray()); }
				int rank = 0;
				return Ok(new JArray(((JArray)raid["records"]).Cast<JObject>().OrderByDescending(x => (int)x["score"]).Select(x =>
				{
					JObject who = IsMe((string)x["player_id"]) ? player_ : FindOther("player_id", (string)x["player_id"]);
					return Obj("player_id", x["player_id"], "nick", who["nick"], "level", who["level"], "score", x["score"], "rank", ++rank);
				})));
			};
			h["infinity_score_all"] = r => Ok(Ranking(r.Int("score_type") == 1 ? OthersIn("friends") : others_.Cast<JObject>()));
			h["event_stage_detail"] = r => Ok(new JArray(master_["event_stage_detail"].Where(e => (int)e["detail_info"][0]["event_id"] == r.Int("event_id"))));

			handlers_ = h;
			return h;
		}

		/// <summary>The enemy spawn JSON of a battle, from the master template with the stage number set.</summary>
		string BattleJson(int stageIndex)
		{
			JObject json = (JObject)master_["battle_json"].DeepClone();
			json["stageIndex_"] = stageIndex;
			return json.ToString(Newtonsoft.Json.Formatting.None);
		}
	}
}
