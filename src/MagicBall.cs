using UnityEngine;

// A wizard's magic ball: flies like an arrow, but hits the first enemy it touches on a line within one of its own.
public class MagicBall : Arrow
{
	public MagicBall()
	{
		Type = WeaponType.Magic;
	}

	protected override bool CanHitLine(int line)
	{
		return Mathf.Abs(line - LineID) <= 1;
	}
}
