using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

// The client of the game server: every request goes as JSON over HTTP (POST ServerURL + "/" + method),
// the reply is queued and applied on the main thread in Update, then the event its callers wait for is raised.
public class ServerController : MonoBehaviour
{
	/// <summary>
	/// The login runs Connecting, Static, UserData, Map, Loaded. Static is skipped once the tables
	/// are loaded, and Failed lasts until BeginLogin runs again.
	/// </summary>
	public enum LoginState
	{
		None,
		Connecting,
		Static,
		UserData,
		Map,
		Loaded,
		Failed
	}

	public static ServerController Instance;

	// address of the game server, set by the start (e.g. "http://127.0.0.1:5000")
	public static string ServerURL = "";
	// the device the player is identified by; the start or a test may set it before the login
	public static string DeviceID = "";

	/// <summary>
	/// Sent as "user_id" with every request. It is 0 until the first login reply sets it.
	/// </summary>
	public static int UserID;
	public static bool StaticLoaded = false;

	public static Action OnLoginFinished;
	public static Action OnStaticLoaded;
	public static Action OnMapUpdated;
	public static Action OnBuildingUpdate;
	public static Action OnIslandChange;
	public static Action OnEventFinish;
	public static Action OnScienceUpdate;
	public static Action OnClassUpdate;
	public static Action OnTeamChange;
	public static Action OnLanguageChange;
	public static Action OnUserModelUpdate;
	public static Action OnTaskUpdate;
	public static Action OnHeroUpgrade;
	public static Action OnLeagueUpdate;
	public static Action OnPersonalRaidUpdate;
	public static Action OnClanRaidUpdate;

	public StaticParser staticParser = new StaticParser();
	public List<stockData> StockData = new List<stockData>();

	/// <summary>
	/// One client is shared by every request of the process.
	/// </summary>
	private static readonly HttpClient Http = new HttpClient();

	// a reply (or a failure) waiting for the main thread
	private class Reply
	{
		public string Method;
		public JsonNode Data;
		public string Error;
		/// <summary>
		/// Unreachable means no usable answer came. Error alone means the server refused. Neither
		/// means Data goes to Apply.
		/// </summary>
		public bool Unreachable;
		public Action<JsonNode> Apply;
	}

	private readonly ConcurrentQueue<Reply> Replies = new ConcurrentQueue<Reply>();
	// requests sent whose replies are not queued yet (the host waits for them between frames)
	public int RequestsInFlight;
	// the last request's reply queued: each request goes after it, so that the server answers the player's requests
	// and Update applies their replies in the order they were sent
	private Task LastReply = Task.CompletedTask;
	private LoginState State = LoginState.None;
	// the two players of a login whose signed-in account is another player's than the device's
	private JsonNode LoginAccounts;

	void Awake()
	{
		// Unity's == treats a destroyed object as null, so after a scene change the new controller
		// takes over. A second controller in the same scene leaves Instance and StaticLoaded as
		// they are.
		if (Instance == null)
		{
			Instance = this;
			// a new scene has a new BalanceController without the static tables
			StaticLoaded = false;
		}
	}

	// the first login starts here
	void Start()
	{
		BeginLogin();
	}

	void Update()
	{
		Reply reply;
		// Every reply waiting is applied in this one frame, in the order it was queued.
		while (Replies.TryDequeue(out reply))
		{
			// A transport failure (no answer, an HTTP error status or an unparsable body) shows
			// the connection window even after the login. Only a login still in progress is marked
			// Failed.
			if (reply.Unreachable)
			{
				Debug.Log("Server unreachable (" + reply.Method + "): " + reply.Error);
				if (State != LoginState.Loaded)
				{
					State = LoginState.Failed;
				}
				Interface.Instance.ShowConnectionWindow();
				continue;
			}
			// Once the login is done, a refusal is only logged. Either way its Apply never runs.
			if (reply.Error != null)
			{
				Debug.Log("Server error (" + reply.Method + "): " + reply.Error);
				// a login step refused: the login fails, and the connection window offers to start it again
				if (State != LoginState.Loaded)
				{
					State = LoginState.Failed;
					Interface.Instance.ShowConnectionWindow();
				}
				continue;
			}
			// Any reply may carry the server clock. It is read before Apply, so the handlers
			// already see it.
			if (reply.Data["server_time"] != null)
			{
				OnlineBuffer.SetServerTime((long)reply.Data["server_time"]);
			}
			if (reply.Apply != null)
			{
				reply.Apply(reply.Data);
			}
		}
	}

	#region --- Transport ---

	// sends one request; apply runs on the main thread with the reply
	private void Send(string method, JsonObject args, Action<JsonNode> apply)
	{
		if (args == null)
		{
			args = new JsonObject();
		}
		// This is written into the caller's object and overwrites any "user_id" the caller put
		// there.
		args["user_id"] = UserID;
		string body = args.ToJsonString();
		string url = ServerURL.TrimEnd('/') + "/" + method;
		Reply reply = new Reply { Method = method, Apply = apply };
		// It is counted before the chain is built, so the host never sees 0 while this request is
		// pending. Each path below decrements it after enqueueing the reply.
		System.Threading.Interlocked.Increment(ref RequestsInFlight);
		try
		{
			// ContinueWith runs whether the previous request succeeded or failed, so one failure
			// does not stop later requests. The POST starts only after the previous reply has been
			// read, and Unwrap makes the next step wait for the HTTP task itself rather than the
			// task that started it.
			LastReply = LastReply.ContinueWith(_ => Http.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json"))).Unwrap().ContinueWith(task =>
			{
				try
				{
					// When the POST failed, task.Result throws an AggregateException.
					// GetBaseException below takes the inner message.
					HttpResponseMessage response = task.Result;
					// This blocks a pool thread, not the main thread. It holds back only the
					// requests chained after this one.
					string text = response.Content.ReadAsStringAsync().Result;
					if (!response.IsSuccessStatusCode)
					{
						// An HTTP error status is handled like no answer, with the status code and
						// the body as the message.
						reply.Unreachable = true;
						reply.Error = (int)response.StatusCode + " " + text;
					}
					else
					{
						reply.Data = JsonNode.Parse(text);
						// A success status with an "error" key is a refusal. Data is kept, but
						// Update skips Apply for it.
						if (reply.Data["error"] != null)
						{
							reply.Error = (string)reply.Data["error"];
						}
					}
				}
				catch (Exception ex)
				{
					reply.Unreachable = true;
					reply.Error = ex.GetBaseException().Message;
				}
				Replies.Enqueue(reply);
				System.Threading.Interlocked.Decrement(ref RequestsInFlight);
			});
		}
		catch (Exception ex)
		{
			// The chain could not be built, so the failure is queued at once and still reaches
			// Update like any reply.
			reply.Unreachable = true;
			reply.Error = ex.GetBaseException().Message;
			Replies.Enqueue(reply);
			System.Threading.Interlocked.Decrement(ref RequestsInFlight);
		}
	}

	#endregion

	#region --- Login ---

	public LoginState getLoginStatus()
	{
		return State;
	}

	public void BeginLogin()
	{
		// A process without a device id makes a new one here and keeps it for later logins. Set
		// DeviceID first to log in as a known device.
		if (string.IsNullOrEmpty(DeviceID))
		{
			DeviceID = Guid.NewGuid().ToString();
		}
		State = LoginState.Connecting;
		LoaderController.LoadingStep = 1;
		JsonObject args = new JsonObject();
		args["device_id"] = DeviceID;
		// the account signed in to the game services, if any
		if (Social.localUser.authenticated)
		{
			args["account_id"] = Social.localUser.id;
		}
		Send("login", args, ApplyLogin);
	}

