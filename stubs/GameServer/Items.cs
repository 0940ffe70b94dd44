// Stand-in game server: the items (table "items" of Data/static.json) and the user's copies of them:
// putting a copy on a hero and taking it off, crafting four copies into the next item, buying chests.
// Each request replies with the user's copies ("items") and what else it changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public static class Items
	{
		// the item places of a hero (ClothContainer 1..6)
		public const int SlotCount = 6;

		private static readonly Random Dice = new Random();

		public static void Register(Server s)
		{
			s.Methods["equip_item"] = (u, a) => Equip(u, a);
			s.Methods["unequip_item"] = (u, a) => Unequip(u, a);
			s.Methods["craft_item"] = (u, a) => Craft(s, u, a);
			s.Methods["buy_chest"] = (u, a) => BuyChest(s, u, a);
		}

		// new copies of an item for the user (server ids are unique on the server and never given again); returns them
		public static List<JsonObject> Give(Server server, User user, int itemId, int count)
		{
			List<JsonObject> added = new List<JsonObject>();
			for (int i = 0; i < count; i++)
			{
				JsonObject copy = new JsonObject { ["id"] = ++server.LastItemId, ["item_id"] = itemId, ["hero_id"] = 0, ["hero_slot"] = 0 };
				user.Items.Add(copy);
				added.Add(copy);
			}
			return added;
		}

		// the copies the user's heroes wear (for a battle against this user)
		public static JsonArray WornCopies(User user)
		{
			return new JsonArray(user.Items.Where(c => Game.I(c, "hero_id") != 0).Select(c => c.DeepClone()).ToArray());
		}

		private static JsonObject Reply(User user)
		{
			return new JsonObject { ["items"] = user.Items.DeepClone() };
		}

		private static JsonNode Copy(User user, int serverId)
		{
			return user.Items.FirstOrDefault(c => Game.I(c, "id") == serverId);
		}

		// a copy onto a hero's place; a copy that was there comes off
		private static JsonObject Equip(User user, JsonObject args)
		{
			JsonNode copy = Copy(user, Game.I(args, "server_id"));
			int heroId = Game.I(args, "hero_id");
			int slot = Game.I(args, "hero_slot");
			if (copy == null)
			{
				return Server.Error("no such item");
			}
			if (!user.Heroes.Any(h => Game.I(h, "id") == heroId))
			{
				return Server.Error("no such hero");
			}
			if (slot < 1 || slot > SlotCount)
			{
				return Server.Error("no such item place");
			}
			foreach (JsonNode other in user.Items)
			{
				if (Game.I(other, "hero_id") == heroId && Game.I(other, "hero_slot") == slot)
				{
					other["hero_id"] = 0;
					other["hero_slot"] = 0;
				}
			}
			copy["hero_id"] = heroId;
			copy["hero_slot"] = slot;
			return Reply(user);
		}

		private static JsonObject Unequip(User user, JsonObject args)
		{
			JsonNode copy = Copy(user, Game.I(args, "server_id"));
			if (copy == null)
			{
				return Server.Error("no such item");
			}
			copy["hero_id"] = 0;
			copy["hero_slot"] = 0;
			return Reply(user);
		}

		// four copies not worn of the item's component make one of the item
		private static JsonObject Craft(Server server, User user, JsonObject args)
		{
			int itemId = Game.I(args, "item_id");
			JsonNode row = Game.Row(server, "items", itemId);
			if (row == null || Game.I(row, "component") < 0)
			{
				return Server.Error("the item can't be crafted");
			}
			int component = Game.I(row, "component");
			List<JsonNode> free = user.Items.Where(c => Game.I(c, "item_id") == component && Game.I(c, "hero_id") == 0).Take(4).ToList();
			if (free.Count < 4)
			{
				return Server.Error("four items are needed");
			}
			foreach (JsonNode c in free)
			{
				user.Items.Remove(c);
			}
			Give(server, user, itemId, 1);
			JsonObject reply = Reply(user);
			reply["crafted"] = itemId;
			return reply;
		}

		// chest 1 is paid in magic dust, the others in crystals; it gives item_count random items of item_level
		// for each drop row of the user's level
		private static JsonObject BuyChest(Server server, User user, JsonObject args)
		{
			int chest = Game.I(args, "chest");
			JsonArray chests = server.Static["chests"].AsArray();
			if (chest < 1 || chest > chests.Count)
			{
				return Server.Error("no such chest");
			}
			JsonNode row = chests[chest - 1];
			string currency = chest == 1 ? "magic_dust" : "gems";
			if (!Game.Pay(user, currency, Game.I(row, "cost")))
			{
				return Server.Error("not enough " + currency);
			}

			int level = Game.I(user.Data, "level");
			JsonArray bought = new JsonArray();
			foreach (JsonNode drop in row["drop"].AsArray())
			{
				if (level < Game.I(drop, "level_from") || level > Game.I(drop, "level_to"))
				{
					continue;
				}
				List<int> ofLevel = server.Static["items"].AsArray().Where(r => Game.I(r, "level") == Game.I(drop, "item_level")).Select(r => Game.I(r, "id")).ToList();
				int count = (int)Math.Round(Game.F(drop, "item_count"));
				for (int i = 0; i < count && ofLevel.Count > 0; i++)
				{
					foreach (JsonObject copy in Give(server, user, ofLevel[Dice.Next(ofLevel.Count)], 1))
					{
						bought.Add(Game.I(copy, "id"));
					}
				}
			}
			JsonObject reply = Reply(user);
			reply["user"] = new JsonObject { [currency] = Game.I(user.Data, currency) };
			reply["bought"] = bought;
			return reply;
		}
	}
}
