// Stand-in for the game server (not the real one).
// Every action the client calls, computed from the request, the state and the master data.
// Reply keys and JSON types follow what the client's parsing sites read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

namespace GameServer {
	/// <summary>A refused action: it answers 0 under its result key, with this errmsg.</summary>
	class Refused : Exception {
		public readonly string resultKey;
		public Refused(string errmsg, string resultKey) : base(errmsg) { this.resultKey = resultKey; }
	}

	public class Actions {
		const int LifeInterval = 1800;
		const int MegaphoneRecoverStamina = 100;
		const int MegaphoneRecoverCondition = 100;
		const int FullCondition = 100;
		const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

		readonly Server server;
		readonly State state;
		readonly Master master;
		JsonData req;

		public Actions(Server server) {
			this.server = server;
			state = server.State;
			master = server.Master;
		}

		public Reply Run(string action, string requestJson) {
			req = ParseRequest(requestJson);
			try {
				return Dispatch(action);
			} catch (Refused e) {
				return Reply.Fail(e.Message, e.resultKey);
			}
		}

		Reply Dispatch(string action) {
			switch (action) {
				case "entryUser": return EntryUser();
				case "getUser": return GetUser();
				case "setUserName": return SetUserName();
				case "updateTutorialState": return UpdateTutorialState();
				case "createInitialMember": return CreateInitialMember();
				case "getUserLife": return GetUserLife();
				case "spendUserLife": return SpendUserLife();
				case "getUserMegaphone": return GetUserMegaphone();
				case "changeMegaphone": return ChangeMegaphone();
				case "getMegaphoneProducts": return GetMegaphoneProducts();
				case "buyMegaphone": return BuyMegaphone();
				case "getUserRecoverItem": return GetUserRecoverItem();
				case "recoverUserLife": return RecoverUserLife();
				case "getAllTeamData": return GetAllTeamData();
				case "getPlayer": return GetPlayer();
				case "getAllTeamMembers": return GetAllTeamMembers();
				case "getBuyablePlayers": return GetBuyablePlayers();
				case "getAllPlayers": return GetAllPlayers();
				case "buyPlayer": return BuyPlayer();
				case "changeMainOrderNumber": return ChangeMainOrderNumber();
				case "setTeamOrder": return SetTeamOrder();
				case "getMPichersData": return GetMPitchersData();
				case "getQuest": return GetQuest();
				case "getStage": return GetStage();
				case "getNpcPitcher": return GetNpcPitcher();
				case "useStrategyBoard": return UseStrategyBoard();
				case "upStageClear": return UpStageClear();
				case "upGameOver": return UpGameOver();
				case "upTeamMemberCondition": return UpTeamMemberCondition();
				case "getUserItem": return GetUserItem();
				case "getUserPresent": return GetUserPresent();
				case "receiveUserPresent": return ReceiveUserPresent();
				case "useMurtonNote": return UseNote();
				case "recoveryCondition": return RecoveryCondition();
				case "getSkillMaster": return GetSkillMaster();
				case "getMemberSkills": return GetMemberSkills();
				case "upSkillLevel": return UpSkillLevel();
				case "upAbility": return UpAbility();
				case "getMasterData": return GetMasterData();
				case "getImg": return GetImg();
			}
			return new Reply { Unknown = true, LogText = "unknown action" };
		}

		// ---------------------------------------------------------------- request helpers

		static JsonData ParseRequest(string text) {
			if (text != null && text.Trim().Length > 0) {
				try {
					JsonData d = JsonMapper.ToObject(text);
					if (d != null && d.IsObject) {
						return d;
					}
				} catch (Exception) {
				}
			}
			return Json.Obj();
		}

		bool Has(string key) {
			return req.Keys.Contains(key) && req[key] != null;
		}

		string Str(string key) {
			return Has(key) ? req[key].ToString() : "";
		}

		int Int(string key, int fallback = 0) {
			int n;
			return Has(key) && int.TryParse(Str(key).Trim(), out n) ? n : fallback;
		}

		List<int> IntList(string key) {
			List<int> ids = new List<int>();
			foreach (string part in Str(key).Split(',')) {
				int n;
				if (int.TryParse(part.Trim(), out n)) {
					ids.Add(n);
				}
			}
			return ids;
		}

		User FindUser() {
			return Has("user_id") ? state.FindUser(Int("user_id")) : null;
		}

		/// <summary>The request's user; an unknown one refuses the action.</summary>
		User RequestUser(string resultKey = "result") {
			User u = FindUser();
			if (u == null) {
				throw new Refused("unknown user", resultKey);
			}
			return u;
		}

		/// <summary>The request's player among the user's members; another refuses the action.</summary>
		static Member RequestMember(User u, int playerId) {
			Member m = u.FindMember(playerId);
			if (m == null) {
				throw new Refused("player is not on the team", "result");
			}
			return m;
		}

		DateTime Now() {
			DateTime t = server.Clock();
			return new DateTime(t.Year, t.Month, t.Day, t.Hour, t.Minute, t.Second, t.Kind);
		}

		static string Format(DateTime t) {
			return t.ToString(TimeFormat, CultureInfo.InvariantCulture);
		}

		static DateTime ParseTime(string s, DateTime fallback) {
			DateTime t;
			return DateTime.TryParseExact(s, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out t) ? t : fallback;
		}

