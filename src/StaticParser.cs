/*
 * Turns the server's static reply, a System.Text.Json tree, into BalanceController entries,
 * Storage clan levels and, later, the rush settings. Parse walks the tables group by group. It
 * builds each row's object with the small readers I, F, S and B, which give 0, false or an empty
 * string for a missing or null key. It advances LoaderController.LoadingStep after every group.
 * Tables whose BalanceController parser takes SimpleJSON are converted by Simple first. Parse
 * keeps the whole reply, and StartParseRush reads its "rush" table afterwards, so StartParseRush
 * does nothing until Parse has run.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using SimpleJSON;
using UnityEngine;

// Puts the static tables that the game server sends (reply of "static") into BalanceController
// (ServerController.staticParser). Each table is an array of rows under its name.
public class StaticParser
{
	// the reply of "static", kept for the parts read later (rush settings)
	private JsonNode Tables;

	/// <summary>
	/// Passes the name through to BalanceController, whose constants come from the "constants"
	/// table that Parse hands it first.
	/// </summary>
	public float GetConstant(string name)
	{
		return BalanceController.Instance.GetConstant(name);
	}

	// the rush settings of the player's level (table "rush") into OnlineBuffer.RushStatic
	public void StartParseRush()
	{
		// Before Parse has stored a reply there is nothing to read, and RushStatic keeps whatever
		// it held.
		if (Tables == null)
		{
			return;
		}
		int level = (int)Player.Instance.Level;
		// Every row is checked and the range is inclusive at both ends. If ranges overlap, the
		// last matching row wins. If none contains the level, both conditions stay unchanged.
		// Example: level 12 matches a row with level_from 10 and level_to 20, and so does level
		// 20.
		foreach (JsonNode r in Rows(Tables, "rush"))
		{
			if (level >= I(r, "level_from") && level <= I(r, "level_to"))
			{
				OnlineBuffer.Instance.RushStatic.condition_gold_search = I(r, "condition_gold_search");
				OnlineBuffer.Instance.RushStatic.condition_gold_change = I(r, "condition_gold_change");
			}
		}
	}

	public static int I(JsonNode node, string key)
	{
		JsonNode v = node[key];
		// The number is read as a double and cast, so a fraction truncates toward zero: 2.9
		// becomes 2 and -2.9 becomes -2. A missing key or JSON null gives 0; a value that is not a
		// number makes GetValue throw.
		return v == null ? 0 : (int)v.AsValue().GetValue<double>();
	}

	public static float F(JsonNode node, string key)
	{
		JsonNode v = node[key];
		// Read the same way as I, but without truncation; narrowing the double to float can lose
		// precision beyond about seven significant digits.
		return v == null ? 0f : (float)v.AsValue().GetValue<double>();
	}

	public static string S(JsonNode node, string key)
	{
		JsonNode v = node[key];
		// A missing or null key gives an empty string rather than null, so names and descriptions
		// built from it are never null.
		return v == null ? string.Empty : v.ToString();
	}

	public static bool B(JsonNode node, string key)
	{
		JsonNode v = node[key];
		// Missing or null counts as false; a present value must be a JSON boolean for
		// GetValue<bool> to succeed.
		return v != null && v.AsValue().GetValue<bool>();
	}

	/// <summary>
	/// An iterator: the key is looked up only when the caller starts enumerating, not at the call
	/// itself.
	/// </summary>
	public static IEnumerable<JsonNode> Rows(JsonNode node, string key)
	{
		// The as cast makes a missing key, JSON null or a non-array value yield no rows instead of
		// failing, so every loop over an absent table simply does nothing.
		JsonArray array = node[key] as JsonArray;
		if (array != null)
		{
			foreach (JsonNode row in array)
			{
				yield return row;
			}
		}
	}

	// each row of the array under the key, parsed
	public static List<T> ParseRows<T>(JsonNode node, string key, Func<JsonNode, T> parse)
	{
		// Built eagerly in array order; an absent key gives an empty list, not null.
		List<T> list = new List<T>();
		foreach (JsonNode row in Rows(node, key))
		{
			list.Add(parse(row));
		}
		return list;
	}

	// a table as SimpleJSON (an empty array when it is missing)
	public static JSONNode Simple(JsonNode node, string key)
	{
		JsonNode v = node[key];
		// Bridges the two JSON libraries through text: the node is serialized and reparsed by
		// SimpleJSON, so BalanceController's parsers see the same content.
		return JSONNode.Parse(v == null ? "[]" : v.ToJsonString());
	}

	// all tables, in the loading steps from..from+6
	public void Parse(JsonNode t, int from)
	{
		// Kept for StartParseRush, which runs after Parse.
		Tables = t;
		BalanceController bc = BalanceController.Instance;

		// These five tables go to parsers that take SimpleJSON, so each is converted first;
		// everything below is read straight from the System.Text.Json tree.
		bc.ParseConstants(Simple(t, "constants"));
		bc.ParseTaxNode(Simple(t, "tax"));
		bc.ParseQuestPointLimits(Simple(t, "quest_point_limits"));
		bc.ParseUnitGroups(Simple(t, "unit_groups"));
		bc.ParseRaids(Simple(t, "raids"));
		// Each LoadingStep assignment marks a finished group; with from = 10 the steps reported
		// are 10, 11, and so on up to 16.
		LoaderController.LoadingStep = from;

		foreach (JsonNode r in Rows(t, "levels"))
			bc.AddLevelStats(new LevelStat { Level = I(r, "level"), Gold = I(r, "gold"), TotalExp = I(r, "total_exp") });
		foreach (JsonNode r in Rows(t, "leagues"))
			bc.AddLeagueStats(ParseLeague(r));
		foreach (JsonNode r in Rows(t, "factions"))
			bc.AddFactionStat(new FactionStat { ID = I(r, "id") });
		foreach (JsonNode r in Rows(t, "slots"))
			bc.AddSlotInfo(new TeamSlot { Index = I(r, "index"), NeedGold = I(r, "need_gold"), NeedLevel = I(r, "need_level") });
		LoaderController.LoadingStep = from + 1;

		foreach (JsonNode r in Rows(t, "class_tree"))
		{
			Branch branch = new Branch { BasicClassID = I(r, "basic_class_id"), primaryStatID = I(r, "primary_stat_id"), BasicType = I(r, "basic_type"), Gender = I(r, "gender") };
			foreach (JsonNode c in Rows(r, "classes"))
			{
				SubClass sub = new SubClass { ID = I(c, "id"), BasicName = S(c, "basic_name"), ClassName = S(c, "class_name") };
				if (sub.ID == 0)
					branch.BasicSubClass = sub;
				else
					branch.Classes.Add(sub.ID, sub);
			}
			bc.ClassTree.Add(branch.BasicClassID, branch);
		}
		foreach (JsonNode r in Rows(t, "class_bonuses"))
		{
			// The class bonus row carries its own "effects" array; without one, the bonus gets an
			// empty BonusEffect.
			bc.AddClassBonus(I(r, "id"), ParseEffect(r));
		}
		foreach (JsonNode r in Rows(t, "stats"))
			bc.AddStat(new BasicStat { ID = I(r, "id") });
		foreach (JsonNode r in Rows(t, "level_bonuses"))
			bc.AddLevelBonus(new LevelBonus { BasicClassID = I(r, "basic_class_id"), Level = I(r, "level"), Price = I(r, "price") });
		foreach (JsonNode r in Rows(t, "rarities"))
			bc.AddRarityBonus(new RareBonus { RariryID = I(r, "id"), BasicClassID = I(r, "basic_class_id"), RarityType = I(r, "rarity_type"), MaxRarity = B(r, "max_rarity"), MaxLevel = I(r, "max_level"), Price = I(r, "price"), RarityName = S(r, "name") });
		foreach (JsonNode r in Rows(t, "hero_use"))
			bc.AddHeroUseStat(new HeroUseStat { RarityID = I(r, "rarity_id"), StatMin = I(r, "stat_min"), StatMax = I(r, "stat_max"), MinLevel = I(r, "min_level"), MaxLevel = I(r, "max_level"), Coefficient = F(r, "coefficient") });
		foreach (JsonNode r in Rows(t, "level_prices"))
			bc.AddLevelPrice(new LevelPrice { level = I(r, "level"), bonus_sell = I(r, "bonus_sell") });
		foreach (JsonNode r in Rows(t, "rare_prices"))
			bc.AddRarePrice(new RarePrice { rarity = I(r, "rarity"), bonus_sell = I(r, "bonus_sell") });
		foreach (JsonNode r in Rows(t, "stat_prices"))
			bc.AddStatPrice(new StatPrice { stat_sum_min = I(r, "stat_sum_min"), stat_sum_max = I(r, "stat_sum_max"), bonus_sell = I(r, "bonus_sell") });
		LoaderController.LoadingStep = from + 2;

		foreach (JsonNode r in Rows(t, "trainings"))
			bc.AddTraining(new TrainingStats { TrainingID = I(r, "id"), TrainingPoints = I(r, "training_points"), GoldPrice = I(r, "gold_price"), CrystalPrice = I(r, "crystal_price") });
		foreach (JsonNode r in Rows(t, "train_limits"))
			bc.AddTrainLimit(new TrainLimits { other_parameters = I(r, "other_parameters"), basic_parameter = I(r, "basic_parameter") });
		foreach (JsonNode r in Rows(t, "hires"))
			bc.AddHireStat(new HireStat { ID = I(r, "id") });
		foreach (JsonNode r in Rows(t, "hero_shop"))
			bc.AddHeroShopStat(new HeroShopStat { ID = I(r, "id"), PriceCrystals = I(r, "price_crystals") });
		LoaderController.LoadingStep = from + 3;

		foreach (JsonNode r in Rows(t, "general_science"))
		{
			GeneralScienceBranch branch = new GeneralScienceBranch(I(r, "id"), S(r, "name"), S(r, "description"), I(r, "req_level"));
			// Upgrades are added in array order, and the branch is handed to BalanceController
			// only once it is complete.
			foreach (JsonNode u in Rows(r, "upgrades"))
				branch.AddUpgrade(new GeneralUpgrade(I(u, "id"), I(u, "req_id"), I(u, "req_level"), I(u, "reward_type"), F(u, "reward_value"), I(u, "price"), S(u, "name"), S(u, "description")));
			bc.AddGeneralBranch(branch);
		}
		foreach (JsonNode r in Rows(t, "stat_science"))
		{
			StatBranch branch = new StatBranch { ID = I(r, "id") };
			// StatBranch measures Progress by the index UpgradeList gives an upgrade, so the row
			// order of "upgrades" decides how far each learnt upgrade advances it.
			foreach (JsonNode u in Rows(r, "upgrades"))
				branch.AddUpgrade(new StatUpgrade { ID = I(u, "id"), BonusValue = F(u, "bonus_value") });
			bc.AddStatBranch(branch);
		}
		foreach (JsonNode r in Rows(t, "skill_science"))
		{
			SkillBranch branch = new SkillBranch(I(r, "id"), I(r, "req_level"), I(r, "group_id"), S(r, "name"), S(r, "description"));
			foreach (JsonNode u in Rows(r, "skills"))
			{
				SkillUpgrade skill = new SkillUpgrade(I(u, "id"), I(u, "req_id"), I(u, "req_level"), I(u, "level"), I(u, "price"), S(u, "name"), S(u, "description"));
				// The effect is parsed from the skill row itself before the skill joins its
				// branch.
				skill.SetEffect(ParseEffect(u));
				branch.AddSkill(skill);
			}
			bc.AddSkillBranch(branch);
		}
		foreach (JsonNode r in Rows(t, "battle_science"))
		{
			BattleScienceBranch branch = new BattleScienceBranch { BranchID = I(r, "id") };
			foreach (JsonNode s in Rows(r, "skills"))
			{
				BattleScienceSkill skill = new BattleScienceSkill { ID = I(s, "id") };
				// A missing spell1 or spell2 object still yields a SpellStat, with its fields left
				// at their defaults.
				skill.Spell1 = ParseSpell(s["spell1"]);
				skill.Spell2 = ParseSpell(s["spell2"]);
				branch.AddSkill(skill);
			}
			bc.AddBattleBranch(branch);
		}
		LoaderController.LoadingStep = from + 4;

		foreach (JsonNode r in Rows(t, "quest_groups"))
		{
			QuestGroup group = new QuestGroup(I(r, "id"), I(r, "req_group_id"), I(r, "max_reputation"), S(r, "name"), S(r, "description"));
			group.GenerationMin = I(r, "generation_min");
			group.GenerationMax = I(r, "generation_max");
			foreach (JsonNode q in Rows(r, "quests"))
			{
				// Each quest records the id of the group just created around it.
				Quest quest = new Quest(I(q, "id"), group.ID, S(q, "name"), S(q, "description"));
				quest.GoldReward = I(q, "gold_reward");
				quest.CrystalReward = I(q, "crystal_reward");
				quest.ExpReward = I(q, "exp_reward");
				quest.ReputationReward = I(q, "reputation_reward");
				quest.QuestPoints = I(q, "quest_points");
				quest.MinGold = I(q, "min_gold");
				quest.MaxGold = I(q, "max_gold");
				quest.MinGems = I(q, "min_gems");
				quest.MaxGems = I(q, "max_gems");
				foreach (JsonNode n in Rows(q, "npc"))
					quest.AddNPC(ParseNPC(n));
				group.AddQuest(quest);
			}
			bc.AddQuestGroup(group);
		}
		foreach (JsonNode r in Rows(t, "events"))
		{
			GameEvent ev = new GameEvent(I(r, "id"), I(r, "difficulty"));
			ev.EventTypeID = I(r, "type_id");
			ev.ExchangeLimit = I(r, "exchange_limit");
			ev.EventName = S(r, "name");
			ev.EventDesc = S(r, "description");
			ev.GoldReward = I(r, "gold_reward");
			ev.CrystalReward = I(r, "crystal_reward");
			foreach (JsonNode n in Rows(r, "npc"))
				ev.AddNPC(ParseNPC(n));
			bc.AddEvent(ev);
		}
		foreach (JsonNode r in Rows(t, "task_types"))
			bc.AddTaskType(new TaskType { ID = I(r, "id") });
		foreach (JsonNode r in Rows(t, "tasks"))
			bc.AddTaskInfo(new TaskInfo { ID = I(r, "id"), TypeID = I(r, "type_id"), ConditionLevel = I(r, "condition_level") });
		LoaderController.LoadingStep = from + 5;

		foreach (JsonNode r in Rows(t, "buildings"))
		{
			BuildingInfo info = new BuildingInfo { ID = I(r, "id"), Name = S(r, "name"), Desc = S(r, "description"), GoldReward = I(r, "gold_reward"), CrystalReward = I(r, "crystal_reward"), ExpReward = I(r, "exp_reward"), DustReward = I(r, "dust_reward"), QuestPoints = I(r, "quest_points"), TrainingPoints = I(r, "training_points") };
			foreach (JsonNode p in Rows(r, "prices"))
				info.AddPrice(new BuildingPrice { ID = I(p, "id"), BuildingID = info.ID, Count = I(p, "count"), ConditionGold = I(p, "gold"), ConditionCrystal = I(p, "crystal") });
			bc.AddCityBuilding(info);
		}
		foreach (JsonNode r in Rows(t, "clan_war_regions"))
			bc.AddClanWarRegion(new ClanWarRegion { ID = I(r, "id"), RealGoldIncome = I(r, "gold_income"), RealCrystalIncome = I(r, "crystal_income") });
		// clan levels 1, 2, ... in order (Storage.GetClanLevel)
		Storage.Instance.ClanLevels.Clear();
		// The list is emptied first so a repeated Parse does not append after the old rows; row i
		// then stays clan level i + 1.
		foreach (JsonNode r in Rows(t, "clan_levels"))
			Storage.Instance.ClanLevels.Add(new ClanLevelInfo { exp_limit = I(r, "exp_limit"), max_members = I(r, "max_members") });
		foreach (JsonNode r in Rows(t, "chests"))
		{
			List<ChestShopStat.ChestDrop> drops = new List<ChestShopStat.ChestDrop>();
			foreach (JsonNode d in Rows(r, "drop"))
				drops.Add(new ChestShopStat.ChestDrop { level_from = I(d, "level_from"), level_to = I(d, "level_to"), item_level = I(d, "item_level"), item_count = F(d, "item_count") });
			// Drops keep the order received and are stored as an array.
			bc.ChestShopInfo.Add(new ChestShopStat { chestCost = I(r, "cost"), chestDrop = drops.ToArray() });
		}
		// The last group is done; LoadingStep now stands at from + 6.
		LoaderController.LoadingStep = from + 6;
	}

	private static BattleScienceSkill.SpellStat ParseSpell(JsonNode s)
	{
		BattleScienceSkill.SpellStat spell = new BattleScienceSkill.SpellStat();
		// A null node, from an absent spell key, skips the reads.
		if (s != null)
		{
			spell.TargetNumber = I(s, "target_number");
			spell.Damage = F(s, "damage");
			spell.ActivationPrice = I(s, "activation_price");
		}
		return spell;
	}

	// the effects of a row ("effects": {id, value})
	private static BonusEffect ParseEffect(JsonNode r)
	{
		BonusEffect effect = new BonusEffect();
		// Effects are added in array order; a row without an "effects" array gives an empty
		// BonusEffect.
		foreach (JsonNode e in Rows(r, "effects"))
			effect.AddEffect(I(e, "id"), F(e, "value"));
		return effect;
	}

	public static NPCStat ParseNPC(JsonNode n)
	{
		// Missing fields become 0 through I; the values are passed by position, so their order is
		// the constructor's.
		return new NPCStat(I(n, "id"), I(n, "unit_id"), I(n, "level"), I(n, "rarity"), I(n, "count"), I(n, "primary_stat"), I(n, "secondary_stat"), I(n, "position"));
	}


	private static LeagueStat ParseLeague(JsonNode r)
	{
		LeagueStat league = new LeagueStat { ID = I(r, "id"), Name = S(r, "name"), Description = S(r, "description"), min_rating = I(r, "min_rating"), max_rating = I(r, "max_rating") };
		// Any of the six reward objects may be absent; ParseReward then returns a reward with gold
		// and crystal at their defaults.
		league.Reward1 = ParseReward(r["reward1"]);
		league.Reward2 = ParseReward(r["reward2"]);
		league.Reward3 = ParseReward(r["reward3"]);
		league.RewardOther = ParseReward(r["reward_other"]);
		league.FightWin = ParseReward(r["fight_win"]);
		league.FightLoose = ParseReward(r["fight_loose"]);
		return league;
	}

	private static LeagueReward ParseReward(JsonNode r)
	{
		LeagueReward reward = new LeagueReward();
		// An absent reward key arrives here as null and leaves the reward empty.
		if (r != null)
		{
			reward.Gold = I(r, "gold");
			reward.Crystal = I(r, "crystal");
		}
		return reward;
	}
}
