// The "battle" scene, loaded additively by MainController.ToBattleScene: its objects as the scene file holds them
// (FightController with its camera, unit parent and 16 slots; BattleInterface with the prefabs it instantiates;
// BattleStorage with projectiles, sounds and spells). One method per part.
// The unit prefabs themselves are in the main scene's Storage (MainScene.Units).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Example.MainScene;

namespace Example
{
	/// <summary>
	/// Builds the objects of the "battle" scene. Every position, size and count here is the scene's
	/// fixed layout.
	/// </summary>
	public static class BattleScene
	{
		public const string Name = "battle";

		// the x of the slot columns, from the middle of the field outwards: slots 1-3, 4-6, 7-8 of each side
		static readonly float[] Columns = { 2f, 3.5f, 5f };

		public static void Register()
		{
			// Build is registered under Name, so the name this scene is loaded by has to stay
			// equal to Name.
			SceneManager.RegisterLoader(Name, Build);
		}

		public static void Build()
		{
			// FightController.Start reads what BattleInterface.Awake set up, and must run before BattleInterface.Start
			Fight();
			BattleUI();
			Stores();
		}

		static void Fight()
		{
			FightController fight = Root<FightController>();
			fight.BattleCamera = new GameObject("BattleCamera").AddComponent<Camera>();
			// at the origin: the slots' world positions are used as local positions under it
			fight.AnimationParent = new GameObject("AnimationParent").transform;
			fight.EffectParent = new GameObject("EffectParent").transform;
			// Side -1 mirrors the right side's x. Left slot 5 takes column (5 - 1) / 3 = 1 and
			// line (5 - 1) % 3 = 1, so it stands at (-3.5, -1.5).
			fight.LeftPositions = Slots("Left", -1f);
			fight.RightPositions = Slots("Right", 1f);
		}

		// the 8 slots of a side (side -1 the player's, on the left): slot n on line (n - 1) % 3
		static List<BattlePosition> Slots(string name, float side)
		{
			List<BattlePosition> slots = new List<BattlePosition>();
			GameObject root = new GameObject(name + "Positions");
			for (int slot = 1; slot <= 8; slot++)
			{
				BattlePosition position = new GameObject(name + slot).AddComponent<BattlePosition>();
				position.Line = (slot - 1) % 3;
				// The slot is parented first with its local values kept, then placed by world
				// position. Because the root sits at the origin, the two coincide.
				position.transform.SetParent(root.transform, false);
				position.transform.position = new Vector3(side * Columns[(slot - 1) / 3], FightLinePos(position.Line), 0f);
				slots.Add(position);
			}
			return slots;
		}

		// FightController's line heights (LinePos)
		static float FightLinePos(int line)
		{
			return new[] { -3f, -1.5f, 0f }[line];
		}

		static void BattleUI()
		{
			BattleInterface ui = Root<BattleInterface>();
			ui.BackgroundRoot = new GameObject("BackgroundRoot").transform;
			ui.Background1Prefab = Asset("Background1");
			ui.Background2Prefab = Asset("Background2");
			ui.BackgroundWinterPrefab = Asset("BackgroundWinter");
			ui.CharacterPanel = Part(ui.gameObject, "CharacterPanel");
			// Part leaves its children inactive, so these two are switched on here, unlike the
			// other parts.
			ui.CharacterPanel.SetActive(true);
			ui.MessageParent = Part(ui.gameObject, "MessageParent");
			ui.MessageParent.SetActive(true);
			ui.FriendProfilePrefab = ProfilePrefab("FriendProfile");
			ui.EnemyProfilePrefab = ProfilePrefab("EnemyProfile");
			// These labels and the health line are instantiated per use, so each prefab gets its
			// own parts through PrefabWithParts.
			ui.InfoLabelPrefab = PrefabWithParts<DamageLabel>("InfoLabel");
			ui.MissLabel = PrefabWithParts<DamageLabel>("MissLabel");
			ui.InfoLabel3D = PrefabWithParts<DamageLabel>("InfoLabel3D");
			ui.HealthLinePrefab = PrefabWithParts<FillBar>("HealthLine");
			// the team HP bars and the alive/reserve/dead panels, one each side (the engine would give both the same)
			ui.HPBar1 = Bar(ui.gameObject, "HPBar1");
			ui.HPBar2 = Bar(ui.gameObject, "HPBar2");
			ui.FriendsPanel = Panel(ui.gameObject, "FriendsPanel");
			ui.EnemyPanel = Panel(ui.gameObject, "EnemyPanel");
			ui.CritColor1 = Color.green;
			ui.CritColor2 = Color.red;
			// the spell buttons of skills 1..4 (LoadIcons sets the Image on each one's object)
			ui.SkillList = new List<MagicSkill>();
			for (int id = 1; id <= 4; id++)
			{
				// Ids 1..4 match Spell1..Spell4 and the Skill1..Skill4 sprites made in Stores.
				MagicSkill skill = Part(ui.gameObject, "Skill" + id, typeof(Image), typeof(MagicSkill)).GetComponent<MagicSkill>();
				skill.gameObject.SetActive(true);
				skill.ID = id;
				skill.FillImage = Part(skill.gameObject, "Fill", typeof(Image)).GetComponent<Image>();
				ui.SkillList.Add(skill);
			}
			// the class icons of the profile cards, by basic class 1..6
			ui.HeroIcons = new List<BattleIcon>();
			// The sprites are BattleIcon1..BattleIcon6, so class n takes icons[n - 1].
			Sprite[] icons = Sprites("BattleIcon", 6);
			for (int basicClass = 1; basicClass <= 6; basicClass++)
			{
				ui.HeroIcons.Add(new BattleIcon { BasicClass = basicClass, Icon = icons[basicClass - 1] });
			}
			// the raid's wave cards with the Animator they get (the engine fills no fields of a nested object that is already there)
			ui.RaidController.RootMyTeam = Part(ui.gameObject, "RootMyTeam", typeof(DraftCard), typeof(Animator));
			ui.RaidController.RootEnemyTeam = Part(ui.gameObject, "RootEnemyTeam", typeof(DraftCard), typeof(Animator));
			// The cards are the DraftCard components on those same two objects.
			ui.RaidController.MyCard = ui.RaidController.RootMyTeam.GetComponent<DraftCard>();
			ui.RaidController.EnemyCard = ui.RaidController.RootEnemyTeam.GetComponent<DraftCard>();
		}

