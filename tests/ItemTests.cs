// The inventory and worn items, crafting, chests; from the start's scene against the stand-in server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestGame;

public class ItemTests
{
	// A player past the tutorial, with the item copies given (item id, count) and the changes made before the login.
	static GameServer.User LogIn(TestGame game, int[][] items, Action<GameServer.User> change = null)
	{
		return game.LogInNew(user =>
		{
			foreach (int[] item in items)
			{
				// The copies are created on the server before the login, so the client loads them
				// at start.
				GameServer.Items.Give(game.Server, user, item[0], item[1]);
			}
			change?.Invoke(user);
		});
	}

	static Item DB(int id)
	{
		return OnlineBuffer.Instance.itemsDB[id];
	}

	// the inventory opened and a hero of the strip pressed
	static void OpenInventoryFor(Hero hero)
	{
		Interface.Instance.OpenInventoryWindow();
		Engine.Step();
		// Only active cards count, since inactive MiniProfile objects may also exist.
		MiniProfile card = UnityEngine.Object.FindObjectsOfType<MiniProfile>().First(m => m.HeroID == hero.ID && m.gameObject.activeInHierarchy);
		EventSystem.SetHits(card.gameObject);
		ProfileItems.Instance.PressProfile();
		EventSystem.SetHits();
	}

	// the pointer goes down on one object and up on another
	static void Drag(GameObject from, GameObject to)
	{
		EventSystem.SetHits(from);
		Input.SetMouseButton(0, true, Vector3.zero);
		Engine.Step();
		EventSystem.SetHits(to);
		Input.SetMouseButton(0, false, Vector3.zero);
		Engine.Step();
		EventSystem.SetHits();
	}

	static ClothContainer Place(int slot)
	{
		// Places are numbered from 1; the containers are indexed from 0.
		return Inventory.Instance.ClothContainers[slot - 1];
	}

	static SkillFilter Filter(int statId)
	{
		// Stat ids are numbered from 1; the filter buttons are indexed from 0.
		return InventoryItems.Instance.SkillFilterButtons[statId - 1].GetComponent<SkillFilter>();
	}

	static IEnumerable<JsonNode> Copies(GameServer.User user, int itemId)
	{
		return user.Items.Where(c => (int)c["item_id"] == itemId);
	}

