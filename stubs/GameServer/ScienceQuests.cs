// Stand-in game server: the player's science, the quests of the factions, quest points and their purchase,
// and the tasks. The user's part of it goes with every user reply ("science_quests").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class ScienceQuests
	{
		// quest points a purchase adds
		public const int QuestPointPack = 20;

		// what the server keeps of a user's science and quests
		public class State
		{
			// learnt upgrade ids of the general, stat and skill sciences
			public List<int> General = new List<int>();
			public List<int> Stats = new List<int>();
			public List<int> Skills = new List<int>();
			// battle science branch id -> {level, choice}
			public Dictionary<int, int[]> Battle = new Dictionary<int, int[]>();
			// quest group id -> reputation
			public Dictionary<int, int> Reputation = new Dictionary<int, int>();
			// the quests on offer: {dynamic_id, id, group_id, gold_reward, crystal_reward, in_progress}
			public List<JsonObject> Quests = new List<JsonObject>();
			public int LastQuestId;
			// quest point purchases made
			public int QuestPurchases;
			// tasks whose reward was taken
			public HashSet<int> RewardedTasks = new HashSet<int>();
		}

		private static readonly ConditionalWeakTable<User, State> States = new ConditionalWeakTable<User, State>();
		private static readonly Random Dice = new Random();

		public static State Of(User user)
		{
			return States.GetValue(user, u => new State());
		}

		public static void Register(Server s)
		{
			s.Methods["start_quest"] = (user, args) => StartQuest(s, user, Game.I(args, "dynamic_id"));
			s.Methods["buy_quest_points"] = (user, args) => BuyQuestPoints(s, user);
		}

		// the user's science, quest groups, tasks and the next quest point purchase
		public static JsonObject Reply(Server s, User user)
		{
			return new JsonObject { ["science"] = Science(user), ["quest_groups"] = Groups(s, user), ["tasks"] = Tasks(s, user), ["quest_purchase"] = Purchase(s, Of(user)) };
		}

		// the learnt upgrades and the battle branches' level and choice (also a PvP enemy's, for the battle)
		public static JsonObject Science(User user)
		{
			State st = Of(user);
			JsonArray battle = new JsonArray();
			foreach (KeyValuePair<int, int[]> b in st.Battle)
			{
				battle.Add(new JsonObject { ["id"] = b.Key, ["level"] = b.Value[0], ["choice"] = b.Value[1] });
			}
			return new JsonObject { ["general"] = Ints(st.General), ["stats"] = Ints(st.Stats), ["skills"] = Ints(st.Skills), ["battle"] = battle };
		}

		private static JsonArray Ints(IEnumerable<int> list)
		{
			JsonArray array = new JsonArray();
			foreach (int i in list)
			{
				array.Add(i);
			}
			return array;
		}

		// ---- quests ----

		// a group is open when it needs no group or the group it needs has its full reputation;
		// an open group with no quest on offer gets generation_min..generation_max new ones
		private static JsonArray Groups(Server s, User user)
		{
			State st = Of(user);
			JsonArray groups = new JsonArray();
			foreach (JsonNode g in s.Static["quest_groups"].AsArray())
			{
				int id = Game.I(g, "id");
				bool active = IsOpen(s, st, g);
				if (active && !st.Quests.Any(q => Game.I(q, "group_id") == id))
				{
					Generate(st, g);
				}
				JsonArray quests = new JsonArray();
				foreach (JsonObject q in st.Quests.Where(q => Game.I(q, "group_id") == id))
				{
					quests.Add(q.DeepClone());
				}
				groups.Add(new JsonObject { ["id"] = id, ["reputation"] = Reputation(st, id), ["active"] = active, ["quests"] = quests });
			}
			return groups;
		}

		private static int Reputation(State st, int group)
		{
			int rep;
			st.Reputation.TryGetValue(group, out rep);
			return rep;
		}

		private static bool IsOpen(Server s, State st, JsonNode group)
		{
			int req = Game.I(group, "req_group_id");
			if (req <= 0)
			{
				return true;
			}
			JsonNode required = Game.Row(s, "quest_groups", req);
			return required != null && Reputation(st, req) >= Game.I(required, "max_reputation");
		}

		// different quests of the group, each with its gold and crystals drawn from the quest's ranges
		private static void Generate(State st, JsonNode group)
		{
			List<JsonNode> pool = group["quests"].AsArray().OrderBy(q => Dice.Next()).ToList();
			int count = Math.Min(pool.Count, Dice.Next(Game.I(group, "generation_min"), Game.I(group, "generation_max") + 1));
			for (int i = 0; i < count; i++)
			{
				JsonNode q = pool[i];
				st.LastQuestId++;
				st.Quests.Add(new JsonObject
				{
					["dynamic_id"] = st.LastQuestId,
					["id"] = Game.I(q, "id"),
					["group_id"] = Game.I(group, "id"),
					["gold_reward"] = Dice.Next(Game.I(q, "min_gold"), Game.I(q, "max_gold") + 1),
					["crystal_reward"] = Dice.Next(Game.I(q, "min_gems"), Game.I(q, "max_gems") + 1),
					["in_progress"] = false,
				});
			}
		}

		public static JsonNode QuestTemplate(Server s, int questId)
		{
			foreach (JsonNode g in s.Static["quest_groups"].AsArray())
			{
				foreach (JsonNode q in g["quests"].AsArray())
				{
					if (Game.I(q, "id") == questId)
					{
						return q;
					}
				}
			}
			return null;
		}

		// the quest's battle begins: its quest points are paid
		private static JsonObject StartQuest(Server s, User user, int dynamicId)
		{
			JsonObject quest = Of(user).Quests.FirstOrDefault(q => Game.I(q, "dynamic_id") == dynamicId);
			if (quest == null)
			{
				return Server.Error("no quest " + dynamicId);
			}
			int cost = Game.I(QuestTemplate(s, Game.I(quest, "id")), "quest_points");
			int points = SettleQuestPoints(s, user);
			if (points < cost)
			{
				return Server.Error("not enough quest points");
			}
			user.Data["quest_points"] = points - cost;
			user.Data["last_quest_timestamp"] = s.Now();
			quest["in_progress"] = true;
			JsonObject reply = s.UserReply(user);
			reply["dynamic_id"] = dynamicId;
			return reply;
		}

		// The end of a quest's battle (for FinishQuest): a win pays the quest's gold, crystals, experience and
		// reputation (up to the group's maximum); either way the quest leaves the offer.
		// Returns the reward {gold, crystals, exp, reputation}, or null if no such quest is in progress.
		public static JsonObject CompleteQuest(Server s, User user, int dynamicId, bool win)
		{
			State st = Of(user);
			JsonObject quest = st.Quests.FirstOrDefault(q => Game.I(q, "dynamic_id") == dynamicId);
			if (quest == null || !(bool)quest["in_progress"])
			{
				return null;
			}
			st.Quests.Remove(quest);
			JsonObject reward = new JsonObject { ["gold"] = 0, ["crystals"] = 0, ["exp"] = 0, ["reputation"] = 0 };
			if (win)
			{
				JsonNode template = QuestTemplate(s, Game.I(quest, "id"));
				int group = Game.I(quest, "group_id");
				int max = Game.I(s.Static["quest_groups"].AsArray().First(g => Game.I(g, "id") == group), "max_reputation");
				int rep = Math.Min(max, Reputation(st, group) + Game.I(template, "reputation_reward"));
				reward["gold"] = Game.I(quest, "gold_reward");
				reward["crystals"] = Game.I(quest, "crystal_reward");
				reward["exp"] = Game.I(template, "exp_reward");
				reward["reputation"] = rep - Reputation(st, group);
				st.Reputation[group] = rep;
				user.Data["gold"] = Game.I(user.Data, "gold") + Game.I(reward, "gold");
				user.Data["gems"] = Game.I(user.Data, "gems") + Game.I(reward, "crystals");
				Game.AddExp(s, user, Game.I(reward, "exp"));
			}
			return reward;
		}

		// ---- quest points ----

		// the quest point limit of the level: the last quest_point_limits row (ascending) not above it
		public static int MaxQuestPoints(Server s, int level)
		{
			int limit = 0;
			foreach (JsonNode r in s.Static["quest_point_limits"].AsArray())
			{
				if (level >= Game.I(r, "user_level"))
				{
					limit = Game.I(r, "quest_points_limit");
				}
			}
			return limit;
		}

		// The user's quest points now, as the client counts them: the stored ones and one per generation period
		// since the timestamp, up to the level's limit. They are written back, the timestamp keeping the part
		// of a period already run.
		public static int SettleQuestPoints(Server s, User user)
		{
			long now = s.Now();
			int stored = Game.I(user.Data, "quest_points");
			long since = Game.I(user.Data, "last_quest_points_timestamp");
			int period = (int)Game.Constant(s, "QUEST_POINTS_GENERATION_PERIOD");
			int max = MaxQuestPoints(s, Game.I(user.Data, "level"));
			long gen = Math.Max(0, (now - since) / period);
			if (stored >= max || stored + gen >= max)
			{
				stored = Math.Max(stored, max);
				since = now;
			}
			else
			{
				stored += (int)gen;
				since += gen * period;
			}
			user.Data["quest_points"] = stored;
			user.Data["last_quest_points_timestamp"] = since;
			return stored;
		}

		// the next purchase: the quest_point_prices row of its number (the last one after the table's end)
		private static JsonObject Purchase(Server s, State st)
		{
			JsonArray rows = s.Static["quest_point_prices"].AsArray();
			JsonNode row = rows[Math.Min(st.QuestPurchases, rows.Count - 1)];
			return new JsonObject { ["id"] = Game.I(row, "id"), ["purchases_amount"] = st.QuestPurchases, ["gems"] = Game.I(row, "gems") };
		}

		private static JsonObject BuyQuestPoints(Server s, User user)
		{
			State st = Of(user);
			if (!Game.Pay(user, "gems", Game.I(Purchase(s, st), "gems")))
			{
				return Server.Error("not enough gems");
			}
			user.Data["quest_points"] = SettleQuestPoints(s, user) + QuestPointPack;
			st.QuestPurchases++;
			return s.UserReply(user);
		}

		// ---- tasks ----

		// each task's progress (1 = done): type 1 counts the captured cities against the task's target
		private static JsonArray Tasks(Server s, User user)
		{
			State st = Of(user);
			int captured = user.Cities.Values.Count(c => (bool)c["owned"]);
			JsonArray tasks = new JsonArray();
			foreach (JsonNode t in s.Static["tasks"].AsArray())
			{
				int id = Game.I(t, "id");
				float done = Game.I(t, "type_id") == 1 ? captured : 0;
				tasks.Add(new JsonObject { ["id"] = id, ["progress"] = Math.Min(1f, done / Math.Max(1, Game.I(t, "target"))), ["rewarded"] = st.RewardedTasks.Contains(id) });
			}
			return tasks;
		}
	}
}
