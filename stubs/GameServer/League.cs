// Stand-in game server: the league tournament. The players who join their league while its tournament takes entries
// play in the same tournament; it goes through its phases by the static cooldowns (entries, fights, the end), and at
// the end each member collects the reward of the place, then moves to the next league by glory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class League
	{
		// Enums.TournamentState: 1 entries (auth), 2 fights (started), 3 over, reward to collect (question)
		public const int Auth = 1, Started = 2, Question = 3;

		public class Tournament
		{
			public int Id;
			public int LeagueId;
			// the time the entries began
			public long Start;
			// user ids in the order they joined
			public List<int> Members = new List<int>();
			// user id -> wins, losses
			public Dictionary<int, int[]> Results = new Dictionary<int, int[]>();
			// the fights made: {user id, enemy user id}
			public List<int[]> Fights = new List<int[]>();
			// user id -> the enemy given by league_fight and not yet fought
			public Dictionary<int, int> Pending = new Dictionary<int, int>();
			// the members who collected their reward (they are out of the tournament, their place stays)
			public HashSet<int> Collected = new HashSet<int>();
		}

		public class State
		{
			public List<Tournament> All = new List<Tournament>();
		}

		public static State Of(Server s)
		{
			return s.AreaState<State>();
		}

		public static void Register(Server s)
		{
			State st = Of(s);
			s.Methods["join_tournament"] = (u, a) => Join(s, st, u);
			s.Methods["tournament"] = (u, a) => new JsonObject { ["tournament"] = Reply(s, st, u) };
			s.Methods["league_fight"] = (u, a) => Fight(s, st, u);
			s.Methods["league_fight_finish"] = (u, a) => FightFinish(s, st, u, Game.I(a, "enemy_id"), Game.I(a, "result"));
			s.Methods["finish_tournament"] = (u, a) => Finish(s, st, u);
			// the user data at login carries the player's tournament
			Func<User, JsonObject, JsonObject> user = s.Methods["user"];
			s.Methods["user"] = (u, a) =>
			{
				JsonObject reply = user(u, a);
				reply["tournament"] = Reply(s, st, u);
				return reply;
			};
		}

		// the phase of a tournament now, and the time that phase began
		public static int Phase(Server s, Tournament t, out long since)
		{
			long p1 = (long)Game.Constant(s, "TOURNAMENT_FIRST_PHASE_COOLDOWN"), p2 = (long)Game.Constant(s, "TOURNAMENT_SECOND_PHASE_COOLDOWN");
			long now = s.Now();
			if (now < t.Start + p1)
			{
				since = t.Start;
				return Auth;
			}
			if (now < t.Start + p1 + p2)
			{
				since = t.Start + p1;
				return Started;
			}
			since = t.Start + p1 + p2;
			return Question;
		}

		static int Phase(Server s, Tournament t)
		{
			long since;
			return Phase(s, t, out since);
		}

		// the tournament the user plays in (reward not yet collected), or null
		public static Tournament Of(State st, int userId)
		{
			return st.All.FirstOrDefault(t => t.Members.Contains(userId) && !t.Collected.Contains(userId));
		}

		// the members by place: more wins, fewer losses, more glory, the lower id (MemberComparer)
		public static List<int> Standings(Server s, Tournament t)
		{
			return t.Members.OrderByDescending(id => t.Results[id][0]).ThenBy(id => t.Results[id][1])
				.ThenByDescending(id => Game.I(s.Users[id].Data, "trophies")).ThenBy(id => id).ToList();
		}

		// the reward row of a place: reward1..3, then reward_other
		public static JsonNode PlaceReward(JsonNode league, int place)
		{
			return league[place >= 1 && place <= 3 ? "reward" + place : "reward_other"];
		}

		// the gold and crystals of a reward row of a league
		public static void PayReward(User u, JsonNode reward)
		{
			u.Data["gold"] = Game.I(u.Data, "gold") + Game.I(reward, "gold");
			u.Data["gems"] = Game.I(u.Data, "gems") + Game.I(reward, "crystal");
		}

		// one league up when the glory is above the league's range, one down when below, while such a league exists
		public static int NextLeague(Server s, int leagueId, int glory)
		{
			JsonNode league = Game.Row(s, "leagues", leagueId);
			int next = leagueId + (glory > Game.I(league, "max_rating") ? 1 : glory < Game.I(league, "min_rating") ? -1 : 0);
			return Game.Row(s, "leagues", next) != null ? next : leagueId;
		}

		// ---- requests ----

		// the user joins the tournament of the own league that takes entries, or a new one begins
		static JsonObject Join(Server s, State st, User u)
		{
			if (Of(st, u.Id) != null)
			{
				return Server.Error("already in a tournament");
			}
			int leagueId = Game.I(u.Data, "league_id");
			Tournament t = st.All.FirstOrDefault(x => x.LeagueId == leagueId && Phase(s, x) == Auth);
			if (t == null)
			{
				t = new Tournament { Id = st.All.Count + 1, LeagueId = leagueId, Start = s.Now() };
				st.All.Add(t);
			}
			t.Members.Add(u.Id);
			t.Results[u.Id] = new int[2];
			return new JsonObject { ["tournament"] = Reply(s, st, u) };
		}

		// a league fight: the member not yet fought whose glory is nearest (then the lowest id), with the team, its worn
		// items and its battle science
		static JsonObject Fight(Server s, State st, User u)
		{
			Tournament t = Of(st, u.Id);
			if (t == null || Phase(s, t) != Started)
			{
				return Server.Error("no tournament in its fights");
			}
			int glory = Game.I(u.Data, "trophies");
			int[] left = t.Members.Where(id => id != u.Id && !t.Fights.Any(f => f[0] == u.Id && f[1] == id)).ToArray();
			if (left.Length == 0)
			{
				return Server.Error("no battles left");
			}
			User e = s.Users[left.OrderBy(id => Math.Abs(Game.I(s.Users[id].Data, "trophies") - glory)).ThenBy(id => id).First()];
			t.Pending[u.Id] = e.Id;
			return Game.Opponent(e);
		}

		// the fight given by league_fight ended (result 1 won, 0 lost): a win or a loss for the user, the glory up or
		// down (not below 0), the league's fight reward, the experience of a win
		static JsonObject FightFinish(Server s, State st, User u, int enemyId, int result)
		{
			Tournament t = Of(st, u.Id);
			int pending;
			if (t == null || !t.Pending.TryGetValue(u.Id, out pending) || pending != enemyId)
			{
				return Server.Error("no league fight with " + enemyId);
			}
			t.Pending.Remove(u.Id);
			t.Fights.Add(new[] { u.Id, enemyId });
			t.Results[u.Id][result == 1 ? 0 : 1]++;
			JsonObject d = u.Data;
			int glory = (int)Game.Constant(s, "TOURNAMENT_FIGHT_GLORY");
			d["trophies"] = Math.Max(0, Game.I(d, "trophies") + (result == 1 ? glory : -glory));
			PayReward(u, Game.Row(s, "leagues", t.LeagueId)[result == 1 ? "fight_win" : "fight_loose"]);
			if (result == 1)
			{
				Game.AddExp(s, u, (int)Game.Constant(s, "TOURNAMENT_FIGHT_WIN_EXP_REWARD"));
			}
			return new JsonObject { ["user"] = d.DeepClone(), ["tournament"] = Reply(s, st, u) };
		}

		// the reward of the place once the tournament is over: gold, crystals and experience; the user leaves it and
		// goes to the next league by glory
		static JsonObject Finish(Server s, State st, User u)
		{
			Tournament t = Of(st, u.Id);
			if (t == null || Phase(s, t) != Question)
			{
				return Server.Error("no tournament to collect");
			}
			int place = Standings(s, t).IndexOf(u.Id) + 1;
			JsonObject d = u.Data;
			PayReward(u, PlaceReward(Game.Row(s, "leagues", t.LeagueId), place));
			if (place <= 3)
			{
				Game.AddExp(s, u, (int)Game.Constant(s, place == 1 ? "TOURNAMENT_PLACE_1_EXP_REWARD" : "TOURNAMENT_PLACE_2_3_EXP_REWARD"));
			}
			t.Collected.Add(u.Id);
			d["league_id"] = NextLeague(s, t.LeagueId, Game.I(d, "trophies"));
			return new JsonObject { ["user"] = d.DeepClone(), ["place"] = place, ["tournament"] = Reply(s, st, u) };
		}

		// ---- replies ----

		// the user's tournament: joined, its phase and the time that phase began, and the members as the user sees them
		// (fight_performed: the user has fought that member); a user in none has nothing to collect
		public static JsonObject Reply(Server s, State st, User u)
		{
			Tournament t = Of(st, u.Id);
			JsonArray members = new JsonArray();
			long since = 0;
			int phase = t != null ? Phase(s, t, out since) : 0;
			if (t != null)
			{
				foreach (int id in t.Members)
				{
					JsonObject d = s.Users[id].Data;
					members.Add(new JsonObject
					{
						["player_id"] = id,
						["name"] = (string)d["name"],
						["wins"] = t.Results[id][0],
						["losses"] = t.Results[id][1],
						["rating"] = Game.I(d, "trophies"),
						["fight_performed"] = t.Fights.Count(f => f[0] == u.Id && f[1] == id),
					});
				}
			}
			return new JsonObject
			{
				["joined"] = t != null,
				["state"] = phase,
				["time"] = since,
				["finished"] = t == null,
				["reward_collected"] = t == null,
				["members"] = members,
			};
		}
	}
}