	[Fact]
	public void InventoryShowsOwnedItemsByLevelTheHeroStripAndTheStatFilters()
	{
		using (TestGame game = new TestGame())
		{
			GameServer.User user = LogIn(game, new[] { new[] { 0, 3 }, new[] { 1, 1 }, new[] { 2, 1 }, new[] { 3, 1 } }, u =>
			{
				// Item 3's only copy is worn before the login, so it must not appear in the grid.
				JsonNode worn = Copies(u, 3).First();
				worn["hero_id"] = (int)u.Heroes[0]["id"];
				worn["hero_slot"] = 2;
			});
			Hero hero = Player.Instance.AllHeroes.First(h => h.ID == (int)user.Heroes[0]["id"]);
			OpenInventoryFor(hero);

			// the grid: the owned items not worn, with their counts, in the group of their level
			Assert.Equal(new List<int> { 0, 1, 2 }, Player.Instance.ItemsIDs);
			foreach (int id in new[] { 0, 1, 2 })
			{
				Assert.True(DB(id).ItemCell.gameObject.activeSelf);
				// itemLevel counts from 1; each cell is parented to its level group's point.
				Assert.Same(Inventory.Instance.ItemLevels[DB(id).itemLevel - 1].ItemsPoint.transform, DB(id).ItemCell.transform.parent);
				Assert.Equal(Copies(user, id).Count().ToString(), DB(id).ItemCell.Count.text);
			}
			Assert.False(DB(3).ItemCell.gameObject.activeSelf);
			// Items 0 to 2 fall in the first two levels, so only those groups are shown.
			Assert.Equal(new[] { true, true, false, false }, Inventory.Instance.ItemLevels.Select(l => l.gameObject.activeSelf));

			// the hero strip: one card per hero; the pressed hero's worn item in its place, its stat counted
			Assert.Equal(Player.Instance.AllHeroes.Select(h => h.ID).OrderBy(i => i), UnityEngine.Object.FindObjectsOfType<MiniProfile>().Where(m => m.gameObject.activeInHierarchy).Select(m => m.HeroID).OrderBy(i => i));
			Assert.Same(DB(3), Place(2).MyItem);
			Assert.Equal(DB(3).ico, Place(2).Icon.sprite);
			// Filter 10 shows its value as a percent: the item's value times 100.
			Assert.Equal((DB(3).ItemStatValue * 100f).ToString() + "%", Filter(10).CountLabel.text);
			Assert.Equal("0", Filter(3).CountLabel.text);

			// a filter paints the cards of its stat; reset paints them back
			Filter(3).SetFilter();
			// Filter 3 marks items 0 and 2 and leaves item 1 alone.
			Assert.Equal(new[] { true, false, true }, new[] { 0, 1, 2 }.Select(id => DB(id).ItemCell.GetComponent<UnityEngine.UI.Image>().sprite == InventoryItems.Instance.SelectSprite));
			Assert.True(Inventory.Instance.ResetFilterPanel.activeSelf);
			InventoryItems.Instance.ResetFilter();
			Assert.All(new[] { 0, 1, 2 }, id => Assert.Same(InventoryItems.Instance.NormalSprite, DB(id).ItemCell.GetComponent<UnityEngine.UI.Image>().sprite));
			Assert.False(Inventory.Instance.ResetFilterPanel.activeSelf);

			// the info of a pressed card: its name, and the hero's stats with its all-stats bonus
			EventSystem.SetHits(DB(0).ItemCell.gameObject);
			InventoryItems.Instance.PressOnItem();
			EventSystem.SetHits();
			InventoryItems.Instance.OpenHelpWindow();
			Assert.Equal(DB(0).Name, ItemsHelpWindow.Instance.NameLabel.text);
			// The label adds the item's value, rounded, to the hero's current strength.
			Assert.Equal(": +" + (hero.Strength + Mathf.RoundToInt(DB(0).ItemStatValue)), ItemsHelpWindow.Instance.PoweLabel.text);
		}
	}

	[Fact]
	public void AnItemPutOnAHeroShowsInItsPlaceAndItsBonusAppliesInTheNextBattle()
	{
		using (TestGame game = new TestGame())
		{
			GameServer.User user = LogIn(game, new[] { new[] { 0, 2 } });
			Hero hero = Player.Instance.BattleHeroes[0];
			int strength = hero.Strength;
			int health = hero.Health;
			OpenInventoryFor(hero);

			Drag(DB(0).ItemCell.gameObject, Place(1).Icon.gameObject);

			Assert.Same(DB(0), Place(1).MyItem);
			// One of the two copies is left in the grid.
			Assert.Equal("1", DB(0).ItemCell.Count.text);
			// The bonus applies at once, before any reply. After the reply it must still count
			// once, not twice.
			Assert.Equal(strength + (int)DB(0).ItemStatValue, hero.Strength);
			Assert.True(hero.Health > health);
			Assert.True(Wait(() => Copies(user, 0).Count(c => (int)c["hero_id"] == hero.ID && (int)c["hero_slot"] == 1) == 1), "the server did not record it");
			Assert.True(Wait(() => OnlineBuffer.Instance.ClothAtUnit.Count == 1 && DB(0).itemCount == 1), "the reply did not come");
			Assert.Equal(strength + (int)DB(0).ItemStatValue, hero.Strength);

			// the other copy dragged onto the place: the first taken off, then it put on; the replies applied as the server has it
			int first = OnlineBuffer.Instance.ClothAtUnit.Keys.Single();
			Drag(DB(0).ItemCell.gameObject, Place(1).Icon.gameObject);
			Assert.True(Wait(() => Copies(user, 0).Any(c => (int)c["hero_id"] == hero.ID && (int)c["id"] != first)), "the server did not record it");
			// One more frame lets the replies apply.
			Engine.Step();
			// The client's worn copy ids must match the server's record exactly.
			Assert.Equal(Copies(user, 0).Where(c => (int)c["hero_id"] != 0).Select(c => (int)c["id"]), OnlineBuffer.Instance.ClothAtUnit.Keys);
			Assert.Equal(strength + (int)DB(0).ItemStatValue, hero.Strength);

			// the battle's unit of the hero starts with the health that the item gives
			int withItem = hero.Health;
			Interface.Instance.CloseInventoryWindow();
			MainController.Instance.LoadDebugBattle(3, 100);
			// The battle unit takes its maximum health from the hero as it is with the item.
			Assert.True(Wait(() => UnityEngine.Object.FindObjectsOfType<HeroAI>().Any(ai => ai.CurrentHero == hero && ai.MaximumHP == withItem)), "the battle unit has not the item's health");
		}
	}