	/// <summary>
	/// Handles the login reply: the player's id, the account pair if any, and the language. Then
	/// come the static tables or, when they are already loaded, the texts.
	/// </summary>
	private void ApplyLogin(JsonNode data)
	{
		UserID = (int)data["user_id"];
		// the account's player and the device's player differ: both are shown once the login is done
		LoginAccounts = data["accounts"];
		LoaderController.UserServiceID = DeviceID;
		LoaderController.LoadingStep = 2;
		// A language already chosen (above 0) wins over the server's. At 0 or below, the reply's
		// language is taken.
		if (MainController.CurrentLanguage <= 0)
		{
			MainController.CurrentLanguage = (int)data["language"];
		}
		// A second login in the same process skips the static tables, which BalanceController
		// would refuse a second time.
		if (StaticLoaded)
		{
			RequestTexts();
		}
		else
		{
			State = LoginState.Static;
			Send("static", null, ApplyStatic);
		}
	}

	// the static tables are put into BalanceController once per process (their Add* methods refuse duplicates)
	private void ApplyStatic(JsonNode data)
	{
		staticParser.Parse(data, 3);
		ApplyItemTable(data);
		ShopController.Instance.LoadProducts(data);
		// StockData is rebuilt, never appended to.
		StockData.Clear();
		foreach (JsonNode r in StaticParser.Rows(data, "stocks"))
		{
			StockData.Add(new stockData { id = StaticParser.I(r, "id"), duration = StaticParser.I(r, "duration"), heroLevel = StaticParser.I(r, "hero_level") });
		}
		// The flag is set before the event, so OnStaticLoaded handlers see it true. The texts are
		// asked for only after the tables.
		StaticLoaded = true;
		if (OnStaticLoaded != null)
		{
			OnStaticLoaded();
		}
		RequestTexts();
	}

	private void RequestTexts()
	{
		Send("texts", new JsonObject { ["language"] = MainController.CurrentLanguage }, ApplyLoginTexts);
	}

	private void ApplyLoginTexts(JsonNode data)
	{
		ApplyTexts(data);
		LoaderController.LoadingStep = 10;
		State = LoginState.UserData;
		Send("user", null, ApplyLoginUser);
	}

	// the texts of a language into TextController
	private void ApplyTexts(JsonNode data)
	{
		// The current language is taken from the reply, not from the one requested.
		MainController.CurrentLanguage = (int)data["language"];
		Dictionary<string, string> texts = new Dictionary<string, string>();
		foreach (KeyValuePair<string, JsonNode> pair in data["texts"].AsObject())
		{
			texts[pair.Key] = (string)pair.Value;
		}
		TextController.Instance.LoadTexts(texts);
	}

	private void ApplyLoginUser(JsonNode data)
	{
		// Status 0 means the login's first user data never flags a level-up.
		ApplyUser(data, 0);
		LoaderController.LoadingStep = 11;
		staticParser.StartParseRush();
		LoaderController.LoadingStep = 12;
		State = LoginState.Map;
		Send("map", null, ApplyLoginMap);
	}

	// the user data: into OnlineBuffer.CurrentUserData (the object Player.MyData points to), then Player.LoadStats
	private void ApplyUser(JsonNode data, int status)
	{
		UserData user = OnlineBuffer.Instance.CurrentUserData;
		// The old level is read before the fields are overwritten, so it can be compared with the
		// new one.
		int level = user.level;
		ReadUserData(user, data["user"]);
		// a reply that raises the level: the level-up window opens on the way back to the map
		if (status != 0 && user.level > level)
		{
			OnlineBuffer.LevelChanged = true;
		}
		// Heroes and tutorials are replaced only when the reply carries them. A reply without them
		// keeps the current lists.
		if (data["heroes"] != null)
		{
			user.HeroesList.Clear();
			user.HeroesList.AddRange(StaticParser.ParseRows(data, "heroes", ParseHero));
		}
		if (data["tutorials"] != null)
		{
			OnlineBuffer.Instance.MyTutorials.Clear();
			AddTutorials(data);
		}
		ApplyMyClan(data);
		// This fires before the science, the items and the tournament of the same reply are
		// applied, so its handlers still see the old ones.
		if (OnlineBuffer.OnUserDataUpdate != null)
		{
			OnlineBuffer.OnUserDataUpdate(status);
		}
		if (data["science_quests"] != null)
		{
			ApplyScienceQuests(data["science_quests"]);
		}
		if (data["items"] != null)
		{
			ApplyItems(data["items"]);
		}
		// OnUserModelUpdate and OnTeamChange fire after the items, whether or not the reply
		// carried any.
		if (OnUserModelUpdate != null)
		{
			OnUserModelUpdate();
		}
		if (OnTeamChange != null)
		{
			OnTeamChange();
		}
		if (data["tournament"] != null)
		{
			ApplyTournament(data["tournament"]);
		}
	}

	// the fields of the user data that the reply names
	private static void ReadUserData(UserData user, JsonNode u)
	{
		// Only public fields of type int or string are read; fields of any other type never come
		// from a reply. A key that is missing or JSON null leaves the field as it was, so a
		// partial reply changes only what it names.
		foreach (System.Reflection.FieldInfo field in typeof(UserData).GetFields())
		{
			if (u[field.Name] == null)
			{
				continue;
			}
			if (field.FieldType == typeof(int))
			{
				field.SetValue(user, StaticParser.I(u, field.Name));
			}
			else if (field.FieldType == typeof(string))
			{
				field.SetValue(user, StaticParser.S(u, field.Name));
			}
		}
	}

	public static Hero ParseHero(JsonNode h)
	{
		Hero hero = new Hero();
		hero.ID = StaticParser.I(h, "id");
		hero.Name = StaticParser.S(h, "name");
		hero.BasicClass = StaticParser.I(h, "basic_class");
		hero.HeroSubClass = StaticParser.I(h, "sub_class");
		hero.BasicType = StaticParser.I(h, "basic_type");
		hero.Gender = (Hero.HeroGender)StaticParser.I(h, "gender");
		hero.RarityID = StaticParser.I(h, "rarity_id");
		hero.RareLevel = StaticParser.I(h, "rarity");
		hero.Level = StaticParser.I(h, "level");
		hero.baseStr = StaticParser.I(h, "strength");
		hero.baseAgil = StaticParser.I(h, "agility");
		hero.baseInt = StaticParser.I(h, "intellect");
		hero.isChoosen = StaticParser.B(h, "is_choosen");
		hero.UpdateBonuses();
		return hero;
	}

	// the player enemy of a PvP reply ("enemy") and the enemy's heroes as the enemy team
	private static void ApplyEnemy(JsonNode data)
	{
		JsonNode enemy = data["enemy"];
		OnlineBuffer.Instance.CurrentEnemy = new PublicUser { UserID = StaticParser.I(enemy, "user_id"), UserName = StaticParser.S(enemy, "name"), FactionID = StaticParser.I(enemy, "faction_id") };
		// The enemy team is a new list each time, and the last enemy's team is dropped.
		OnlineBuffer.Instance.EnemyTeam = StaticParser.ParseRows(data, "heroes", ParseHero);
	}

	/// <summary>
	/// This is the last login step. Loading ends at MaxSteps, and then the waiting callers are
	/// told.
	/// </summary>
	private void ApplyLoginMap(JsonNode data)
	{
		ApplyMap(data);
		LoaderController.LoadingStep = 17;
		State = LoginState.Loaded;
		LoaderController.LoadingStep = LoaderController.MaxSteps;
		// OnLoginFinished handlers run before the offers are asked for and before the account
		// choice window opens.
		if (OnLoginFinished != null)
		{
			OnLoginFinished();
		}
		RequestStock();
		// This is set only by a login reply that has "accounts", and cleared by either account
		// choice.
		if (LoginAccounts != null)
		{
			ShowAccounts();
		}
	}

