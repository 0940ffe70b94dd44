// Stand-in game server: the raids (personal and clan), the rush (attacking another player for gold) and the
// players' leaderboards. Raids: a player registers for the raid of a difficulty for the player's level (a personal
// raid is a group of up to RAID_MAX_ALLIES_COUNT + 1 players, a clan raid is the clan's one); a fight costs a raid
// point (points come back one per timer period) and its reported damage is paid per reward_hp_package.
// Rush: a search pays its gold and finds another player; the fight grabs a share of the victim's gold.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class RaidsRush
	{
		const long Week = 7 * 24 * 3600;

		public class Group
		{
			public int RaidId;
			public List<int> Members = new List<int>();
		}

		public class State
		{
			public List<Group> Personal = new List<Group>();
			// clan id -> the clan's raid
			public Dictionary<int, Group> Clan = new Dictionary<int, Group>();
			// user id -> the raid of the fight begun and not yet finished (its clan flag)
			public Dictionary<int, KeyValuePair<Group, bool>> Fights = new Dictionary<int, KeyValuePair<Group, bool>>();
			// user id -> when its personal / clan raid points were last counted
			public Dictionary<int, long> PersonalTime = new Dictionary<int, long>();
			public Dictionary<int, long> ClanTime = new Dictionary<int, long>();
			// user id -> the victim found and not yet fought
			public Dictionary<int, int> Victims = new Dictionary<int, int>();
			// user id -> gold grabbed in all rush fights; the week its week's count belongs to
			public Dictionary<int, int> Grabbed = new Dictionary<int, int>();
			public Dictionary<int, long> GrabWeek = new Dictionary<int, long>();
			// the rush fights: {attacker_id, attacker_name, victim_id, victim_name, stars, gold, time}
			public List<JsonObject> History = new List<JsonObject>();
		}

		public static void Register(Server s)
		{
			State st = s.AreaState<State>();
			s.Methods["raid_personal_list"] = (u, a) => List(s, st, u, false);
			s.Methods["raid_clan_list"] = (u, a) => List(s, st, u, true);
			s.Methods["raid_personal_register"] = (u, a) => RaidRegister(s, st, u, false, Game.I(a, "difficulty"));
			s.Methods["raid_clan_register"] = (u, a) => RaidRegister(s, st, u, true, Game.I(a, "difficulty"));
			s.Methods["raid_personal_fight"] = (u, a) => RaidFight(s, st, u, false);
			s.Methods["raid_clan_fight"] = (u, a) => RaidFight(s, st, u, true);
			s.Methods["raid_personal_finish"] = (u, a) => RaidFinish(s, st, u, false, Game.I(a, "damage"));
			s.Methods["raid_clan_finish"] = (u, a) => RaidFinish(s, st, u, true, Game.I(a, "damage"));
			s.Methods["rush_search"] = (u, a) => RushSearch(s, st, u, a["skip"] != null && (bool)a["skip"]);
			s.Methods["rush_finish"] = (u, a) => RushFinish(s, st, u, Game.I(a, "enemy_id"), Game.I(a, "stars"), Game.F(a, "percent"));
			s.Methods["rush_history"] = (u, a) => new JsonObject { ["fights"] = new JsonArray(st.History.Where(f => Game.I(f, "attacker_id") == u.Id || Game.I(f, "victim_id") == u.Id).Reverse().Select(f => f.DeepClone()).ToArray()) };
			s.Methods["rush_rating"] = (u, a) => RushRating(s, st);
			s.Methods["rating"] = (u, a) => Rating(s, (string)a["board"]);
		}

		// ---- raids ----

		static string PointsKey(bool clan)
		{
			return clan ? "clanRaidPoints" : "personalRaidPoints";
		}

		// the points that came back since they were last counted: one per boundary of the timer passed, up to the maximum
		static int Points(Server s, State st, User u, bool clan)
		{
			Dictionary<int, long> times = clan ? st.ClanTime : st.PersonalTime;
			long cd = (long)Game.Constant(s, clan ? "RAID_CLAN_POINTS_REGEN_RATE" : "RAID_PERSONAL_TIMER");
			int max = (int)Game.Constant(s, clan ? "RAID_CLAN_POINTS_MAX_COUNT" : "RAID_PERSONAL_POINTS_MAX_COUNT");
			long now = s.Now();
			long last;
			if (times.TryGetValue(u.Id, out last))
			{
				int points = Game.I(u.Data, PointsKey(clan)) + (int)(now / cd - last / cd);
				u.Data[PointsKey(clan)] = Math.Min(max, points);
			}
			times[u.Id] = now;
			return Game.I(u.Data, PointsKey(clan));
		}

		static Group GroupOf(Server s, State st, User u, bool clan)
		{
			if (clan)
			{
				Clans.Clan c = Clans.ClanOf(Clans.Of(s), u.Id);
				Group g;
				return c != null && st.Clan.TryGetValue(c.Id, out g) && g.Members.Contains(u.Id) ? g : null;
			}
			return st.Personal.FirstOrDefault(g => g.Members.Contains(u.Id));
		}

		// the player's raid (raid_id 0: none), the other members with their teams, the points
		static JsonObject List(Server s, State st, User u, bool clan)
		{
			Group g = GroupOf(s, st, u, clan);
			JsonArray members = new JsonArray();
			if (g != null)
			{
				foreach (int id in g.Members.Where(id => id != u.Id))
				{
					User m = s.Users[id];
					Clans.Clan c = Clans.ClanOf(Clans.Of(s), id);
					members.Add(new JsonObject
					{
						["user_id"] = id,
						["name"] = (string)m.Data["name"],
						["clan_name"] = c != null ? c.Name : "",
						["level"] = Game.I(m.Data, "level"),
						["heroes"] = Game.Team(m),
					});
				}
			}
			return new JsonObject { ["raid_id"] = g != null ? g.RaidId : 0, ["members"] = members, ["points"] = Points(s, st, u, clan) };
		}

		// the raid of the difficulty for the player's level: a personal one joins the first group of that raid with room,
		// else starts one; a clan one joins the clan's raid, or starts it
		static JsonObject RaidRegister(Server s, State st, User u, bool clan, int difficulty)
		{
			int level = Game.I(u.Data, "level");
			JsonNode row = s.Static["raids"].AsArray().FirstOrDefault(r => Game.I(r, "difficulty") == difficulty && level >= Game.I(r, "user_level_from") && level <= Game.I(r, "user_level_to"));
			if (row == null)
			{
				return Server.Error("no raid of difficulty " + difficulty + " for level " + level);
			}
			if (GroupOf(s, st, u, clan) != null)
			{
				return Server.Error("already in a raid");
			}
			int raidId = Game.I(row, "id");
			Group g;
			if (clan)
			{
				Clans.Clan c = Clans.ClanOf(Clans.Of(s), u.Id);
				if (c == null)
				{
					return Server.Error("not in a clan");
				}
				if (!st.Clan.TryGetValue(c.Id, out g))
				{
					g = st.Clan[c.Id] = new Group { RaidId = raidId };
				}
				if (g.RaidId != raidId)
				{
					return Server.Error("the clan is in another raid");
				}
			}
			else
			{
				int size = (int)Game.Constant(s, "RAID_MAX_ALLIES_COUNT") + 1;
				g = st.Personal.FirstOrDefault(x => x.RaidId == raidId && x.Members.Count < size);
				if (g == null)
				{
					g = new Group { RaidId = raidId };
					st.Personal.Add(g);
				}
			}
			g.Members.Add(u.Id);
			return List(s, st, u, clan);
		}

		// a fight of the raid: a personal raid needs its full group; a point is paid; the reply is the raid's NPCs
		// and how many units of a side fight at once
		static JsonObject RaidFight(Server s, State st, User u, bool clan)
		{
			Group g = GroupOf(s, st, u, clan);
			if (g == null)
			{
				return Server.Error("not in a raid");
			}
			if (!clan && g.Members.Count - 1 < (int)Game.Constant(s, "RAID_MAX_ALLIES_COUNT"))
			{
				return Server.Error("not enough mates");
			}
			int points = Points(s, st, u, clan);
			if (points <= 0)
			{
				return Server.Error("no raid points");
			}
			u.Data[PointsKey(clan)] = points - 1;
			st.Fights[u.Id] = new KeyValuePair<Group, bool>(g, clan);
			JsonNode row = Game.Row(s, "raids", g.RaidId);
			return new JsonObject { ["points"] = points - 1, ["unit_per_count"] = Game.I(row, "unit_per_count"), ["npc"] = row["npc"].DeepClone() };
		}

		// the fight's damage is paid per full reward_hp_package: personal, the share of the taxes per hour in gold,
		// magic dust and experience; clan, item_count items of item_level each
		static JsonObject RaidFinish(Server s, State st, User u, bool clan, int damage)
		{
			KeyValuePair<Group, bool> fight;
			if (!st.Fights.TryGetValue(u.Id, out fight) || fight.Value != clan)
			{
				return Server.Error("no raid fight");
			}
			st.Fights.Remove(u.Id);
			JsonNode row = Game.Row(s, "raids", fight.Key.RaidId);
			JsonNode reward = row[clan ? "clan_reward" : "personal_reward"][0];
			int packages = damage / Game.I(reward, "reward_hp_package");
			if (clan)
			{
				JsonNode item = s.Static["items"].AsArray().First(i => Game.I(i, "level") == Game.I(reward, "item_level"));
				Items.Give(s, u, Game.I(item, "id"), packages * Game.I(reward, "item_count"));
			}
			else
			{
				float perHour = Map.Income(s, u) * (1f + Map.ConcreteBonus(s, u));
				u.Data["gold"] = Game.I(u.Data, "gold") + (int)(packages * Game.F(reward, "gold_tax_percent") * perHour);
				u.Data["magic_dust"] = Game.I(u.Data, "magic_dust") + packages * Game.I(reward, "magic_dust");
				Game.AddExp(s, u, packages * Game.I(reward, "user_exp"));
			}
			JsonObject reply = s.UserReply(u);
			foreach (KeyValuePair<string, JsonNode> pair in List(s, st, u, clan).ToList())
			{
				reply[pair.Key] = pair.Value == null ? null : pair.Value.DeepClone();
			}
			return reply;
		}

		// ---- rush ----

		static JsonNode RushRow(Server s, User u)
		{
			int level = Game.I(u.Data, "level");
			return s.Static["rush"].AsArray().First(r => level >= Game.I(r, "level_from") && level <= Game.I(r, "level_to"));
		}

		// A victim for the search price (skip: another one than the last, for the change price): another player with
		// heroes and no shield, the nearest in level, then the first made. None found: nothing is paid.
		static JsonObject RushSearch(Server s, State st, User u, bool skip)
		{
			int price = Game.I(RushRow(s, u), skip ? "condition_gold_change" : "condition_gold_search");
			if (Game.I(u.Data, "gold") < price)
			{
				return Server.Error("not enough gold");
			}
			int last;
			st.Victims.TryGetValue(u.Id, out last);
			int level = Game.I(u.Data, "level");
			User e = s.Users.Values
				.Where(x => x.Id != u.Id && x.Heroes.Count > 0 && Game.I(x.Data, "RushShieldTime") <= s.Now() && !(skip && x.Id == last))
				.OrderBy(x => Math.Abs(Game.I(x.Data, "level") - level)).ThenBy(x => x.Id).FirstOrDefault();
			if (e == null)
			{
				return new JsonObject { ["enemy"] = null };
			}
			u.Data["gold"] = Game.I(u.Data, "gold") - price;
			st.Victims[u.Id] = e.Id;
			JsonObject reply = Game.Opponent(e);
			reply["enemy"]["level"] = Game.I(e.Data, "level");
			reply["enemy"]["gold"] = Game.I(e.Data, "gold");
			reply["gold"] = Game.I(u.Data, "gold");
			return reply;
		}

		// The fight with the victim found: the attacker grabs RUSH_GOLD_GRAB_PERCENT % of the victim's gold times the
		// share of the victim's units killed, and gets the stars as rush rating; the victim gets a shield.
		static JsonObject RushFinish(Server s, State st, User u, int enemyId, int stars, float percent)
		{
			int victim;
			if (!st.Victims.TryGetValue(u.Id, out victim) || victim != enemyId)
			{
				return Server.Error("no rush fight with " + enemyId);
			}
			st.Victims.Remove(u.Id);
			User e = s.Users[enemyId];
			int gold = (int)(Game.I(e.Data, "gold") * Game.Constant(s, "RUSH_GOLD_GRAB_PERCENT") / 100f * Math.Clamp(percent, 0f, 1f));
			e.Data["gold"] = Game.I(e.Data, "gold") - gold;
			e.Data["RushShieldTime"] = s.Now() + (long)Game.Constant(s, "RUSH_SHIELD_COOLDOWN");
			u.Data["gold"] = Game.I(u.Data, "gold") + gold;
			u.Data["RushStatistic"] = Game.I(u.Data, "RushStatistic") + stars;
			long week = s.Now() / Week;
			long grabWeek;
			if (!st.GrabWeek.TryGetValue(u.Id, out grabWeek) || grabWeek != week)
			{
				u.Data["RushWeek"] = 0;
			}
			st.GrabWeek[u.Id] = week;
			u.Data["RushWeek"] = Game.I(u.Data, "RushWeek") + gold;
			int total;
			st.Grabbed.TryGetValue(u.Id, out total);
			st.Grabbed[u.Id] = total + gold;
			st.History.Add(new JsonObject { ["attacker_id"] = u.Id, ["attacker_name"] = (string)u.Data["name"], ["victim_id"] = e.Id, ["victim_name"] = (string)e.Data["name"], ["stars"] = stars, ["gold"] = gold, ["time"] = s.Now() });
			return s.UserReply(u);
		}

		static void AddClanCountry(Server s, JsonObject row, int userId)
		{
			Clans.Clan c = Clans.ClanOf(Clans.Of(s), userId);
			if (c != null)
			{
				row["clan_country"] = c.Country;
			}
		}

		// the players by rush rating, then gold grabbed (a past week's count is 0)
		static JsonObject RushRating(Server s, State st)
		{
			long week = s.Now() / Week;
			JsonArray users = new JsonArray();
			foreach (User x in s.Users.Values.OrderByDescending(x => Game.I(x.Data, "RushStatistic")).ThenByDescending(x => st.Grabbed.GetValueOrDefault(x.Id)).ThenBy(x => x.Id).Take(100))
			{
				JsonObject row = new JsonObject
				{
					["id"] = x.Id,
					["name"] = (string)x.Data["name"],
					["level"] = Game.I(x.Data, "level"),
					["attacker_rating"] = Game.I(x.Data, "RushStatistic"),
					["week_grabbed"] = st.GrabWeek.GetValueOrDefault(x.Id) == week ? Game.I(x.Data, "RushWeek") : 0,
					["total_grabbed"] = st.Grabbed.GetValueOrDefault(x.Id),
				};
				AddClanCountry(s, row, x.Id);
				users.Add(row);
			}
			return new JsonObject { ["users"] = users };
		}

		// ---- leaderboard ----

		static readonly Dictionary<string, string> Boards = new Dictionary<string, string>
		{
			{ "user_leaderboard_teamstats", "TeamPower" },
			{ "user_leaderboard_trophies", "trophies" },
			{ "user_leaderboard_teamlevel", "TeamLevel" },
		};

		// the first 100 players by the board's figure
		static JsonObject Rating(Server s, string board)
		{
			string key;
			if (board == null || !Boards.TryGetValue(board, out key))
			{
				return Server.Error("unknown board " + board);
			}
			JsonArray users = new JsonArray();
			foreach (User x in s.Users.Values.OrderByDescending(x => Game.I(x.Data, key)).ThenBy(x => x.Id).Take(100))
			{
				JsonObject row = new JsonObject
				{
					["id"] = x.Id,
					["name"] = (string)x.Data["name"],
					["level"] = Game.I(x.Data, "level"),
					["trophies"] = Game.I(x.Data, "trophies"),
					["team_level"] = Game.I(x.Data, "TeamLevel"),
					["team_stats"] = Game.I(x.Data, "TeamPower"),
				};
				AddClanCountry(s, row, x.Id);
				users.Add(row);
			}
			return new JsonObject { ["board"] = board, ["users"] = users };
		}
	}
}
