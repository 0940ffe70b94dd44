// Stand-in game server: clans (search, top list, members and their ranks, join requests) and the clan war between two
// clans. Every clan reply also carries the asking player's own clan, rank and war ("my_clan", "my_rank", "clan_war"),
// and so does the user data at login.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Clans
	{
		// ranks in a clan
		public const int Member = 1, Elder = 2, CoLeader = 3, Leader = 4;
		// join types: 0 all (search only), 1 open, 2 by request, 3 closed
		public const int Open = 1, Invitations = 2, Closed = 3;

		public class Clan
		{
			public int Id;
			public string Name;
			public string Description;
			public int JoinType;
			public int MinGlory;
			public int Country;
			// all the experience the clan ever got; the level and the progress in it follow from the clan_levels table
			public int TotalExp;
			public int Regions;
			public List<ClanMember> Members = new List<ClanMember>();
			// users who asked to join
			public List<int> Requests = new List<int>();
		}

		public class ClanMember
		{
			public int UserId;
			public int Rank;
			// the id the client names the member by (kick, promote, demote)
			public int DynamicId;
			public long JoinTime;
			public int WarWins;
			public int WarLosses;
		}

		public class War
		{
			public int Clan1;
			public int Clan2;
			// Enums.WarState: 1 started
			public int Phase = 1;
			public int Score1;
			public int Score2;
			public int Fights1;
			public int Fights2;
			// user id -> the enemy given by clan_war_fight and not yet fought
			public Dictionary<int, int> Pending = new Dictionary<int, int>();
			// the fights made: {user id, enemy user id}
			public List<int[]> Fights = new List<int[]>();
		}

		public class State
		{
			public Dictionary<int, Clan> ById = new Dictionary<int, Clan>();
			public int LastClanId;
			public int LastDynamicId;
			public List<War> Wars = new List<War>();
		}

		public static State Of(Server s)
		{
			return s.AreaState<State>();
		}

		public static void Register(Server s)
		{
			State st = Of(s);
			s.Methods["clan_search"] = (u, a) => Search(s, st, a);
			s.Methods["clan_list"] = (u, a) => TopList(s, st);
			s.Methods["clan_members"] = (u, a) => Members(s, st, u, Game.I(a, "clan_id"));
			s.Methods["clan_join"] = (u, a) => Join(s, st, u, Game.I(a, "clan_id"));
			s.Methods["clan_request"] = (u, a) => Request(s, st, u, Game.I(a, "clan_id"));
			s.Methods["clan_create"] = (u, a) => Create(s, st, u, a);
			s.Methods["clan_edit"] = (u, a) => Edit(s, st, u, a);
			s.Methods["clan_kick"] = (u, a) => Manage(s, st, u, Game.I(a, "dynamic_id"), "kick");
			s.Methods["clan_demote"] = (u, a) => Manage(s, st, u, Game.I(a, "dynamic_id"), "demote");
			s.Methods["clan_promote"] = (u, a) => Manage(s, st, u, Game.I(a, "dynamic_id"), "promote");
			s.Methods["clan_leave"] = (u, a) => Leave(s, st, u);
			s.Methods["clan_war"] = (u, a) => Mine(s, st, u, new JsonObject());
			s.Methods["clan_war_fight"] = (u, a) => WarFight(s, st, u);
			s.Methods["clan_war_finish"] = (u, a) => WarFinish(s, st, u, Game.I(a, "enemy_id"), Game.I(a, "result"));
			// the user data at login carries the player's clan
			Func<User, JsonObject, JsonObject> user = s.Methods["user"];
			s.Methods["user"] = (u, a) => Mine(s, st, u, user(u, a));
		}

		// A war between two clans begins (nothing in the game starts one: the server's schedule, here the rule in Mine)
		static War StartWar(State st, int clan1, int clan2)
		{
			foreach (Clan c in new[] { st.ById[clan1], st.ById[clan2] })
			{
				foreach (ClanMember m in c.Members)
				{
					m.WarWins = 0;
					m.WarLosses = 0;
				}
			}
			War w = new War { Clan1 = clan1, Clan2 = clan2 };
			st.Wars.Add(w);
			return w;
		}

		// the war of a clan, while both its clans exist
		public static War WarOf(State st, Clan c)
		{
			return c == null ? null : st.Wars.FirstOrDefault(w => (w.Clan1 == c.Id || w.Clan2 == c.Id) && st.ById.ContainsKey(w.Clan1) && st.ById.ContainsKey(w.Clan2));
		}

		public static Clan ClanOf(State st, int userId)
		{
			return st.ById.Values.FirstOrDefault(c => c.Members.Any(m => m.UserId == userId));
		}

		// ---- requests ----

		static JsonObject Search(Server s, State st, JsonObject a)
		{
			string name = (string)a["name"] ?? string.Empty;
			int type = Game.I(a, "join_type");
			int country = Game.I(a, "country");
			int glory = Game.I(a, "glory");
			JsonArray found = new JsonArray();
			foreach (Clan c in st.ById.Values)
			{
				int level = Level(s, c.TotalExp, out int exp);
				int clanGlory = Glory(s, c);
				if (level < Game.I(a, "level_min") || level > Game.I(a, "level_max")
					|| clanGlory < Game.I(a, "glory_min") || clanGlory > Game.I(a, "glory_max")
					|| c.Members.Count < Game.I(a, "members_min") || c.Members.Count > Game.I(a, "members_max")
					|| (type != 0 && c.JoinType != type) || (country != 0 && c.Country != country)
					|| c.MinGlory > glory || c.Name.IndexOf(name, StringComparison.OrdinalIgnoreCase) < 0)
				{
					continue;
				}
				found.Add(Info(s, st, c));
			}
			return new JsonObject { ["clans"] = found };
		}

		// the best clans by glory
		static JsonObject TopList(Server s, State st)
		{
			JsonArray top = new JsonArray();
			foreach (Clan c in st.ById.Values.OrderByDescending(c => Glory(s, c)).ThenBy(c => c.Id).Take((int)Game.Constant(s, "CLANS_IN_TOP_COUNT")))
			{
				top.Add(Info(s, st, c));
			}
			return new JsonObject { ["clans"] = top };
		}

		static JsonObject Members(Server s, State st, User u, int clanId)
		{
			Clan c;
			if (!st.ById.TryGetValue(clanId, out c))
			{
				return Server.Error("no clan " + clanId);
			}
			JsonArray members = new JsonArray();
			foreach (ClanMember m in c.Members)
			{
				members.Add(MemberInfo(s, c, m));
			}
			return Mine(s, st, u, new JsonObject { ["clan"] = Info(s, st, c), ["members"] = members });
		}

		static JsonObject Join(Server s, State st, User u, int clanId)
		{
			Clan c;
			string refused = CanEnter(s, st, u, clanId, out c);
			if (refused == null && c.JoinType != Open)
			{
				refused = "the clan takes members by request only";
			}
			if (refused != null)
			{
				return Server.Error(refused);
			}
			AddMember(s, st, c, u.Id, Member);
			c.Requests.Remove(u.Id);
			return Mine(s, st, u, new JsonObject());
		}

		static JsonObject Request(Server s, State st, User u, int clanId)
		{
			Clan c;
			string refused = CanEnter(s, st, u, clanId, out c);
			if (refused != null)
			{
				return Server.Error(refused);
			}
			if (!c.Requests.Contains(u.Id))
			{
				c.Requests.Add(u.Id);
			}
			return Mine(s, st, u, new JsonObject { ["requested"] = clanId });
		}

		// null: the user may enter the clan (by joining or by request)
		static string CanEnter(Server s, State st, User u, int clanId, out Clan c)
		{
			if (!st.ById.TryGetValue(clanId, out c))
			{
				return "no clan " + clanId;
			}
			if (ClanOf(st, u.Id) != null)
			{
				return "already in a clan";
			}
			if (c.JoinType == Closed)
			{
				return "the clan is closed";
			}
			if (Game.I(u.Data, "trophies") < c.MinGlory)
			{
				return "too little glory";
			}
			if (c.Members.Count >= MaxMembers(s, Level(s, c.TotalExp, out int exp)))
			{
				return "the clan is full";
			}
			return null;
		}

		static JsonObject Create(Server s, State st, User u, JsonObject a)
		{
			int price = (int)Game.Constant(s, "CLAN_CREATE_GOLD_PRICE");
			string refused = ClanOf(st, u.Id) != null ? "already in a clan"
				: Game.I(u.Data, "gold") < price ? "not enough gold"
				: CheckFields(a);
			if (refused != null)
			{
				return Server.Error(refused);
			}
			u.Data["gold"] = Game.I(u.Data, "gold") - price;
			Clan c = new Clan { Id = ++st.LastClanId };
			SetFields(c, a);
			st.ById.Add(c.Id, c);
			AddMember(s, st, c, u.Id, Leader);
			return Mine(s, st, u, new JsonObject { ["gold"] = Game.I(u.Data, "gold") });
		}

		static JsonObject Edit(Server s, State st, User u, JsonObject a)
		{
			Clan c = ClanOf(st, u.Id);
			string refused = c == null ? "not in a clan" : Rank(c, u.Id) != Leader ? "only the leader edits the clan" : CheckFields(a);
			if (refused != null)
			{
				return Server.Error(refused);
			}
			SetFields(c, a);
			return Mine(s, st, u, new JsonObject());
		}

		static string CheckFields(JsonObject a)
		{
			string name = (string)a["name"];
			int type = Game.I(a, "join_type");
			if (name == null || name.Length < 3 || name.Length > 20)
			{
				return "the name must have 3 to 20 letters";
			}
			if (type < Open || type > Closed)
			{
				return "unknown join type " + type;
			}
			return null;
		}

		static void SetFields(Clan c, JsonObject a)
		{
			c.Name = (string)a["name"];
			c.Description = (string)a["description"] ?? string.Empty;
			c.JoinType = Game.I(a, "join_type");
			c.MinGlory = Game.I(a, "min_glory");
			c.Country = Game.I(a, "country");
		}

		static void AddMember(Server s, State st, Clan c, int userId, int rank)
		{
			c.Members.Add(new ClanMember { UserId = userId, Rank = rank, DynamicId = ++st.LastDynamicId, JoinTime = s.Now() });
		}

		// kick, demote or promote a member of the user's clan, by the rules of the ranks
		static JsonObject Manage(Server s, State st, User u, int dynamicId, string action)
		{
			Clan c = ClanOf(st, u.Id);
			ClanMember target = c == null ? null : c.Members.FirstOrDefault(m => m.DynamicId == dynamicId);
			if (target == null)
			{
				return Server.Error("no such member in your clan");
			}
			int rank = Rank(c, u.Id);
			if (target.UserId == u.Id || target.Rank >= rank)
			{
				return Server.Error("no right over this member");
			}
			if (action == "kick")
			{
				if (rank < CoLeader)
				{
					return Server.Error("no right to kick");
				}
				c.Members.Remove(target);
			}
			else if (action == "demote")
			{
				if (rank < CoLeader || target.Rank <= Member)
				{
					return Server.Error("no right to demote");
				}
				target.Rank--;
			}
			else
			{
				if (rank != Leader && target.Rank + 1 >= rank)
				{
					return Server.Error("no right to promote");
				}
				target.Rank++;
				// a co-leader made leader: the leader hands the clan over and becomes co-leader
				if (target.Rank == Leader)
				{
					c.Members.First(m => m.UserId == u.Id).Rank = CoLeader;
				}
			}
			return Members(s, st, u, c.Id);
		}

		static JsonObject Leave(Server s, State st, User u)
		{
			Clan c = ClanOf(st, u.Id);
			if (c == null)
			{
				return Server.Error("not in a clan");
			}
			if (Rank(c, u.Id) == Leader && c.Members.Count > 1)
			{
				return Server.Error("the leader hands the clan over first");
			}
			c.Members.RemoveAll(m => m.UserId == u.Id);
			// the last member gone: the clan ends
			if (c.Members.Count == 0)
			{
				st.ById.Remove(c.Id);
			}
			return Mine(s, st, u, new JsonObject());
		}

		// a fight of the war: the enemy clan's member whom the user fought least (then the lowest id), with the team, its
		// worn items and its battle science
		static JsonObject WarFight(Server s, State st, User u)
		{
			Clan mine = ClanOf(st, u.Id);
			War w = WarOf(st, mine);
			if (w == null || w.Phase != 1)
			{
				return Server.Error("your clan is not at war");
			}
			Clan enemyClan = st.ById[mine.Id == w.Clan1 ? w.Clan2 : w.Clan1];
			if (w.Fights.Count(f => f[0] == u.Id) >= BattlesMax(st, w))
			{
				return Server.Error("no fights left");
			}
			if (enemyClan.Members.Count == 0)
			{
				return Server.Error("the enemy clan has no members");
			}
			ClanMember enemy = enemyClan.Members.OrderBy(m => w.Fights.Count(f => f[0] == u.Id && f[1] == m.UserId)).ThenBy(m => m.UserId).First();
			User e = s.Users[enemy.UserId];
			w.Pending[u.Id] = e.Id;
			return Game.Opponent(e);
		}

		// the fight given by clan_war_fight ended (result 1 won, 0 lost): the war records it, a win scores for the
		// clan and gives it experience; the player gets the league's fight reward, as the battle's reward window shows
		static JsonObject WarFinish(Server s, State st, User u, int enemyId, int result)
		{
			Clan mine = ClanOf(st, u.Id);
			War w = WarOf(st, mine);
			int pending;
			if (w == null || !w.Pending.TryGetValue(u.Id, out pending) || pending != enemyId)
			{
				return Server.Error("no clan war fight with " + enemyId);
			}
			w.Pending.Remove(u.Id);
			w.Fights.Add(new[] { u.Id, enemyId });
			ClanMember me = mine.Members.First(m => m.UserId == u.Id);
			bool first = mine.Id == w.Clan1;
			if (first)
			{
				w.Fights1++;
			}
			else
			{
				w.Fights2++;
			}
			if (result == 1)
			{
				me.WarWins++;
				if (first)
				{
					w.Score1++;
				}
				else
				{
					w.Score2++;
				}
				mine.TotalExp += (int)Game.Constant(s, "CLAN_WAR_FIGHT_WIN_CLAN_EXP_REWARD");
			}
			else
			{
				me.WarLosses++;
			}
			JsonNode league = Game.Row(s, "leagues", Game.I(u.Data, "league_id"));
			if (league != null)
			{
				League.PayReward(u, league[result == 1 ? "fight_win" : "fight_loose"]);
			}
			return Mine(s, st, u, new JsonObject { ["gold"] = Game.I(u.Data, "gold"), ["gems"] = Game.I(u.Data, "gems") });
		}

		// ---- replies ----

		// adds the user's clan, rank and war to a reply. The server's schedule: when the user's clan has no war and
		// another clan with members has none either, a war between the two begins (the user's clan first).
		static JsonObject Mine(Server s, State st, User u, JsonObject reply)
		{
			Clan c = ClanOf(st, u.Id);
			reply["my_clan"] = c == null ? null : Info(s, st, c);
			reply["my_rank"] = c == null ? 0 : Rank(c, u.Id);
			War w = WarOf(st, c);
			Clan other = c == null || w != null ? null : st.ById.Values.FirstOrDefault(o => o != c && o.Members.Count > 0 && WarOf(st, o) == null);
			if (other != null)
			{
				w = StartWar(st, c.Id, other.Id);
			}
			if (w == null)
			{
				reply["clan_war"] = null;
				return reply;
			}
			Clan c1 = st.ById[w.Clan1], c2 = st.ById[w.Clan2];
			reply["clan_war"] = new JsonObject
			{
				["phase"] = w.Phase,
				["clan1"] = Info(s, st, c1),
				["clan2"] = Info(s, st, c2),
				["members1"] = new JsonArray(c1.Members.Select(m => (JsonNode)MemberInfo(s, c1, m)).ToArray()),
				["members2"] = new JsonArray(c2.Members.Select(m => (JsonNode)MemberInfo(s, c2, m)).ToArray()),
				["fights1"] = w.Fights1,
				["fights2"] = w.Fights2,
				["score1"] = w.Score1,
				["score2"] = w.Score2,
			};
			return reply;
		}

		static JsonObject Info(Server s, State st, Clan c)
		{
			int glory = Glory(s, c);
			int level = Level(s, c.TotalExp, out int exp);
			return new JsonObject
			{
				["clan_id"] = c.Id,
				["name"] = c.Name,
				["description"] = c.Description,
				// place among all clans by glory
				["rank"] = 1 + st.ById.Values.Count(o => Glory(s, o) > glory),
				["country"] = c.Country,
				["level"] = level,
				["join_type"] = c.JoinType,
				["min_glory"] = c.MinGlory,
				["members_count"] = c.Members.Count,
				["glory"] = glory,
				["regions"] = c.Regions,
				["experience"] = exp,
				["total"] = c.TotalExp,
			};
		}

		static JsonObject MemberInfo(Server s, Clan c, ClanMember m)
		{
			JsonObject d = s.Users[m.UserId].Data;
			return new JsonObject
			{
				["player_id"] = m.UserId,
				["name"] = (string)d["name"],
				["rank"] = m.Rank,
				["rating"] = Game.I(d, "trophies"),
				["dynamic_id"] = m.DynamicId,
				["clan_id"] = c.Id,
				["join_time"] = m.JoinTime,
				["war_wins"] = m.WarWins,
				["war_losses"] = m.WarLosses,
				["public"] = new JsonObject
				{
					["user_name"] = (string)d["name"],
					["level"] = Game.I(d, "level"),
					["glory"] = Game.I(d, "trophies"),
					["team_power"] = Game.I(d, "TeamPower"),
					["team_level"] = Game.I(d, "TeamLevel"),
					["league_id"] = Game.I(d, "league_id"),
					["exp"] = Game.I(d, "exp"),
					["faction_id"] = Game.I(d, "faction_id"),
				},
			};
		}

		// ---- rules of the tables ----

		static int Rank(Clan c, int userId)
		{
			ClanMember m = c.Members.FirstOrDefault(x => x.UserId == userId);
			return m == null ? 0 : m.Rank;
		}

		// the glory of a clan: its members' glory
		static int Glory(Server s, Clan c)
		{
			return c.Members.Sum(m => Game.I(s.Users[m.UserId].Data, "trophies"));
		}

		// the level of a clan's experience (clan_levels: each level's exp_limit fills it), exp = the progress in it
		public static int Level(Server s, int totalExp, out int exp)
		{
			JsonArray levels = s.Static["clan_levels"].AsArray();
			int level = 1;
			exp = totalExp;
			while (level < levels.Count && exp >= Game.I(levels[level - 1], "exp_limit"))
			{
				exp -= Game.I(levels[level - 1], "exp_limit");
				level++;
			}
			return level;
		}

		static int MaxMembers(Server s, int level)
		{
			return Game.I(s.Static["clan_levels"][level - 1], "max_members");
		}

		// each member may fight as many times as the war has other members (as the clan war list counts)
		static int BattlesMax(State st, War w)
		{
			return st.ById[w.Clan1].Members.Count + st.ById[w.Clan2].Members.Count - 1;
		}
	}
}
