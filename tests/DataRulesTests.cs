// The rules of the game's data classes: a hero's stats and worn bonuses, the scroll list's
// placing and recycling of cards, IndexedDictionary's order.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataRulesTests
{
	[Fact]
	public void WornBonusesRaiseEveryStatAndWhatFollowsFromThem()
	{
		Hero hero = new Hero { ID = 1, BasicClass = 1, baseStr = 10, baseAgil = 4, baseInt = 2 };
		int health = hero.Health, attack = hero.AttackPower;

		// an absolute bonus and a bonus in percent of the base, both on all stats
		hero.ClothBonuses[Hero.ClothAllStats] = new List<ClothBonus> { new ClothBonus { BonusValue = 5 }, new ClothBonus { BonusValue = 0.5f, InPersent = true } };

		// Base 10 plus 5, plus 50% of the base 10, gives 20; agility is 4 + 5 + 2 = 11 and
		// intellect 2 + 5 + 1 = 8.
		Assert.Equal(20, hero.Strength);
		Assert.Equal(11, hero.Agility);
		Assert.Equal(8, hero.Intellect);
		// Health and attack are read after the bonuses are set, so they follow from the raised
		// stats and are not stored values.
		Assert.True(hero.Health > health);
		Assert.True(hero.AttackPower > attack);
		// Crit power is the attack power times the sum of the class multiplier and the hero's own
		// crit damage bonus.
		Assert.Equal(hero.AttackPower * (Hero.CritMultiplier + hero.CritDamageBonus), hero.CritPower);

		// the stars order the team weakest first
		Hero weak = new Hero { ID = 2, BasicClass = 1, baseStr = 1 };
		List<Hero> team = new List<Hero> { hero, weak };
		team.Sort(Hero.StarsComparer);
		Assert.Same(weak, team[0]);
	}

	[Fact]
	public void ScrollListRecyclesTheVisibleCards()
	{
		TestGame.Fresh();
		MemberList list = null;
		Engine.BuildScene(() =>
		{
			GameObject card = new GameObject("card");
			card.AddComponent<ListMember>();
			list = new GameObject("list").AddComponent<MemberList>();
			list.CardPrefab = card;
		});
		// Cards are 10 units apart, going down from the origin.
		list.SetParametersVertical(Vector3.zero, 10f, 7);

		list.Load(20);
		List<ListMember> cards = list.SlideObject.GetComponentsInChildren<ListMember>(true).ToList();
		// Twenty elements are loaded but only nine cards are made; they are reused as the list
		// scrolls.
		Assert.Equal(9, cards.Count);
		Assert.Equal(Enumerable.Range(0, 9), cards.Select(c => c.Index));
		// Card 8 sits at 8 × -10 = -80.
		Assert.Equal(-80f, cards[8].transform.localPosition.y);

		// scrolled by five cards: the same cards show elements 5..13 in their places
		list.SlideObject.transform.localPosition = new Vector3(0f, 50f, 0f);
		// A slide of 50 is five steps of 10, so the first shown element becomes 5.
		list.OnScroll(Vector2.zero, 20);
		Assert.Equal(Enumerable.Range(5, 9), cards.Select(c => c.Index).OrderBy(i => i));
		// Each card takes its element's place: element 13 sits at 13 × -10 = -130.
		Assert.Equal(-130f, cards.First(c => c.Index == 13).transform.localPosition.y);

		// a shorter list hides the cards past its end
		list.ResetAll();
		list.Load(3);
		// The cards were collected before the reset, so this counts the same objects, now mostly
		// inactive.
		Assert.Equal(3, cards.Count(c => c.gameObject.activeSelf));
	}

	[Fact]
	public void IndexedDictionaryKeepsTheOrderOfAdding()
	{
		IndexedDictionary d = new IndexedDictionary();
		d.Add(30, "c");
		d.Add(10, "a");
		d.Add(20, "b");

		Assert.Equal(new object[] { "c", "a", "b" }, Enumerable.Range(0, d.Count).Select(d.ElementAtIndex));
		// IndexOf gives the position in adding order, not in key order, and -1 for a missing key.
		Assert.Equal(1, d.IndexOf(10));
		Assert.Equal(-1, d.IndexOf(40));
		// A key already present is refused, and its value is not replaced.
		Assert.Throws<ArgumentException>(() => d.Add(10, "again"));
	}
}
