// Stand-in game server: heroes and the team (team slots, joining and leaving the team, level, rarity, class,
// training, hiring and premium recruits), on the tables of Data/static.json. Each request pays its price and
// replies with the user data and the heroes.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Heroes
	{
		private static readonly Random Dice = new Random();

		public static void Register(Server s)
		{
			s.Methods["to_team"] = (u, a) => ToTeam(s, u, a);
			s.Methods["from_team"] = (u, a) => FromTeam(s, u, a);
			s.Methods["buy_team_slot"] = (u, a) => BuyTeamSlot(s, u);
			s.Methods["hero_level_up"] = (u, a) => LevelUp(s, u, a);
			s.Methods["hero_rarity_up"] = (u, a) => RarityUp(s, u, a);
			s.Methods["hero_subclass"] = (u, a) => SetSubClass(s, u, a);
			s.Methods["train_hero"] = (u, a) => Train(s, u, a);
			s.Methods["hire_start"] = (u, a) => Hire(s, u, a);
			s.Methods["premium_purchase"] = (u, a) => PremiumPurchase(s, u, a);
		}

		private static JsonNode Hero(User user, JsonObject args)
		{
			int id = Game.I(args, "hero_id");
			return user.Heroes.FirstOrDefault(h => Game.I(h, "id") == id);
		}

		private static int TeamCount(User user)
		{
			return user.Heroes.Count(h => (bool)h["is_choosen"]);
		}

		private static JsonNode Row(Server server, string table, Func<JsonNode, bool> match)
		{
			return server.Static[table].AsArray().FirstOrDefault(r => match(r));
		}

		private static void AddStats(JsonNode hero, JsonNode row)
		{
			foreach (string stat in new[] { "strength", "agility", "intellect" })
			{
				hero[stat] = Game.I(hero, stat) + Game.I(row, stat);
			}
		}

		// the user data and the heroes, after the team figures follow the change
		private static JsonObject Changed(Server server, User user)
		{
			Game.UpdateTeam(user);
			return server.UserReply(user);
		}

		private static JsonObject ToTeam(Server server, User user, JsonObject args)
		{
			JsonNode hero = Hero(user, args);
			if (hero == null || (bool)hero["is_choosen"])
			{
				return Server.Error("no such hero out of the team");
			}
			if (TeamCount(user) >= Game.I(user.Data, "TeamSlots"))
			{
				return Server.Error("no free team slot");
			}
			hero["is_choosen"] = true;
			return Changed(server, user);
		}

		private static JsonObject FromTeam(Server server, User user, JsonObject args)
		{
			JsonNode hero = Hero(user, args);
			if (hero == null || !(bool)hero["is_choosen"])
			{
				return Server.Error("no such hero in the team");
			}
			if (TeamCount(user) <= 1)
			{
				return Server.Error("the last hero can't leave the team");
			}
			hero["is_choosen"] = false;
			return Changed(server, user);
		}

		// the next slot (TeamSlots + 1) for its gold, from its level on
		private static JsonObject BuyTeamSlot(Server server, User user)
		{
			int index = Game.I(user.Data, "TeamSlots") + 1;
			JsonNode slot = Row(server, "slots", r => Game.I(r, "index") == index);
			if (slot == null)
			{
				return Server.Error("no slot " + index + " to buy");
			}
			if (Game.I(user.Data, "level") < Game.I(slot, "need_level"))
			{
				return Server.Error("slot " + index + " needs level " + Game.I(slot, "need_level"));
			}
			if (!Game.Pay(user, "gold", Game.I(slot, "need_gold")))
			{
				return Server.Error("not enough gold");
			}
			user.Data["TeamSlots"] = index;
			return Changed(server, user);
		}

		// the next level of the hero's class for its gold, up to its rarity's maximum; the level's bonus adds to the stats
		private static JsonObject LevelUp(Server server, User user, JsonObject args)
		{
			JsonNode hero = Hero(user, args);
			if (hero == null)
			{
				return Server.Error("no such hero");
			}
			int level = Game.I(hero, "level") + 1;
			JsonNode rarity = Game.Row(server, "rarities", Game.I(hero, "rarity_id"));
			if (rarity != null && level > Game.I(rarity, "max_level"))
			{
				return Server.Error("the hero's rarity allows no higher level");
			}
			JsonNode bonus = Row(server, "level_bonuses", r => Game.I(r, "basic_class_id") == Game.I(hero, "basic_class") && Game.I(r, "level") == level);
			if (bonus == null)
			{
				return Server.Error("no level " + level + " for the hero's class");
			}
			if (!Game.Pay(user, "gold", Game.I(bonus, "price")))
			{
				return Server.Error("not enough gold");
			}
			hero["level"] = level;
			AddStats(hero, bonus);
			JsonObject reply = Changed(server, user);
			reply["hero_id"] = Game.I(hero, "id");
			return reply;
		}

		// the next rarity of the hero's class for its gold price
		private static JsonObject RarityUp(Server server, User user, JsonObject args)
		{
			JsonNode hero = Hero(user, args);
			if (hero == null)
			{
				return Server.Error("no such hero");
			}
			JsonNode rarity = Game.Row(server, "rarities", Game.I(hero, "rarity_id"));
			if (rarity == null || (bool)rarity["max_rarity"])
			{
				return Server.Error("the hero has the highest rarity");
			}
			JsonNode next = Row(server, "rarities", r => Game.I(r, "basic_class_id") == Game.I(rarity, "basic_class_id") && Game.I(r, "rarity_type") == Game.I(rarity, "rarity_type") + 1);
			if (next == null)
			{
				return Server.Error("no higher rarity");
			}
			if (!Game.Pay(user, "gold", Game.I(next, "price")))
			{
				return Server.Error("not enough gold");
			}
			hero["rarity"] = Game.I(next, "rarity_type");
			hero["rarity_id"] = Game.I(next, "id");
			return Changed(server, user);
		}

		// a hero without a class takes one of its class tree
		private static JsonObject SetSubClass(Server server, User user, JsonObject args)
		{
			JsonNode hero = Hero(user, args);
			if (hero == null || Game.I(hero, "sub_class") != 0)
			{
				return Server.Error("no such hero without a class");
			}
			int subClass = Game.I(args, "sub_class");
			JsonNode branch = Row(server, "class_tree", r => Game.I(r, "basic_class_id") == Game.I(hero, "basic_class"));
			if (subClass == 0 || branch == null || !branch["classes"].AsArray().Any(c => Game.I(c, "id") == subClass))
			{
				return Server.Error("no class " + subClass + " in the hero's class tree");
			}
			hero["sub_class"] = subClass;
			return Changed(server, user);
		}

		// a training for its training points, gold and crystals adds its stats to the hero
		private static JsonObject Train(Server server, User user, JsonObject args)
		{
			JsonNode hero = Hero(user, args);
			JsonNode training = Game.Row(server, "trainings", Game.I(args, "training_id"));
			if (hero == null || training == null)
			{
				return Server.Error("no such hero or training");
			}
			if (Game.I(user.Data, "training_points") < Game.I(training, "training_points") || Game.I(user.Data, "gold") < Game.I(training, "gold_price") || Game.I(user.Data, "gems") < Game.I(training, "crystal_price"))
			{
				return Server.Error("not enough resources");
			}
			Game.Pay(user, "training_points", Game.I(training, "training_points"));
			Game.Pay(user, "gold", Game.I(training, "gold_price"));
			Game.Pay(user, "gems", Game.I(training, "crystal_price"));
			AddStats(hero, training);
			return Changed(server, user);
		}

		// a class of the tree, at random
		private static int RandomClass(Server server)
		{
			JsonArray tree = server.Static["class_tree"].AsArray();
			return Game.I(tree[Dice.Next(tree.Count)], "basic_class_id");
		}

		// the hire location's heroes join the player (out of the team)
		private static JsonObject Hire(Server server, User user, JsonObject args)
		{
			JsonNode hire = Game.Row(server, "hires", Game.I(args, "location_id"));
			if (hire == null)
			{
				return Server.Error("no such hire location");
			}
			JsonArray hired = new JsonArray();
			for (int i = 0; i < Game.I(hire, "count"); i++)
			{
				JsonObject hero = Game.NewHero(server, user, RandomClass(server), Game.I(hire, "rarity"), false);
				user.Heroes.Add(hero);
				hired.Add(Game.I(hero, "id"));
			}
			JsonObject reply = Changed(server, user);
			reply["hired"] = hired;
			return reply;
		}

		// a premium recruit for crystals: a hero of the offer's rarity with the offer's primary and other stats
		private static JsonObject PremiumPurchase(Server server, User user, JsonObject args)
		{
			JsonNode offer = Game.Row(server, "hero_shop", Game.I(args, "offer_id"));
			if (offer == null)
			{
				return Server.Error("no such offer");
			}
			if (!Game.Pay(user, "gems", Game.I(offer, "price_crystals")))
			{
				return Server.Error("not enough crystals");
			}
			int basicClass = RandomClass(server);
			JsonObject hero = Game.NewHero(server, user, basicClass, Game.I(offer, "rarity"), false);
			int primary = Game.I(Row(server, "class_tree", r => Game.I(r, "basic_class_id") == basicClass), "primary_stat_id");
			string[] stats = { "strength", "agility", "intellect" };
			for (int i = 0; i < stats.Length; i++)
			{
				hero[stats[i]] = Game.I(offer, i + 1 == primary ? "primary_stat" : "other_stat");
			}
			user.Heroes.Add(hero);
			JsonObject reply = Changed(server, user);
			reply["hero_id"] = Game.I(hero, "id");
			return reply;
		}
	}
}