	[Fact]
	public void WornItemsApplyAtLoginAndTakingOneOffRemovesItsBonus()
	{
		using (TestGame game = new TestGame())
		{
			// two copies of the same item on one hero: both bonuses count
			GameServer.User user = LogIn(game, new[] { new[] { 0, 3 } }, u =>
			{
				for (int slot = 1; slot <= 2; slot++)
				{
					// Two copies are put in places 1 and 2 of the first hero.
					u.Items[slot - 1]["hero_id"] = (int)u.Heroes[0]["id"];
					u.Items[slot - 1]["hero_slot"] = slot;
				}
			});
			Hero hero = Player.Instance.AllHeroes.First(h => h.ID == (int)user.Heroes[0]["id"]);
			int bonus = (int)DB(0).ItemStatValue;
			Assert.Equal((int)user.Heroes[0]["strength"] + 2 * bonus, hero.Strength);
			// itemCount counts only free copies: 3 - 2 = 1.
			Assert.Equal(1, DB(0).itemCount);
			Assert.Equal(2, DB(0).countOnHero());

			OpenInventoryFor(hero);
			Assert.Same(DB(0), Place(1).MyItem);
			Assert.Same(DB(0), Place(2).MyItem);
			// Pressing the place opens its info before it can be taken off.
			Place(2).Press();
			Assert.True(Place(2).CloseLabel.activeSelf);
			Assert.True(Inventory.Instance.ClothInfoPanel.activeSelf);
			Place(2).TakeOff();

			Assert.Null(Place(2).MyItem);
			Assert.Equal((int)user.Heroes[0]["strength"] + bonus, hero.Strength);
			// The grid count is the one free copy plus the one just taken off.
			Assert.Equal("2", DB(0).ItemCell.Count.text);
			Assert.True(Wait(() => Copies(user, 0).Count(c => (int)c["hero_id"] != 0) == 1), "the server did not record it");
			Assert.True(Wait(() => OnlineBuffer.Instance.ClothAtUnit.Count == 1), "the reply did not come");
			Assert.Equal((int)user.Heroes[0]["strength"] + bonus, hero.Strength);
			// Item 0's bonus counts under filter 3, and filter 10 drops to zero.
			Assert.Equal(new[] { "0%", bonus.ToString() }, new[] { Filter(10).CountLabel.text, Filter(3).CountLabel.text });

			// the other one dragged from its place back onto the grid comes off too
			Drag(Place(1).Icon.gameObject, DB(0).ItemCell.gameObject);
			Assert.Null(Place(1).MyItem);
			Assert.Equal((int)user.Heroes[0]["strength"], hero.Strength);
			// All three copies are now free.
			Assert.Equal("3", DB(0).ItemCell.Count.text);
			Assert.True(Wait(() => Copies(user, 0).All(c => (int)c["hero_id"] == 0)), "the server did not record it");
		}
	}

