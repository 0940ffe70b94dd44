using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using UnityEngine;

// The client of the game server: every request goes as JSON over HTTP (POST ServerURL + "/" + method),
// the reply is queued and applied on the main thread in Update, then the event its callers wait for is raised.
public class ServerController : MonoBehaviour
{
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

	private static readonly HttpClient Http = new HttpClient();

	// a reply (or a failure) waiting for the main thread
	private class Reply
	{
		public string Method;
		public JsonNode Data;
		public string Error;
		public bool Unreachable;
		public Action<JsonNode> Apply;
	}

	private readonly ConcurrentQueue<Reply> Replies = new ConcurrentQueue<Reply>();
	private LoginState State = LoginState.None;

	void Awake()
	{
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
		while (Replies.TryDequeue(out reply))
		{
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
			if (reply.Error != null)
			{
				Debug.Log("Server error (" + reply.Method + "): " + reply.Error);
				continue;
			}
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
		args["user_id"] = UserID;
		string body = args.ToJsonString();
		string url = ServerURL.TrimEnd('/') + "/" + method;
		Reply reply = new Reply { Method = method, Apply = apply };
		try
		{
			Http.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json")).ContinueWith(task =>
			{
				try
				{
					HttpResponseMessage response = task.Result;
					string text = response.Content.ReadAsStringAsync().Result;
					if (!response.IsSuccessStatusCode)
					{
						reply.Unreachable = true;
						reply.Error = (int)response.StatusCode + " " + text;
					}
					else
					{
						reply.Data = JsonNode.Parse(text);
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
			});
		}
		catch (Exception ex)
		{
			reply.Unreachable = true;
			reply.Error = ex.GetBaseException().Message;
			Replies.Enqueue(reply);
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
		if (string.IsNullOrEmpty(DeviceID))
		{
			DeviceID = Guid.NewGuid().ToString();
		}
		State = LoginState.Connecting;
		LoaderController.LoadingStep = 1;
		JsonObject args = new JsonObject();
		args["device_id"] = DeviceID;
		Send("login", args, ApplyLogin);
	}

	private void ApplyLogin(JsonNode data)
	{
		UserID = (int)data["user_id"];
		LoaderController.UserServiceID = DeviceID;
		LoaderController.LoadingStep = 2;
		if (MainController.CurrentLanguage <= 0)
		{
			MainController.CurrentLanguage = (int)data["language"];
		}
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
		StockData.Clear();
		foreach (JsonNode r in StaticParser.Rows(data, "stocks"))
		{
			StockData.Add(new stockData { id = StaticParser.I(r, "id"), duration = StaticParser.I(r, "duration"), heroLevel = StaticParser.I(r, "hero_level") });
		}
		StaticLoaded = true;
		if (OnStaticLoaded != null)
		{
			OnStaticLoaded();
		}
		RequestTexts();
	}

	private void RequestTexts()
	{
		JsonObject args = new JsonObject();
		args["language"] = MainController.CurrentLanguage;
		Send("texts", args, ApplyLoginTexts);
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
		ApplyUser(data, 0);
		staticParser.StartParseRush();
		LoaderController.LoadingStep = 12;
		State = LoginState.Map;
		Send("map", null, ApplyLoginMap);
	}

	// the user data: into OnlineBuffer.CurrentUserData (the object Player.MyData points to), then Player.LoadStats
	private void ApplyUser(JsonNode data, int status)
	{
		UserData user = OnlineBuffer.Instance.CurrentUserData;
		JsonNode u = data["user"];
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
		if (data["heroes"] != null)
		{
			user.HeroesList.Clear();
			foreach (JsonNode h in StaticParser.Rows(data, "heroes"))
			{
				user.HeroesList.Add(ParseHero(h));
			}
		}
		if (data["tutorials"] != null)
		{
			OnlineBuffer.Instance.MyTutorials.Clear();
			foreach (JsonNode t in data["tutorials"].AsArray())
			{
				OnlineBuffer.Instance.MyTutorials[(int)t] = (int)t;
			}
		}
		LoaderController.LoadingStep = 11;
		if (OnlineBuffer.OnUserDataUpdate != null)
		{
			OnlineBuffer.OnUserDataUpdate(status);
		}
		if (OnUserModelUpdate != null)
		{
			OnUserModelUpdate();
		}
		if (OnTeamChange != null)
		{
			OnTeamChange();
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

	private void ApplyLoginMap(JsonNode data)
	{
		ApplyMap(data);
		LoaderController.LoadingStep = 17;
		State = LoginState.Loaded;
		LoaderController.LoadingStep = LoaderController.MaxSteps;
		if (OnLoginFinished != null)
		{
			OnLoginFinished();
		}
	}

	// the islands and the player's cities: the world is filled, the hex grid built, then the map shows the cities
	private void ApplyMap(JsonNode data)
	{
		Storage storage = Storage.Instance;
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
		// the buildings in the player's cities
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
		LoaderController.LoadingStep = 14;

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

	#region --- Requests of later jobs ---

	public void Ping()
	{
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
		JsonObject args = new JsonObject();
		args["type"] = type;
		args["message"] = message;
		Send("log", args, null);
	}

	public void ChangeLocalization(int lang)
	{
		JsonObject args = new JsonObject();
		args["language"] = lang;
		Send("set_language", args, data =>
		{
			ApplyTexts(data);
			if (OnLanguageChange != null)
			{
				OnLanguageChange();
			}
		});
	}

	public void SetIsland(int islandId)
	{
		throw new NotImplementedException();
	}

	public void GetSiegeEnemy(int eventDataId)
	{
		throw new NotImplementedException();
	}

	public void ToTeam(int heroId)
	{
		throw new NotImplementedException();
	}

	public void FromTeam(int heroId)
	{
		throw new NotImplementedException();
	}

	public void BuyTeamSlot()
	{
		throw new NotImplementedException();
	}

	public void StartPremiumPurchase(int id)
	{
		throw new NotImplementedException();
	}

	public void HireStart(int locationId)
	{
		throw new NotImplementedException();
	}

	public void FinishCityCapture(int userCityId, int result, int primStat)
	{
		throw new NotImplementedException();
	}

	public void FinishRevolt(int dynamicId)
	{
		throw new NotImplementedException();
	}

	public void FinishQuest(int dynamicId, int result)
	{
		throw new NotImplementedException();
	}

	public void FinishSiege(int dynamicId, int result)
	{
		throw new NotImplementedException();
	}

	public void RaidPersonalFinish(int damage)
	{
		throw new NotImplementedException();
	}

	public void RaidClanFinish(int damage)
	{
		throw new NotImplementedException();
	}

	public void FinishLeagueFight(int enemyUserId, int result)
	{
		throw new NotImplementedException();
	}

	public void FinishClanFight(int enemyUserId, int result)
	{
		throw new NotImplementedException();
	}

	public void FinishRushFight(int enemyUserId, int stars, float percent)
	{
		throw new NotImplementedException();
	}

	public void RequestItemChest(int chestType)
	{
		throw new NotImplementedException();
	}

	public void RequestItemCraft(int resultItemId)
	{
		throw new NotImplementedException();
	}

	public void BuyQuestPoints()
	{
		throw new NotImplementedException();
	}

	public void JoinTournament()
	{
		throw new NotImplementedException();
	}

	public void UpdateTournament()
	{
		throw new NotImplementedException();
	}

	public void SearchLeagueFight()
	{
		throw new NotImplementedException();
	}

	public void FinishTournament()
	{
		throw new NotImplementedException();
	}

	public void ClanSearch(string name, int levelMin, int levelMax, int gloryMin, int gloryMax, int membersMin, int membersMax, int joinType, int glory, int countryCode)
	{
		throw new NotImplementedException();
	}

	public void ClanList()
	{
		throw new NotImplementedException();
	}

	public void GetClanMembers(int clanId)
	{
		throw new NotImplementedException();
	}

	public void ClanJoin(int clanId)
	{
		throw new NotImplementedException();
	}

	public void ClanSendRequest(int clanId)
	{
		throw new NotImplementedException();
	}

	public void CreateClan(string name, string description, int joinType, int minGlory, int country)
	{
		throw new NotImplementedException();
	}

	public void EditClan(string name, string description, int joinType, int minGlory, int country)
	{
		throw new NotImplementedException();
	}

	public void KickClanMember(int dynamicId)
	{
		throw new NotImplementedException();
	}

	public void DemoteClanMember(int dynamicId)
	{
		throw new NotImplementedException();
	}

	public void PromoteClanMember(int dynamicId)
	{
		throw new NotImplementedException();
	}

	public void ClanLeave()
	{
		throw new NotImplementedException();
	}

	public void UpdateClanWar()
	{
		throw new NotImplementedException();
	}

	public void SearchClanWarFight()
	{
		throw new NotImplementedException();
	}

	public void GetRaidPersonalList()
	{
		throw new NotImplementedException();
	}

	public void GetRaidClanList()
	{
		throw new NotImplementedException();
	}

	public void RaidPersonalRegister(int difficulty)
	{
		throw new NotImplementedException();
	}

	public void RaidClanRegister(int difficulty)
	{
		throw new NotImplementedException();
	}

	public void RaidPersonalFight()
	{
		throw new NotImplementedException();
	}

	public void RaidClanFight()
	{
		throw new NotImplementedException();
	}

	public void RatingUsersGet(string board, bool first)
	{
		throw new NotImplementedException();
	}

	public void RushRatingsGet(string board)
	{
		throw new NotImplementedException();
	}

	public void RequestProfile(int playerId)
	{
		throw new NotImplementedException();
	}

	public void SetTutorialStep(int tutorialId)
	{
		throw new NotImplementedException();
	}

	public void SetFractionID(int fractionId)
	{
		JsonObject args = new JsonObject();
		args["faction_id"] = fractionId;
		Send("set_faction", args, data => OnlineBuffer.Instance.CurrentUserData.faction_id = (int)data["faction_id"]);
	}

	public void HeroLevelUp(int heroId)
	{
		throw new NotImplementedException();
	}

	public void setNewAccount()
	{
		throw new NotImplementedException();
	}

	public void savePrevAccount()
	{
		throw new NotImplementedException();
	}

	#endregion
}