		static Reply Ok(JsonData data, bool changed = false, string logText = "ok") {
			return new Reply { Text = data.ToJson(), Changed = changed, LogText = logText };
		}

		static JsonData Result(int result) {
			JsonData o = Json.Obj();
			o["result"] = result;
			o["errmsg"] = "";
			return o;
		}

		// ---------------------------------------------------------------- row builders

		/// <summary>A Player row (the user's own player's from its member); an owned player also carries technique, power, cond and exp.</summary>
		JsonData PlayerRow(int playerId, User user) {
			Member member = user != null ? user.FindMember(playerId) : null;
			JsonData row = member != null && member.row != null ? JsonMapper.ToObject(member.row) : Json.Copy(master.Player(playerId));
			if (row != null && member != null) {
				row["technique"] = member.technique;
				row["power"] = member.power;
				row["cond"] = member.cond;
				row["exp"] = member.exp;
			}
			return row;
		}

		static JsonData OrderRow(Order o) {
			JsonData row = Json.Obj();
			row["order_number"] = o.order_number;
			for (int i = 0; i < 4; i++) {
				row["player_id" + (i + 1)] = i < o.player_ids.Length ? o.player_ids[i] : 0;
			}
			row["status"] = o.status;
			return row;
		}

		JsonData ItemRow(int itemId, int amount) {
			JsonData row = Json.Copy(master.Item(itemId));
			if (row != null) {
				row["amount"] = amount;
			}
			return row;
		}

		JsonData PresentRow(UserPresent p) {
			JsonData m = master.Present(p.present_id);
			JsonData row = Json.Obj();
			row["user_present_id"] = p.user_present_id;
			row["present_id"] = p.present_id;
			row["present_name"] = m != null ? (string)m["present_name"] : "";
			row["status"] = p.status;
			row["created"] = p.created;
			row["modified"] = p.modified;
			row["present_group_id"] = m != null ? Json.Int(m["present_group_id"]) : 0;
			row["present_order"] = m != null ? Json.Int(m["present_order"]) : 0;
			row["present_type"] = m != null ? Json.Int(m["present_type"]) : 0;
			row["present_type_id"] = m != null ? Json.Int(m["present_type_id"]) : 0;
			row["present_amount"] = m != null ? Json.Int(m["present_amount"]) : 0;
			row["dt_begin"] = m != null && m["dt_begin"] != null ? (string)m["dt_begin"] : null;
			row["dt_end"] = m != null && m["dt_end"] != null ? (string)m["dt_end"] : null;
			return row;
		}

		/// <summary>A StageMaster row: the stage, its missions, and every NpcPitcher key of its pitcher.</summary>
		JsonData StageRow(JsonData stage) {
			JsonData row = Json.Copy(stage);
			JsonData pitcher = master.NpcPitcher(Json.Int(stage["npc_pitcher_id"]));
			if (pitcher != null) {
				foreach (string key in pitcher.Keys) {
					if (!row.Keys.Contains(key)) {
						row[key] = pitcher[key];
					}
				}
			}
			return row;
		}

		// ---------------------------------------------------------------- account

		Reply EntryUser() {
			JsonData nu = master.List("new_user");
			User u = new User();
			u.user_id = state.next_user_id++;
			u.user_name = "";
			u.tutorial_state = 1;
			u.megaphone = Json.Int(nu["megaphone"]);
			u.stamina_max = Json.Int(nu["stamina_max"]);
			u.stamina_curr = u.stamina_max;
			u.dt_stamina = Format(Now());
			u.order_max = Json.Int(nu["order_max"]);
			u.main_order_number = 1;
			for (int i = 1; i <= u.order_max; i++) {
				u.orders.Add(new Order { order_number = i });
			}
			foreach (DictionaryEntry e in (IDictionary)nu["items"]) {
				u.items[int.Parse(e.Key.ToString())] = Json.Int((JsonData)e.Value);
			}
			for (int i = 0; i < nu["presents"].Count; i++) {
				u.presents.Add(new UserPresent {
					user_present_id = state.next_user_present_id++,
					present_id = Json.Int(nu["presents"][i]),
					status = 1,
					created = u.dt_stamina,
					modified = u.dt_stamina,
				});
			}
			state.users.Add(u);

			JsonData o = Json.Obj();
			o["user_id"] = u.user_id;
			o["user_name"] = u.user_name;
			return Ok(o, true, "ok: user " + u.user_id);
		}

		Reply GetUser() {
			User u = RequestUser();
			JsonData o = Json.Obj();
			o["user_id"] = u.user_id;
			o["user_name"] = u.user_name;
			o["status"] = u.status;
			o["user_type"] = u.user_type;
			o["cleared_stage"] = u.cleared_stage;
			o["order_max"] = u.order_max;
			o["main_order_number"] = u.main_order_number;
			o["megaphone"] = u.megaphone;
			o["profile_img"] = u.profile_img;
			o["tutorial_state"] = u.tutorial_state;
			return Ok(o);
		}

		Reply SetUserName() {
			User u = RequestUser();
			string name = Str("user_name").Trim();
			if (name.Length == 0) {
				return Reply.Fail("empty name");
			}
			u.user_name = name;
			return Ok(Result(1), true);
		}

		Reply UpdateTutorialState() {
			User u = RequestUser();
			if (!Has("tutorial_state")) {
				return Reply.Fail("no tutorial state");
			}
			u.tutorial_state = Int("tutorial_state");
			return Ok(Result(1), true);
		}