	// the islands and the player's cities: the world is filled, the hex grid built, then the map shows the cities
	private void ApplyMap(JsonNode data)
	{
		Storage storage = Storage.Instance;
		// The lists are emptied first, so another island's map replaces the old one instead of
		// being added to it.
		storage.IslandList.Clear();
		storage.MapHexes.Clear();
		storage.CityInfoList.Clear();
		WorldController.IslandID = (int)data["island_id"];
		foreach (JsonNode i in StaticParser.Rows(data, "islands"))
		{
			Island island = new Island { ID = StaticParser.I(i, "id"), IslandName = StaticParser.S(i, "name"), ImageUrl = StaticParser.S(i, "image_url") };
			foreach (JsonNode c in StaticParser.Rows(i, "cities"))
			{
				City city = ParseCity(c);
				city.IslandID = island.ID;
				island.CityList.Add((int)city.ID, city);
				storage.CityInfoList.Add(new CityInfo { CityID = city.ID, CityType = StaticParser.I(c, "city_type"), X = StaticParser.I(c, "x"), Y = StaticParser.I(c, "y") });
			}
			storage.IslandList.Add(island);
			if (island.ID == WorldController.IslandID)
			{
				MapController.Width = StaticParser.I(i, "width");
				MapController.Height = StaticParser.I(i, "height");
				// Rows run along y and each row's entries along x. For example, hexes[2][5] is the
				// hex at x 5, y 2. Only the island whose id is island_id gets a grid.
				JsonArray rows = i["hexes"].AsArray();
				for (int y = 0; y < rows.Count; y++)
				{
					JsonArray row = rows[y].AsArray();
					for (int x = 0; x < row.Count; x++)
					{
						storage.MapHexes.Add(new HexInfo { X = x, Y = y, HexType = (int)row[x] });
					}
				}
			}
		}
		// The buildings come before the current city is chosen and before OnBuildingUpdate fires.
		ApplyBuildings(data);
		// the player's city until a tap chooses one: the island's last captured city, else its first
		Island current = storage.GetIsland(WorldController.IslandID);
		WorldController.Instance.SetCurrentCity(current.GetLastCapturedCity() ?? (City)current.CityList.ElementAtIndex(0));
		LoaderController.LoadingStep = 14;

		// the events stood on the hexes that go now; ApplyEvents puts them on the new map
		foreach (EventObject ob in MapController.Instance.MapEventObject)
		{
			ob.Remove();
		}
		MapController.Instance.MapEventObject.Clear();
		MapController.Instance.CleanHexes();
		MapController.Instance.BuildMap();
		MapController.MapLoaded = false;
		LoaderController.LoadingStep = 15;
		if (OnMapUpdated != null)
		{
			OnMapUpdated();
		}
		if (OnBuildingUpdate != null)
		{
			OnBuildingUpdate();
		}
		LoaderController.LoadingStep = 16;
		ApplyEvents(data);
	}

	// the buildings in the player's cities
	private void ApplyBuildings(JsonNode data)
	{
		// Every type's list is emptied, so a building missing from the reply is gone. A row whose
		// type BalanceController does not know is dropped.
		foreach (BuildingInfo info in BalanceController.Instance.CityBuildingList.Values)
		{
			info.BuildingList.Clear();
		}
		foreach (JsonNode b in StaticParser.Rows(data, "buildings"))
		{
			BuildingInfo info = BalanceController.Instance.GetBuildingInfo(StaticParser.I(b, "type"));
			if (info != null)
			{
				info.AddBuilding(new CityBuilding { DynamicID = StaticParser.I(b, "id"), CityDynamicID = StaticParser.I(b, "city_dynamic_id"), BuildingType = info.ID });
			}
		}
	}

	// the player's map events (the static event each one is, with its own id, data and time) into WorldController;
	// the finished ones leave the map (OnEventFinish), the new ones come on it near the last captured city
	private void ApplyEvents(JsonNode data)
	{
		List<GameEvent> events = new List<GameEvent>();
		foreach (JsonNode e in StaticParser.Rows(data, "events"))
		{
			GameEvent known = BalanceController.Instance.GetEvent(StaticParser.I(e, "event_id"));
			// Each event is a copy of the static one with its own NPC list, so per-event fields
			// and GetSiegeEnemy's NPCs never change the static table.
			GameEvent ev = new GameEvent(known.ID, known.Difficulty) { ExchangeLimit = known.ExchangeLimit, EventName = known.EventName, EventDesc = known.EventDesc, GoldReward = known.GoldReward, CrystalReward = known.CrystalReward, NPCList = new List<NPCStat>(known.NPCList) };
			ev.DynamicID = StaticParser.I(e, "dynamic_id");
			ev.EventTypeID = StaticParser.I(e, "type_id");
			ev.EventDataID = StaticParser.I(e, "data_id");
			ev.EventGenerationTime = StaticParser.I(e, "generation_time");
			ev.Active = StaticParser.B(e, "active");
			events.Add(ev);
		}
		// The list is replaced before the check below, so IsEventActive answers from the new list.
		WorldController.Instance.Events = events;
		// This fires once, however many map events have ended.
		if (OnEventFinish != null && MapController.Instance.MapEventObject.Exists(ob => !WorldController.Instance.IsEventActive(ob.EventID)))
		{
			OnEventFinish();
		}
		foreach (GameEvent ev in events)
		{
			// An active event already on the map is left as it is. An inactive event is never
			// created.
			if (ev.Active && !MapController.Instance.IsEventOnMap(ev.DynamicID))
			{
				MapController.Instance.CreateEvent(ev);
			}
		}
	}

	public static City ParseCity(JsonNode c)
	{
		City city = new City();
		city.ID = StaticParser.I(c, "id");
		city.UserCityID = StaticParser.I(c, "user_city_id");
		city.Name = StaticParser.S(c, "name");
		city.Description = StaticParser.S(c, "description");
		city.GoldIncome = StaticParser.I(c, "gold_income");
		city.CrystalIncome = StaticParser.I(c, "crystal_income");
		city.Power = StaticParser.I(c, "power");
		city.ConditionCityID = StaticParser.I(c, "condition_city_id");
		city.OccupationPrice = StaticParser.I(c, "occupation_price");
		city.RewardXP = StaticParser.I(c, "reward_xp");
		city.RewardGold = StaticParser.I(c, "reward_gold");
		city.RewardCrystals = StaticParser.I(c, "reward_crystals");
		city.CityType = StaticParser.I(c, "city_type");
		city.Owned = StaticParser.B(c, "owned");
		city.UnderAttack = StaticParser.B(c, "under_attack");
		city.UnderRevolt = StaticParser.B(c, "under_revolt");
		city.RevoltTime = StaticParser.I(c, "revolt_time");
		foreach (JsonNode n in StaticParser.Rows(c, "npc"))
		{
			city.AddNPC(StaticParser.ParseNPC(n));
		}
		return city;
	}

	#endregion

	#region --- Requests ---

	public void Ping()
	{
		// There is no Apply: the reply only updates the server time in Update.
		Send("ping", null, null);
	}

	public void SendLog(LogController.LogType type, string message, bool send)
	{
		SendLog((int)type, message, send);
	}

	public void SendLog(LogType type, string message, bool send)
	{
		SendLog((int)type, message, send);
	}

	public void SendLog(int type, string message, bool send)
	{
		Send("log", new JsonObject { ["type"] = type, ["message"] = message }, null);
	}

	public void ChangeLocalization(int lang)
	{
		Send("set_language", new JsonObject { ["language"] = lang }, data =>
		{
			ApplyTexts(data);
			if (OnLanguageChange != null)
			{
				OnLanguageChange();
			}
		});
	}

	// the player moves to another island: its map is built anew
	public void SetIsland(int islandId)
	{
		Send("set_island", new JsonObject { ["island_id"] = islandId }, data =>
		{
			// The user data goes before the map, in the same order as the login.
			ApplyUser(data, 1);
			ApplyMap(data);
			if (OnIslandChange != null)
			{
				OnIslandChange();
			}
		});
	}

	// the enemy team of a siege event, kept in the event for its battle
	public void GetSiegeEnemy(int eventDataId)
	{
		Send("siege_enemy", new JsonObject { ["event_data_id"] = eventDataId }, data =>
		{
			foreach (GameEvent ev in WorldController.Instance.Events)
			{
				// Every event with the reply's event_data_id gets the NPCs. The argument sent is
				// not compared.
				if (ev.EventDataID == StaticParser.I(data, "event_data_id"))
				{
					ev.NPCList.Clear();
					ev.NPCList.AddRange(StaticParser.ParseRows(data, "npc", StaticParser.ParseNPC));
				}
			}
		});
	}

