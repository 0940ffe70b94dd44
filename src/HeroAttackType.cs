// The heavy attack kinds of Hero.BasicType (1 sword, 2 pike); such units take the front slots.
public enum HeroAttackType
{
	Slash = 1,
	Stab = 2
}