		/// <summary>A new member of that player, from its Player row (the master data's unless given).</summary>
		Member NewMember(int playerId, JsonData p = null) {
			p = p ?? master.Player(playerId);
			Member m = new Member();
			m.player_id = playerId;
			m.technique = Json.Int(p["technique_init"]);
			m.power = Json.Int(p["power_init"]);
			m.cond = Json.Int(master.List("new_user")["member_cond"]);
			m.exp = 0;
			JsonData ps = master.List("player_skills");
			for (int i = 0; i < ps.Count; i++) {
				if (Json.Int(ps[i]["player_id"]) != playerId) {
					continue;
				}
				m.skills.Add(new MemberSkill {
					skill_id = Json.Int(ps[i]["skill_id"]),
					skill_level = Json.Int(ps[i]["skill_level"]),
					skill_level_initial = Json.Int(ps[i]["skill_level_initial"]),
					skill_level_max = Json.Int(ps[i]["skill_level_max"]),
				});
			}
			return m;
		}

		Reply CreateInitialMember() {
			User u = RequestUser();
			JsonData starters = master.List("new_user")["starter_players"];
			Order order = u.FindOrder(1);
			if (order == null) {
				order = new Order { order_number = 1 };
				u.orders.Insert(0, order);
			}
			// Asking again (a tutorial restarted) gives the same team, not a second one.
			for (int i = 0; i < 4; i++) {
				int pid = i < starters.Count ? Json.Int(starters[i]) : 0;
				if (pid != 0 && u.FindMember(pid) == null) {
					u.members.Add(NewMember(pid));
				}
				order.player_ids[i] = pid;
			}
			u.dominant_arm = Int("dominant_arm");
			u.dominant_bat = Int("dominant_bat");
			u.position = Int("position");
			// The user's own player (an id above 10000), made once from what was sent; the rest of its row from the master data.
			int own = 10000 + u.user_id;
			if (u.FindMember(own) == null) {
				JsonData p = Json.Copy(master.List("new_user")["own_player"]);
				p["player_id"] = own;
				p["player_name"] = Str("user_name");
				p["registered_name"] = Str("registered_name");
				p["back_number"] = Str("back_number") + "番";
				foreach (string key in new[] { "height", "weight", "position", "dominant_arm", "dominant_bat" }) {
					p[key] = Int(key, Json.Int(p[key]));
				}
				Member m = NewMember(own, p);
				m.row = p.ToJson();
				u.members.Add(m);
			}
			order.status = 1;
			u.main_order_number = 1;
			return Ok(OrderRow(order), true);
		}

		// ---------------------------------------------------------------- life and megaphones

		/// <summary>Credits one life per 1800 s since dt_stamina, up to stamina_max.</summary>
		void CreditLife(User u, DateTime now) {
			if (u.stamina_curr >= u.stamina_max) {
				return;
			}
			DateTime since = ParseTime(u.dt_stamina, now);
			int elapsed = (int)Math.Max(0, (now - since).TotalSeconds);
			int gained = elapsed / LifeInterval;
			if (gained <= 0) {
				return;
			}
			u.stamina_curr = Math.Min(u.stamina_max, u.stamina_curr + gained);
			u.dt_stamina = u.stamina_curr >= u.stamina_max ? Format(now) : Format(since.AddSeconds(gained * LifeInterval));
		}

		JsonData LifeRow(User u, DateTime now, bool withElapsed) {
			JsonData o = Json.Obj();
			o["stamina_max"] = u.stamina_max;
			o["stamina_curr"] = u.stamina_curr;
			o["dt_stamina"] = u.dt_stamina;
			if (withElapsed) {
				int elapsed = 0;
				if (u.stamina_curr < u.stamina_max) {
					elapsed = (int)Math.Max(0, (now - ParseTime(u.dt_stamina, now)).TotalSeconds);
				}
				o["elapsed_sec"] = elapsed;
			}
			return o;
		}

		/// <summary>Sets life and restarts the recovery period when it was full before.</summary>
		void SetLife(User u, int newValue, DateTime now) {
			bool wasFull = u.stamina_curr >= u.stamina_max;
			u.stamina_curr = Math.Max(0, newValue);
			if (wasFull || u.stamina_curr >= u.stamina_max) {
				u.dt_stamina = Format(now);
			}
		}

		Reply GetUserLife() {
			User u = RequestUser();
			DateTime now = Now();
			string before = u.dt_stamina;
			int curr = u.stamina_curr;
			CreditLife(u, now);
			return Ok(LifeRow(u, now, true), before != u.dt_stamina || curr != u.stamina_curr, "ok: life " + u.stamina_curr + "/" + u.stamina_max);
		}

		Reply SpendUserLife() {
			User u = RequestUser();
			DateTime now = Now();
			CreditLife(u, now);
			int spend = Math.Max(0, Int("spend_life_point", 1));
			if (u.stamina_curr < spend) {
				// The client reads the life keys even here.
				JsonData refused = LifeRow(u, now, false);
				refused["result"] = 0;
				refused["errmsg"] = "no life left";
				return Ok(refused, true, "refused: no life left");
			}
			SetLife(u, u.stamina_curr - spend, now);
			JsonData o = LifeRow(u, now, false);
			o["result"] = 1;
			return Ok(o, true, "ok: life " + u.stamina_curr + "/" + u.stamina_max);
		}

