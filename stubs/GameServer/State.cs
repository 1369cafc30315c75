// Stand-in for the game server (not the real one).
// The server's state (users and what they own) and the master data, with loading and saving.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace GameServer {
	public class State {
		public int next_user_id = 1;
		public int next_user_present_id = 1;
		public List<User> users = new List<User>();

		public User FindUser(int userId) {
			return users.Find(u => u.user_id == userId);
		}

		public static State Load(string path) {
			// items is keyed by int, which LitJson writes but cannot read back, so it is taken
			// out of each user before the typed read and put back afterwards.
			JsonData root = JsonMapper.ToObject(File.ReadAllText(path, Encoding.UTF8));
			List<Dictionary<int, int>> itemsPerUser = new List<Dictionary<int, int>>();
			if (root.Keys.Contains("users")) {
				for (int i = 0; i < root["users"].Count; i++) {
					JsonData u = root["users"][i];
					Dictionary<int, int> items = new Dictionary<int, int>();
					if (u.Keys.Contains("items") && u["items"] != null) {
						foreach (DictionaryEntry e in (IDictionary)u["items"]) {
							items[int.Parse(e.Key.ToString())] = int.Parse(e.Value.ToString());
						}
					}
					JsonData empty = new JsonData();
					empty.SetJsonType(JsonType.Object);
					u["items"] = empty;
					itemsPerUser.Add(items);
				}
			}
			State state = JsonMapper.ToObject<State>(root.ToJson());
			for (int i = 0; i < state.users.Count && i < itemsPerUser.Count; i++) {
				state.users[i].items = itemsPerUser[i];
			}
			return state;
		}

		public void Save(string path) {
			string tmp = path + ".tmp";
			File.WriteAllText(tmp, JsonMapper.ToJson(this), new UTF8Encoding(false));
			if (File.Exists(path)) {
				File.Delete(path);
			}
			File.Move(tmp, path);
		}
	}

	public class User {
		public int user_id;
		public string user_name = "";
		public int status = 1;
		public int user_type = 0;
		public string profile_img = "";
		public int tutorial_state = 1;
		public int megaphone;
		public int stamina_curr;
		public int stamina_max;
		// Start of the current recovery period ("yyyy-MM-dd HH:mm:ss", local time).
		public string dt_stamina = "";
		public int cleared_stage;
		public int main_order_number = 1;
		public int order_max = 2;
		// The stance and position the tutorial sends with createInitialMember.
		public int dominant_arm, dominant_bat, position;
		public List<Order> orders = new List<Order>();
		public List<Member> members = new List<Member>();
		public Dictionary<int, int> items = new Dictionary<int, int>();
		public List<UserPresent> presents = new List<UserPresent>();

		public Member FindMember(int playerId) {
			return members.Find(m => m.player_id == playerId);
		}

		public Order FindOrder(int orderNumber) {
			return orders.Find(o => o.order_number == orderNumber);
		}

		public int ItemCount(int itemId) {
			int n;
			return items.TryGetValue(itemId, out n) ? n : 0;
		}
	}

	public class Order {
		public int order_number;
		public int[] player_ids = new int[4];
		public int status = 1;
	}

	public class Member {
		public int player_id;
		public int exp;
		public int technique;
		public int power;
		public int cond;
		// The Player row (JSON) of the user's own player; null for a player of the master data.
		public string row;
		public List<MemberSkill> skills = new List<MemberSkill>();

		public MemberSkill FindSkill(int skillId) {
			return skills.Find(s => s.skill_id == skillId);
		}
	}

	public class MemberSkill {
		public int skill_id;
		// 0 = not learned yet (sent as null).
		public int skill_level;
		public int skill_level_initial;
		public int skill_level_max;
	}

	public class UserPresent {
		public int user_present_id;
		public int present_id;
		// 0 invalid, 1 not received, 2 received.
		public int status = 1;
		public string created = "";
		public string modified = "";
	}

	/// <summary>The master data file, kept as parsed JSON rows with lookups by id.</summary>
	public class Master {
		public JsonData Root;

		public Master(string path) {
			Root = JsonMapper.ToObject(File.ReadAllText(path, Encoding.UTF8));
		}

		public JsonData List(string name) {
			return Root[name];
		}

		/// <summary>The first row of a list that matches, or null.</summary>
		JsonData Row(string list, Func<JsonData, bool> match) {
			JsonData rows = Root[list];
			for (int i = 0; i < rows.Count; i++) {
				if (match(rows[i])) {
					return rows[i];
				}
			}
			return null;
		}

		public JsonData Find(string list, string key, int id) {
			return Row(list, r => Json.Int(r[key]) == id);
		}

		public JsonData Player(int id) { return Find("players", "player_id", id); }
		public JsonData Item(int id) { return Find("items", "item_id", id); }
		public JsonData Stage(int id) { return Find("stages", "stage_id", id); }
		public JsonData Quest(int id) { return Find("quests", "quest_id", id); }
		public JsonData NpcPitcher(int id) { return Find("npc_pitchers", "npc_pitcher_id", id); }
		public JsonData Present(int id) { return Find("presents", "present_id", id); }

		public JsonData Skill(int skillId, int level) {
			return Row("skills", r => Json.Int(r["skill_id"]) == skillId && Json.Int(r["skill_level"]) == level);
		}
	}

	/// <summary>Small helpers for reading and building LitJson values.</summary>
	public static class Json {
		public static int Int(JsonData v) {
			if (v == null) {
				return 0;
			}
			if (v.IsInt) {
				return (int)v;
			}
			if (v.IsLong) {
				return (int)(long)v;
			}
			int n;
			return int.TryParse(v.ToString().Trim(), out n) ? n : 0;
		}

		/// <summary>A copy of a row, or null for none.</summary>
		public static JsonData Copy(JsonData v) {
			return v == null ? null : JsonMapper.ToObject(v.ToJson());
		}

		public static JsonData Obj() {
			JsonData o = new JsonData();
			o.SetJsonType(JsonType.Object);
			return o;
		}

		public static JsonData Arr() {
			JsonData a = new JsonData();
			a.SetJsonType(JsonType.Array);
			return a;
		}
	}
}
