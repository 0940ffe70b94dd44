using UnityEngine;

// A melee unit's hitbox (a child of the unit): its trigger box is on only while a blow is struck.
public class AttachedWeapon : Weapon
{
	private BoxCollider2D Box;

	public AttachedWeapon()
	{
		Type = WeaponType.Stun;
	}

	void Awake()
	{
		Box = GetComponent<BoxCollider2D>();
		DisableWeapon();
	}

	public void EnableWeapon()
	{
		if (Box != null)
		{
			Box.enabled = true;
		}
	}

	public void DisableWeapon()
	{
		if (Box != null)
		{
			Box.enabled = false;
		}
	}

	// the unit moves between lines, so the line is read from its stats at each hit
	protected override bool CanHitLine(int line)
	{
		return Stats != null && line == (int)Stats.LineID;
	}
}