		Reply GetUserMegaphone() {
			User u = RequestUser();
			JsonData o = Json.Obj();
			o["megaphone"] = u.megaphone;
			return Ok(o);
		}

		Reply ChangeMegaphone() {
			User u = RequestUser();
			int amount;
			if (!int.TryParse(Str("amount").Trim(), NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, CultureInfo.InvariantCulture, out amount)) {
				return Reply.Fail("bad amount");
			}
			if (u.megaphone + amount < 0) {
				return Reply.Fail("too few megaphones");
			}
			u.megaphone += amount;
			return Ok(Result(1), true, "ok: megaphone " + u.megaphone);
		}

		Reply GetMegaphoneProducts() {
			RequestUser();
			return Ok(Json.Copy(master.List("megaphone_products")));
		}

		Reply BuyMegaphone() {
			User u = RequestUser();
			string code = Str("product_code");
			JsonData products = master.List("megaphone_products");
			for (int i = 0; i < products.Count; i++) {
				if ((string)products[i]["product_code"] == code) {
					u.megaphone += Json.Int(products[i]["amount"]);
					return Ok(Result(1), true, "ok: " + code + " order " + Str("order_id") + " " + Str("total_price") + " yen, megaphone " + u.megaphone);
				}
			}
			return Reply.Fail("unknown product");
		}

		/// <summary>The first item of the given effect type that the user holds, or 0.</summary>
		int HeldItemOfType(User u, int effectType) {
			JsonData items = master.List("items");
			for (int i = 0; i < items.Count; i++) {
				int id = Json.Int(items[i]["item_id"]);
				if (Json.Int(items[i]["effect_type"]) == effectType && u.ItemCount(id) > 0) {
					return id;
				}
			}
			return 0;
		}

		Reply GetUserRecoverItem() {
			User u = RequestUser();
			int itemId = HeldItemOfType(u, 1);
			if (itemId == 0) {
				JsonData none = Result(0);
				none["count"] = 0;
				none["errmsg"] = "no recovery item";
				return Ok(none);
			}
			JsonData o = Result(1);
			o["count"] = u.ItemCount(itemId);
			JsonData item = Json.Obj();
			item["item_name"] = (string)master.Item(itemId)["item_name"];
			item["item_id"] = itemId;
			o["item"] = item;
			return Ok(o);
		}

		Reply RecoverUserLife() {
			User u = RequestUser();
			DateTime now = Now();
			CreditLife(u, now);
			if (u.stamina_curr >= u.stamina_max) {
				JsonData full = Result(2);
				full["errmsg"] = "life already full";
				return Ok(full, true, "ok: life already full");
			}
			int type = Int("recover_type");
			if (type == 1) {
				int itemId = Int("item_id");
				JsonData item = master.Item(itemId);
				if (item == null || Json.Int(item["effect_type"]) != 1) {
					return Reply.Fail("not a recovery item");
				}
				if (u.ItemCount(itemId) <= 0) {
					return Reply.Fail("no item left");
				}
				u.items[itemId] = u.ItemCount(itemId) - 1;
				SetLife(u, Math.Min(u.stamina_max, u.stamina_curr + Math.Max(1, Json.Int(item["effect_value"]))), now);
			} else if (type == 2) {
				if (u.megaphone < MegaphoneRecoverStamina) {
					return Reply.Fail("too few megaphones");
				}
				u.megaphone -= MegaphoneRecoverStamina;
				SetLife(u, u.stamina_max, now);
			} else {
				return Reply.Fail("unknown recover type");
			}
			return Ok(Result(1), true, "ok: life " + u.stamina_curr + "/" + u.stamina_max);
		}

		// ---------------------------------------------------------------- team and players

		Reply GetAllTeamData() {
			User u = RequestUser();
			JsonData o = Json.Obj();
			JsonData members = Json.Arr();
			foreach (Member m in u.members) {
				JsonData row = PlayerRow(m.player_id, u);
				if (row != null) {
					members.Add(row);
				}
			}
			o["members"] = members;
			JsonData orders = Json.Arr();
			for (int n = 1; n <= Math.Min(u.order_max, 5); n++) {
				Order ord = u.FindOrder(n) ?? new Order { order_number = n };
				orders.Add(OrderRow(ord));
			}
			o["orders"] = orders;
			JsonData status = Json.Obj();
			status["order_max"] = u.order_max;
			status["main_order_number"] = u.main_order_number;
			o["status"] = status;
			return Ok(o);
		}

		Reply PlayerList(IEnumerable<int> ids, User u) {
			JsonData list = Json.Arr();
			foreach (int id in ids) {
				JsonData row = PlayerRow(id, u);
				if (row != null) {
					list.Add(row);
				}
			}
			return Ok(list, false, "ok: " + list.Count + " players");
		}

		Reply GetPlayer() {
			User u = RequestUser();
			return PlayerList(IntList("player_id"), u);
		}

		Reply GetAllTeamMembers() {
			User u = RequestUser();
			List<int> ids = new List<int>();
			foreach (Member m in u.members) {
				ids.Add(m.player_id);
			}
			return PlayerList(ids, u);
		}

