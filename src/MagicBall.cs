using UnityEngine;

// A wizard's magic ball: flies toward the target, hits the first enemy it touches on a line within one of its own.
public class MagicBall : Weapon
{
	public float Speed = 10f;
	private Vector2 Direction = Vector2.right;

	public MagicBall()
	{
		Type = WeaponType.Magic;
	}

	// dir: +1 flies right (the player's side), -1 left; normal: the way to the target (zero = straight on);
	// lifeTime: seconds until a ball that hit nothing is removed
	public void SetParameters(float dir, Vector2 normal, float lifeTime)
	{
		Direction = normal == Vector2.zero ? new Vector2(dir, 0f) : normal;
		Destroy(gameObject, lifeTime);
	}

	void FixedUpdate()
	{
		if ((bool)FightController.BattlePaused)
		{
			return;
		}
		transform.position += (Vector3)(Direction * Speed * Time.fixedDeltaTime);
	}

	protected override bool CanHitLine(int line)
	{
		return Mathf.Abs(line - LineID) <= 1;
	}

	protected override void OnHit()
	{
		Destroy(gameObject);
	}
}