	// the king's taxes: the server adds them to the gold and starts the count again
	public void CollectTaxes()
	{
		Send("collect_taxes", null, data =>
		{
			ApplyUser(data, 1);
			MainController.Instance.ResetTaxes();
		});
	}

	// a building of a type in a captured city (by its UserCityID): the price is paid, the tax income rises
	public void BuildBuilding(int buildingId, int userCityId)
	{
		Send("build", new JsonObject { ["building_id"] = buildingId, ["user_city_id"] = userCityId }, data =>
		{
			ApplyUser(data, 1);
			ApplyBuildings(data);
			if (OnBuildingUpdate != null)
			{
				OnBuildingUpdate();
			}
			// The taxes are recomputed only after the new buildings are in.
			MainController.Instance.UpdateTaxes();
		});
	}

	#region --- Heroes and team ---

	// a request about one hero; the reply brings the user data and the heroes
	private void SendHero(string method, int heroId, Action<JsonNode> after)
	{
		Send(method, new JsonObject { ["hero_id"] = heroId }, data =>
		{
			// `after` runs once ApplyUser has put in the reply's heroes and stats.
			ApplyUser(data, 1);
			if (after != null)
			{
				after(data);
			}
		});
	}

	public void ToTeam(int heroId)
	{
		SendHero("to_team", heroId, null);
	}

	public void FromTeam(int heroId)
	{
		SendHero("from_team", heroId, null);
	}

	public void BuyTeamSlot()
	{
		Send("buy_team_slot", null, data => ApplyUser(data, 1));
	}

	// the new hero goes to the roulette of the premium shop
	public void StartPremiumPurchase(int id)
	{
		Send("premium_purchase", new JsonObject { ["offer_id"] = id }, data =>
		{
			ApplyUser(data, 1);
			if (OnlineBuffer.OnPremiumHeroGetInfo != null)
			{
				OnlineBuffer.OnPremiumHeroGetInfo(Player.Instance.getHero((int)data["hero_id"]));
			}
		});
	}

	// the hired heroes into OnlineBuffer.HiredHeroes, then the hire result window
	public void HireStart(int locationId)
	{
		Send("hire_start", new JsonObject { ["location_id"] = locationId }, data =>
		{
			ApplyUser(data, 1);
			OnlineBuffer.Instance.HiredHeroes.Clear();
			foreach (JsonNode id in data["hired"].AsArray())
			{
				// The ids are looked up only after ApplyUser has put the new heroes in the
				// player's list.
				OnlineBuffer.Instance.HiredHeroes.Add(Player.Instance.getHero((int)id));
			}
			Interface.OnHireResult();
		});
	}

	// the hero window shows what the level added
	public void HeroLevelUp(int heroId)
	{
		SendHero("hero_level_up", heroId, data =>
		{
			// The hero is looked up after ApplyUser, so the stats shown are the new ones.
			Hero hero = Player.Instance.getHero(heroId);
			if (HeroWindow.Instance != null && HeroWindow.Instance.gameObject.activeInHierarchy && HeroWindow.Instance.CurrentHero == hero)
			{
				HeroWindow.Instance.ShowLevelUpResult(hero.baseStr, hero.baseAgil, hero.baseInt);
			}
			if (OnHeroUpgrade != null)
			{
				OnHeroUpgrade();
			}
		});
	}

	public void HeroRarityUp(int heroId)
	{
		SendHero("hero_rarity_up", heroId, null);
	}

	public void SetHeroSubClass(int heroId, int subClass)
	{
		Send("hero_subclass", new JsonObject { ["hero_id"] = heroId, ["sub_class"] = subClass }, data =>
		{
			ApplyUser(data, 1);
			if (OnClassUpdate != null)
			{
				OnClassUpdate();
			}
		});
	}

	public void TrainHero(int heroId, int trainingId)
	{
		Send("train_hero", new JsonObject { ["hero_id"] = heroId, ["training_id"] = trainingId }, data => ApplyUser(data, 1));
	}

	#endregion

	#region --- City battles ---

	// the end of the battle for a city (result 1 won, 0 lost) with the primary stats of the team that fought
	public void FinishCityCapture(int userCityId, int result, int primStat)
	{
		Send("finish_city_capture", new JsonObject { ["user_city_id"] = userCityId, ["result"] = result, ["prim_stat"] = primStat }, ApplyBattleEnd);
	}

	// a won riot: the revolt (a map event) ends and the city is the player's again
	public void FinishRevolt(int dynamicId)
	{
		Send("finish_revolt", new JsonObject { ["dynamic_id"] = dynamicId }, ApplyBattleEnd);
	}

	public void FinishQuest(int dynamicId, int result)
	{
		Send("finish_quest", new JsonObject { ["dynamic_id"] = dynamicId, ["result"] = result }, ApplyBattleEnd);
	}

	public void FinishSiege(int dynamicId, int result)
	{
		Send("finish_siege", new JsonObject { ["dynamic_id"] = dynamicId, ["result"] = result }, ApplyBattleEnd);
	}

	// The reply to the end of a battle. The reward goes first (the result window counts the magic dust from what the
	// player had before it), then the user data, the cities and the map events that changed.
	private void ApplyBattleEnd(JsonNode data)
	{
		JsonNode r = data["reward"];
		MainController.SetBattleReward(new Reward { Gold = StaticParser.I(r, "gold"), Crystals = StaticParser.I(r, "crystals"), Exp = StaticParser.I(r, "exp"), Reputation = StaticParser.I(r, "reputation") });
		ApplyUser(data, 1);
		// Only these fields of a listed city change. A city not in the list keeps its state.
		if (data["cities"] != null)
		{
			foreach (JsonNode c in StaticParser.Rows(data, "cities"))
			{
				City city = WorldController.Instance.GetCity(StaticParser.I(c, "id"));
				city.UserCityID = StaticParser.I(c, "user_city_id");
				city.Owned = StaticParser.B(c, "owned");
				city.UnderRevolt = StaticParser.B(c, "under_revolt");
				city.RevoltTime = StaticParser.I(c, "revolt_time");
			}
			if (OnMapUpdated != null)
			{
				OnMapUpdated();
			}
		}
		// Without "events" in the reply, the map events stay as they are.
		if (data["events"] != null)
		{
			ApplyEvents(data);
		}
	}

	#endregion

	public void RaidPersonalFinish(int damage)
	{
		SendRaidFinish("raid_personal_finish", damage, false);
	}

	public void RaidClanFinish(int damage)
	{
		SendRaidFinish("raid_clan_finish", damage, true);
	}

	// the tournament records the fight; the reply has the new glory, gold and crystals and the standings
	public void FinishLeagueFight(int enemyUserId, int result)
	{
		Send("league_fight_finish", new JsonObject { ["enemy_id"] = enemyUserId, ["result"] = result }, data => ApplyUser(data, 1));
	}

	// the clan war records the fight; the reply has the war's new standings and the reward
	public void FinishClanFight(int enemyUserId, int result)
	{
		Send("clan_war_finish", new JsonObject { ["enemy_id"] = enemyUserId, ["result"] = result }, data =>
		{
			ApplyMyClan(data);
			ApplyResources(data);
		});
	}

	// the rush fight's end: the victim's gold grabbed is the gold after it less the gold at the battle's start
	// (FightController.gold), the rush reward
	public void FinishRushFight(int enemyUserId, int stars, float percent)
	{
		Send("rush_finish", new JsonObject { ["enemy_id"] = enemyUserId, ["stars"] = stars, ["percent"] = percent }, data =>
		{
			ApplyUser(data, 1);
			// ApplyUser must come first for the new gold. Worked example: 1200 gold at the
			// battle's start and 1500 after the reply leave 300 in FightController.gold.
			FightController.Instance.gold = OnlineBuffer.Instance.CurrentUserData.gold - (int)FightController.Instance.gold;
			MainController.Instance.SetRushReward();
		});
	}

