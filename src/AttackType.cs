// How a unit attacks; set on the unit prefab's HeroAI.
public enum AttackType
{
	Range,
	Magic,
	Meele,
	LongSword
}