		/// <summary>The master data's players, then the user's own player.</summary>
		List<int> AllPlayerIds(User u) {
			List<int> ids = new List<int>();
			JsonData players = master.List("players");
			for (int i = 0; i < players.Count; i++) {
				ids.Add(Json.Int(players[i]["player_id"]));
			}
			foreach (Member m in u.members) {
				if (m.row != null) {
					ids.Add(m.player_id);
				}
			}
			return ids;
		}

		Reply GetBuyablePlayers() {
			User u = RequestUser();
			List<int> ids = new List<int>();
			foreach (int id in AllPlayerIds(u)) {
				if (u.FindMember(id) == null) {
					ids.Add(id);
				}
			}
			return PlayerList(ids, u);
		}

		Reply GetAllPlayers() {
			User u = RequestUser();
			List<int> all = AllPlayerIds(u);
			int first = Math.Max(0, Int("limit_num_first"));
			int amount = Int("limit_num_amount");
			JsonData players = Json.Arr();
			for (int i = first; i < all.Count && (amount <= 0 || players.Count < amount); i++) {
				players.Add(PlayerRow(all[i], u));
			}
			JsonData o = Json.Obj();
			o["players"] = players;
			o["cnt_all"] = all.Count;
			return Ok(o, false, "ok: " + players.Count + " of " + all.Count + " players");
		}

		Reply BuyPlayer() {
			User u = RequestUser();
			int pid = Int("player_id");
			JsonData p = master.Player(pid);
			if (p == null) {
				return Reply.Fail("unknown player");
			}
			if (u.FindMember(pid) != null) {
				return Reply.Fail("already on the team");
			}
			int price = Json.Int(p["price_megaphone"]);
			if (u.megaphone < price) {
				return Reply.Fail("too few megaphones");
			}
			u.megaphone -= price;
			u.members.Add(NewMember(pid));
			JsonData o = Result(1);
			o["player"] = PlayerRow(pid, u);
			return Ok(o, true, "ok: player " + pid + ", megaphone " + u.megaphone);
		}

		Reply ChangeMainOrderNumber() {
			User u = RequestUser();
			int n = Int("main_order_number");
			if (n < 1 || n > u.order_max) {
				return Reply.Fail("no such order");
			}
			u.main_order_number = n;
			return Ok(Result(1), true);
		}

		Reply SetTeamOrder() {
			User u = RequestUser();
			int n = Int("order_number");
			if (n < 1 || n > u.order_max) {
				return Reply.Fail("no such order");
			}
			List<int> ids = IntList("player_ids");
			if (ids.Count != 4) {
				return Reply.Fail("an order has four places");
			}
			List<int> seen = new List<int>();
			foreach (int id in ids) {
				if (id == 0) {
					continue;
				}
				if (u.FindMember(id) == null) {
					return Reply.Fail("player " + id + " is not on the team");
				}
				if (seen.Contains(id)) {
					return Reply.Fail("player " + id + " placed twice");
				}
				seen.Add(id);
			}
			Order order = u.FindOrder(n);
			if (order == null) {
				order = new Order { order_number = n };
				u.orders.Add(order);
				u.orders.Sort((a, b) => a.order_number.CompareTo(b.order_number));
			}
			order.player_ids = ids.ToArray();
			// The client makes a saved order the main one.
			u.main_order_number = n;
			return Ok(Result(1), true);
		}

		/// <summary>MPitcher rows, made from the NPC pitcher of the same id (no caller reaches this).</summary>
		Reply GetMPitchersData() {
			JsonData npc = master.NpcPitcher(Int("pitcher_id"));
			JsonData list = Json.Arr();
			if (npc != null) {
				JsonData row = Json.Obj();
				row["pitcher_id"] = Json.Int(npc["npc_pitcher_id"]);
				row["player_id"] = Json.Int(npc["player_id"]);
				row["player_name"] = (string)npc["player_name"];
				row["speed_init"] = Json.Int(npc["speed"]);
				row["power_init"] = Json.Int(npc["power"]);
				row["control_init"] = Json.Int(npc["control"]);
				row["speed_max"] = Json.Int(npc["speed"]);
				row["power_max"] = Json.Int(npc["power"]);
				row["control_max"] = Json.Int(npc["control"]);
				string[,] map = { { "slider", "r" }, { "shoot", "l" }, { "curve", "r_d" }, { "sinker", "l_d" }, { "fork", "d" } };
				for (int i = 0; i < map.GetLength(0); i++) {
					row[map[i, 0] + "_course"] = Json.Int(npc["course_" + map[i, 1]]);
					row[map[i, 0] + "_speed"] = Json.Int(npc["speed_" + map[i, 1]]);
				}
				row["change_up_course"] = 0;
				row["change_up_speed"] = Json.Int(npc["speed_change_up"]);
				row["status"] = 1;
				list.Add(row);
			}
			return Ok(list);
		}

		// ---------------------------------------------------------------- quest, stage, battle

		Reply GetQuest() {
			int type = Int("type", 0);
			JsonData quests = master.List("quests");
			JsonData list = Json.Arr();
			for (int i = 0; i < quests.Count; i++) {
				if (type == 0 || Json.Int(quests[i]["quest_type"]) == type) {
					list.Add(Json.Copy(quests[i]));
				}
			}
			if (list.Count == 0) {
				return Reply.False("no quest of type " + type);
			}
			return Ok(list, false, "ok: " + list.Count + " quests");
		}