	// a chest (1-based) bought: the price paid, the new items shown (OnItemsBought)
	public void RequestItemChest(int chestType)
	{
		Send("buy_chest", new JsonObject { ["chest"] = chestType }, data =>
		{
			ApplyUser(data, 1);
			List<Item> bought = new List<Item>();
			// Each id in "bought" is matched with its copy in "items". An id with no copy adds
			// nothing. The lookup by item_id relies on itemsDB[k].itemID == k.
			foreach (JsonNode id in data["bought"].AsArray())
			{
				foreach (JsonNode c in data["items"].AsArray())
				{
					if (StaticParser.I(c, "id") == (int)id)
					{
						bought.Add(OnlineBuffer.Instance.itemsDB[StaticParser.I(c, "item_id")]);
					}
				}
			}
			if (OnlineBuffer.OnItemsBought != null)
			{
				OnlineBuffer.OnItemsBought(bought.ToArray());
			}
		});
	}

	// four copies of the item's component make the item (OnItemCrafted)
	public void RequestItemCraft(int resultItemId)
	{
		Send("craft_item", new JsonObject { ["item_id"] = resultItemId }, data =>
		{
			ApplyItems(data["items"]);
			if (OnlineBuffer.OnItemCrafted != null)
			{
				OnlineBuffer.OnItemCrafted();
			}
		});
	}

	// a copy of an item put on a hero's place (UIDRAGGER)
	public void EquipItem(int serverId, int heroId, int heroSlot)
	{
		Send("equip_item", new JsonObject { ["server_id"] = serverId, ["hero_id"] = heroId, ["hero_slot"] = heroSlot }, data => ApplyItems(data["items"]));
	}

	// a worn copy taken off (ClothContainer.TakeOff)
	public void UnequipItem(int serverId)
	{
		Send("unequip_item", new JsonObject { ["server_id"] = serverId }, data => ApplyItems(data["items"]));
	}

	// the items (static table "items") into OnlineBuffer.itemsDB, itemsDB[k].itemID == k
	private void ApplyItemTable(JsonNode data)
	{
		List<Item> items = OnlineBuffer.Instance.itemsDB;
		items.Clear();
		foreach (JsonNode r in StaticParser.Rows(data, "items"))
		{
			Item item = new Item();
			item.itemID = StaticParser.I(r, "id");
			item.itemLevel = StaticParser.I(r, "level");
			item.ItemStatID = StaticParser.I(r, "stat_id");
			item.ItemStatValue = StaticParser.F(r, "stat_value");
			item.itemNextCraft = StaticParser.I(r, "next_craft");
			item.componentID = StaticParser.I(r, "component");
			item.ico = Storage.Instance.GetItemIcon(item.itemID);
			items.Add(item);
		}
		// After sorting by id, itemsDB[k].itemID == k holds only when the ids run 0, 1, 2 and so
		// on without a gap. With ids 1, 2, 3, item 1 sits at index 0.
		items.Sort((a, b) => a.itemID.CompareTo(b.itemID));
	}

	// The player's item copies {id (server id), item_id, hero_id (0 = not worn), hero_slot}, all of them:
	// the copies of each item in itemsDB, its count of copies not worn, Player.ItemsIDs (items with such a copy),
	// the worn ones in ClothAtUnit by server id; the heroes' bonuses of worn items anew (Inventory.Load), the grid
	private void ApplyItems(JsonNode copies)
	{
		OnlineBuffer buffer = OnlineBuffer.Instance;
		// These are the server ids in the reply, so copies the player no longer has can be
		// dropped.
		HashSet<int> ids = new HashSet<int>();
		foreach (JsonNode c in copies.AsArray())
		{
			ids.Add(StaticParser.I(c, "id"));
		}
		foreach (Item item in buffer.itemsDB)
		{
			// The keys are copied first, because changing the collection while enumerating it
			// would throw.
			foreach (int serverId in new List<int>(item.itemsOnHero.Keys))
			{
				if (!ids.Contains(serverId))
				{
					item.removeServerID(serverId);
				}
			}
		}
		// This is rebuilt from the reply. A copy with hero_id 0 is not worn and stays out.
		buffer.ClothAtUnit.Clear();
		foreach (JsonNode c in copies.AsArray())
		{
			int serverId = StaticParser.I(c, "id");
			Item item = buffer.itemsDB[StaticParser.I(c, "item_id")];
			item.upadteAfterCraft(serverId);
			Item.ItemOnHero copy = item.GetItemData(serverId);
			copy.heroID = StaticParser.I(c, "hero_id");
			copy.heroSlot = StaticParser.I(c, "hero_slot");
			if (copy.heroID != 0)
			{
				buffer.ClothAtUnit[serverId] = item;
			}
		}
		Player.Instance.ItemsIDs.Clear();
		foreach (Item item in buffer.itemsDB)
		{
			// Worked example: 5 copies with 2 of them worn give itemCount 3. Only items with at
			// least one copy not worn go into ItemsIDs.
			item.itemCount = item.itemsOnHero.Count - item.countOnHero();
			if (item.itemCount > 0)
			{
				Player.Instance.ItemsIDs.Add(item.itemID);
			}
		}
		// The bonuses are cleared before Inventory.Load puts back those of the worn items, so they
		// are not counted twice.
		foreach (Hero hero in Player.Instance.AllHeroes)
		{
			hero.ClothBonuses.Clear();
		}
		Inventory.Instance.Load();
		InventoryItems.Instance.ItemsCreate();
	}

	// the worn copies of the enemy's heroes, each as its own item, into ClothAtEnemyUnit by server id
	// (MainController.LoadEnemyBonusesItem puts their bonuses on the enemy team)
	public static void ApplyEnemyItems(JsonNode copies)
	{
		OnlineBuffer buffer = OnlineBuffer.Instance;
		buffer.ClothAtEnemyUnit.Clear();
		foreach (JsonNode c in copies.AsArray())
		{
			Item known = buffer.itemsDB[StaticParser.I(c, "item_id")];
			// Each copy gets a new Item, so the enemy's copies never touch the player's copies or
			// counts in itemsDB.
			Item item = new Item { itemID = known.itemID, itemLevel = known.itemLevel, ItemStatID = known.ItemStatID, ItemStatValue = known.ItemStatValue, ico = known.ico };
			int serverId = StaticParser.I(c, "id");
			item.itemsOnHero[serverId] = new Item.ItemOnHero { heroID = StaticParser.I(c, "hero_id"), heroSlot = StaticParser.I(c, "hero_slot") };
			buffer.ClothAtEnemyUnit[serverId] = item;
		}
	}

	#region --- Science and quests ---

	// 20 quest points for the crystals of OnlineBuffer.GetBuyQuestPoints()
	public void BuyQuestPoints()
	{
		Send("buy_quest_points", null, data => ApplyUser(data, 1));
	}

	// a quest's battle: its quest points are paid, then the battle with the quest's enemies begins
	public void StartQuest(int dynamicId)
	{
		Send("start_quest", new JsonObject { ["dynamic_id"] = dynamicId }, data =>
		{
			ApplyUser(data, 1);
			QuestController.Instance.ToQuestBattle();
		});
	}

	// what comes with the user data: the science, the quests, the tasks and the next quest point purchase
	private void ApplyScienceQuests(JsonNode d)
	{
		ApplyScience(d["science"]);
		ApplyQuests(d);
		ApplyTasks(d);
		JsonNode p = d["quest_purchase"];
		OnlineBuffer.Instance.BuyQuestPoints = new Player.QuestsPurchasing { ID = StaticParser.I(p, "id"), PurchasesAmount = StaticParser.I(p, "purchases_amount"), Gems = StaticParser.I(p, "gems") };
	}

