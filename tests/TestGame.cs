// What the tests share: the stand-in game server in the test process, and a fresh game loaded by the start's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using Example;
using UnityEngine;
using Xunit;

public sealed class TestGame : IDisposable
{
	public readonly GameServer.Server Server = new GameServer.Server();
	public readonly string Url;

	// starts the server on a free port
	public TestGame()
	{
		int port = FreePort();
		Url = "http://127.0.0.1:" + port + "/";
		Server.Start(port);
	}

	public void Dispose()
	{
		Server.Stop();
	}

	/// <summary>
	/// Binding port 0 lets the system pick a free port; the probe is stopped so the server can bind
	/// that port.
	/// </summary>
	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	// A fresh game (as a new process) loads the main scene and logs in with the device (null: a new device),
	// signed in to the game services with the account (null: signed out).
	public bool Login(string deviceId = null, string account = null)
	{
		Load(Url, deviceId, account);
		return Host.RunUntil(Host.LoggedIn, 20);
	}

	// A fresh game loads the main scene against the server's address; no frame runs yet.
	public static void Load(string url, string deviceId, string account = null)
	{
		Fresh();
		Host.Start(url, deviceId, account);
	}

	// A player the server makes before its first game, past the tutorial (every step of TutorialController, 1..29).
	public static GameServer.User NewUser(GameServer.Server server, string device)
	{
		server.Dispatch("login", new JsonObject { ["device_id"] = device });
		GameServer.User user = server.UsersByDevice[device];
		for (int step = 1; step <= 29; step++)
		{
			user.Tutorials.Add(step);
		}
		return user;
	}

	// A fresh game logs in a new player past the tutorial, changed as the test needs before the login.
	public GameServer.User LogInNew(Action<GameServer.User> change = null)
	{
		Fresh();
		string device = Guid.NewGuid().ToString();
		GameServer.User user = NewUser(Server, device);
		// Runs after the server has made the user and before the login, so the game loads the
		// changed data.
		change?.Invoke(user);
		Assert.True(Login(device), "the login did not finish");
		return user;
	}

	// the user holds these cities (ids), as captured
	public static void Hold(GameServer.User user, params int[] cities)
	{
		foreach (int city in cities)
		{
			// The id is the city id plus 100, so city 10 gets user_city_id 110.
			user.Cities[city] = new JsonObject { ["user_city_id"] = 100 + city, ["owned"] = true };
		}
	}

	// the heroes' three stats (60: far above the enemies of the first cities, quests and leagues, so their battles are won)
	public static void Strong(GameServer.User user, int stat = 60)
	{
		foreach (JsonNode hero in user.Heroes)
		{
			foreach (string name in new[] { "strength", "agility", "intellect" })
			{
				hero[name] = stat;
			}
		}
	}

	// what another client of the same server asks (the setup of a test)
	public static JsonObject Ask(GameServer.Server server, GameServer.User user, string method, JsonObject args = null)
	{
		// The given args object itself gets user_id.
		args = args ?? new JsonObject();
		args["user_id"] = user.Id;
		return server.Dispatch(method, args);
	}

	// The component's object destroyed (as a scene reload does): after the frame no static event (each read anew) calls it
	public static void Released(Component part, params Func<Delegate>[] events)
	{
		UnityEngine.Object.Destroy(part.gameObject);
		// Destroy takes effect at the end of a frame, so one step must run before the events are
		// checked.
		Engine.Step();
		foreach (Func<Delegate> e in events)
		{
			// An event with no handlers (null) counts as empty. Only handlers whose target is this
			// component match, so static handlers are never counted.
			Assert.DoesNotContain(e()?.GetInvocationList() ?? new Delegate[0], d => ReferenceEquals(d.Target, part));
		}
	}

	public static bool Wait(Func<bool> condition, double seconds = 20)
	{
		return Host.RunUntil(condition, seconds);
	}

	public static bool BattleStarted()
	{
		return Host.RunUntil(() => (bool)FightController.FightStarted, 10);
	}

	public static bool BackOnTheMap()
	{
		return Host.RunUntil(() => !MainController.InBattle && FightController.Instance == null && !GatePanel.Instance.IsAnimating, 20);
	}

	// The game as a new process finds it: no objects (Engine.Reset), the game's static fields at their first values.
	public static void Fresh()
	{
		Engine.Reset();
		GameStatics.Restore();
	}
}

// The static fields of the game's classes, kept as the process first had them and put back for each test
// (the events lose the scripts of the scenes before, the loading step goes back to 0, ...).
static class GameStatics
{
	/// <summary>
	/// Taken on the first use of this class, so it holds the values the statics have at the first
	/// Fresh call.
	/// </summary>
	static readonly List<KeyValuePair<FieldInfo, object>> first = Snapshot();

	static List<KeyValuePair<FieldInfo, object>> Snapshot()
	{
		List<KeyValuePair<FieldInfo, object>> list = new List<KeyValuePair<FieldInfo, object>>();
		foreach (Type t in typeof(MainController).Assembly.GetTypes())
		{
			// Open generic types are skipped, since their static fields cannot be read.
			if (t.ContainsGenericParameters || t.Name.Contains("<"))
			{
				continue;
			}
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Const fields cannot be set, and readonly fields are not put back.
				if (f.IsLiteral || f.IsInitOnly || f.Name.Contains("<"))
				{
					continue;
				}
				object v = f.GetValue(null);
				// Stored as a copy, so later changes through the live field do not reach the
				// snapshot.
				list.Add(new KeyValuePair<FieldInfo, object>(f, Fresh(v)));
			}
		}
		return list;
	}

	public static void Restore()
	{
		foreach (KeyValuePair<FieldInfo, object> pair in first)
		{
			// Copied again on each restore, so the snapshot stays as first taken.
			pair.Key.SetValue(null, Fresh(pair.Value));
		}
	}

	// a collection or array anew, so that what a test put in it goes; any other value as it was
	static object Fresh(object v)
	{
		if (v is Array a)
		{
			// A shallow copy: the elements are shared.
			return a.Clone();
		}
		// Only collections with a parameterless constructor are copied; any other is returned as
		// is and shared between tests. The items are not copied.
		if ((v is IList || v is IDictionary) && v.GetType().GetConstructor(Type.EmptyTypes) != null)
		{
			object copy = Activator.CreateInstance(v.GetType());
			if (v is IDictionary d)
			{
				foreach (DictionaryEntry e in d) ((IDictionary)copy).Add(e.Key, e.Value);
			}
			else
			{
				foreach (object item in (IList)v) ((IList)copy).Add(item);
			}
			return copy;
		}
		return v;
	}
}
