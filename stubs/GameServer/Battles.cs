// Stand-in game server: the ends of the battles of the map (a city's capture, a riot, a quest, a siege) and the
// states of the user's cities behind them: which cities may be attacked, which are held, which revolt.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Battles
	{
		// TypeOfEvent of the map events that end here
		public const int SiegeEvent = 3;
		public const int RevoltEvent = 4;

		public static void Register(Server s)
		{
			s.Methods["finish_city_capture"] = (u, a) => FinishCityCapture(s, u, Game.I(a, "user_city_id"), Game.I(a, "result") == 1, Game.I(a, "prim_stat"));
			s.Methods["finish_revolt"] = (u, a) => FinishRevolt(s, u, Game.I(a, "dynamic_id"));
			s.Methods["finish_quest"] = (u, a) => FinishQuest(s, u, Game.I(a, "dynamic_id"), Game.I(a, "result") == 1);
			s.Methods["finish_siege"] = (u, a) => FinishSiege(s, u, Game.I(a, "dynamic_id"), Game.I(a, "result") == 1);
		}

		// ---- the user's cities ----

		// Before the map is sent: a revolt event of the map makes the city the user captured last revolt, and every
		// city that may be attacked (it needs no city, or the user holds the one it needs) gets its user_city_id.
		public static void UpdateCities(Server s, User u)
		{
			foreach (JsonNode ev in Map.Events(s, u))
			{
				int time = Game.I(ev, "generation_time");
				if (Game.I(ev, "type_id") == RevoltEvent && (bool)ev["active"] && !u.Cities.Values.Any(c => Revolts(c) && Game.I(c, "revolt_time") == time))
				{
					JsonObject last = u.Cities.Values.Where(c => (bool)c["owned"]).OrderBy(c => Game.I(c, "captured_at")).ThenBy(c => Game.I(c, "user_city_id")).LastOrDefault();
					if (last != null)
					{
						Revolt(last, time);
					}
				}
			}
			foreach (JsonNode city in Map.Cities(s))
			{
				int needs = Game.I(city, "condition_city_id");
				JsonObject condition;
				if (!u.Cities.ContainsKey(Game.I(city, "id")) && (needs == 0 || (u.Cities.TryGetValue(needs, out condition) && (bool)condition["owned"])))
				{
					int id = u.Cities.Values.Select(c => Game.I(c, "user_city_id")).DefaultIfEmpty(0).Max() + 1;
					u.Cities[Game.I(city, "id")] = new JsonObject { ["user_city_id"] = id, ["owned"] = false };
				}
			}
		}

		// a held city revolts: the user holds it no more until the riot is won; the revolt is a map event of its own
		public static void StartRevolt(Server s, User u, int cityId)
		{
			long now = s.Now();
			u.LastEventId++;
			JsonNode kind = s.Static["events"].AsArray().First(e => Game.I(e, "type_id") == RevoltEvent);
			u.Events.Add(new JsonObject { ["dynamic_id"] = u.LastEventId, ["event_id"] = Game.I(kind, "id"), ["type_id"] = RevoltEvent, ["data_id"] = cityId, ["generation_time"] = now, ["active"] = true });
			Revolt(u.Cities[cityId], now);
		}

		static void Revolt(JsonObject state, long time)
		{
			state["owned"] = false;
			state["under_revolt"] = true;
			state["revolt_time"] = time;
		}

		static bool Revolts(JsonObject state)
		{
			return state["under_revolt"] != null && (bool)state["under_revolt"];
		}

		// what the map reply says of a city beyond its owner: the revolt
		public static void AddRevolt(JsonNode city, JsonObject state)
		{
			city["under_revolt"] = state != null && Revolts(state);
			city["revolt_time"] = state != null && Revolts(state) ? Game.I(state, "revolt_time") : 0;
		}

		// ---- the ends of the battles ----

		// A won battle for a city that may be attacked: the city is the user's, with its reward (gold, crystals,
		// experience); the cities it opens may be attacked. A lost one changes nothing.
		static JsonObject FinishCityCapture(Server s, User u, int userCityId, bool win, int primStat)
		{
			KeyValuePair<int, JsonObject> city = u.Cities.FirstOrDefault(c => Game.I(c.Value, "user_city_id") == userCityId);
			if (city.Value == null || (bool)city.Value["owned"] || Revolts(city.Value))
			{
				return Server.Error("no city to capture " + userCityId);
			}
			JsonObject reward = Reward(0, 0, 0);
			if (win)
			{
				JsonNode row = Map.City(s, city.Key);
				city.Value["owned"] = true;
				city.Value["captured_at"] = s.Now();
				// the stats of the team that took it
				city.Value["prim_stat"] = primStat;
				reward = Pay(s, u, Game.I(row, "reward_gold"), Game.I(row, "reward_crystals"), Game.I(row, "reward_xp"));
				UpdateCities(s, u);
			}
			return Reply(s, u, reward);
		}

		// a won riot: the revolt event ends and the city is held again
		static JsonObject FinishRevolt(Server s, User u, int dynamicId)
		{
			JsonObject ev = Event(u, dynamicId, RevoltEvent);
			JsonObject city = ev == null ? null : u.Cities.Values.FirstOrDefault(c => Revolts(c) && Game.I(c, "revolt_time") == Game.I(ev, "generation_time"));
			if (city == null)
			{
				return Server.Error("no revolt " + dynamicId);
			}
			ev["active"] = false;
			city["owned"] = true;
			city["under_revolt"] = false;
			city["revolt_time"] = 0;
			return Reply(s, u, Reward(0, 0, 0));
		}

		// the quest's battle: its reward on a win (the quests' rules), either way the quest is done
		static JsonObject FinishQuest(Server s, User u, int dynamicId, bool win)
		{
			JsonObject reward = ScienceQuests.CompleteQuest(s, u, dynamicId, win);
			if (reward == null)
			{
				return Server.Error("no quest in progress " + dynamicId);
			}
			JsonObject reply = s.UserReply(u);
			reply["reward"] = reward;
			return reply;
		}

		// a won siege pays the siege's gold and crystals, counts among the sieges won and ends the event;
		// a lost one leaves the siege on the map
		static JsonObject FinishSiege(Server s, User u, int dynamicId, bool win)
		{
			JsonObject ev = Event(u, dynamicId, SiegeEvent);
			if (ev == null)
			{
				return Server.Error("no siege " + dynamicId);
			}
			JsonObject reward = Reward(0, 0, 0);
			if (win)
			{
				JsonNode kind = s.Static["events"].AsArray().First(e => Game.I(e, "id") == Game.I(ev, "event_id"));
				reward = Pay(s, u, Game.I(kind, "gold_reward"), Game.I(kind, "crystal_reward"), 0);
				u.Data["SiegesWon"] = Game.I(u.Data, "SiegesWon") + 1;
				ev["active"] = false;
			}
			return Reply(s, u, reward);
		}

		static JsonObject Event(User u, int dynamicId, int type)
		{
			return u.Events.OfType<JsonObject>().FirstOrDefault(e => Game.I(e, "dynamic_id") == dynamicId && Game.I(e, "type_id") == type && (bool)e["active"]);
		}

		static JsonObject Reward(int gold, int crystals, int exp)
		{
			return new JsonObject { ["gold"] = gold, ["crystals"] = crystals, ["exp"] = exp };
		}

		static JsonObject Pay(Server s, User u, int gold, int crystals, int exp)
		{
			u.Data["gold"] = Game.I(u.Data, "gold") + gold;
			u.Data["gems"] = Game.I(u.Data, "gems") + crystals;
			Game.AddExp(s, u, exp);
			return Reward(gold, crystals, exp);
		}

		// the reward, the user data it changed, the user's cities and map events
		static JsonObject Reply(Server s, User u, JsonObject reward)
		{
			JsonObject user = new JsonObject();
			foreach (string key in new[] { "gold", "gems", "exp", "level", "SiegesWon" })
			{
				user[key] = Game.I(u.Data, key);
			}
			JsonArray cities = new JsonArray();
			foreach (KeyValuePair<int, JsonObject> c in u.Cities)
			{
				JsonObject city = new JsonObject { ["id"] = c.Key, ["user_city_id"] = Game.I(c.Value, "user_city_id"), ["owned"] = (bool)c.Value["owned"] };
				AddRevolt(city, c.Value);
				cities.Add(city);
			}
			return new JsonObject { ["reward"] = reward, ["user"] = user, ["cities"] = cities, ["events"] = Map.Events(s, u) };
		}
	}
}