	// the learnt upgrades into the branches' progress, the battle branches' level and choice; then the totals
	private void ApplyScience(JsonNode science)
	{
		BalanceController bc = BalanceController.Instance;
		// Learnt upgrades are only ever added. Nothing here unlearns one that the reply lacks.
		foreach (JsonNode id in science["general"].AsArray())
		{
			GeneralUpgrade upgrade = bc.GetGeneralUpgrade((int)id);
			if (upgrade != null)
			{
				upgrade.LearnThis();
				bc.GetGeneralBranch((int)upgrade.BranchID).TryUpdateProgress((int)id);
			}
		}
		foreach (JsonNode id in science["stats"].AsArray())
		{
			bc.UpdateStatProgress((int)id);
		}
		foreach (JsonNode id in science["skills"].AsArray())
		{
			SkillBranch branch = bc.GetSkillBranch(bc.GetBranchID((int)id));
			if (branch != null)
			{
				branch.GetSkill((int)id).Upgraded = true;
				// two skills per level: the branch has reached the level of its highest learnt skill
				if (branch.ProgressOfSkill((int)id) > branch.Progress)
				{
					branch.Progress = branch.ProgressOfSkill((int)id);
				}
			}
		}
		foreach (JsonNode b in StaticParser.Rows(science, "battle"))
		{
			// A battle branch id unknown to BalanceController is skipped.
			BattleScienceBranch branch = bc.GetBattleBranch(StaticParser.I(b, "id"));
			if (branch != null)
			{
				branch.Level = StaticParser.I(b, "level");
				branch.Choice = StaticParser.I(b, "choice");
			}
		}
		if (OnScienceUpdate != null)
		{
			OnScienceUpdate();
		}
	}

	// a PvP enemy's battle science (a "science" object as the user data has it), in place of the last enemy's
	public static void ApplyEnemyScience(JsonNode science)
	{
		// The reset comes first, so a branch the last enemy had and this one lacks is not kept.
		BalanceController.Instance.ResetEnemyScience();
		foreach (JsonNode b in StaticParser.Rows(science, "battle"))
		{
			OnlineBuffer.Instance.SetEnemyBattleBranch(StaticParser.I(b, "id"), new BattleScienceInfo { Level = StaticParser.I(b, "level"), Choose = StaticParser.I(b, "choice") });
		}
	}

	// the factions' reputation and open state, and the quests on offer with their rewards
	private void ApplyQuests(JsonNode d)
	{
		BalanceController bc = BalanceController.Instance;
		foreach (JsonNode g in StaticParser.Rows(d, "quest_groups"))
		{
			// A group unknown to BalanceController is skipped. A known group missing from the
			// reply keeps its state.
			QuestGroup group = bc.GetQuestGroup(StaticParser.I(g, "id"));
			if (group == null)
			{
				continue;
			}
			group.Reputation = StaticParser.I(g, "reputation");
			group.Active = StaticParser.B(g, "active");
			// Every quest of the group is turned off first. Only those in the reply come back on.
			foreach (Quest quest in group.QuestList)
			{
				quest.Active = false;
				quest.InProgress = false;
			}
			foreach (JsonNode q in StaticParser.Rows(g, "quests"))
			{
				Quest quest = group.getQuest(StaticParser.I(q, "id"));
				quest.DynamicID = StaticParser.I(q, "dynamic_id");
				quest.GoldReward = StaticParser.I(q, "gold_reward");
				quest.CrystalReward = StaticParser.I(q, "crystal_reward");
				quest.InProgress = StaticParser.B(q, "in_progress");
				quest.Active = true;
			}
		}
		bc.UpdateAllIndicators();
		MainStatusPanel.Instance.UpdateIndicators();
	}

	// the player's tasks with their progress into the task list, then the status panel's task icon
	private void ApplyTasks(JsonNode d)
	{
		BalanceController bc = BalanceController.Instance;
		// The list is rebuilt. Tasks whose id BalanceController does not know are dropped.
		bc.CleanTasks();
		foreach (JsonNode t in StaticParser.Rows(d, "tasks"))
		{
			TaskInfo task = bc.GetTaskInfo(StaticParser.I(t, "id"));
			if (task != null)
			{
				task.ProgressProcent = StaticParser.F(t, "progress");
				task.IsRewarded = StaticParser.B(t, "rewarded");
				bc.AddCurrentTask(task);
			}
		}
		bc.UpdateTaskList();
		if (OnTaskUpdate != null)
		{
			OnTaskUpdate();
		}
	}

	#endregion

	#region --- League ---

	// the player joins the tournament of the own league
	public void JoinTournament()
	{
		Send("join_tournament", null, data =>
		{
			LeagueController.Instance.JoinOk();
			ApplyTournament(data["tournament"]);
		});
	}

	public void UpdateTournament()
	{
		Send("tournament", null, data => ApplyTournament(data["tournament"]));
	}

	// the league opponent (a member not yet fought) with the team, its worn items and battle science; the PVPLeague battle
	public void SearchLeagueFight()
	{
		Send("league_fight", null, data =>
		{
			ApplyEnemy(data);
			ApplyEnemyItems(data["items"]);
			ApplyEnemyScience(data["science"]);
			MainController.CurrentBattle = BattleType.PVPLeague;
			Interface.Instance.ToBattle();
		});
	}

	// the reward of the place is collected: the gold, crystals, experience and next league come with the user data
	public void FinishTournament()
	{
		Send("finish_tournament", null, data =>
		{
			LeagueController.Instance.FinishTournament();
			ApplyUser(data, 1);
		});
	}

	// the player's tournament: joined or not, its phase and the time that phase began, the members as the player sees
	// them (FightPerformed: fought by the player); then OnLeagueUpdate
	private void ApplyTournament(JsonNode t)
	{
		LeagueController league = LeagueController.Instance;
		bool joined = StaticParser.B(t, "joined");
		// The local join state follows the reply both ways: JoinOk when the server has the player
		// joined and the league does not, FinishTournament in the opposite case.
		if (joined && !league.isJoined())
		{
			league.JoinOk();
		}
		else if (!joined && league.isJoined())
		{
			league.FinishTournament();
		}
		LeagueController.TournamentState = StaticParser.I(t, "state");
		LeagueController.LeagueTime = StaticParser.I(t, "time");
		LeagueController.finished = StaticParser.B(t, "finished");
		LeagueController.RewardCollected = StaticParser.B(t, "reward_collected");
		Dictionary<int, Member> members = OnlineBuffer.Instance.LeagueMembers;
		members.Clear();
		foreach (JsonNode m in StaticParser.Rows(t, "members"))
		{
			Member member = new Member { PlayerID = StaticParser.I(m, "player_id"), Name = StaticParser.S(m, "name"), Wins = StaticParser.I(m, "wins"), Losses = StaticParser.I(m, "losses"), Rating = StaticParser.I(m, "rating"), FightPerformed = StaticParser.I(m, "fight_performed") };
			// Members are keyed by player id, so a repeated id keeps its last row.
			members[member.PlayerID] = member;
		}
		// the league button's mark: fights on
		BalanceController.Instance.UpdateAllIndicators();
		MainStatusPanel.Instance.UpdateIndicators();
		if (OnLeagueUpdate != null)
		{
			OnLeagueUpdate();
		}
	}

	#endregion

	#region --- Clans and clan war ---

	// the clans that match the filters (joinType 0: any; countryCode 0: any; glory: the player's, for the clans' minimum)
	public void ClanSearch(string name, int levelMin, int levelMax, int gloryMin, int gloryMax, int membersMin, int membersMax, int joinType, int glory, int countryCode)
	{
		JsonObject args = new JsonObject();
		args["name"] = name;
		args["level_min"] = levelMin;
		args["level_max"] = levelMax;
		args["glory_min"] = gloryMin;
		args["glory_max"] = gloryMax;
		args["members_min"] = membersMin;
		args["members_max"] = membersMax;
		args["join_type"] = joinType;
		args["glory"] = glory;
		args["country"] = countryCode;
		Send("clan_search", args, data => ClanController.Instance.SetSearchList(StaticParser.ParseRows(data, "clans", ParseClan)));
	}

	// the top list of the clans
	public void ClanList()
	{
		Send("clan_list", null, data => ClanController.Instance.SetTopList(StaticParser.ParseRows(data, "clans", ParseClan)));
	}

	public void GetClanMembers(int clanId)
	{
		Send("clan_members", new JsonObject { ["clan_id"] = clanId }, ApplyClanMembers);
	}

	public void ClanJoin(int clanId)
	{
		Send("clan_join", new JsonObject { ["clan_id"] = clanId }, ApplyMyClan);
	}

