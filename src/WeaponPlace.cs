using UnityEngine;

// Marks where a unit's projectiles start.
public class WeaponPlace : MonoBehaviour
{
}