		Reply GetStage() {
			int questId = Int("quest_id");
			JsonData stages = master.List("stages");
			List<JsonData> found = new List<JsonData>();
			for (int i = 0; i < stages.Count; i++) {
				if (Json.Int(stages[i]["quest_id"]) == questId) {
					found.Add(stages[i]);
				}
			}
			if (found.Count == 0) {
				return Reply.False("no stage in quest " + questId);
			}
			found.Sort((a, b) => Json.Int(a["stage_number"]).CompareTo(Json.Int(b["stage_number"])));
			JsonData list = Json.Arr();
			foreach (JsonData s in found) {
				list.Add(StageRow(s));
			}
			return Ok(list, false, "ok: " + list.Count + " stages");
		}

		Reply GetNpcPitcher() {
			JsonData npc = master.NpcPitcher(Int("npc_pitcher_id"));
			if (npc == null) {
				return Reply.False("no such pitcher");
			}
			return Ok(Json.Copy(npc));
		}

		Reply UseStrategyBoard() {
			User u = RequestUser();
			int itemId = Int("item_id", 4);
			JsonData item = master.Item(itemId);
			if (item == null || Json.Int(item["effect_type"]) != 4) {
				return Reply.Fail("not a strategy board");
			}
			if (master.Stage(Int("stage_id")) == null) {
				return Reply.Fail("unknown stage");
			}
			if (u.ItemCount(itemId) <= 0) {
				return Reply.Fail("no item left");
			}
			u.items[itemId] = u.ItemCount(itemId) - 1;
			return Ok(Result(1), true, "ok: " + u.items[itemId] + " left");
		}

		/// <summary>Lowers a member's condition and records it in the reply's cond map.</summary>
		void LowerCondition(Member m, int by, JsonData cond) {
			m.cond = Math.Max(0, m.cond - Math.Max(0, by));
			cond[m.player_id.ToString()] = m.cond;
		}

		Reply UpStageClear() {
			User u = RequestUser("Result");
			int stageId = Int("stage_id");
			JsonData stage = master.Stage(stageId);
			if (stage == null || Json.Int(stage["quest_id"]) != Int("quest_id")) {
				return Reply.Fail("unknown stage", "Result");
			}
			if (u.cleared_stage < Json.Int(stage["pre_stage_id"])) {
				return Reply.Fail("stage not open yet", "Result");
			}
			JsonData cond = Json.Obj();
			List<string> gains = new List<string>();
			foreach (string key in req.Keys) {
				if (!key.StartsWith("exp_")) {
					continue;
				}
				int pid;
				Member m = int.TryParse(key.Substring(4), out pid) ? u.FindMember(pid) : null;
				if (m == null) {
					continue;
				}
				int gain = Math.Max(0, Json.Int(req[key]));
				m.exp += gain;
				gains.Add(pid + "+" + gain);
				// A win tires a player half as much as a loss.
				int consumption = Json.Int(PlayerRow(pid, u)["condition_consumption"]);
				LowerCondition(m, (consumption + 1) / 2, cond);
			}
			u.cleared_stage = Math.Max(u.cleared_stage, stageId);
			JsonData o = Json.Obj();
			o["Result"] = 1;
			o["cond"] = cond;
			return Ok(o, true, "ok: stage " + stageId + " cleared, exp " + string.Join(" ", gains.ToArray()));
		}

		Reply UpGameOver() {
			User u = RequestUser("Result");
			if (master.Stage(Int("stage_id")) == null) {
				return Reply.Fail("unknown stage", "Result");
			}
			JsonData o = Json.Obj();
			o["Result"] = 1;
			return Ok(o);
		}

		Reply UpTeamMemberCondition() {
			User u = RequestUser();
			JsonData cond = Json.Obj();
			foreach (int pid in IntList("down_players")) {
				Member m = u.FindMember(pid);
				if (m != null && !cond.Keys.Contains(pid.ToString())) {
					LowerCondition(m, Json.Int(PlayerRow(pid, u)["condition_consumption"]), cond);
				}
			}
			JsonData o = Result(1);
			o["cond"] = cond;
			return Ok(o, true, "ok: " + cond.ToJson());
		}

		// ---------------------------------------------------------------- items and presents

		Reply GetUserItem() {
			User u = RequestUser();
			int effectType = Int("effect_type", 0);
			List<int> ids = new List<int>(u.items.Keys);
			ids.Sort();
			// sort_item_ids, when given, come first in that order.
			List<int> order = IntList("sort_item_ids");
			foreach (int id in ids) {
				if (!order.Contains(id)) {
					order.Add(id);
				}
			}
			JsonData list = Json.Arr();
			foreach (int id in order) {
				if (!u.items.ContainsKey(id)) {
					continue;
				}
				JsonData row = ItemRow(id, u.items[id]);
				if (row != null && (effectType == 0 || Json.Int(row["effect_type"]) == effectType)) {
					list.Add(row);
				}
			}
			return Ok(list, false, "ok: " + list.Count + " items");
		}

		Reply GetUserPresent() {
			User u = FindUser();
			if (u == null) {
				return Reply.False("unknown user");
			}
			int max = Int("max_present_count", 200);
			JsonData list = Json.Arr();
			foreach (UserPresent p in u.presents) {
				if (p.status != 0 && (max <= 0 || list.Count < max)) {
					list.Add(PresentRow(p));
				}
			}
			if (list.Count == 0) {
				return Reply.False("no presents");
			}
			return Ok(list, false, "ok: " + list.Count + " presents");
		}

