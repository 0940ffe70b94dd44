// Stand-in game server: HTTP on 127.0.0.1, every user kept in memory, static tables and texts from Data/*.json.
// Protocol: POST /<method> with a JSON object (the client adds "user_id"); the reply is a JSON object with
// "server_time" (unix seconds) and the data that the request changed, or {"error": "..."}.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		public readonly string DataDir;
		public JsonObject Static;
		public JsonObject World;
		public JsonObject Texts;
		public readonly Dictionary<string, User> UsersByDevice = new Dictionary<string, User>();
		public readonly Dictionary<int, User> Users = new Dictionary<int, User>();
		// seconds added to the real clock (a test may move time on)
		public long TimeShift;
		// the last server id of an item copy (Items.Give)
		public int LastItemId;

		private HttpListener Listener;
		private Thread Loop;
		private readonly object Gate = new object();
		public readonly Dictionary<string, Func<User, JsonObject, JsonObject>> Methods;
		// what each area of the game keeps on this server, by the type of its state (made at the first use)
		private readonly ConcurrentDictionary<Type, object> AreaStates = new ConcurrentDictionary<Type, object>();

		public Server(string dataDir = null)
		{
			DataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "Data");
			Static = Load("static.json");
			World = Load("world.json");
			Texts = Load("texts.json");
			Methods = new Dictionary<string, Func<User, JsonObject, JsonObject>>
			{
				{ "static", (u, a) => (JsonObject)Static.DeepClone() },
				{ "texts", TextsOf },
				{ "user", (u, a) => UserReply(u) },
				{ "map", (u, a) => Game.MapReply(this, u) },
				{ "ping", (u, a) => new JsonObject() },
				{ "log", Log },
				{ "set_faction", SetFaction },
				{ "set_language", SetLanguage },
			};
			// each area of the game (a static class with Register(Server)) adds its requests
			foreach (Type area in typeof(Server).Assembly.GetTypes())
			{
				System.Reflection.MethodInfo register = area.GetMethod("Register", new[] { typeof(Server) });
				if (register != null && register.IsStatic)
				{
					register.Invoke(null, new object[] { this });
				}
			}
		}

		private JsonObject Load(string name)
		{
			return (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, name)));
		}

		public T AreaState<T>() where T : new()
		{
			return (T)AreaStates.GetOrAdd(typeof(T), t => new T());
		}

		public long Now()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + TimeShift;
		}

		public void Start(int port)
		{
			Listener = new HttpListener();
			Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			Listener.Start();
			Loop = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			Loop.Start();
		}

		public void Stop()
		{
			if (Listener != null)
			{
				Listener.Close();
				Listener = null;
			}
		}

		private void Serve()
		{
			HttpListener listener = Listener;
			while (listener != null && listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		private void Handle(HttpListenerContext ctx)
		{
			JsonObject reply;
			try
			{
				string method = ctx.Request.Url.AbsolutePath.Trim('/');
				string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
				JsonObject args = string.IsNullOrWhiteSpace(body) ? new JsonObject() : (JsonObject)JsonNode.Parse(body);
				lock (Gate)
				{
					reply = Dispatch(method, args);
				}
			}
			catch (Exception ex)
			{
				reply = Error(ex.Message);
			}
			reply["server_time"] = Now();
			byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
			try
			{
				ctx.Response.ContentType = "application/json";
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
			catch (Exception)
			{
				// the server was stopped or the client went away
			}
		}

		public static JsonObject Error(string text)
		{
			return new JsonObject { ["error"] = text };
		}

		public JsonObject Dispatch(string method, JsonObject args)
		{
			if (method == "login")
			{
				return Accounts.OnLogin(this, Login((string)args["device_id"]), args);
			}
			Func<User, JsonObject, JsonObject> handler;
			if (!Methods.TryGetValue(method, out handler))
			{
				return Error("unknown method " + method);
			}
			User user;
			int id = Game.I(args, "user_id");
			if (!Users.TryGetValue(id, out user))
			{
				return Error("unknown user " + id);
			}
			return handler(user, args);
		}

		// a device logs in: the same device gets the same user, a new one gets a new player
		private JsonObject Login(string deviceId)
		{
			if (string.IsNullOrEmpty(deviceId))
			{
				return Error("no device id");
			}
			User user;
			bool isNew = false;
			if (!UsersByDevice.TryGetValue(deviceId, out user))
			{
				user = Game.NewUser(this, Users.Count + 1, deviceId);
				UsersByDevice.Add(deviceId, user);
				Users.Add(user.Id, user);
				isNew = true;
			}
			user.Data["last_login_timestamp"] = Now();
			return new JsonObject { ["user_id"] = user.Id, ["new_user"] = isNew, ["language"] = user.Language };
		}

		private JsonObject TextsOf(User user, JsonObject args)
		{
			int language = args["language"] != null ? Game.I(args, "language") : user.Language;
			JsonNode texts = Texts[language.ToString()] ?? Texts[user.Language.ToString()];
			return new JsonObject { ["language"] = language, ["texts"] = texts.DeepClone() };
		}

		public JsonObject UserReply(User user)
		{
			return new JsonObject { ["user"] = user.Data.DeepClone(), ["heroes"] = user.Heroes.DeepClone(), ["tutorials"] = user.Tutorials.DeepClone(), ["items"] = user.Items.DeepClone(), ["science_quests"] = ScienceQuests.Reply(this, user) };
		}

		private JsonObject Log(User user, JsonObject args)
		{
			Console.WriteLine("client log [" + user.Id + "] " + Game.I(args, "type") + ": " + (string)args["message"]);
			return new JsonObject();
		}

		private JsonObject SetFaction(User user, JsonObject args)
		{
			user.Data["faction_id"] = Game.I(args, "faction_id");
			return new JsonObject { ["faction_id"] = Game.I(args, "faction_id") };
		}

		private JsonObject SetLanguage(User user, JsonObject args)
		{
			int language = Game.I(args, "language");
			if (Texts[language.ToString()] == null)
			{
				return Error("no texts for language " + language);
			}
			user.Language = language;
			return TextsOf(user, args);
		}
	}

	// a player as the server keeps it: Data is the user data the client receives
	public class User
	{
		public int Id;
		public string DeviceId;
		public int Language = 2;
		public int LastHeroId;
		public JsonObject Data = new JsonObject();
		public JsonArray Heroes = new JsonArray();
		// city id -> {user_city_id, owned}
		public Dictionary<int, JsonObject> Cities = new Dictionary<int, JsonObject>();
		public JsonArray Tutorials = new JsonArray();
		// buildings in the user's cities: {id, city_dynamic_id, type}
		public JsonArray Buildings = new JsonArray();
		// the user's item copies: {id (server id), item_id, hero_id (0 = not worn), hero_slot}
		public JsonArray Items = new JsonArray();
		// map events: {dynamic_id, event_id, type_id, data_id, generation_time, active}; LastEventId counts them
		public JsonArray Events = new JsonArray();
		public int LastEventId;
	}
}
