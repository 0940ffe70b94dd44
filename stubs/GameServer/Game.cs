// Stand-in game server: the plain rules of the game (new players, the map), on the tables of Data/*.json.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Game
	{
		public static int I(JsonNode node, string key)
		{
			JsonNode v = node[key];
			return v == null ? 0 : (int)double.Parse(v.ToJsonString(), System.Globalization.CultureInfo.InvariantCulture);
		}

		public static float F(JsonNode node, string key)
		{
			return (float)double.Parse(node[key].ToJsonString(), System.Globalization.CultureInfo.InvariantCulture);
		}

		public static float Constant(Server server, string name)
		{
			foreach (JsonNode c in server.Static["constants"].AsArray())
			{
				if ((string)c["name"] == name)
				{
					return F(c, "value");
				}
			}
			return 0f;
		}

		// the row of a static table with the id, or null
		public static JsonNode Row(Server server, string table, int id)
		{
			return server.Static[table].AsArray().FirstOrDefault(r => I(r, "id") == id);
		}

		// takes the price from the user's resource; false if there is not enough of it
		public static bool Pay(User user, string resource, int price)
		{
			int have = I(user.Data, resource);
			if (have < price)
			{
				return false;
			}
			user.Data[resource] = have - price;
			return true;
		}

		// copies of the heroes in the user's team
		public static JsonArray Team(User user)
		{
			return new JsonArray(user.Heroes.Where(h => (bool)h["is_choosen"]).Select(h => h.DeepClone()).ToArray());
		}

		// another player as the enemy of a fight
		public static JsonObject Enemy(User e)
		{
			return new JsonObject { ["user_id"] = e.Id, ["name"] = (string)e.Data["name"], ["faction_id"] = I(e.Data, "faction_id") };
		}

		// another player to fight: who it is and all its heroes, with their worn items and its battle science
		public static JsonObject Opponent(User e)
		{
			return new JsonObject
			{
				["enemy"] = Enemy(e),
				["heroes"] = e.Heroes.DeepClone(),
				["items"] = Items.WornCopies(e),
				["science"] = ScienceQuests.Science(e),
			};
		}

		// a new player: the start values of world.json, the first island, the start heroes built from the class tree
		public static User NewUser(Server server, int id, string deviceId)
		{
			JsonNode start = server.World["start"];
			long now = server.Now();
			User user = new User { Id = id, DeviceId = deviceId };
			JsonObject d = user.Data;
			d["id"] = id;
			d["name"] = "Player" + id;
			foreach (string key in new[] { "gold", "gems", "training_points", "maxTrainingPoints", "quest_points", "magic_dust", "league_id", "island_id", "personalRaidPoints", "clanRaidPoints" })
			{
				d[key] = I(start, key);
			}
			d["level"] = 1;
			d["exp"] = 0;
			d["trophies"] = 0;
			d["faction_id"] = 0;
			d["TeamSlots"] = (int)Constant(server, "TEAM_SLOTS_DEFAULT");
			foreach (string key in new[] { "register_timestamp", "last_login_timestamp", "last_clan_tax_timestamp", "last_quest_timestamp", "last_event_timestamp", "last_quest_points_timestamp", "last_tax_timestamp" })
			{
				d[key] = now;
			}
			foreach (JsonNode h in start["heroes"].AsArray())
			{
				user.Heroes.Add(NewHero(server, user, I(h, "basic_class"), I(h, "rarity"), (bool)h["in_team"]));
			}
			UpdateTeam(user);
			return user;
		}

		// a hero of a basic class at level 1, with the base stats of its class tree row and the rarity row of that class
		public static JsonObject NewHero(Server server, User user, int basicClass, int rarityType, bool inTeam)
		{
			JsonNode cls = server.Static["class_tree"].AsArray().First(c => I(c, "basic_class_id") == basicClass);
			JsonNode rarity = server.Static["rarities"].AsArray().First(r => I(r, "basic_class_id") == basicClass && I(r, "rarity_type") == rarityType);
			user.LastHeroId++;
			return new JsonObject
			{
				["id"] = user.LastHeroId,
				["name"] = (string)cls["name"],
				["basic_class"] = basicClass,
				["basic_type"] = I(cls, "basic_type"),
				["sub_class"] = 0,
				["rarity"] = rarityType,
				["rarity_id"] = I(rarity, "id"),
				["level"] = 1,
				["strength"] = I(cls, "strength"),
				["agility"] = I(cls, "agility"),
				["intellect"] = I(cls, "intellect"),
				["gender"] = I(cls, "gender"),
				["is_choosen"] = inTeam,
			};
		}

		// experience for the user: each level's total_exp reached raises the level (while the levels table has the
		// next one), and each new level pays its gold
		public static void AddExp(Server server, User user, int exp)
		{
			JsonArray levels = server.Static["levels"].AsArray();
			JsonObject d = user.Data;
			d["exp"] = I(d, "exp") + exp;
			JsonNode current = levels.FirstOrDefault(l => I(l, "level") == I(d, "level"));
			JsonNode next = levels.FirstOrDefault(l => I(l, "level") == I(d, "level") + 1);
			while (current != null && next != null && I(d, "exp") >= I(current, "total_exp"))
			{
				d["level"] = I(next, "level");
				d["gold"] = I(d, "gold") + I(next, "gold");
				current = next;
				next = levels.FirstOrDefault(l => I(l, "level") == I(d, "level") + 1);
			}
		}

		// the team figures of the user data follow the heroes in the team
		public static void UpdateTeam(User user)
		{
			int power = 0, level = 0;
			foreach (JsonNode h in user.Heroes)
			{
				if ((bool)h["is_choosen"])
				{
					power += I(h, "strength") + I(h, "agility") + I(h, "intellect");
					level += I(h, "level");
				}
			}
			user.Data["TeamPower"] = power;
			user.Data["TeamLevel"] = level;
		}

		// the islands with their cities, each city with the user's state of it
		public static JsonObject MapReply(Server server, User user)
		{
			Battles.UpdateCities(server, user);
			JsonArray islands = new JsonArray();
			foreach (JsonNode island in server.World["islands"].AsArray())
			{
				JsonObject copy = (JsonObject)island.DeepClone();
				foreach (JsonNode city in copy["cities"].AsArray())
				{
					JsonObject state;
					user.Cities.TryGetValue(I(city, "id"), out state);
					city["user_city_id"] = state != null ? I(state, "user_city_id") : 0;
					city["owned"] = state != null && (bool)state["owned"];
					Battles.AddRevolt(city, state);
				}
				islands.Add(copy);
			}
			return new JsonObject { ["island_id"] = I(user.Data, "island_id"), ["islands"] = islands, ["buildings"] = user.Buildings.DeepClone(), ["events"] = Map.Events(server, user) };
		}
	}
}
