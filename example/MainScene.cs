// The main scene of the game, as the Unity scene file would hold it: the root objects in the order that makes
// them work, and what the engine's scene loading can't give on its own (components that the code finds only
// with GetComponent, prefabs with their parts, array elements that the code indexes).
// Everything else (unset references, closed windows, blank sprites) the engine's BuildScene fills in.
// One method per area; a job that needs more of the scene adds it in its area.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	public static class MainScene
	{
		// Loads the main scene (the start does it once; the tests after Engine.Reset).
		public static void Load()
		{
			Engine.BuildScene(Build);
		}

		public static void Build()
		{
			Controllers();
			Sound();
			StorageContent();
			MapObjects();
			InterfaceObjects();
			Panels();
			// the client of the server last: its Start begins the login once everything above has started
			Root<ServerController>();
		}

		// ---- areas ----

		// The game's controllers. Awake and Start run in this order.
		static void Controllers()
		{
			// SoundController.Start sets the music source that MainController.Start fades in
			Root<SoundController>();
			Root<BalanceController>();
			Root<Storage>();
			Root<TextController>();
			Root<OnlineBuffer>();
			Root<WorldController>();
			Root<StaticContent>();
			Root<TutorialController>();
			Root<TutorialEngine>();
			Root<AdditionalTutor>();
			Root<BuildingTutorial>();
			Root<KingMoneyTutor>();
			Root<TrainingController>();
			Root<LeagueController>();
			Root<ClanController>();
			Root<ClanWarController>();
			Root<QuestController>();
			Root<ScienceController>();
			Root<ShopController>();
			Root<RushController>();
			Root<InAppStoreBazaar>();
			Root<AdsController>();
			Root<ChatControllerNew>();
			Root<ChatMover>();
			Root<GatePanel>();
			Root<BattleController>();
			Root<LoaderController>();
			Root<Interface>();
			Root<ManagePanel>();
			Root<HeroPanel>();
			Root<MainStatusPanel>();
			Root<InventoryItems>();
			Root<UIDRAGGER>();
			Root<LockController>();
			Root<Player>();
			Root<MapController>().gameObject.AddComponent<PinchZoom>();
			Root<MainController>();
		}

		static void Sound()
		{
			SoundController sound = Find<SoundController>();
			sound.WorldMusic = Part(sound.gameObject, "WorldMusic", typeof(AudioSource));
		}

		// Storage: the icons that the jobs index (id - 1), the map's city prefabs by city type.
		static void StorageContent()
		{
			Storage storage = Find<Storage>();
			storage.Profiles = Sprites("Flag", 10);
			storage.HeroMiniIcons = Sprites("HeroIcon", 6);
			storage.LeagueIcons = Sprites("League", 6);
			storage.CountryIcons = Sprites("Country", 14);
			storage.IslandIcons = Sprites("Island.", 2, 1);
			storage.QuestGroupIcons = Sprites("QuestGroup", 4);
			storage.TaskIcons = Sprites("Task", 4);
			// city types 1..6: a Building with its circle (CityCircle on RootObject) and its tax bag
			storage.CityPrefabs = new GameObject[6];
			for (int type = 1; type <= 6; type++)
			{
				Building city = Prefab<Building>("City" + type);
				city.BuildingType = type;
				city.RootObject = Part(city.gameObject, "RootObject", typeof(SpriteRenderer), typeof(CityCircle));
				city.RootObject.SetActive(true);
				city.RootObject.GetComponent<SpriteRenderer>().material = new Material();
				city.BagIcon = Part(city.gameObject, "BagIcon");
				storage.CityPrefabs[type - 1] = city.gameObject;
			}
		}

		// MapController: the hex prefabs by hex type (their names are the types: 0 plain land, 51 water),
		// the scroll view of the map.
		static void MapObjects()
		{
			MapController map = Find<MapController>();
			map.HexesList = new List<GameObject>();
			foreach (int type in new[] { 0, 1, 2, 3, 51 })
			{
				GameObject hex = new GameObject(type.ToString());
				hex.AddComponent<SpriteRenderer>();
				hex.SetActive(false);
				map.HexesList.Add(hex);
			}
			map.ImageHexList = new List<GameObject>(map.HexesList);
			map.MapScroll = Part(map.gameObject, "MapScroll", typeof(ScrollRect)).GetComponent<ScrollRect>();
			map.MapScroll.gameObject.SetActive(true);
			map.ScrollObject = Part(map.MapScroll.gameObject, "ScrollObject");
			map.ScrollObject.SetActive(true);
			map.MapImage = Part(map.ScrollObject, "MapImage");
			map.MapImage.SetActive(true);
			map.MapRootObject = map.MapImage.transform;
			map.CloudRootObject = Part(map.ScrollObject, "Clouds").transform;
			map.CloudRootObject.gameObject.SetActive(true);
			map.CloudList = new List<GameObject> { Part(map.gameObject, "Cloud") };
		}

		// Interface: the overlay shown during the login, the windows (each with the CanvasGroup that
		// EnableWindow fades in, and the component that the code gets from it).
		static void InterfaceObjects()
		{
			Interface ui = Find<Interface>();
			ui.OnlineLoadingScreen = Window("OnlineLoadingScreen");
			ui.RestartWindow = Window("RestartWindow");
		}

		// HeroPanel (the team bar): the hero card prefab it fills.
		static void Panels()
		{
			HeroPanel panel = Find<HeroPanel>();
			panel.HeroPanelRect = (RectTransform)new GameObject("HeroPanelRect").transform;
			panel.CardPrefab = HeroCardPrefab();
		}

		// ---- prefabs ----

		// A card of the team bar: its states, flag and profile are its own parts.
		public static GameObject HeroCardPrefab()
		{
			HeroCard card = Prefab<HeroCard>("HeroCard");
			card.gameObject.AddComponent<CanvasGroup>();
			card.StatusFlag = Part(card.gameObject, "StatusFlag", typeof(Image), typeof(GradientRunner));
			Parts(card, typeof(HeroProfile));
			return card.gameObject;
		}

		// ---- helpers ----

		// A root object of the scene carrying one script.
		public static T Root<T>() where T : Component
		{
			return new GameObject(typeof(T).Name).AddComponent<T>();
		}

		// The scene's object carrying the script (made before by Root).
		public static T Find<T>() where T : Component
		{
			foreach (T found in UnityEngine.Object.FindObjectsOfType<T>())
			{
				return found;
			}
			throw new InvalidOperationException(typeof(T).Name + " is not in the scene yet");
		}

		// A prefab asset: an inactive object with its script (Instantiate gives active copies).
		public static T Prefab<T>(string name) where T : Component
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go.AddComponent<T>();
		}

		// A part of an object: an inactive child (as a closed window or hidden state) with the given components.
		public static GameObject Part(GameObject parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			foreach (Type t in components)
			{
				go.AddComponent(t);
			}
			go.SetActive(false);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		// A closed window: an inactive object with the CanvasGroup that Interface fades, and its components.
		public static GameObject Window(string name, params Type[] components)
		{
			GameObject go = Part(Find<Interface>().gameObject, name, components);
			go.AddComponent<CanvasGroup>();
			return go;
		}

		// Gives a prefab's script its own parts: each unset GameObject field, each engine component field
		// (Text, Image...) and each field of the listed script types becomes a child of the prefab, so that every
		// copy made by Instantiate has its own.
		public static void Parts(Component script, params Type[] scripts)
		{
			foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(script) is UnityEngine.Object o && o)
				{
					continue;
				}
				Type t = f.FieldType;
				if (t == typeof(GameObject))
				{
					f.SetValue(script, Part(script.gameObject, f.Name));
				}
				else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
					&& (t.Assembly == typeof(GameObject).Assembly || Array.IndexOf(scripts, t) >= 0))
				{
					GameObject part = Part(script.gameObject, f.Name, t);
					part.SetActive(true);
					f.SetValue(script, typeof(Transform).IsAssignableFrom(t) ? part.transform : part.GetComponent(t));
				}
			}
		}

		// Sprites named name + number, for ids first.. (first + count - 1).
		public static Sprite[] Sprites(string name, int count, int first = 1)
		{
			Sprite[] sprites = new Sprite[count];
			for (int i = 0; i < count; i++)
			{
				sprites[i] = new Sprite { name = name + (first + i) };
			}
			return sprites;
		}
	}
}