		Reply ReceiveUserPresent() {
			User u = RequestUser();
			int id = Int("user_present_id");
			UserPresent present = null;
			foreach (UserPresent p in u.presents) {
				if (p.user_present_id == id) {
					present = p;
				}
			}
			if (present == null || present.status == 0) {
				return Reply.Fail("no such present");
			}
			if (present.status == 2) {
				return Reply.Fail("present already received");
			}
			JsonData m = master.Present(present.present_id);
			if (m == null) {
				return Reply.Fail("no such present");
			}
			int type = Json.Int(m["present_type"]);
			int amount = Json.Int(m["present_amount"]);
			string got;
			if (type == 1) {
				u.megaphone += amount;
				got = amount + " megaphones";
			} else if (type == 2) {
				int itemId = Json.Int(m["present_type_id"]);
				u.items[itemId] = u.ItemCount(itemId) + amount;
				got = amount + " of item " + itemId;
			} else {
				return Reply.Fail("unknown present type");
			}
			present.status = 2;
			present.modified = Format(Now());
			return Ok(Result(1), true, "ok: " + got);
		}

		Reply UseNote() {
			User u = RequestUser();
			Member m = RequestMember(u, Int("player_id"));
			int itemId = Int("item_id");
			JsonData item = master.Item(itemId);
			if (item == null || Json.Int(item["effect_type"]) != 2) {
				return Reply.Fail("not a note");
			}
			int count = Math.Max(1, Int("cnt_use", 1));
			if (u.ItemCount(itemId) < count) {
				return Reply.Fail("no item left");
			}
			u.items[itemId] = u.ItemCount(itemId) - count;
			m.exp += Json.Int(item["effect_value"]) * count;
			JsonData o = Result(1);
			o["exp"] = m.exp;
			o["amount"] = u.items[itemId];
			return Ok(o, true, "ok: exp " + m.exp + ", " + u.items[itemId] + " left");
		}

		Reply RecoveryCondition() {
			User u = RequestUser();
			Member m = RequestMember(u, Int("player_id"));
			if (m.cond >= FullCondition) {
				return Reply.Fail("condition already full");
			}
			int itemId = Int("item_id", -1);
			int pre, post;
			if (itemId == 0) {
				if (u.megaphone < MegaphoneRecoverCondition) {
					return Reply.Fail("too few megaphones");
				}
				pre = u.megaphone;
				u.megaphone -= MegaphoneRecoverCondition;
				post = u.megaphone;
			} else {
				JsonData item = master.Item(itemId);
				if (item == null || Json.Int(item["effect_type"]) != 3) {
					return Reply.Fail("not a condition item");
				}
				if (u.ItemCount(itemId) <= 0) {
					return Reply.Fail("no item left");
				}
				pre = u.ItemCount(itemId);
				u.items[itemId] = pre - 1;
				post = pre - 1;
			}
			m.cond = FullCondition;
			JsonData o = Result(1);
			o["cond"] = m.cond;
			o["pre_amount"] = pre;
			o["post_amount"] = post;
			o["item_id"] = itemId;
			return Ok(o, true, "ok: player " + m.player_id + " cond " + m.cond);
		}

		// ---------------------------------------------------------------- skills and training

		Reply GetSkillMaster() {
			JsonData skills = master.List("skills");
			JsonData bySkill = Json.Obj();
			for (int i = 0; i < skills.Count; i++) {
				string id = Json.Int(skills[i]["skill_id"]).ToString();
				string level = Json.Int(skills[i]["skill_level"]).ToString();
				if (!bySkill.Keys.Contains(id)) {
					bySkill[id] = Json.Obj();
				}
				bySkill[id][level] = Json.Copy(skills[i]);
			}
			if (bySkill.Count == 0) {
				return Reply.False("no skills");
			}
			JsonData o = Json.Obj();
			o["skill"] = bySkill;
			o["condition"] = Json.Copy(master.List("skill_conditions"));
			return Ok(o);
		}

		int SkillNegative(int skillId) {
			JsonData rows = master.List("skills");
			for (int i = 0; i < rows.Count; i++) {
				if (Json.Int(rows[i]["skill_id"]) == skillId) {
					return Json.Int(rows[i]["skill_negative"]);
				}
			}
			return 0;
		}

		Reply GetMemberSkills() {
			User u = FindUser();
			if (u == null) {
				return Reply.False("unknown user");
			}
			List<int> only = IntList("player_id");
			JsonData list = Json.Arr();
			List<Member> players = new List<Member>(u.members);
			foreach (int pid in only) {
				// A player not owned yet is shown with the skills he would join with.
				if (u.FindMember(pid) == null && master.Player(pid) != null) {
					players.Add(NewMember(pid));
				}
			}
			foreach (Member m in players) {
				if (only.Count > 0 && !only.Contains(m.player_id)) {
					continue;
				}
				foreach (MemberSkill s in m.skills) {
					JsonData row = Json.Obj();
					row["player_id"] = m.player_id;
					row["skill_id"] = s.skill_id;
					if (s.skill_level > 0) {
						row["skill_level"] = s.skill_level;
					} else {
						row["skill_level"] = null;
					}
					row["skill_level_initial"] = s.skill_level_initial;
					row["skill_level_max"] = s.skill_level_max;
					row["skill_negative"] = SkillNegative(s.skill_id);
					list.Add(row);
				}
			}
			if (list.Count == 0) {
				return Reply.False("no skills");
			}
			return Ok(list, false, "ok: " + list.Count + " skills");
		}

