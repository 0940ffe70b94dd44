// Profiles and flag, the real-money shops and the special offer, settings and
// notifications, accounts and services; from the start's scene against the stand-in server.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Area730.Notifications;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ProfileShopTests
{
	/// <summary>
	/// Finds a product row in the server's static products table by its id string. First throws
	/// when no row matches, so a wrong id fails the calling test instead of returning null.
	/// </summary>
	static JsonNode Product(TestGame game, string id)
	{
		return game.Server.Static["products"].AsArray().First(p => (string)p["id"] == id);
	}

	[Fact]
	public void OtherPlayersProfileOpensWithTheirNameAndLevelAndOwnProfileToo()
	{
		using (TestGame game = new TestGame())
		{
			// The login is dispatched straight to the server, so this second player exists only on
			// the server, with no client game running for it. Its returned user_id is the key into
			// Users.
			int otherId = (int)game.Server.Dispatch("login", new JsonObject { ["device_id"] = "profile-other" })["user_id"];
			GameServer.User other = game.Server.Users[otherId];
			// Name and level are set on the server's copy before the client logs in, so the
			// profile can only show them by asking the server.
			other.Data["name"] = "Ingrid";
			other.Data["level"] = 4;
			Assert.True(game.Login("profile-me"));

			Player.Instance.OpenMemberProfile(otherId);
			// The profile request is answered asynchronously, so the test waits for the window
			// instead of checking it right away.
			Assert.True(Host.RunUntil(() => Interface.Instance.PlayerWindow.activeSelf, 10));
			Assert.False(Player.IsMyProfile);
			UserData shown = OnlineBuffer.Instance.ProfileData;
			Assert.Equal("Ingrid", shown.name);
			Assert.Equal(4, shown.level);
			// Only the heroes the server marks is_choosen are expected in the profile's hero list,
			// not every hero the other player owns.
			Assert.Equal(other.Heroes.Count(h => (bool)h["is_choosen"]), shown.HeroesList.Count);
			// Another player's gold is expected to show as 0, even though the server holds a real
			// value for it.
			Assert.Equal(0, shown.gold);

			// Pressing the status panel's profile button switches the same open window to the
			// player's own profile.
			MainStatusPanel.Instance.PressProfile();
			Assert.True(Player.IsMyProfile);
			Assert.True(Interface.Instance.PlayerWindow.activeSelf);

			// an unknown player: nothing opens
			Interface.Instance.ClosePlayerWindow();
			Player.Instance.OpenMemberProfile(999);
			// The condition never holds, so RunUntil runs the full second. This gives a reply for
			// the unknown id time to arrive before the test checks that nothing opened.
			Host.RunUntil(() => false, 1);
			Assert.False(Interface.Instance.PlayerWindow.activeSelf);
		}
	}

	[Fact]
	public void ChosenFlagIsKeptByTheServer()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.Login("flag"));
			GameServer.User user = game.Server.UsersByDevice["flag"];
			// a new player got a random flag at the first login
			Assert.InRange((int)user.Data["faction_id"], 1, 10);

			Interface.Instance.OpenFlagWindow();
			FlagWindow window = Interface.Instance.FlagWindow.GetComponent<FlagWindow>();
			// This always picks a flag in 1..10 that differs from the current one. Faction 10
			// gives 10 % 10 + 1 = 1, and faction 3 gives 4.
			int flag = (int)user.Data["faction_id"] % 10 + 1;
			// ButtonList is zero-based, so flag 4 is the button at index 3.
			window.ButtonList[flag - 1].onClick.Invoke();
			Assert.Equal(window.ButtonList[flag - 1].transform.position, window.SelectImage.transform.position);
			// The Next button is found by its object name. Single throws unless exactly one button
			// has that name.
			window.GetComponentsInChildren<Button>().Single(b => b.name == "Next").onClick.Invoke();
			Assert.False(Interface.Instance.FlagWindow.activeSelf);
			Assert.True(ChatControllerNew.Instance.IsShown);
			// The choice reaches the server asynchronously, so the test waits for the stored
			// faction_id to change.
			Assert.True(Host.RunUntil(() => (int)user.Data["faction_id"] == flag, 10));

			// Logging in again reloads the player from the server, which proves the flag was saved
			// there and not only on the client.
			Assert.True(game.Login("flag"));
			Assert.Equal(flag, (int)Player.FractionID);
		}
	}

	[Fact]
	public void ShopTabsShowTheOffersWithPrices()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.Login("shop"));
			Interface.Instance.OpenResourceShop();
			ResourceWindow shop = Interface.Instance.ResorceShopWindow.GetComponent<ResourceWindow>();
			// The condition never holds, so this always runs 0.2 of the limit. That lets the shop
			// fill its panels before they are read.
			Host.RunUntil(() => false, 0.2);
			Assert.True(shop.PackagePanel.activeSelf);
			JsonNode[] products = game.Server.Static["products"].AsArray().ToArray();
			JsonNode[] packages = products.Where(p => (string)p["type"] == "package").ToArray();
			// Cards are sorted by Index so that card i pairs with the i-th package in the products
			// table's order.
			PackageCard[] cards = shop.PackagePanel.GetComponentsInChildren<PackageCard>().OrderBy(c => c.Index).ToArray();
			Assert.Equal(packages.Length, cards.Length);
			for (int i = 0; i < cards.Length; i++)
			{
				Assert.Equal((string)packages[i]["price"], cards[i].PriceLabel.text);
				Assert.Equal(packages[i]["gold"].ToString(), cards[i].GoldLabel.text);
				Assert.Equal(packages[i]["gems"].ToString(), cards[i].CrystalLabel.text);
				Assert.Equal(packages[i]["magic_dust"].ToString(), cards[i].MagicDustLabel.text);
			}

			// Each tuple holds the tab opener, its panel, the product type to filter on, and the
			// JSON field with the amount. The gold tab reads "gold"; the crystals tab reads
			// "gems".
			foreach (var tab in new[] { (open: (Action)shop.SetGoldTab, panel: shop.GoldPanel, type: "gold", amount: "gold"), (open: (Action)shop.SetCrystalTab, panel: shop.CrystalPanel, type: "crystals", amount: "gems") })
			{
				tab.open();
				Host.RunUntil(() => false, 0.2);
				Assert.False(shop.PackagePanel.activeSelf);
				JsonNode[] packs = products.Where(p => (string)p["type"] == tab.type).ToArray();
				// Each ResourcePanel holds two cards. Flattening them as Card1, Card2 panel by
				// panel must give the same order as the filtered products.
				ResourceCard[] shown = tab.panel.GetComponentsInChildren<ResourcePanel>().OrderBy(r => r.Index).SelectMany(r => new[] { r.Card1, r.Card2 }).ToArray();
				Assert.Equal(packs.Length, shown.Length);
				Assert.Equal(packs.Select(p => (string)p["price"]), shown.Select(c => c.PriceLabel.text));
				Assert.Equal(packs.Select(p => p[tab.amount].ToString()), shown.Select(c => c.AmountLabel.text));
			}
		}
	}

	[Fact]
	public void PurchaseEndsUnpaidWithNothingGrantedUnlessTheStorePaid()
	{
		using (TestGame game = new TestGame())
		{
			GameServer.User user = game.LogInNew();
			// The balances are taken before any purchase, so later asserts can prove nothing was
			// added.
			int gold = (int)user.Data["gold"], gems = (int)user.Data["gems"];
			Interface.Instance.OpenResourceShop();
			Host.RunUntil(() => false, 0.2);

			// the buy button of the first package: a desktop player does not buy
			PackageCard card = Interface.Instance.ResorceShopWindow.GetComponentsInChildren<PackageCard>().First(c => c.Index == 0);
			// SetHits gives OnPress the objects under the pointer, here the card's buy button and
			// then the card itself.
			EventSystem.SetHits(card.transform.Find("BuyButton").gameObject, card.gameObject);
			PackageShop.Instance.OnPress();
			// the special offer goes to the store, which answers unpaid
			Stock.Instance.BuyStock();
			// Waiting the full second lets any store answer and grant arrive before the test
			// checks that gold is unchanged.
			Host.RunUntil(() => false, 1);
			Assert.Equal(gold, (int)user.Data["gold"]);
			Assert.Equal(gold, (int)Player.Instance.Gold);

			// only when the store was paid are the offer's goods added
			JsonNode offer = Product(game, ShopController.Instance.GetActionItem(OnlineBuffer.Instance.LastStock.stockId).packageName);
			// Only after the store marks this product paid does the next BuyStock grant goods.
			InAppStoreBazaar.Instance.SetPaid((string)offer["id"]);
			Stock.Instance.BuyStock();
			Assert.True(Host.RunUntil(() => (int)Player.Instance.Gold == gold + (int)offer["gold"], 10));
			Assert.Equal(gems + (int)offer["gems"], (int)user.Data["gems"]);
			// A further purchase must not grant the offer again: the server's gold stays at the
			// once-increased value.
			Stock.Instance.BuyStock();
			Host.RunUntil(() => false, 1);
			Assert.Equal(gold + (int)offer["gold"], (int)user.Data["gold"]);
		}
	}

	[Fact]
	public void SpecialOfferCountsDownAndEnds()
	{
		using (TestGame game = new TestGame())
		{
			// an offer of three days
			game.Server.Static["stocks"][0]["duration"] = 3 * 86400;
			GameServer.User user = TestGame.NewUser(game.Server, "offer");
			Assert.True(game.Login("offer"));
			// the offer window opens by itself a second after the login, and the button counts down
			Assert.True(Host.RunUntil(() => Interface.Instance.ShortSharesWindow.activeSelf, 10));
			Assert.True(Stock.Instance.StockButton.activeSelf);
			Assert.True(Host.RunUntil(() => Stock.Instance.buttonText.text != "", 10));
			// The offer ends its duration after the player's registration time.
			long end = (long)user.Data["register_timestamp"] + (int)game.Server.Static["stocks"][0]["duration"];
			int[] hms = Stock.Instance.buttonText.text.Split(':').Select(int.Parse).ToArray();
			// The label is parsed as H:M:S, with hours allowed above 24. For example, 71:59:58
			// gives 71·3600 + 59·60 + 58 = 259198 s. That must fall between 3 s below and 1 s
			// above the server's remaining time.
			Assert.InRange(hms[0] * 3600 + hms[1] * 60 + hms[2], end - OnlineBuffer.ServerTime - 3, end - OnlineBuffer.ServerTime + 1);

			// a tap beside the window closes it, and the chat panel slides out
			Interface.Instance.BackgroundPress();
			Assert.False(Interface.Instance.ShortSharesWindow.activeSelf);
			Assert.True(Host.RunUntil(() => ChatMover.Instance.ChatPanel.transform.localPosition == ChatMover.Instance.HiddenPosition, 5));

			// four days later the offer is over
			game.Server.TimeShift = 4 * 86400;
			Assert.True(game.Login("offer"));
			// 1.5 s is longer than the one-second delay before the offer window would open on its
			// own.
			Host.RunUntil(() => false, 1.5);
			Assert.False(OnlineBuffer.StockAvaliable);
			Assert.False(Stock.Instance.StockButton.activeSelf);
			Assert.False(Interface.Instance.ShortSharesWindow.activeSelf);
		}
	}

	[Fact]
	public void LanguageButtonReloadsTextsAndHeroNames()
	{
		using (TestGame game = new TestGame())
		{
			Assert.True(game.Login("language"));
			Interface.Instance.OpenSettingWindow();
			LanguageButton[] buttons = Interface.Instance.SettingWindow.GetComponentsInChildren<LanguageButton>();
			// Buttons carry the language as an int, so the enum values are cast to match LangCode.
			LanguageButton russian = buttons.First(b => b.LangCode == (int)LangNumbers.Russian);
			LanguageButton english = buttons.First(b => b.LangCode == (int)LangNumbers.English);
			// The glow starts on English before any press.
			Assert.Equal(english.transform.localPosition, SettingWindow.Instance.GlowRect.transform.localPosition);

			russian.GetComponent<Button>().onClick.Invoke();
			Assert.Equal(russian.transform.localPosition, SettingWindow.Instance.GlowRect.transform.localPosition);
			// Texts "1" are the server's texts for language code 1, which this test reaches
			// through the Russian button.
			JsonNode texts = game.Server.Texts["1"];
			Assert.True(Host.RunUntil(() => MainStatusPanel.Instance.WarLabel.text == (string)texts["Menu_Button_War"], 10));
			// Each hero's FullName must be the text stored under that hero's Name key.
			Assert.All(Player.Instance.AllHeroes, h => Assert.Equal((string)texts[h.Name], h.FullName));
			Assert.Equal(1, game.Server.UsersByDevice["language"].Language);

			// the next start is in the chosen language
			Assert.True(game.Login("language"));
			Assert.Equal(1, MainController.CurrentLanguage);
			Assert.Equal((string)texts[Player.Instance.AllHeroes[0].Name], Player.Instance.AllHeroes[0].FullName);
		}
	}

	[Fact]
	public void SettingsAreKeptAndNotificationsAreScheduledOnPauseWhenOn()
	{
		using (TestGame game = new TestGame())
		{
			// The settings persist in PlayerPrefs beyond the TestGame. The finally block deletes
			// the three keys so no later test inherits the volumes or the notification switch.
			try
			{
				Assert.True(game.Login("notify"));
				Interface.Instance.OpenSettingWindow();
				SettingWindow.Instance.SetSoundVolume(0.8f);
				SettingWindow.Instance.SetMusicVolume(0.1f);
				SettingWindow.Instance.SetNotifications(false);

				// the next start keeps the volumes and the switch: off, nothing is scheduled
				Assert.True(game.Login("notify"));
				Assert.Equal(0.8f, MainController.SoundVolume);
				Assert.Equal(0.1f, MainController.MusicVolume);
				// With notifications off, pausing schedules nothing.
				Engine.SendApplicationPause(true);
				Assert.Empty(AndroidNotifications.Scheduled);
				Engine.SendApplicationPause(false);

				// on: scheduled on pause
				Interface.Instance.OpenSettingWindow();
				SettingWindow.Instance.SetNotifications(true);
				Engine.SendApplicationPause(true);

				Notification[] all = AndroidNotifications.Scheduled.ToArray();
				Assert.All(all, n => Assert.Equal("Hero Rush", n.Title));
				// Every scheduled notification must have a distinct Id.
				Assert.Equal(all.Length, all.Select(n => n.Id).Distinct().Count());
				// the king's taxes: 4 h and 8 h after the last collection, then daily for 90 days
				long sinceTaxes = OnlineBuffer.ServerTime - (long)game.Server.UsersByDevice["notify"].Data["last_tax_timestamp"];
				Notification gold4h = Assert.Single(all, n => n.Id == (int)CustomNotificationTypes.gold4h);
				Assert.Equal((string)game.Server.Texts["2"]["Notification_300"], gold4h.Body);
				Assert.InRange(gold4h.Delay.TotalSeconds, 4 * 3600 - sinceTaxes - 2, 4 * 3600 - sinceTaxes + 2);
				// Daily tax notices take ids from gold24h up to gold24h + 99, and exactly 90 of
				// them are expected.
				Assert.Equal(90, all.Count(n => n.Id >= (int)CustomNotificationTypes.gold24h && n.Id < (int)CustomNotificationTypes.gold24h + 100));
				// quest points are full: nothing about them
				Assert.DoesNotContain(all, n => n.Id >= (int)CustomNotificationTypes.energy && n.Id < (int)CustomNotificationTypes.freeTrain);

				Engine.SendApplicationPause(false);
				// Resuming from pause clears every scheduled notification.
				Assert.Empty(AndroidNotifications.Scheduled);
				// quitting schedules them too
				Application.Quit();
				// Quitting schedules the same number of notifications that pausing did.
				Assert.Equal(all.Length, AndroidNotifications.Scheduled.Count);
			}
			finally
			{
				PlayerPrefs.DeleteKey("SoundVolume");
				PlayerPrefs.DeleteKey("MusicVolume");
				PlayerPrefs.DeleteKey("OnNotific");
			}
		}
	}

	/// <summary>
	/// The test runs twice: once keeping the account's existing player, once keeping the tablet's
	/// own player.
	/// </summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AnotherPlayersAccountShowsBothPlayersAndKeepsTheChosenOne(bool chooseAccount)
	{
		using (TestGame game = new TestGame())
		{
			// The second argument links account-1 to the phone's player.
			Assert.True(game.Login("phone", "account-1"));
			GameServer.User phone = game.Server.UsersByDevice["phone"];
			Assert.True(game.Login("tablet"));
			GameServer.User tablet = game.Server.UsersByDevice["tablet"];
			tablet.Data["gold"] = 4321;

			// The tablet already has its own player, so logging in with account-1 must ask which
			// player to keep.
			Assert.True(game.Login("tablet", "account-1"));
			Assert.True(GameServiceController._instance.isLoginIn);
			SelectGameUser choice = Interface.Instance.UserChooseWindow.GetComponent<SelectGameUser>();
			Assert.True(Interface.Instance.UserChooseWindow.activeSelf);
			Assert.Equal((string)phone.Data["name"], choice.LeftUser.NameUser.text);
			Assert.Equal(phone.Id.ToString(), choice.LeftUser.IdUser.text);
			Assert.Equal((string)tablet.Data["name"], choice.RightUser.NameUser.text);
			Assert.Equal("4321", choice.RightUser.goldAmount.text);
			Assert.Equal(tablet.Heroes.Count.ToString(), choice.RightUser.HeroesCount.text);

			(chooseAccount ? choice.LeftUser : choice.RightUser).NameUser.transform.parent.GetComponent<Button>().onClick.Invoke();
			Assert.True(Interface.Instance.ConfirmWindow.activeSelf);
			// The player clicked and the player expected afterwards are picked by the same flag.
			GameServer.User chosen = chooseAccount ? phone : tablet;
			Assert.Equal((string)chosen.Data["name"], choice.confirmName.text);
			Interface.Instance.ConfirmWindow.GetComponentInChildren<Button>().onClick.Invoke();
			Assert.False(Interface.Instance.UserChooseWindow.activeSelf);
			// After confirming, the server links the tablet to the chosen player and marks it with
			// account-1. The client switches its user id and name to that player as well.
			Assert.True(Host.RunUntil(() => (string)chosen.Data["account_id"] == "account-1" && game.Server.UsersByDevice["tablet"] == chosen
				&& ServerController.UserID == chosen.Id && Player.Instance.Name == (string)chosen.Data["name"], 10));

			// the next start of the tablet with the account: the chosen player, no question
			Assert.True(game.Login("tablet", "account-1"));
			// The 0.5 s wait gives a choose window the time to appear, which it must not.
			Host.RunUntil(() => false, 0.5);
			Assert.False(Interface.Instance.UserChooseWindow.activeSelf);
			Assert.Equal(chosen.Id, ServerController.UserID);
		}
	}

	[Fact]
	public void LostConnectionRestartsTheLoginAndSignedOutServicesAskToSignIn()
	{
		// The port is free and nothing listens on it yet, so the first login has to fail.
		int port = TestGame.FreePort();
		GameServer.Server server = new GameServer.Server();
		try
		{
			// no server at the address yet: the login fails and the connection window opens
			TestGame.Load("http://127.0.0.1:" + port + "/", "restart");
			// The message names the failure if the window never opens within the limit.
			Assert.True(Host.RunUntil(() => Interface.Instance.RestartWindow.activeSelf, 20), "no connection window");
			Assert.False(Host.LoggedIn());
			Assert.Equal(ServerController.LoginState.Failed, ServerController.Instance.getLoginStatus());
			// The server starts only after the failure has been seen, so the retry can succeed.
			server.Start(port);
			Interface.Instance.RestartWindow.GetComponentInChildren<Button>().onClick.Invoke();
			// The restart window's button retries the login against the now running server.
			Assert.True(Host.RunUntil(Host.LoggedIn, 20));
			Assert.False(Interface.Instance.RestartWindow.activeSelf);
			Assert.Equal(server.UsersByDevice["restart"].Id, ServerController.UserID);

			// the clan war needs the game services: signed out, their sign-in window opens
			Assert.False(GameServiceController._instance.isLoginIn);
			// The game services are signed out, so the clan war opens their sign-in window
			// instead.
			Interface.Instance.PressClanWar();
			Assert.True(Interface.Instance.GameServiceWindow.activeSelf);
		}
		finally
		{
			server.Stop();
		}
	}
}