	public void ClanSendRequest(int clanId)
	{
		Send("clan_request", new JsonObject { ["clan_id"] = clanId }, ApplyMyClan);
	}

	// the clan is made for its gold price
	public void CreateClan(string name, string description, int joinType, int minGlory, int country)
	{
		Send("clan_create", ClanFields(name, description, joinType, minGlory, country), data =>
		{
			ApplyMyClan(data);
			ApplyResources(data);
		});
	}

	public void EditClan(string name, string description, int joinType, int minGlory, int country)
	{
		Send("clan_edit", ClanFields(name, description, joinType, minGlory, country), data =>
		{
			ApplyMyClan(data);
			if (ClanController.OnMembersUpdate != null)
			{
				ClanController.OnMembersUpdate();
			}
		});
	}

	private JsonObject ClanFields(string name, string description, int joinType, int minGlory, int country)
	{
		JsonObject args = new JsonObject();
		args["name"] = name;
		args["description"] = description;
		args["join_type"] = joinType;
		args["min_glory"] = minGlory;
		args["country"] = country;
		return args;
	}

	public void KickClanMember(int dynamicId)
	{
		ClanMemberAction("clan_kick", dynamicId);
	}

	public void DemoteClanMember(int dynamicId)
	{
		ClanMemberAction("clan_demote", dynamicId);
	}

	public void PromoteClanMember(int dynamicId)
	{
		ClanMemberAction("clan_promote", dynamicId);
	}

	// the reply is the clan's members as they are after the action
	private void ClanMemberAction(string method, int dynamicId)
	{
		Send(method, new JsonObject { ["dynamic_id"] = dynamicId }, ApplyClanMembers);
	}

	public void ClanLeave()
	{
		Send("clan_leave", null, ApplyMyClan);
	}

	public void UpdateClanWar()
	{
		Send("clan_war", null, ApplyMyClan);
	}

	// the opponent of a clan war fight (a member of the enemy clan with the team, its worn items and battle science) and
	// the PVPClan battle with it
	public void SearchClanWarFight()
	{
		Send("clan_war_fight", null, data =>
		{
			ApplyEnemy(data);
			ApplyEnemyItems(data["items"]);
			ApplyEnemyScience(data["science"]);
			MainController.CurrentBattle = BattleType.PVPClan;
			Interface.Instance.ToBattle();
		});
	}

	private void ApplyClanMembers(JsonNode data)
	{
		ApplyMyClan(data);
		ClanController.Instance.SetMembers(ParseClan(data["clan"]), StaticParser.ParseRows(data, "members", ParseClanMember));
		if (OnlineBuffer.OnClanMembersUpdate != null)
		{
			OnlineBuffer.OnClanMembersUpdate();
		}
	}

	// the player's clan, rank and clan war, which every clan reply and the user data carry
	private void ApplyMyClan(JsonNode data)
	{
		// A "my_clan" key holding null clears the player's clan, because SetMyClan gets null. A
		// reply without the key leaves both the clan and the war untouched.
		JsonObject reply = data as JsonObject;
		if (reply == null || !reply.ContainsKey("my_clan"))
		{
			return;
		}
		ClanController.Instance.SetMyClan(data["my_clan"] != null ? ParseClan(data["my_clan"]) : null, StaticParser.I(data, "my_rank"));
		ClanWarController war = ClanWarController.Instance;
		// no war: its figures are 0
		JsonNode w = data["clan_war"] ?? new JsonObject();
		war.Phase = StaticParser.I(w, "phase");
		war.Clan1 = w["clan1"] != null ? ParseClan(w["clan1"]) : new ClanInfo();
		war.Clan2 = w["clan2"] != null ? ParseClan(w["clan2"]) : new ClanInfo();
		war.Clan1MemberList = StaticParser.ParseRows(w, "members1", ParseClanMember);
		war.Clan2MemberList = StaticParser.ParseRows(w, "members2", ParseClanMember);
		war.Clan1Fights = StaticParser.I(w, "fights1");
		war.Clan2Fights = StaticParser.I(w, "fights2");
		war.Clan1Score = StaticParser.I(w, "score1");
		war.Clan2Score = StaticParser.I(w, "score2");
		war.UpdateData();
	}

	// gold and crystals that a clan or rush reply changed
	private void ApplyResources(JsonNode data)
	{
		UserData user = OnlineBuffer.Instance.CurrentUserData;
		// Gold is always written. Gems are written only when the reply has them.
		user.gold = StaticParser.I(data, "gold");
		if (data["gems"] != null)
		{
			user.gems = StaticParser.I(data, "gems");
		}
		OnlineBuffer.Instance.InvokeUpdate();
	}

	public static ClanInfo ParseClan(JsonNode c)
	{
		ClanInfo clan = new ClanInfo();
		clan.ClanID = StaticParser.I(c, "clan_id");
		clan.Name = StaticParser.S(c, "name");
		clan.Description = StaticParser.S(c, "description");
		clan.Rank = StaticParser.I(c, "rank");
		clan.Country = StaticParser.I(c, "country");
		clan.Level = StaticParser.I(c, "level");
		clan.JoinType = StaticParser.I(c, "join_type");
		clan.MinGlory = StaticParser.I(c, "min_glory");
		clan.MembersCount = StaticParser.I(c, "members_count");
		clan.Glory = StaticParser.I(c, "glory");
		clan.Regions = StaticParser.I(c, "regions");
		clan.Experience = StaticParser.I(c, "experience");
		clan.Total = StaticParser.I(c, "total");
		return clan;
	}

	public static ClanMember ParseClanMember(JsonNode m)
	{
		ClanMember member = new ClanMember();
		member.PlayerID = StaticParser.I(m, "player_id");
		member.Name = StaticParser.S(m, "name");
		member.Rank = StaticParser.I(m, "rank");
		member.Rating = StaticParser.I(m, "rating");
		member.DynamicID = StaticParser.I(m, "dynamic_id");
		member.ClanID = StaticParser.I(m, "clan_id");
		member.JoinTime = StaticParser.I(m, "join_time");
		member.ClanWarWins = StaticParser.I(m, "war_wins");
		member.ClanWarLooses = StaticParser.I(m, "war_losses");
		JsonNode p = m["public"];
		member.PublicData.UserName = StaticParser.S(p, "user_name");
		member.PublicData.Level = StaticParser.I(p, "level");
		member.PublicData.Glory = StaticParser.I(p, "glory");
		member.PublicData.TeamPower = StaticParser.I(p, "team_power");
		member.PublicData.TeamLevel = StaticParser.I(p, "team_level");
		member.PublicData.LeagueID = StaticParser.I(p, "league_id");
		member.PublicData.Expirience = StaticParser.I(p, "exp");
		member.PublicData.FactionID = StaticParser.I(p, "faction_id");
		return member;
	}

	#endregion

	#region --- Raids, rush and ratings ---

	// the player's personal raid with its other members and the raid points, then OnPersonalRaidUpdate
	public void GetRaidPersonalList()
	{
		Send("raid_personal_list", null, data => ApplyRaidList(data, false));
	}

	public void GetRaidClanList()
	{
		Send("raid_clan_list", null, data => ApplyRaidList(data, true));
	}

	// the raid of the difficulty for the player's level becomes the player's; the reply is its list
	public void RaidPersonalRegister(int difficulty)
	{
		SendRaidRegister("raid_personal_register", difficulty, false);
	}

	public void RaidClanRegister(int difficulty)
	{
		SendRaidRegister("raid_clan_register", difficulty, true);
	}

	private void SendRaidRegister(string method, int difficulty, bool clan)
	{
		Send(method, new JsonObject { ["difficulty"] = difficulty }, data => ApplyRaidList(data, clan));
	}

	// a raid point is paid; the raid's NPCs in waves of RaidUnitPerCount become the enemy team and the battle begins
	// (RaidController.StartFight has put the members in their order before)
	public void RaidPersonalFight()
	{
		SendRaidFight("raid_personal_fight", false);
	}

	public void RaidClanFight()
	{
		SendRaidFight("raid_clan_fight", true);
	}

