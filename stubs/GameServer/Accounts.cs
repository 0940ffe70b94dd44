// Stand-in game server: profiles, tutorials, accounts (a device's player and a signed-in account's player),
// the special offer and the goods of a paid store purchase.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Accounts
	{
		public static void Register(Server s)
		{
			s.Methods["profile"] = (u, a) => Profile(s, a);
			s.Methods["set_tutorial"] = SetTutorial;
			s.Methods["set_new_account"] = (u, a) => SetNewAccount(s, u, a);
			s.Methods["save_prev_account"] = (u, a) => SavePrevAccount(s, u, a);
			s.Methods["stock"] = (u, a) => Stock(s, u);
			s.Methods["buy_product"] = (u, a) => BuyProduct(s, u, a);
		}

		// The login of a device with a signed-in account (account_id): an account no player has yet becomes the
		// device player's; an account of another player than the device's gives both players to choose from
		// (the account's first, the device's second).
		public static JsonObject OnLogin(Server s, JsonObject reply, JsonObject args)
		{
			string account = (string)args["account_id"];
			if (reply["error"] != null || string.IsNullOrEmpty(account))
			{
				return reply;
			}
			User device = s.Users[Game.I(reply, "user_id")];
			User owner = AccountOwner(s, account);
			if (owner == null)
			{
				device.Data["account_id"] = account;
			}
			else if (owner != device)
			{
				reply["accounts"] = new JsonArray(Summary(owner), Summary(device));
			}
			return reply;
		}

		static User AccountOwner(Server s, string account)
		{
			return s.Users.Values.FirstOrDefault(u => (string)u.Data["account_id"] == account);
		}

		static JsonObject Summary(User u)
		{
			JsonObject d = u.Data;
			return new JsonObject
			{
				["id"] = u.Id, ["name"] = (string)d["name"], ["heroes"] = u.Heroes.Count, ["sieges"] = Game.I(d, "SiegesWon"),
				["level"] = Game.I(d, "level"), ["gold"] = Game.I(d, "gold"), ["gems"] = Game.I(d, "gems")
			};
		}

		// the device plays the account's player from now on
		static JsonObject SetNewAccount(Server s, User user, JsonObject args)
		{
			User owner = AccountOwner(s, (string)args["account_id"]);
			if (owner == null || owner == user)
			{
				return Server.Error("no other player has this account");
			}
			s.UsersByDevice[user.DeviceId] = owner;
			owner.DeviceId = user.DeviceId;
			return new JsonObject { ["user_id"] = owner.Id };
		}

		// the account goes to the device's player
		static JsonObject SavePrevAccount(Server s, User user, JsonObject args)
		{
			string account = (string)args["account_id"];
			if (string.IsNullOrEmpty(account))
			{
				return Server.Error("no account");
			}
			User owner = AccountOwner(s, account);
			if (owner != null)
			{
				owner.Data.Remove("account_id");
			}
			user.Data["account_id"] = account;
			return new JsonObject { ["user_id"] = user.Id };
		}

		// what anyone may see of a player: the public figures and the team
		static JsonObject Profile(Server s, JsonObject args)
		{
			User other;
			if (!s.Users.TryGetValue(Game.I(args, "player_id"), out other))
			{
				return Server.Error("unknown player");
			}
			JsonObject user = new JsonObject();
			foreach (string key in new[] { "id", "name", "level", "exp", "trophies", "faction_id", "league_id", "TeamPower", "TeamLevel", "SiegesWon", "HeroesConsumed", "RushStatistic" })
			{
				if (other.Data[key] != null)
				{
					user[key] = other.Data[key].DeepClone();
				}
			}
			return new JsonObject { ["user"] = user, ["heroes"] = Game.Team(other) };
		}

		// a tutorial step (1..29) or tutorial (101..108, 1000..) the player finished
		static JsonObject SetTutorial(User user, JsonObject args)
		{
			int id = Game.I(args, "tutorial_id");
			if (id <= 0)
			{
				return Server.Error("no tutorial");
			}
			if (!user.Tutorials.Any(t => (int)t == id))
			{
				user.Tutorials.Add(id);
			}
			return new JsonObject { ["tutorials"] = user.Tutorials.DeepClone() };
		}

		// the special offers still open: each lasts its duration after the player's registration
		static JsonObject Stock(Server s, User user)
		{
			long registered = Game.I(user.Data, "register_timestamp");
			JsonArray open = new JsonArray();
			foreach (JsonNode stock in s.Static["stocks"].AsArray())
			{
				if (s.Now() < registered + Game.I(stock, "duration"))
				{
					open.Add(Game.I(stock, "id"));
				}
			}
			return new JsonObject { ["stocks"] = open };
		}

		// the store was paid for a product: its goods are added
		static JsonObject BuyProduct(Server s, User user, JsonObject args)
		{
			JsonNode product = s.Static["products"].AsArray().FirstOrDefault(p => (string)p["id"] == (string)args["product_id"]);
			if (product == null)
			{
				return Server.Error("unknown product");
			}
			foreach (string key in new[] { "gold", "gems", "quest_points", "magic_dust", "training_points" })
			{
				user.Data[key] = Game.I(user.Data, key) + Game.I(product, key);
			}
			return s.UserReply(user);
		}
	}
}
