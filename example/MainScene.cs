// The main scene of the game, as the Unity scene file would hold it: the root objects in the order that makes
// them work, and what the engine's scene loading can't give on its own (components that the code finds only
// with GetComponent, prefabs with their parts, array elements that the code indexes).
// Everything else (unset references, closed windows, blank sprites) the engine's BuildScene fills in.
// One method per area.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// Builds the main scene's objects. Each area reaches earlier objects through Find, which
	/// throws when an object isn't made yet, so the order of Build follows what each area needs.
	/// </summary>
	public static class MainScene
	{
		// Loads the main scene (the start does it once; the tests after Engine.Reset).
		public static void Load()
		{
			Engine.BuildScene(Build);
		}

		public static void Build()
		{
			// Controllers runs first because every later area uses Find on the controllers'
			// objects.
			Controllers();
			Sound();
			StorageContent();
			Units();
			MapObjects();
			// InterfaceObjects makes the windows, HireButton and LevelUpPrefab that the areas
			// below it use.
			InterfaceObjects();
			TaxesAndBuildings();
			// Panels makes HeroPanel.CardPrefab, which Heroes then extends, so Panels must run
			// before Heroes.
			Panels();
			Heroes();
			// Clans sets the rank icons only when the list is empty, and League does the same, so
			// either area works whichever of the two runs first.
			Clans();
			League();
			Items();
			ProfilesShopsSettings();
			ScienceQuests();
			// BattleWindows runs after StorageContent because it replaces Storage.Profiles with
			// the longer list of flags.
			BattleWindows();
			RaidsRushRating();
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
			// BattleInterface points the tutorial's canvas at the battle camera
			Root<TutorialEngine>().gameObject.AddComponent<Canvas>();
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
			// the game services, signed out (the clan and clan war buttons ask them)
			Root<GameServiceController>();
			Root<ChatControllerNew>();
			Root<ChatMover>();
			Root<GatePanel>().gameObject.AddComponent<Canvas>();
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
			// WorldMusic is a child left inactive, as Part makes it, and its AudioSource is
			// reached through WorldMusic.
			sound.WorldMusic = Part(sound.gameObject, "WorldMusic", typeof(AudioSource));
		}

		// Storage: the icons that the code indexes (id - 1), the map's city prefabs by city type.
		static void StorageContent()
		{
			Storage storage = Find<Storage>();
			// This makes Flag1..Flag10; BattleWindows later replaces the whole array.
			storage.Profiles = Sprites("Flag", 10);
			storage.HeroMiniIcons = Sprites("HeroIcon", 6);
			storage.LeagueIcons = Sprites("League", 6);
			storage.CountryIcons = Sprites("Country", 14);
			// The sprites are named Island.1 and Island.2.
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
				// Each city prefab's renderer gets a Material of its own rather than a shared one.
				city.RootObject.GetComponent<SpriteRenderer>().material = new Material();
				city.BagIcon = Part(city.gameObject, "BagIcon");
				// The index is type - 1, so City1 sits at 0 and City6 at 5.
				storage.CityPrefabs[type - 1] = city.gameObject;
			}
		}

		// Storage: the battle's unit prefabs, one per basic class 1..6 (its sub classes use it too), normal and gold.
		static void Units()
		{
			Storage storage = Find<Storage>();
			// There is one entry per basic class with SubClass 0, and its Normal and Gold prefabs
			// are separate objects.
			storage.BattleAnimations = new List<Storage.UnitAnimation>();
			for (int basicClass = 1; basicClass <= 6; basicClass++)
			{
				storage.BattleAnimations.Add(new Storage.UnitAnimation
				{
					BasicClass = basicClass,
					SubClass = 0,
					Normal = UnitPrefab("Unit" + basicClass, basicClass),
					Gold = UnitPrefab("GoldUnit" + basicClass, basicClass)
				});
			}
		}

		// The windows of the battles: the city window that starts one, the report of the last one with its card
		// prefab; the battle flags of the bandits and players (FractionTypes 11, 12) after the factions' ones.
		static void BattleWindows()
		{
			Interface ui = Find<Interface>();
			Parts(ui.CityCaptureWindow.AddComponent<CityWindow>());
			Parts(ui.EventWindow.AddComponent<BattleEventWindow>());
			ReportWindow report = ui.ReportWindow.GetComponent<ReportWindow>();
			report.PlayerCardPos = Part(report.gameObject, "PlayerCardPos").transform;
			report.PlayerCardPos.gameObject.SetActive(true);
			report.EnemyCardPos = Part(report.gameObject, "EnemyCardPos").transform;
			report.EnemyCardPos.gameObject.SetActive(true);
			ReportCard card = Prefab<ReportCard>("ReportCard");
			// ColorBar is not an engine type, so it has to be listed for its fields to get parts.
			Parts(card, typeof(ColorBar));
			report.CardPrefab = card.gameObject;
			// The count is (int)FractionTypes.Players: with Players at 12, as noted above, this
			// gives Flag1..Flag12, and fraction n takes index n - 1.
			Find<Storage>().Profiles = Sprites("Flag", (int)FractionTypes.Players);
		}

		// Raids, rush and the leaderboard: the raids window (RaidController with the personal and the clan panel,
		// each with a card per difficulty 1..3, its labels and the member card prefab; a member's team panel), the
		// battle panel that the raid fight marks; the card prefabs of the rush rating and of the leaderboard.
		static void RaidsRushRating()
		{
			Interface ui = Find<Interface>();
			RaidController raids = ui.RaidsWindow.AddComponent<RaidController>();
			raids.personalRaid = RaidPanel(ui.RaidsWindow, "PersonalRaid", false);
			raids.clanRaid = RaidPanel(ui.RaidsWindow, "ClanRaid", true);
			raids.usersList = Part(ui.RaidsWindow, "UsersList", typeof(UserPanelList)).GetComponent<UserPanelList>();
			Parts(raids.usersList);
			// Parts leaves array fields alone, so the eight hero icons HeroIcon1..HeroIcon8 are
			// made here, shown.
			raids.usersList.heroIcons = Children<Image>(raids.usersList.gameObject, "HeroIcon", 8);
			// The component is added only when it is absent, so the window never carries two
			// BattlePanel components.
			if (ui.BattlePanel.GetComponent<BattlePanel>() == null)
			{
				ui.BattlePanel.AddComponent<BattlePanel>();
			}

			RushRatingWindow rush = ui.RushRatingWindow.GetComponent<RushRatingWindow>();
			rush.CardPrefab = PrefabWithParts<RushRatingCard>("RushRatingCard");
			rush.Content = Active(Part(rush.gameObject, "Content")).transform;
			// a leaderboard row is a ListMember too: the list's press selects it, its profile opens from the selection
			GameObject row = PrefabWithParts<RatingCard>("RatingCard");
			// ListMember is added after Parts, so Parts gives parts only to RatingCard's fields.
			row.AddComponent<ListMember>();
			ScrollList(ui.RatingWindow.GetComponent<RatingWindow>(), row);
		}

		static RaidPanelController RaidPanel(GameObject window, string name, bool clan)
		{
			RaidPanelController panel = Active(Part(window, name, typeof(RaidPanelController))).GetComponent<RaidPanelController>();
			panel.isClanPanel = clan;
			// The panel holds three cards, RaidCard1..RaidCard3, for difficulties 1..3 at indexes
			// 0..2.
			panel.raidCards = new RaidCard[3];
			for (int i = 0; i < 3; i++)
			{
				panel.raidCards[i] = Active(Part(panel.gameObject, "RaidCard" + (i + 1), typeof(RaidCard))).GetComponent<RaidCard>();
				Parts(panel.raidCards[i]);
			}
			RaidMemberCard member = Prefab<RaidMemberCard>("RaidMemberCard");
			Parts(member);
			member.Stars = Children<Image>(member.gameObject, "Star", 6);
			panel.raidMemberCardPrefab = member.gameObject;
			panel.memberContainer = Active(Part(panel.gameObject, "Members")).transform;
			// the panel's labels (its private struct panelUI)
			FieldInfo field = typeof(RaidPanelController).GetField("panelUI", BindingFlags.Instance | BindingFlags.NonPublic);
			// GetField looks only at non-public fields, so a rename or a public panelUI makes
			// field null and this line throw. GetValue returns a boxed copy of the struct, which
			// the loop below changes in place.
			object labels = field.GetValue(panel);
			// GetFields() sees only the struct's public fields. A GameObject field gets an
			// inactive child; any other field gets a shown child carrying a component of its type.
			foreach (FieldInfo f in field.FieldType.GetFields())
			{
				f.SetValue(labels, f.FieldType == typeof(GameObject) ? Part(panel.gameObject, f.Name) : (object)Active(Part(panel.gameObject, f.Name, f.FieldType)).GetComponent(f.FieldType));
			}
			// This writes the filled copy back into the panel; without it the labels set above are
			// lost and panelUI stays as it was.
			field.SetValue(panel, labels);
			return panel;
		}

		// active images or labels, children of the object
		static T[] Children<T>(GameObject parent, string name, int count) where T : Component
		{
			// Names start at name + 1: Children(x, "Star", 6) gives Star1..Star6 at indexes 0..5.
			T[] children = new T[count];
			for (int i = 0; i < count; i++)
			{
				children[i] = Active(Part(parent, name + (i + 1), typeof(T))).GetComponent<T>();
			}
			return children;
		}

		// how each basic class fights: 1 and 3 melee, 2 long sword, 4 range, 5 and 6 magic
		static readonly AttackType[] ClassAttack = { AttackType.Meele, AttackType.LongSword, AttackType.Meele, AttackType.Range, AttackType.Magic, AttackType.Magic };

		// A unit: HeroAI and AnimationContainer on the root; its Spine skeleton, its hurt box, the muzzle
		// of its shots and the hitbox of its blows as children.
		public static GameObject UnitPrefab(string name, int basicClass)
		{
			HeroAI unit = Prefab<HeroAI>(name);
			// The index is basicClass - 1, so a class outside 1..6 throws here.
			unit.TypeOfAttack = ClassAttack[basicClass - 1];
			unit.gameObject.AddComponent<SpriteRenderer>();
			AnimationContainer animation = unit.gameObject.AddComponent<AnimationContainer>();
			// CurrentClass is the basic class, the same value for the normal and the gold unit.
			animation.CurrentClass = basicClass;
			GameObject skeleton = Part(unit.gameObject, "Skeleton", typeof(Spine.Unity.SkeletonAnimation), typeof(MeshRenderer));
			skeleton.SetActive(true);
			animation.HeroAnimation = skeleton.GetComponent<Spine.Unity.SkeletonAnimation>();
			// the hurt box stands on the unit's feet, 2 high (a shot flies at the height of the muzzle, 1 up; a magic
			// ball aims 1.8 above its target); lines are 1.5 apart, HeroAI and the weapons tell the lines apart
			BoxCollider2D body = Part(unit.gameObject, "Body", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
			body.gameObject.SetActive(true);
			body.size = new Vector2(1f, 2f);
			body.offset = new Vector2(0f, 1f);
			GameObject muzzle = Part(unit.gameObject, "WeaponPlace", typeof(WeaponPlace));
			muzzle.SetActive(true);
			muzzle.transform.localPosition = new Vector3(0f, 1f, 0f);
			// Only melee and long sword units get a blade; ranged and magic units have none.
			if (unit.TypeOfAttack == AttackType.Meele || unit.TypeOfAttack == AttackType.LongSword)
			{
				// children are not mirrored with the unit, so the blow's box reaches the attack range (2.5) both ways
				GameObject blade = Part(unit.gameObject, "Weapon", typeof(BoxCollider2D), typeof(AttachedWeapon));
				blade.SetActive(true);
				blade.GetComponent<BoxCollider2D>().size = new Vector2(5f, 1f);
				blade.GetComponent<BoxCollider2D>().offset = new Vector2(0f, 1f);
				if (unit.TypeOfAttack == AttackType.LongSword)
				{
					// Melee blades keep the AttachedWeapon's default Type.
					blade.GetComponent<AttachedWeapon>().Type = Weapon.WeaponType.LongSword;
				}
			}
			return unit.gameObject;
		}

		// MapController: the hex prefabs by hex type (their names are the types: 0 plain land, 51 water),
		// the scroll view of the map.
		static void MapObjects()
		{
			MapController map = Find<MapController>();
			map.HexesList = new List<GameObject>();
			// HexesList follows this order, so type 51 sits at index 4. The object's name gives
			// its type, not its position in the list.
			foreach (int type in new[] { 0, 1, 2, 3, 51 })
			{
				GameObject hex = new GameObject(type.ToString());
				hex.AddComponent<SpriteRenderer>();
				hex.SetActive(false);
				map.HexesList.Add(hex);
			}
			// This is a second list over the same hex objects: reordering one list leaves the
			// other as it is, while a change to an object shows in both.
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
			// The single cloud is an inactive child of the map object.
			map.CloudList = new List<GameObject> { Part(map.gameObject, "Cloud") };
			// the zoom buttons' MapScale on the scroll view: it scales the map image and moves the scrolled object
			MapScale scale = map.MapScroll.gameObject.AddComponent<MapScale>();
			scale.MapObject = map.MapImage;
			scale.ScrollObject = map.ScrollObject;
		}

		// The taxes and buildings windows with their own labels; the taxes window's island list with its card prefab
		// (a card's "Go" button goes to its island); the map events: a prefab per type (an exchange
		// and a siege, each with its Spine animation) and the hex types they may stand on.
		static void TaxesAndBuildings()
		{
			Interface ui = Find<Interface>();
			Parts(ui.TaxesWindow.GetComponent<TaxesWindow>());
			Parts(ui.BuildingsWindow.GetComponent<BuildingsWindow>());
			IslandCard island = Prefab<IslandCard>("IslandCard");
			Parts(island);
			Button go = Button(island.gameObject, "Go");
			go.gameObject.AddComponent<RaycastButton>();
			go.onClick.AddListener(island.Go);
			ScrollList(Active(Part(ui.TaxesWindow, "IslandList", typeof(IslandList))).GetComponent<IslandList>(), island.gameObject);
			Storage storage = Find<Storage>();
			// There are two slots indexed by (int)type - 2, so only event types with values 2 and
			// 3 fit; any other value throws at the store below.
			storage.EventPrefabs = new GameObject[2];
			foreach (TypeOfEvent type in new[] { TypeOfEvent.Exchange, TypeOfEvent.Siege })
			{
				EventObject ev = Prefab<EventObject>("Event" + type);
				ev.Type = type;
				GameObject animation = Part(ev.gameObject, "Animation", typeof(Spine.Unity.SkeletonAnimation), typeof(MeshRenderer));
				animation.SetActive(true);
				ev.EventAnimation = animation.GetComponent<Spine.Unity.SkeletonAnimation>();
				storage.EventPrefabs[(int)type - 2] = ev.gameObject;
			}
			// Events may stand only on hex type 1.
			Find<MapController>().HexesForEvent = new List<int> { 1 };
		}

		// Interface: the overlay shown during the login, the windows (each with the CanvasGroup that
		// EnableWindow fades in, and the component that the code gets from it).
		static void InterfaceObjects()
		{
			Interface ui = Find<Interface>();
			// shown by Interface.Awake until the login ends
			ui.OnlineLoadingScreen = Window("OnlineLoadingScreen");
			// the windows and the component that the code uses on each
			ui.RestartWindow = Window("RestartWindow");
			ui.HeroWindow = Window("HeroWindow", typeof(HeroWindow));
			ui.ClassWindow = Window("ClassWindow");
			ui.TrainingWindow = Window("TrainingWindow");
			ui.HireWindow = Window("HireWindow");
			ui.HireResultWindow = Window("HireResultWindow");
			ui.HeroShopWindow = Window("HeroShopWindow", typeof(HeroShop));
			ui.TeamWindow = Window("TeamWindow");
			ui.SlotWindow = Window("SlotWindow", typeof(SlotWindow));
			ui.FlagWindow = Window("FlagWindow", typeof(FlagWindow));
			ui.PlayerWindow = Window("PlayerWindow");
			ui.CityCaptureWindow = Window("CityCaptureWindow");
			ui.CityResultWindow = Window("CityResultWindow", typeof(CityResultWindow));
			ui.ResultWindow = Window("ResultWindow", typeof(VictoryWindow));
			ui.ReportWindow = Window("ReportWindow", typeof(ReportWindow));
			ui.TaxesWindow = Window("TaxesWindow", typeof(TaxesWindow));
			ui.BuildingsWindow = Window("BuildingsWindow", typeof(BuildingsWindow));
			ui.TradingWindow = Window("TradingWindow");
			ui.EventWindow = Window("EventWindow");
			ui.QuestWindow = Window("QuestWindow", typeof(QuestWindow));
			ui.StartQuestWindow = Window("StartQuestWindow");
			ui.QuestShopWindow = Window("QuestShopWindow", typeof(QuestShop));
			ui.TrainingShopWindow = Window("TrainingShopWindow");
			ui.TaskWindow = Window("TaskWindow");
			ui.LeagueStartWindow = Window("LeagueStartWindow", typeof(LeagueStartPanel));
			ui.LeagueListWindow = Window("LeagueListWindow", typeof(LeagueList));
			ui.LeagueInfoWindow = Window("LeagueInfoWindow", typeof(LeagueInfoWindow));
			ui.LeagueRewardWindow = Window("LeagueRewardWindow", typeof(LeagueRewardWindow));
			ui.LeagueAllWindow = Window("LeagueAllWindow");
			ui.BattlePanel = Window("BattlePanel");
			ui.ClanWindow = Window("ClanWindow", typeof(ClanWindow));
			ui.ClanSearchWindow = Window("ClanSearchWindow", typeof(ClanSearchWindow));
			ui.ClanStatsWindow = Window("ClanStatsWindow", typeof(ClanStatistics));
			ui.ClanEditWindow = Window("ClanEditWindow", typeof(ClanEditor));
			ui.DemoteMemberWindow = Window("DemoteMemberWindow", typeof(KickMemberWindow));
			ui.PromoteWindow = Window("PromoteWindow", typeof(PromoteWindow));
			ui.ClanGetOutWindow = Window("ClanGetOutWindow");
			ui.ClanWarListWindow = Window("ClanWarListWindow", typeof(ClanWarList));
			ui.ClanWarMapWindow = Window("ClanWarMapWindow");
			ui.RaidsWindow = Window("RaidsWindow");
			ui.RushWindow = Window("RushWindow");
			ui.RushHistory = Window("RushHistory");
			ui.RushRatingWindow = Window("RushRatingWindow", typeof(RushRatingWindow));
			ui.RushSelecterWindow = Window("RushSelecterWindow", typeof(RushSelectWndow));
			ui.ShildWindow = Window("ShildWindow");
			ui.RatingWindow = Window("RatingWindow", typeof(RatingWindow));
			ui.ScienceSkillWindow = Window("ScienceSkillWindow");
			ui.ScienceSelectWindow = Window("ScienceSelectWindow");
			ui.ScienceGeneralWindow = Window("ScienceGeneralWindow");
			ui.StatScienceWindow = Window("StatScienceWindow");
			ui.SpellScienceWindow = Window("SpellScienceWindow");
			ui.InventoryWindow = Window("InventoryWindow");
			ui.ItemsWindow = Window("ItemsWindow");
			ui.ResorceShopWindow = Window("ResorceShopWindow", typeof(ResourceWindow));
			ui.SharesWindow = Window("SharesWindow");
			ui.ShortSharesWindow = Window("ShortSharesWindow");
			ui.SettingWindow = Window("SettingWindow", typeof(SettingWindow));
			ui.GameServiceWindow = Window("GameServiceWindow");
			ui.UserChooseWindow = Window("UserChooseWindow", typeof(SelectGameUser));
			ui.ConfirmWindow = Window("ConfirmWindow");
			ui.UpdateWindow = Window("UpdateWindow");
			ui.MaintanceWindow = Window("MaintanceWindow");
			ui.ChatBanWindow = Window("ChatBanWindow");
			ui.LoadingLoginWindow = Window("LoadingLoginWindow");
			ui.VKProfileWindow = Window("VKProfileWindow");
			ui.JoinInVKClanWindow = Window("JoinInVKClanWindow");
			ui.FriendsListWindow = Window("FriendsListWindow");
			ui.SupportWindow = Window("SupportWindow");
			// the message windows by their code (0 rush gold, 1 info, 5 need resource, 6 last island, 7 rarity up, 12 locked)
			ui.MessageWindows = new List<WarningWindow>
			{
				Message<WarningWindow>(0), Message<WarningWindow>(1), Message<NeedResourceWindow>(5),
				Message<WarningWindow>(6), Message<UpRarityMessage>(7), Message<WarningWindow>(12)
			};
			// the hire button shows its state with a ButtonState
			ui.HireButton = Part(ui.gameObject, "HireButton", typeof(Button), typeof(ButtonState)).GetComponent<Button>();
			// Heroes later adds an Image to this same object.
			ui.HireButton.gameObject.SetActive(true);
			// the level-up window is made from its prefab under LevelUpRoot
			ui.LevelUpPrefab = Prefab<LevelWindow>("LevelUpPrefab").gameObject;
		}

		// a message window with its code
		static WarningWindow Message<T>(int code) where T : WarningWindow
		{
			// The window is named after its code, for example MessageWindow12 for code 12. It is
			// returned as the base type so it fits the list.
			T window = Window("MessageWindow" + code, typeof(T)).GetComponent<T>();
			// The list in InterfaceObjects holds codes 0, 1, 5, 6, 7 and 12, so a window's place
			// there is not its code: code 12 sits at index 5. Code carries it.
			window.Code = code;
			return window;
		}

		// Heroes: the pressed part of a team bar card, the hero window's own picture, the class choice,
		// the hire location card, the premium shop's recruit cards of offers 1 and 2 (each with its three stat
		// labels), its roulette of 10 portraits at its speed and its prize window with the speed of the prize card's fall.
		static void Heroes()
		{
			Interface ui = Find<Interface>();
			// HeroPanel.CardPrefab is made by Panels, which Build runs before Heroes.
			Part(Find<HeroPanel>().CardPrefab, "PressPanel", typeof(PressPanel)).SetActive(true);
			Parts(ui.HeroWindow.GetComponent<HeroWindow>(), typeof(HeroProfile), typeof(ImageSwitcher));
			ui.ClassWindow.AddComponent<ClassWindow>();
			HireCard hire = Part(ui.HireWindow, "HireCard", typeof(HireCard)).GetComponent<HireCard>();
			hire.gameObject.SetActive(true);
			hire.Location = 1;
			// the hire button's image shows the hire state (Interface.SetHireState)
			ui.HireButton.gameObject.AddComponent<Image>();

			PremiumHeroPrizeController prize = Part(ui.HeroShopWindow, "HeroPrize", typeof(PremiumHeroPrizeController)).GetComponent<PremiumHeroPrizeController>();
			prize.gameObject.SetActive(true);
			prize.moveSpeed = 200f;
			ui.HeroShopWindow.AddComponent<PrimeHeroShop>().heroPrize = prize;
			// The ten portraits Hero0..Hero9 stand 160 apart, from x 0 for Hero0 to x 1440 for
			// Hero9.
			prize.heroes = new RectTransform[10];
			for (int i = 0; i < prize.heroes.Length; i++)
			{
				GameObject portrait = Part(prize.gameObject, "Hero" + i);
				portrait.SetActive(true);
				prize.heroes[i] = (RectTransform)portrait.transform;
				prize.heroes[i].localPosition = new Vector3(160f * i, 0f, 0f);
			}
			HeroShop shop = ui.HeroShopWindow.GetComponent<HeroShop>();
			for (int index = 1; index <= 2; index++)
			{
				// Indexes 1 and 2 are the two offers, and each card gets its stat labels
				// Attribute1..Attribute3.
				PrimeHeroCard card = Active(Part(ui.HeroShopWindow, "PrimeHeroCard" + index, typeof(PrimeHeroCard))).GetComponent<PrimeHeroCard>();
				card.index = index;
				Parts(card);
				card.attributes = Children<Text>(card.gameObject, "Attribute", 3);
				shop.CardList.Add(card);
			}
			// ToArray copies the list, so heroCards keeps these two cards even if CardList changes
			// later.
			prize.heroCards = shop.CardList.ToArray();
			ChestAnimController chest = Part(ui.HeroShopWindow, "HeroUnlockWindow", typeof(ChestAnimController)).GetComponent<ChestAnimController>();
			Parts(chest, typeof(Spine.Unity.SkeletonAnimation));
			chest.cardSpeed = 400f;
			// The sprites are HeroCard0..HeroCard9, so the index equals the number.
			chest.cardSprites = Sprites("HeroCard", 10, 0);
			prize.heroUnlockWindow = chest.gameObject;
		}

		// The league windows: the standings and the reward table, each with its card prefab and its scroll view; the
		// reward window's up/down arrow (a ButtonState); the icons of places 1-3 and the big ones of places 1-4.
		static void League()
		{
			Interface ui = Find<Interface>();
			ScrollList(ui.LeagueListWindow.GetComponent<LeagueList>(), PrefabWithParts<MemberCard>("MemberCard"));
			ScrollList(ui.LeagueInfoWindow.GetComponent<LeagueInfoWindow>(), PrefabWithParts<LeagueRewardInfo>("LeagueRewardInfo"));
			LeagueRewardWindow reward = ui.LeagueRewardWindow.GetComponent<LeagueRewardWindow>();
			reward.ButtonGrade = Part(reward.gameObject, "ButtonGrade", typeof(Image), typeof(ButtonState)).GetComponent<Image>();
			reward.ButtonGrade.GetComponent<ButtonState>().normalSprite = new Sprite { name = "LeagueUp" };
			reward.ButtonGrade.GetComponent<ButtonState>().normalAlternative = new Sprite { name = "LeagueDown" };
			LeagueController league = Find<LeagueController>();
			// Icons that Clans has already set are kept.
			if (league.RankIcons.Count == 0)
			{
				league.RankIcons = new List<Sprite>(Sprites("RankIcon", 3));
			}
			// This is always replaced, with RankIconBig1..RankIconBig4.
			league.RankIconsBig = new List<Sprite>(Sprites("RankIconBig", 4));
		}

		// The clan windows: each list with its card prefab and its own scroll view, the floating buttons that the
		// windows get with GetComponent, the rows of the join type list, the editor's two pickers.
		static void Clans()
		{
			Interface ui = Find<Interface>();
			ClanSearchWindow search = ui.ClanSearchWindow.GetComponent<ClanSearchWindow>();
			ScrollList(search, PrefabWithParts<ClanSearchCard>("ClanSearchCard"));
			search.ManageButtons = Part(search.gameObject, "ManageButtons", typeof(ClanManageButtons));
			search.TypesList = Part(search.gameObject, "TypesList", typeof(TextList)).GetComponent<TextList>();
			// The rows go straight under the list object itself.
			search.TypesList.Content = search.TypesList.transform;
			// The row prefab is inactive, with a Button on it and a shown Text child.
			search.TypesList.RowPrefab = new GameObject("TypeRow");
			search.TypesList.RowPrefab.SetActive(false);
			search.TypesList.RowPrefab.AddComponent<Button>();
			Part(search.TypesList.RowPrefab, "Text", typeof(Text)).SetActive(true);
			ClanStatistics stats = ui.ClanStatsWindow.GetComponent<ClanStatistics>();
			ScrollList(stats, PrefabWithParts<ClanStatisticsCard>("ClanStatisticsCard"));
			stats.ManageButtons = Part(stats.gameObject, "ManageButtons", typeof(ClanManageButtons));
			ClanWindow clan = ui.ClanWindow.GetComponent<ClanWindow>();
			ScrollList(clan, PrefabWithParts<ClanMemberCard>("ClanMemberCard"));
			clan.AdminButtons = Part(clan.gameObject, "AdminButtons", typeof(ClanAdminButtons));
			ClanEditor editor = ui.ClanEditWindow.GetComponent<ClanEditor>();
			editor.JoinTypeField = Part(editor.gameObject, "JoinTypeField", typeof(SelectField)).GetComponent<SelectField>();
			editor.CountryField = Part(editor.gameObject, "CountryField", typeof(SelectField)).GetComponent<SelectField>();
			editor.JoinTypeField.gameObject.SetActive(true);
			editor.CountryField.gameObject.SetActive(true);
			ClanWarList war = ui.ClanWarListWindow.GetComponent<ClanWarList>();
			ScrollList(war, PrefabWithParts<ClanWarMember>("ClanWarMember"));
			war.BattleButton = Part(war.gameObject, "BattleButton", typeof(Image));
			war.BattleButton.SetActive(true);
			// the icons of places 1-3 that the war list's cards show (LeagueController.getRankIcon)
			LeagueController league = Find<LeagueController>();
			if (league.RankIcons.Count == 0)
			{
				league.RankIcons = new List<Sprite>(Sprites("RankIcon", 3));
			}
		}

		// Flag, shops, settings, tutorial, accounts: the ten flag buttons (a press selects its flag) and the Next
		// button that keeps the selection; the shop tabs' lists with their cards (and
		// each card's buy button, tagged "Button"); the special offer's button; the language buttons (a press selects
		// the language); the tutorial's mask and step hints; the building tutorials 1000-1002 that StartTutor
		// and EndTutor name, a text step each, with their mask, text and the button that makes the next step; the two account panels and the buttons of the account
		// choice; the restart button of the connection window.
		static void ProfilesShopsSettings()
		{
			Interface ui = Find<Interface>();
			FlagWindow flags = ui.FlagWindow.GetComponent<FlagWindow>();
			for (int i = 1; i <= 10; i++)
			{
				GameObject flag = Part(flags.gameObject, "Flag" + i, typeof(Button));
				flag.SetActive(true);
				// The flags stand 60 apart, from x 60 for Flag1 to x 600 for Flag10.
				flag.transform.localPosition = new Vector3(60f * i, 0f, 0f);
				flags.ButtonList.Add(flag.GetComponent<Button>());
				// This is a copy per pass: the lambda would otherwise share i, which is 11 by the
				// time any press comes.
				int n = i;
				flag.GetComponent<Button>().onClick.AddListener(() => flags.SetFlag(n));
			}
			Button(flags.gameObject, "Next").onClick.AddListener(flags.Next);

			ResourceWindow shop = ui.ResorceShopWindow.GetComponent<ResourceWindow>();
			shop.PackagePanel = Part(shop.gameObject, "PackagePanel", typeof(PackageShop));
			ScrollList(shop.PackagePanel.GetComponent<PackageShop>(), ShopCard<PackageCard>("PackageCard").gameObject);
			shop.GoldPanel = ResourceList(shop, "GoldPanel", 1);
			shop.CrystalPanel = ResourceList(shop, "CrystalPanel", 2);
			// Stock is made here as a root object of its own, after the controllers.
			Root<Stock>();

			SettingWindow settings = ui.SettingWindow.GetComponent<SettingWindow>();
			foreach (LangNumbers lang in new[] { LangNumbers.Russian, LangNumbers.English })
			{
				GameObject go = Part(settings.gameObject, "Language" + lang, typeof(LanguageButton), typeof(Button));
				go.SetActive(true);
				// x is 100 times the language's number, so each language's button gets a place of
				// its own.
				go.transform.localPosition = new Vector3(100f * (int)lang, 0f, 0f);
				LanguageButton language = go.GetComponent<LanguageButton>();
				language.LangCode = (int)lang;
				// A press runs ShowSelect first, then sets the language by LangCode.
				go.GetComponent<Button>().onClick.AddListener(language.ShowSelect);
				go.GetComponent<Button>().onClick.AddListener(() => MainController.Instance.SetLanguage(language.LangCode));
			}

			TutorialEngine tutorial = Find<TutorialEngine>();
			tutorial.RectMask = Part(tutorial.gameObject, "RectMask");
			// This makes Step1 up to TutorialController.LastStep, all inactive. When LastStep is
			// below 1, none are made.
			for (int step = 1; step <= Find<TutorialController>().LastStep; step++)
			{
				tutorial.StepPanels.Add(Part(tutorial.gameObject, "Step" + step));
			}
			BuildingTutorial building = Find<BuildingTutorial>();
			building.mask = (RectTransform)Part(building.gameObject, "Mask").transform;
			building.text = (RectTransform)Part(building.gameObject, "Text", typeof(TMPro.TextMeshProUGUI)).transform;
			Button next = Button(building.gameObject, "Button");
			next.onClick.AddListener(building.MakeStep);
			building.button = (RectTransform)next.transform;
			// The ids are 1000, 1001 and 1002, with one step each: a 400 by 100 text rect at the
			// origin and the button 150 below it.
			building.tutorInfos = new BuildingTutorial.TutorialInfo[3];
			for (int i = 0; i < 3; i++)
			{
				BuildingTutorial.Step text = new BuildingTutorial.Step { textPos = new Rect(0f, 0f, 400f, 100f), buttonPos = new Vector2(0f, -150f) };
				building.tutorInfos[i] = new BuildingTutorial.TutorialInfo { ID = 1000 + i, steps = new[] { text } };
			}

			SelectGameUser accounts = ui.UserChooseWindow.GetComponent<SelectGameUser>();
			accounts.LeftUser = AccountPanel(accounts, "LeftUser", true);
			accounts.RightUser = AccountPanel(accounts, "RightUser", false);
			Button(ui.ConfirmWindow, "OK").onClick.AddListener(accounts.confirmOKPressed);
			Button restart = Button(ui.RestartWindow, "Restart");
			// The listeners run in order, so the window closes before the game restarts.
			restart.onClick.AddListener(ui.CloseRestartWindow);
			restart.onClick.AddListener(ui.RestartGame);
		}

		// a shop card prefab with its own labels, the jump of a pressed card and its buy button
		static T ShopCard<T>(string name) where T : ListMember
		{
			T card = Prefab<T>(name);
			// Both the card root and its buy button carry an ActionButton.
			card.gameObject.AddComponent<ActionButton>();
			Parts(card);
			GameObject buy = Part(card.gameObject, "BuyButton", typeof(ActionButton));
			// Of the two, the buy button is the one tagged "Button".
			buy.tag = "Button";
			buy.SetActive(true);
			return card;
		}

		// the gold (1) or crystal (2) tab: rows of two cards
		static GameObject ResourceList(ResourceWindow shop, string name, int cardType)
		{
			GameObject panel = Part(shop.gameObject, name, typeof(ResourceShop));
			ResourcePanel row = Prefab<ResourcePanel>(name + "Row");
			row.CardType = cardType;
			row.Card1 = ShopCard<ResourceCard>("Card1");
			row.Card2 = ShopCard<ResourceCard>("Card2");
			// Both cards sit under the row and are shown, while the row itself stays an inactive
			// prefab.
			foreach (ResourceCard card in new[] { row.Card1, row.Card2 })
			{
				card.transform.SetParent(row.transform, false);
				card.gameObject.SetActive(true);
			}
			// Parts skips fields that already hold an object, so Card1 and Card2 stay as set
			// above.
			Parts(row);
			ScrollList(panel.GetComponent<ResourceShop>(), row.gameObject);
			return panel;
		}

		// an account's panel of labels; pressing it chooses that account
		static SelectGameUser.UserPanel AccountPanel(SelectGameUser accounts, string name, bool left)
		{
			// The panel is held as object: if UserPanel is a struct, each SetValue writes into
			// this one box, and the cast at the end copies it out.
			object panel = new SelectGameUser.UserPanel();
			GameObject root = Part(accounts.gameObject, name, typeof(Button));
			root.SetActive(true);
			root.GetComponent<Button>().onClick.AddListener(() => accounts.SendResult(left));
			// Every public field becomes a shown Text child named after the field.
			foreach (FieldInfo f in typeof(SelectGameUser.UserPanel).GetFields())
			{
				GameObject label = Part(root, f.Name, typeof(Text));
				label.SetActive(true);
				f.SetValue(panel, label.GetComponent<Text>());
			}
			return (SelectGameUser.UserPanel)panel;
		}

		// a button of a window
		static Button Button(GameObject window, string name)
		{
			GameObject go = Part(window, name, typeof(Button));
			go.SetActive(true);
			return go.GetComponent<Button>();
		}

		// a list's card prefab, its scroll view and the scrolled content that holds the cards
		static void ScrollList(MemberList list, GameObject card)
		{
			list.CardPrefab = card;
			list.SlideArea = Part(list.gameObject, "ScrollArea", typeof(ScrollRect)).GetComponent<ScrollRect>();
			list.SlideArea.gameObject.SetActive(true);
			list.SlideObject = Part(list.SlideArea.gameObject, "SlideObject");
			list.SlideObject.SetActive(true);
		}

		// Science, quests and the level-up window: the science window's cards of the general upgrades (their IDs are
		// those of Data/static.json) and the player levels at which the four sciences open; the quest window's list of
		// fraction cards; the start-quest window; the level-up prefab with its own labels and four reward cards.
		static void ScienceQuests()
		{
			Interface ui = Find<Interface>();
			ScienceController science = Find<ScienceController>();
			// The ids are 101, 201 and 202. Parts runs before Icon is used, so the icon object
			// exists by then.
			foreach (int id in new[] { 101, 201, 202 })
			{
				UpgradeCard card = Active(Part(ui.ScienceGeneralWindow, "UpgradeCard" + id, typeof(UpgradeCard))).GetComponent<UpgradeCard>();
				card.ID = id;
				Parts(card);
				card.Icon.sprite = new Sprite { name = "Upgrade" + id };
				science.UpgradeCards.Add(card);
			}
			// These are the player levels at which the general, heroes, stats and battle sciences
			// open.
			science.GeneralLevelLimit = 2;
			science.HeroesLevelLimit = 3;
			science.StatsLevelLimit = 4;
			science.BattleLevelLimit = 5;
			GameObject fraction = PrefabWithParts<FractionCard>("FractionCard");
			fraction.AddComponent<Image>();
			ScrollList(ui.QuestWindow.GetComponent<QuestWindow>(), fraction);
			ui.StartQuestWindow.AddComponent<StartQuestWindow>();
			// LevelUpPrefab comes from InterfaceObjects.
			LevelWindow level = ui.LevelUpPrefab.GetComponent<LevelWindow>();
			// RewardPanel is set before Parts, so Parts keeps it.
			level.RewardPanel = Active(Part(level.gameObject, "RewardPanel"));
			Parts(level);
			level.CardList = new List<RewardCard>();
			for (int i = 0; i < 4; i++)
			{
				RewardCard reward = Active(Part(level.RewardPanel, "Reward" + i, typeof(RewardCard))).GetComponent<RewardCard>();
				Parts(reward);
				level.CardList.Add(reward);
			}
		}

		// HeroPanel (the team bar): the hero card prefab it fills.
		static void Panels()
		{
			HeroPanel panel = Find<HeroPanel>();
			panel.HeroPanelRect = (RectTransform)new GameObject("HeroPanelRect").transform;
			panel.CardPrefab = HeroCardPrefab();
		}

		// Items: the item icons by item id; the inventory (Inventory, awake from the start as the worn items'
		// bonuses need it, with the grid of item cards by level, the hero strip, the six item places of the hero,
		// the twelve stat filters and the info panels); the craft window; the chest tab of the resource shop.
		// The item levels and the two items of each level are those of Data/static.json.
		static void Items()
		{
			Interface ui = Find<Interface>();
			// The sprites are Item0..Item7, so the index equals the item id.
			Find<Storage>().ItemIcons = Sprites("Item", 8, 0);

			GameObject window = ui.InventoryWindow;
			// Inventory is a new root object, not the InventoryWindow, while its parts live under
			// the window.
			Inventory inventory = Root<Inventory>();
			inventory.CurrentHeroProfile = Part(window, "HeroProfile", typeof(HeroProfile)).GetComponent<HeroProfile>();
			inventory.ClothInfoPanel = Part(window, "ClothInfoPanel", typeof(InfoWindow));
			Parts(inventory.ClothInfoPanel.GetComponent<InfoWindow>());
			UIDRAGGER dragger = Find<UIDRAGGER>();
			dragger.DragIcon = Part(dragger.gameObject, "DragIcon", typeof(Image)).GetComponent<Image>();
			dragger.Slots = new Image[6];
			for (int slot = 1; slot <= 6; slot++)
			{
				ClothContainer container = Active(Part(window, "ClothContainer" + slot, typeof(ClothContainer))).GetComponent<ClothContainer>();
				Parts(container);
				inventory.ClothContainers.Add(container);
				// Icon comes from Parts(container) above, so dragger slot number slot - 1 holds
				// that same Image.
				dragger.Slots[slot - 1] = container.Icon;
			}
			GameObject grid = Active(Part(window, "ItemLevels"));
			inventory.ItemLevels = new ItemsCreatePlace[4];
			for (int level = 1; level <= 4; level++)
			{
				ItemsCreatePlace place = Active(Part(grid, "Level" + level, typeof(ItemsCreatePlace), typeof(LayoutElement))).GetComponent<ItemsCreatePlace>();
				place.Title = Active(Part(place.gameObject, "Title", typeof(Text))).GetComponent<Text>();
				place.ItemsPoint = Active(Part(place.gameObject, "ItemsPoint"));
				// These are the same three sizes as the craft rows' sizeConst below.
				place.FixedSize = new List<int> { 130, 250, 370 };
				inventory.ItemLevels[level - 1] = place;
			}

			InventoryItems items = Find<InventoryItems>();
			// A null parent makes the card a prefab of its own rather than a child.
			items.CardPrefab = ItemSlotPart(null, "ItemCard");
			items.CardPrefab.AddComponent<Image>();
			Parts(items.CardPrefab.AddComponent<ListMember>());
			items.SlideArea = Active(Part(window, "ItemsScroll", typeof(ScrollRect))).GetComponent<ScrollRect>();
			items.SlideObject = Active(Part(items.SlideArea.gameObject, "ItemsContent"));
			items.HelpPanel = Part(window, "HelpPanel", typeof(ItemsHelpWindow));
			Parts(items.HelpPanel.GetComponent<ItemsHelpWindow>());
			for (int id = 1; id <= 12; id++)
			{
				SkillFilter filter = Active(Part(window, "SkillFilter" + id, typeof(SkillFilter))).GetComponent<SkillFilter>();
				filter.SkillID = id;
				Parts(filter);
				items.SkillFilterButtons.Add(filter.gameObject);
			}

			ProfileItems profiles = Active(Part(window, "HeroStrip", typeof(ProfileItems))).GetComponent<ProfileItems>();
			MiniProfile mini = Prefab<MiniProfile>("MiniProfile");
			Parts(mini);
			Parts(mini.gameObject.AddComponent<ListMember>());
			profiles.CardPrefab = mini.gameObject;
			profiles.SlideArea = Active(Part(profiles.gameObject, "Scroll", typeof(ScrollRect))).GetComponent<ScrollRect>();
			profiles.SlideObject = Active(Part(profiles.SlideArea.gameObject, "Content"));
			// This is the same Transform object as SlideObject's, not a copy of its position.
			profiles.SlideObjStartPos = profiles.SlideObject.transform;
			profiles.LeftPoint = Active(Part(profiles.gameObject, "LeftPoint")).transform;

			// the craft window: owned items by level on the left, the craftable ones or the chosen one on the right
			ItemObjectsController craft = ui.ItemsWindow.AddComponent<ItemObjectsController>();
			GameObject levels = Active(Part(ui.ItemsWindow, "Levels"));
			craft.itemLevels = new ItemLevelController[4];
			for (int level = 1; level <= 4; level++)
			{
				ItemLevelController row = Active(Part(levels, "Level" + level, typeof(ItemLevelController), typeof(LayoutElement))).GetComponent<ItemLevelController>();
				row.layout = row.GetComponent<LayoutElement>();
				row.items = new[] { Active(ItemSlotPart(row.gameObject, "Item0")).GetComponent<ItemSlot>(), Active(ItemSlotPart(row.gameObject, "Item1")).GetComponent<ItemSlot>() };
				// The private field is set by reflection: a rename makes GetField return null and
				// this line throw, and the value must be an int array.
				typeof(ItemLevelController).GetField("sizeConst", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(row, new[] { 130, 250, 370 });
				Parts(row);
				craft.itemLevels[level - 1] = row;
			}
			craft.itemCraft = Part(ui.ItemsWindow, "ItemCraft", typeof(ItemCraft)).GetComponent<ItemCraft>();
			craft.itemCraft.slots = new ItemSlot[4];
			for (int i = 0; i < 4; i++)
			{
				craft.itemCraft.slots[i] = Active(ItemSlotPart(craft.itemCraft.gameObject, "Slot" + i)).GetComponent<ItemSlot>();
			}
			craft.itemCraft.resSlot = Active(ItemSlotPart(craft.itemCraft.gameObject, "Result")).GetComponent<ItemSlot>();
			Parts(craft.itemCraft);
			craft.rightScroll = Active(Part(ui.ItemsWindow, "RightScroll", typeof(RightScroll))).GetComponent<RightScroll>();
			craft.rightScroll.container = Active(Part(craft.rightScroll.gameObject, "Container")).transform;
			craft.rightScroll.prefab = PrefabWithParts<RightPanelItem>("RightPanelItem");
			Parts(craft);

			// the chest tab: the preview carousel of three chests, the two chest cards, the reward window
			ResourceWindow shop = ui.ResorceShopWindow.GetComponent<ResourceWindow>();
			shop.ChestPanel = Part(ui.ResorceShopWindow, "ChestPanel", typeof(ChestShop));
			ChestShop chests = shop.ChestPanel.GetComponent<ChestShop>();
			chests.moveSpeed = 200f;
			chests.chestsTransforms = new RectTransform[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject chest = Active(Part(shop.ChestPanel, "Chest" + i, typeof(ItepShopPreview)));
				Parts(chest.GetComponent<ItepShopPreview>());
				chests.chestsTransforms[i] = (RectTransform)chest.transform;
				// The three chests stand 300 apart, at x 0, 300 and 600.
				chest.transform.localPosition = new Vector3(300f * i, 0f, 0f);
			}
			for (int id = 0; id < 2; id++)
			{
				ChestCard card = Active(Part(shop.ChestPanel, "ChestCard" + id, typeof(ChestCard))).GetComponent<ChestCard>();
				card.id = id;
				Parts(card);
				card.itemsFromChest = new ItemsFromChest[3];
				for (int i = 0; i < 3; i++)
				{
					ItemsFromChest drop = Part(card.gameObject, "Drop" + i, typeof(ItemsFromChest)).GetComponent<ItemsFromChest>();
					// ItemLevels is an array, which Parts leaves alone, so Level and LevelName are
					// made here before Parts runs.
					drop.ItemLevels = new[] { Active(Part(drop.gameObject, "Level", typeof(Text))).GetComponent<Text>(), Active(Part(drop.gameObject, "LevelName", typeof(Text))).GetComponent<Text>() };
					Parts(drop);
					card.itemsFromChest[i] = drop;
				}
			}
			ChestRewardController reward = Part(ui.ResorceShopWindow, "ItemRewardWindow", typeof(ChestRewardController)).GetComponent<ChestRewardController>();
			reward.isStartWithChestAnim = true;
			reward.itemPrefab = PrefabWithParts<ChestRewardItem>("ChestRewardItem");
			Parts(reward, typeof(Spine.Unity.SkeletonAnimation));
			chests.itemRewardWindow = reward.gameObject;
		}

		// an item card (ItemSlot) with its icon, outline and count; the count sits on its own badge
		static GameObject ItemSlotPart(GameObject parent, string name)
		{
			// With no parent the slot is a prefab of its own; otherwise it is a child part.
			ItemSlot slot = parent == null ? Prefab<ItemSlot>(name) : Part(parent, name, typeof(ItemSlot)).GetComponent<ItemSlot>();
			// Count sits under a shown CountBadge and is set before Parts, so Parts keeps it.
			slot.Count = Active(Part(Active(Part(slot.gameObject, "CountBadge")), "Count", typeof(Text))).GetComponent<Text>();
			Parts(slot);
			return slot.gameObject;
		}

		static GameObject Active(GameObject go)
		{
			go.SetActive(true);
			return go;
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
			// The object is named after the script type and stays active.
			return new GameObject(typeof(T).Name).AddComponent<T>();
		}

		// The scene's object carrying the script (made before by Root).
		public static T Find<T>() where T : Component
		{
			// This returns the first object found and throws below when there is none. Parts and
			// prefabs are inactive, and Find is called here only for objects made by Root.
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

		// A prefab asset whose script has its own parts (labels, images...): a card or label that the code instantiates.
		public static GameObject PrefabWithParts<T>(string name) where T : Component
		{
			T script = Prefab<T>(name);
			Parts(script);
			return script.gameObject;
		}

		// A part of an object: an inactive child (as a closed window or hidden state) with the given components.
		public static GameObject Part(GameObject parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			foreach (Type t in components)
			{
				go.AddComponent(t);
			}
			// The components are added first and the object is deactivated after. SetParent keeps
			// the zero local position, so a part sits at its parent's origin.
			go.SetActive(false);
			go.transform.SetParent(parent.transform, false);
			return go;
		}

		// A closed window: an inactive object with the CanvasGroup that Interface fades, and its components.
		public static GameObject Window(string name, params Type[] components)
		{
			GameObject go = Part(Find<Interface>().gameObject, name, components);
			// The CanvasGroup is added after the listed components.
			go.AddComponent<CanvasGroup>();
			return go;
		}

		// Gives a prefab's script its own parts: each unset GameObject field, each engine component field
		// (Text, Image...) and each field of the listed script types becomes a child of the prefab, so that every
		// copy made by Instantiate has its own.
		public static void Parts(Component script, params Type[] scripts)
		{
			// Only public instance fields are handled; private ones stay as they are.
			foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				// Fields that already hold a live object are kept, so set anything that should
				// stay before calling Parts. A destroyed object counts as unset.
				if (f.GetValue(script) is UnityEngine.Object o && o)
				{
					continue;
				}
				Type t = f.FieldType;
				if (t == typeof(GameObject))
				{
					// GameObject fields get an inactive child named after the field.
					f.SetValue(script, Part(script.gameObject, f.Name));
				}
				else if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract
					&& (t.Assembly == typeof(GameObject).Assembly || Array.IndexOf(scripts, t) >= 0))
				{
					// Only engine component types and the listed script types reach here; abstract
					// types and other scripts stay unset.
					GameObject part = Part(script.gameObject, f.Name, t);
					// Component parts are shown, unlike GameObject parts.
					part.SetActive(true);
					// A Transform field takes the part's own transform, and any other field the
					// part's component of that type.
					f.SetValue(script, typeof(Transform).IsAssignableFrom(t) ? part.transform : part.GetComponent(t));
				}
			}
		}

		// Sprites named name + number, for ids first.. (first + count - 1).
		public static Sprite[] Sprites(string name, int count, int first = 1)
		{
			// A count of 0 gives an empty array, and Sprites("Item", 8, 0) names Item0..Item7.
			Sprite[] sprites = new Sprite[count];
			for (int i = 0; i < count; i++)
			{
				sprites[i] = new Sprite { name = name + (first + i) };
			}
			return sprites;
		}
	}
}