	[Fact]
	public void FourCopiesCraftTheNextItemAndThreeCannot()
	{
		using (TestGame game = new TestGame())
		{
			// the four copies of item 0 have the highest ids: the crafted copy takes none of them again
			GameServer.User user = LogIn(game, new[] { new[] { 1, 3 }, new[] { 0, 4 } });
			Interface.Instance.OpenItemsWindow();
			Engine.Step();

			// the craftable items, most components first: item 2 (4/4), item 3 (3/4)
			RightScroll right = ItemObjectsController.Instance.rightScroll;
			// Items are listed by how many components are owned, most first.
			Assert.Equal(new[] { "4/4", "3/4" }, right.items.Where(i => i.gameObject.activeSelf).Select(i => i.countLabel.text));
			Assert.Equal(new[] { 2, 3 }, right.items.Where(i => i.gameObject.activeSelf).Select(i => i.itemID));

			ItemCraft craft = ItemObjectsController.Instance.itemCraft;
			right.items[1].itemPressed();
			Assert.True(craft.gameObject.activeSelf);
			// With only 3 of 4 components, the craft button stays disabled.
			Assert.False(craft.craftButton.interactable);

			right.items[0].itemPressed();
			Assert.True(craft.craftButton.interactable);
			craft.startCraft();
			Assert.True(Wait(() => ItemObjectsController.Instance.craftedWindow.activeSelf), "no crafted window");
			Assert.Equal(DB(2).NameWithoutColor, ItemObjectsController.Instance.craftedItemName.text);
			Assert.Same(DB(2).ico, ItemObjectsController.Instance.craftedItemIco.sprite);

			// All four copies of item 0 are consumed, one copy of item 2 is made, and item 1 is
			// untouched.
			Assert.Equal(new[] { 0, 1 }, new[] { Copies(user, 0).Count(), Copies(user, 2).Count() });
			Assert.Equal(new[] { 0, 3, 1 }, new[] { DB(0).itemCount, DB(1).itemCount, DB(2).itemCount });
			Assert.Contains(2, Player.Instance.ItemsIDs);
			// The crafted item appears in the second level group.
			Assert.True(ItemObjectsController.Instance.itemLevels[1].items[0].gameObject.activeSelf);
		}
	}

	[Fact]
	public void AChestGivesItemsShownInTheRewardWindowOrOpensTheNeedResourceWindow()
	{
		using (TestGame game = new TestGame())
		{
			GameServer.User user = LogIn(game, new int[0][], u => u.Data["magic_dust"] = 30);
			JsonArray chests = game.Server.Static["chests"].AsArray();
			Interface.Instance.OpenChestShop();
			// the carousel runs (a hang here was the slip of ChestShop.scrollChest)
			Engine.RunFrames(100);
			// the carousel keeps its chests apart: each passes the end and comes again after the last
			Assert.Equal(3, UnityEngine.Object.FindObjectOfType<ChestShop>().chestsTransforms.Select(c => c.localPosition.x).Distinct().Count());
			ChestCard[] cards = UnityEngine.Object.FindObjectsOfType<ChestCard>().OrderBy(c => c.id).ToArray();
			// Cards ordered by id match the chest rows in order.
			Assert.Equal(chests.Select(c => ((int)c["cost"]).ToString()), cards.Select(c => c.price.text));
			Assert.Equal(((int)chests[1]["drop"][0]["item_level"]).ToString(), cards[1].itemsFromChest[0].ItemLevels[0].text);

			// too little magic dust: what is missing, and nothing asked
			cards[0].buyItemsPack();
			NeedResourceWindow need = (NeedResourceWindow)Interface.Instance.GetMessageWindow(5);
			Assert.True(need.gameObject.activeSelf);
			// The missing count is chest 0's cost minus the 30 dust owned.
			Assert.Equal((int)chests[0]["cost"] - 30, need.Count);
			Assert.Equal(ResourceType.MagicDust, need.Type);

			// enough crystals: the price paid, the items of the drop level given and shown
			int gems = (int)user.Data["gems"];
			cards[1].buyItemsPack();
			ChestRewardController reward = UnityEngine.Object.FindObjectOfType<ChestShop>().itemRewardWindow.GetComponent<ChestRewardController>();
			Assert.True(Wait(() => reward.rewardPanel.activeSelf && reward.content.childCount > 0), "no rewards shown");
			// Chest 1 is paid in crystals, so the dust is untouched.
			Assert.Equal(30, (int)user.Data["magic_dust"]);
			Assert.Equal(gems - (int)chests[1]["cost"], (int)user.Data["gems"]);
			Assert.Equal(gems - (int)chests[1]["cost"], (int)Player.Instance.Crystals);
			List<JsonNode> given = user.Items.ToList();
			// The user started with no items, so every copy came from the chest.
			Assert.Equal((int)chests[1]["drop"][0]["item_count"], given.Count);
			Assert.All(given, c => Assert.Equal((int)chests[1]["drop"][0]["item_level"], DB((int)c["item_id"]).itemLevel));
			// Reward lines follow the server's order, each as the name and the description on two
			// lines.
			Assert.Equal(given.Select(c => DB((int)c["item_id"]).Name + "\n" + DB((int)c["item_id"]).DescriptionOld),
				Enumerable.Range(0, reward.content.childCount).Select(i => reward.content.GetChild(i).GetComponent<ChestRewardItem>().description.text));
			// Each item's count equals its number of given copies.
			Assert.All(given.GroupBy(c => (int)c["item_id"]), g => Assert.Equal(g.Count(), DB(g.Key).itemCount));
		}
	}