	private void SendRaidFight(string method, bool clan)
	{
		Send(method, null, data =>
		{
			// The points are set from the reply before the fight starts.
			SetRaidPoints(data, clan);
			OnlineBuffer.Instance.RaidUnitPerCount = StaticParser.I(data, "unit_per_count");
			OnlineBuffer.Instance.LoadNPCHeroes(StaticParser.ParseRows(data, "npc", StaticParser.ParseNPC), true);
			RaidController.Instance.ToFight();
		});
	}

	// the raid fight's damage: the reply brings the reward in the user data and the raid's list
	private void SendRaidFinish(string method, int damage, bool clan)
	{
		Send(method, new JsonObject { ["damage"] = damage }, data =>
		{
			ApplyUser(data, 1);
			ApplyRaidList(data, clan);
		});
	}

	// The raid (RaidID 0: none) and its other members with their teams, refilled in place (the raid panels keep
	// the dictionaries), and the points; then the raid's event.
	private void ApplyRaidList(JsonNode data, bool clan)
	{
		OnlineBuffer buffer = OnlineBuffer.Instance;
		(clan ? buffer.CurrentClanRaid : buffer.CurrentPersonalRaid).RaidID = StaticParser.I(data, "raid_id");
		Dictionary<int, PersonalRaidUser> members = clan ? buffer.RaidsClanMembers : buffer.RaidsPersonalMembers;
		members.Clear();
		foreach (JsonNode m in StaticParser.Rows(data, "members"))
		{
			PersonalRaidUser member = new PersonalRaidUser();
			member.setUser(new RushUser { UserID = StaticParser.I(m, "user_id"), UserName = StaticParser.S(m, "name"), ClanName = StaticParser.S(m, "clan_name"), Level = StaticParser.I(m, "level") });
			member.SetAllUnits(StaticParser.ParseRows(m, "heroes", ParseHero));
			members[member.User.UserID] = member;
		}
		SetRaidPoints(data, clan);
		Action update = clan ? OnClanRaidUpdate : OnPersonalRaidUpdate;
		if (update != null)
		{
			update();
		}
	}

	private static void SetRaidPoints(JsonNode data, bool clan)
	{
		if (clan)
		{
			OnlineBuffer.Instance.CurrentUserData.clanRaidPoints = StaticParser.I(data, "points");
		}
		else
		{
			OnlineBuffer.Instance.CurrentUserData.personalRaidPoints = StaticParser.I(data, "points");
		}
	}

	// A victim for the search's gold (skip: another one, for the change price): the enemy with all its heroes, their
	// worn items and its battle science for the Rush battle, shown by the rush window; none found: the message.
	public void RushSearch(bool skip)
	{
		Send("rush_search", new JsonObject { ["skip"] = skip }, data =>
		{
			JsonNode enemy = data["enemy"];
			// With no victim, nothing is applied, not even the price, and only the message shows.
			if (enemy == null)
			{
				Interface.Instance.ShowRushNotVictimFound();
				return;
			}
			ApplyEnemy(data);
			ApplyEnemyItems(data["items"]);
			ApplyEnemyScience(data["science"]);
			// the search's price paid
			ApplyResources(data);
			RushController.Instance.ShowVictim(StaticParser.I(enemy, "level"), StaticParser.I(enemy, "gold"));
		});
	}

	// the player's rush fights (made and suffered), newest first, into the rush history
	public void RushHistoryGet()
	{
		Send("rush_history", null, data => RushController.Instance.SetHistory(data["fights"]));
	}

	// a leaderboard (teamstats, trophies or teamlevel) as the JSON array RatingWindow reads
	public void RatingUsersGet(string board, bool first)
	{
		Send("rating", new JsonObject { ["board"] = board }, data => RatingWindow.Instance.getUsers(StaticParser.Simple(data, "users")));
	}

	public void RushRatingsGet(string board)
	{
		Send("rush_rating", null, data => RushRatingWindow.Instance.getUsers(StaticParser.Simple(data, "users")));
	}

	#endregion

	// another player's profile into OnlineBuffer.ProfileData (public figures and team), then OnProfileLoaded
	public void RequestProfile(int playerId)
	{
		Send("profile", new JsonObject { ["player_id"] = playerId }, data =>
		{
			// A fresh UserData is used, so fields the reply lacks keep their defaults, never the
			// player's own values.
			UserData profile = new UserData();
			ReadUserData(profile, data["user"]);
			profile.HeroesList.AddRange(StaticParser.ParseRows(data, "heroes", ParseHero));
			OnlineBuffer.Instance.ProfileData = profile;
			if (OnlineBuffer.OnProfileLoaded != null)
			{
				OnlineBuffer.OnProfileLoaded();
			}
		});
	}

	// a finished tutorial step or tutorial: kept at once (so it is not started again) and recorded by the server
	public void SetTutorialStep(int tutorialId)
	{
		// The step is recorded before the reply arrives. AddTutorials only adds, so this entry
		// stays even if the reply lacks it.
		OnlineBuffer.Instance.MyTutorials[tutorialId] = tutorialId;
		Send("set_tutorial", new JsonObject { ["tutorial_id"] = tutorialId }, AddTutorials);
	}

	// the finished tutorials of a reply into MyTutorials
	private static void AddTutorials(JsonNode data)
	{
		foreach (JsonNode t in data["tutorials"].AsArray())
		{
			OnlineBuffer.Instance.MyTutorials[(int)t] = (int)t;
		}
	}

	// the special offers still open for the player, then the offer's button (Stock)
	private void RequestStock()
	{
		Send("stock", null, data =>
		{
			OnlineBuffer.Instance.StockInfo.Clear();
			foreach (JsonNode id in data["stocks"].AsArray())
			{
				OnlineBuffer.Instance.StockInfo.Add(new stockInfo { stockId = (int)id });
			}
			int count = OnlineBuffer.Instance.StockInfo.Count;
			// LastStock is the last offer in the reply's order. With no offers, LastStock is null
			// and StockAvaliable is false.
			OnlineBuffer.Instance.LastStock = count > 0 ? OnlineBuffer.Instance.StockInfo[count - 1] : null;
			OnlineBuffer.StockAvaliable = count > 0;
			Stock.Instance.UpdateStock();
		});
	}

	// the store was paid for the product: the server adds its goods
	public void BuyProduct(string packageName)
	{
		Send("buy_product", new JsonObject { ["product_id"] = packageName }, data => ApplyUser(data, 1));
	}

	public void SetFractionID(int fractionId)
	{
		// The faction set is the one the reply names, not the argument.
		Send("set_faction", new JsonObject { ["faction_id"] = fractionId }, data => OnlineBuffer.Instance.CurrentUserData.faction_id = (int)data["faction_id"]);
	}

	// the account's player (first) and the device's player (second) in the account choice window
	private void ShowAccounts()
	{
		SelectGameUser select = Interface.Instance.UserChooseWindow.GetComponent<SelectGameUser>();
		JsonArray accounts = LoginAccounts.AsArray();
		for (int i = 0; i < accounts.Count; i++)
		{
			JsonNode a = accounts[i];
			// i == 1 marks the second row, the device's player.
			select.SetData(i == 1, StaticParser.I(a, "heroes"), StaticParser.I(a, "id"), StaticParser.S(a, "name"), StaticParser.I(a, "sieges"), StaticParser.I(a, "level"), StaticParser.I(a, "gold"), StaticParser.I(a, "gems"));
		}
		Interface.Instance.UserAccountChooseWindow(true);
	}

	// the device plays the signed-in account's player from now on: the login starts again with it
	public void setNewAccount()
	{
		Send("set_new_account", new JsonObject { ["account_id"] = Social.localUser.id }, data =>
		{
			LoginAccounts = null;
			Interface.Instance.RestartGame();
		});
	}

	// the device's player keeps playing and the signed-in account becomes its own
	public void savePrevAccount()
	{
		Send("save_prev_account", new JsonObject { ["account_id"] = Social.localUser.id }, data => LoginAccounts = null);
	}

	#endregion
}
