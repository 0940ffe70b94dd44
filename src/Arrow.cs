using UnityEngine;

// An archer's arrow: flies toward the target and stops at the first enemy it hits.
public class Arrow : Weapon
{
	public float Speed = 10f;
	private Vector2 Direction = Vector2.right;

	public Arrow()
	{
		Type = WeaponType.Arrow;
	}

	// dir: +1 flies right (the player's side), -1 left; normal: the way to the target (zero = straight on);
	// lifeTime: seconds until an arrow that hit nothing is removed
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

	protected override void OnHit()
	{
		Destroy(gameObject);
	}
}