		static void Stores()
		{
			BattleStorage storage = Root<BattleStorage>();
			// This list's order sets the indexes: 0 Arrow, 1 MagicBall, 2 GreenBall.
			storage.WeaponList = new List<GameObject>
			{
				Prefab<Arrow>("Arrow").gameObject,
				Prefab<MagicBall>("MagicBall").gameObject,
				Prefab<MagicBall>("GreenBall").gameObject
			};
			foreach (GameObject weapon in storage.WeaponList)
			{
				// Each projectile prefab gets a default 2D box collider on its root, so every copy
				// made from it carries one.
				weapon.AddComponent<BoxCollider2D>();
			}
			storage.SoundList = new List<GameObject>();
			// SoundList order sets the indexes: 0-2 dagger, 3-5 sword, 6-8 axe, 9-10 archer, 11-16
			// female deaths, 17-19 male deaths, 20 in all. Inserting a sound shifts every later
			// index.
			foreach (string sound in new[] { "DaggerSound", "SwordSound", "AxeSound" })
			{
				for (int i = 1; i <= 3; i++)
				{
					storage.SoundList.Add(SoundPrefab(sound + i));
				}
			}
			storage.SoundList.Add(SoundPrefab("ArcherSound1"));
			storage.SoundList.Add(SoundPrefab("ArcherSound2"));
			for (int i = 1; i <= 6; i++)
			{
				storage.SoundList.Add(SoundPrefab("DeathFemale" + i));
			}
			for (int i = 1; i <= 3; i++)
			{
				storage.SoundList.Add(SoundPrefab("DeathMale" + i));
			}
			// the spells of skills 1..4 and their icons
			storage.SpellList = new List<GameObject>();
			for (int id = 1; id <= 4; id++)
			{
				MagicSpell spell = Prefab<MagicSpell>("Spell" + id);
				// Each spell prefab carries an AudioSource of its own.
				spell.gameObject.AddComponent<AudioSource>();
				storage.SpellList.Add(spell.gameObject);
			}
			// The sprites are copied from the arrays into new lists, so skill id n takes index n -
			// 1.
			storage.SkillSprites = new List<Sprite>(Sprites("Skill", 4));
			storage.MultiSkillSprites = new List<Sprite>(Sprites("MultiSkill", 4));
		}

		// ---- prefabs ----

		// a plain prefab asset (a background)
		static GameObject Asset(string name)
		{
			// The asset is inactive, as Prefab makes its assets.
			GameObject go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		static ColorBar Bar(GameObject parent, string name)
		{
			ColorBar bar = Part(parent, name, typeof(ColorBar)).GetComponent<ColorBar>();
			// Bars are shown from the start, while panels made by Panel stay inactive.
			bar.gameObject.SetActive(true);
			Parts(bar);
			return bar;
		}

		static RaidDataPanel Panel(GameObject parent, string name)
		{
			RaidDataPanel panel = Part(parent, name, typeof(RaidDataPanel)).GetComponent<RaidDataPanel>();
			Parts(panel);
			return panel;
		}

		static GameObject ProfilePrefab(string name)
		{
			// Parts fills only GameObject and component fields, so the Stars list is built
			// afterwards. The stars are Star1..Star6 and are left inactive.
			BattleProfile profile = Prefab<BattleProfile>(name);
			Parts(profile);
			// its 0..6 stars of power
			profile.Stars = new List<GameObject>();
			for (int i = 1; i <= 6; i++)
			{
				profile.Stars.Add(Part(profile.gameObject, "Star" + i));
			}
			return profile.gameObject;
		}

		static GameObject SoundPrefab(string name)
		{
			// A sound prefab is an inactive object whose only component is an AudioSource.
			GameObject go = Asset(name);
			go.AddComponent<AudioSource>();
			return go;
		}
	}
}