		/// <summary>The level after the current one, as the client works it out (-1 = none).</summary>
		static int NextSkillLevel(MemberSkill s, int negative) {
			if (s.skill_level_max <= s.skill_level) {
				return -1;
			}
			if (negative == 1) {
				return s.skill_level - 1;
			}
			return Math.Max(s.skill_level + 1, s.skill_level_initial);
		}

		Reply UpSkillLevel() {
			User u = RequestUser();
			Member m = RequestMember(u, Int("player_id"));
			int skillId = Int("skill_id");
			MemberSkill s = m.FindSkill(skillId);
			if (s == null) {
				return Reply.Fail("the player cannot learn this skill");
			}
			int next = NextSkillLevel(s, SkillNegative(skillId));
			if (next < 0) {
				return Reply.Fail("skill already at its highest level");
			}
			if (Has("skill_level") && Int("skill_level") != next) {
				return Reply.Fail("the next level is " + next);
			}
			JsonData row = master.Skill(skillId, next);
			if (row == null) {
				return Reply.Fail("no such skill level");
			}
			int costType = Int("cost_type");
			int postCost;
			if (costType == 2) {
				int cost = Json.Int(row["need_megaphone"]);
				if (cost <= 0) {
					return Reply.Fail("this level is not paid with megaphones");
				}
				if (u.megaphone < cost) {
					return Reply.Fail("too few megaphones");
				}
				u.megaphone -= cost;
				postCost = u.megaphone;
			} else if (costType == 1) {
				int cost = Json.Int(row["need_exp"]);
				if (cost <= 0) {
					return Reply.Fail("this level is not paid with exp");
				}
				if (m.exp < cost) {
					return Reply.Fail("too little exp");
				}
				m.exp -= cost;
				postCost = m.exp;
			} else {
				return Reply.Fail("unknown cost type");
			}
			s.skill_level = next;
			JsonData o = Result(1);
			o["post_cost"] = postCost;
			o["skill_level"] = s.skill_level;
			o["skill_level_initial"] = s.skill_level_initial;
			o["skill_level_max"] = s.skill_level_max;
			return Ok(o, true, "ok: player " + m.player_id + " skill " + skillId + " level " + next);
		}

		/// <summary>Exp to raise an ability from curr to last, band by band as the client sums it.</summary>
		int AbilityUpExp(int curr, int last) {
			JsonData bands = master.List("ability_ups");
			int pt = 0;
			int check = curr + 1;
			for (int i = 0; i < bands.Count; i++) {
				while (check <= last && check <= Json.Int(bands[i]["ability_max"])) {
					pt += Json.Int(bands[i]["need_exp"]);
					check++;
				}
			}
			return pt;
		}

		Reply UpAbility() {
			User u = RequestUser();
			Member m = RequestMember(u, Int("player_id"));
			int target = Int("target_ability");
			if (target != 1 && target != 2) {
				return Reply.Fail("unknown ability");
			}
			JsonData p = PlayerRow(m.player_id, u);
			int max = Json.Int(p[target == 1 ? "technique_max" : "power_max"]);
			int pre = target == 1 ? m.technique : m.power;
			int up = Math.Max(1, Int("up_value", 1));
			int after = Math.Min(max, pre + up);
			if (after <= pre) {
				return Reply.Fail("ability already at its maximum");
			}
			int cost = AbilityUpExp(pre, after);
			if (m.exp < cost) {
				return Reply.Fail("too little exp");
			}
			m.exp -= cost;
			if (target == 1) {
				m.technique = after;
			} else {
				m.power = after;
			}
			JsonData o = Result(1);
			o["exp"] = m.exp;
			o["pre_ability"] = pre;
			o["ability"] = after;
			o["max"] = max;
			return Ok(o, true, "ok: player " + m.player_id + (target == 1 ? " technique " : " power ") + pre + "->" + after);
		}

		Reply GetMasterData() {
			JsonData o = Json.Obj();
			o["ability_ups"] = Json.Copy(master.List("ability_ups"));
			o["player_conditions"] = Json.Copy(master.List("player_conditions"));
			o["stolen_base"] = Json.Copy(master.List("stolen_base"));
			return Ok(o);
		}

		// ---------------------------------------------------------------- images

		/// <summary>No art is kept: every image is a blank 1x1 PNG (missing art is a blank placeholder).</summary>
		Reply GetImg() {
			string path = Str("img");
			return new Reply { Bytes = BlankPng, ContentType = "image/png", LogText = "ok: blank image for " + (path.Length > 0 ? path : "(no path)") };
		}

		// A valid 1x1 white, fully transparent RGBA PNG (signature, IHDR, IDAT, IEND with their CRCs).
		static readonly byte[] BlankPng = {
			0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A,
			0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
			0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00,
			0x1F, 0x15, 0xC4, 0x89,
			0x00, 0x00, 0x00, 0x0D, 0x49, 0x44, 0x41, 0x54,
			0x78, 0xDA, 0x63, 0xF8, 0xFF, 0xFF, 0x3F, 0x03, 0x00, 0x08, 0xFC, 0x02, 0xFE,
			0x78, 0xC4, 0xB2, 0xB0,
			0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
			0xAE, 0x42, 0x60, 0x82,
		};
	}
}
