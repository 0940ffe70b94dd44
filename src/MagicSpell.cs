/*
 * Applies one spell to one unit in a coroutine: SetMagicStat must come before SetTargetHero, which
 * starts the cast; after CastTime the effect begins, after ActiveTime it ends, then the object
 * destroys itself.
 */
using System.Collections;
using UnityEngine;

// A cast spell on one unit (1 Lighting, 2 Arrows: damage; 3 Heal; 4 IceSpell: the unit freezes for ActiveTime).
public class MagicSpell : MonoBehaviour
{
	public string SpellName;
	private MagicSkillStat Stat;
	private HeroAI TargetHero;

	public void SetMagicStat(MagicSkillStat stat)
	{
		Stat = stat;
	}

	public void SetTarget(Vector2 target)
	{
		transform.position = target;
	}

	public void SetTargetHero(HeroAI hero)
	{
		TargetHero = hero;
		StartCoroutine(Cast());
	}

	private IEnumerator Cast()
	{
		yield return new WaitForSeconds(Stat.CastTime);
		int id = Stat.ID;
		// Alive is checked once, before the effects start; the end steps use the same flag, so
		// each End call pairs with a Start even if the unit dies during ActiveTime.
		bool started = TargetHero.Alive;
		if (started)
		{
			if (id == 1)
			{
				TargetHero.StartLighting();
				TargetHero.SpellDamage(Stat.Power, 0f);
			}
			else if (id == 2)
			{
				TargetHero.StartArrowWall();
				TargetHero.SpellDamage(Stat.Power, 0f);
			}
			else if (id == 3)
			{
				TargetHero.SpellHeal(Stat.Power, 0f);
			}
			else if (id == 4)
			{
				TargetHero.IsFreezeing = true;
				TargetHero.StartFreeze();
			}
		}
		yield return new WaitForSeconds(Stat.ActiveTime);
		if (started)
		{
			if (id == 1)
			{
				TargetHero.EndLighting();
			}
			else if (id == 2)
			{
				TargetHero.EndArrowWall();
			}
			else if (id == 4)
			{
				TargetHero.IsFreezeing = false;
				TargetHero.EndFreeze();
			}
		}
		Destroy(gameObject);
	}
}