	[Fact]
	public void ServerRulesOfItems()
	{
		GameServer.Server server = new GameServer.Server();
		JsonObject login = server.Dispatch("login", new JsonObject { ["device_id"] = "rules" });
		int userId = (int)login["user_id"];
		GameServer.User user = server.Users[userId];
		int hero = (int)user.Heroes[0]["id"];
		// call adds the user id to every request.
		Func<string, JsonObject, JsonObject> call = (method, args) => { args["user_id"] = userId; return server.Dispatch(method, args); };
		List<JsonObject> copies = GameServer.Items.Give(server, user, 0, 4);
		int first = (int)copies[0]["id"], second = (int)copies[1]["id"];

		// a place holds one item: a copy put where another was takes its place; no such hero or place
		call("equip_item", new JsonObject { ["server_id"] = first, ["hero_id"] = hero, ["hero_slot"] = 3 });
		call("equip_item", new JsonObject { ["server_id"] = second, ["hero_id"] = hero, ["hero_slot"] = 3 });
		// Putting the second copy in place 3 frees the first copy, whose hero_id becomes 0.
		Assert.Equal(new[] { 0, hero }, new[] { (int)copies[0]["hero_id"], (int)copies[1]["hero_id"] });
		Assert.NotNull(call("equip_item", new JsonObject { ["server_id"] = first, ["hero_id"] = 999, ["hero_slot"] = 1 })["error"]);
		Assert.NotNull(call("equip_item", new JsonObject { ["server_id"] = first, ["hero_id"] = hero, ["hero_slot"] = 7 })["error"]);

		// a worn copy is not a component: three free ones can't craft, and nothing goes
		Assert.NotNull(call("craft_item", new JsonObject { ["item_id"] = 2 })["error"]);
		// A refused craft removes no copies.
		Assert.Equal(4, user.Items.Count);
		Assert.NotNull(call("craft_item", new JsonObject { ["item_id"] = 0 })["error"]);
		call("unequip_item", new JsonObject { ["server_id"] = second });
		JsonObject crafted = call("craft_item", new JsonObject { ["item_id"] = 2 });
		// The reply lists only the new copy.
		Assert.Equal(2, (int)Assert.Single(crafted["items"].AsArray())["item_id"]);

		// a chest paid with too little is refused and nothing is paid; a drop row outside the player's level gives nothing
		user.Data["gems"] = 5;
		// Chest 2 costs more than 5 gems.
		Assert.NotNull(call("buy_chest", new JsonObject { ["chest"] = 2 })["error"]);
		Assert.Equal(5, (int)user.Data["gems"]);
		user.Data["level"] = 101;
		int dust = (int)user.Data["magic_dust"];
		JsonObject chest = call("buy_chest", new JsonObject { ["chest"] = 1 });
		Assert.Empty(chest["bought"].AsArray());
		// The dust is paid for chest 0 even though nothing is given.
		Assert.Equal(dust - (int)server.Static["chests"][0]["cost"], (int)chest["user"]["magic_dust"]);
	}
}
