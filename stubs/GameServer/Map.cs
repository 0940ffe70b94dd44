// Stand-in game server: the island map of a user – the king's taxes, buildings in the captured cities, moving on to
// the next island, and the map events (exchange, siege) that come near the last captured city.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Map
	{
		public static void Register(Server s)
		{
			s.Methods["collect_taxes"] = (u, a) => CollectTaxes(s, u);
			s.Methods["build"] = (u, a) => Build(s, u, Game.I(a, "building_id"), Game.I(a, "user_city_id"));
			s.Methods["set_island"] = (u, a) => SetIsland(s, u, Game.I(a, "island_id"));
			s.Methods["siege_enemy"] = (u, a) => SiegeEnemy(s, Game.I(a, "event_data_id"));
		}

		// the world's cities of all islands
		public static IEnumerable<JsonNode> Cities(Server s)
		{
			return s.World["islands"].AsArray().SelectMany(i => i["cities"].AsArray());
		}

		// the world's row of a city
		public static JsonNode City(Server s, int cityId)
		{
			return Cities(s).First(c => Game.I(c, "id") == cityId);
		}

		// gold per hour of the user's buildings
		public static int Income(Server s, User u)
		{
			return u.Buildings.Sum(b => Game.I(Game.Row(s, "buildings", Game.I(b, "type")), "gold_reward"));
		}

		// the CONCRETE science (general branch 2): its highest learnt upgrade's reward raises the income by that share
		public static float ConcreteBonus(Server s, User u)
		{
			JsonNode learnt = Game.Row(s, "general_science", 2)["upgrades"].AsArray().LastOrDefault(x => ScienceQuests.Of(u).General.Contains(Game.I(x, "id")));
			return learnt == null ? 0f : Game.F(learnt, "reward_value");
		}

		// the taxes since the last collection: hours × income (with CONCRETE) × the K of the period the whole hours fall in
		public static int Taxes(Server s, User u)
		{
			float hours = (s.Now() - Game.I(u.Data, "last_tax_timestamp")) / 3600f;
			JsonArray periods = s.Static["tax"].AsArray();
			JsonNode period = periods.FirstOrDefault(p => (int)hours <= Game.I(p, "hour_to")) ?? periods[periods.Count - 1];
			return (int)(hours * (Income(s, u) * (1f + ConcreteBonus(s, u)) * Game.F(period, "koeff")));
		}

		static JsonObject CollectTaxes(Server s, User u)
		{
			int amount = Taxes(s, u);
			u.Data["gold"] = Game.I(u.Data, "gold") + amount;
			u.Data["last_tax_timestamp"] = s.Now();
			return new JsonObject { ["collected"] = amount, ["user"] = new JsonObject { ["gold"] = Game.I(u.Data, "gold"), ["last_tax_timestamp"] = s.Now() } };
		}

		// a building in a captured city: one of a type per city, as many types as the city's type allows,
		// for the price of the tier given by how many of that type the user has already
		static JsonObject Build(Server s, User u, int type, int userCityId)
		{
			int cityId = u.Cities.Where(c => Game.I(c.Value, "user_city_id") == userCityId && (bool)c.Value["owned"]).Select(c => c.Key).FirstOrDefault();
			JsonNode info = Game.Row(s, "buildings", type);
			if (cityId == 0 || info == null)
			{
				return Server.Error("no such building or captured city");
			}
			int cityType = Game.I(City(s, cityId), "city_type");
			string limit = cityType <= 3 ? "BUILDING_COUNT_LIMIT_TYPE_1_3" : cityType <= 5 ? "BUILDING_COUNT_LIMIT_TYPE_4_5" : "BUILDING_COUNT_LIMIT_TYPE_6";
			int inCity = u.Buildings.Count(b => Game.I(b, "city_dynamic_id") == userCityId);
			if (inCity >= (int)Game.Constant(s, limit) || u.Buildings.Any(b => Game.I(b, "city_dynamic_id") == userCityId && Game.I(b, "type") == type))
			{
				return Server.Error("no room for this building in the city");
			}
			int built = u.Buildings.Count(b => Game.I(b, "type") == type);
			JsonNode price = info["prices"].AsArray().FirstOrDefault(p => built <= Game.I(p, "count"));
			if (price == null)
			{
				return Server.Error("no more buildings of this type");
			}
			if (Game.I(u.Data, "gold") < Game.I(price, "gold") || Game.I(u.Data, "gems") < Game.I(price, "crystal"))
			{
				return Server.Error("not enough gold or crystals");
			}
			u.Data["gold"] = Game.I(u.Data, "gold") - Game.I(price, "gold");
			u.Data["gems"] = Game.I(u.Data, "gems") - Game.I(price, "crystal");
			int id = u.Buildings.Select(b => Game.I(b, "id")).DefaultIfEmpty(0).Max() + 1;
			u.Buildings.Add(new JsonObject { ["id"] = id, ["city_dynamic_id"] = userCityId, ["type"] = type });
			return new JsonObject { ["user"] = new JsonObject { ["gold"] = Game.I(u.Data, "gold"), ["gems"] = Game.I(u.Data, "gems") }, ["buildings"] = u.Buildings.DeepClone() };
		}

		// the first island, or one whose previous island's last city the user holds; the reply is its map
		static JsonObject SetIsland(Server s, User u, int islandId)
		{
			JsonArray islands = s.World["islands"].AsArray();
			if (!islands.Any(i => Game.I(i, "id") == islandId))
			{
				return Server.Error("no island " + islandId);
			}
			JsonNode previous = islands.FirstOrDefault(i => Game.I(i, "id") == islandId - 1);
			if (previous != null)
			{
				JsonArray cities = previous["cities"].AsArray();
				JsonObject last;
				if (!u.Cities.TryGetValue(Game.I(cities[cities.Count - 1], "id"), out last) || !(bool)last["owned"])
				{
					return Server.Error("island " + islandId + " is not opened");
				}
			}
			u.Data["island_id"] = islandId;
			JsonObject reply = Game.MapReply(s, u);
			reply["user"] = new JsonObject { ["island_id"] = islandId };
			return reply;
		}

		// The user's map events. Once a period after the last one, while the user holds a city of its island and
		// has no active event, a new one comes: the static events take turns. Its data is the static event's enemy.
		public static JsonArray Events(Server s, User u)
		{
			long now = s.Now();
			int island = Game.I(u.Data, "island_id");
			bool holds = u.Cities.Any(c => (bool)c.Value["owned"] && s.World["islands"].AsArray().First(i => Game.I(i, "id") == island)["cities"].AsArray().Any(x => Game.I(x, "id") == c.Key));
			if (holds && !u.Events.Any(e => (bool)e["active"]) && now - Game.I(u.Data, "last_event_timestamp") >= Game.Constant(s, "EVENT_GENERATION_PERIOD"))
			{
				JsonArray kinds = s.Static["events"].AsArray();
				JsonNode kind = kinds[u.LastEventId % kinds.Count];
				u.LastEventId++;
				u.Events.Add(new JsonObject { ["dynamic_id"] = u.LastEventId, ["event_id"] = Game.I(kind, "id"), ["type_id"] = Game.I(kind, "type_id"), ["data_id"] = Game.I(kind, "id"), ["generation_time"] = now, ["active"] = true });
				u.Data["last_event_timestamp"] = now;
			}
			return (JsonArray)u.Events.DeepClone();
		}

		// the enemy team of a siege: the NPCs of its static event
		static JsonObject SiegeEnemy(Server s, int dataId)
		{
			JsonNode ev = Game.Row(s, "events", dataId);
			if (ev == null || ev["npc"] == null)
			{
				return Server.Error("no siege " + dataId);
			}
			return new JsonObject { ["event_data_id"] = dataId, ["npc"] = ev["npc"].DeepClone() };
		}
	}
}
