using UnityEngine;

// What hits a unit: a projectile or a melee hitbox with a trigger BoxCollider2D. When it starts to touch the
// hurtbox of an enemy unit on a line it can reach, that unit takes the hit (HeroAI.HitByWeapon).
public class Weapon : MonoBehaviour
{
	public enum WeaponType
	{
		Arrow,
		Stun,
		Magic,
		LongSword
	}

	public WeaponType Type;
	// ID of the unit that struck (HeroAI.ID) and its team (0 = the player's side)
	public int HeroID;
	public int OwnerID;
	public float Damage;
	public float Heal;
	// the battle line the weapon was used on
	public int LineID;

	protected WeaponStat Stats;

	public void SetStats(WeaponStat stat)
	{
		Stats = stat;
		Damage = stat.Damage;
		LineID = stat.LineID;
	}

	public void SetOwner(int team, int id)
	{
		OwnerID = team;
		HeroID = id;
	}

	protected virtual bool CanHitLine(int line)
	{
		return line == LineID;
	}

	// after the weapon has hit a unit
	protected virtual void OnHit()
	{
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.GetComponent<Weapon>() != null)
		{
			return;
		}
		HeroAI hero = other.GetComponentInParent<HeroAI>();
		if (hero == null || hero.TeamID == OwnerID || !hero.Alive || !CanHitLine(hero.LineID))
		{
			return;
		}
		hero.HitByWeapon(this);
		OnHit();
	}
}
