// How full one enemy spell is (BattleInterface.EnemySkills).
public class SpellStatus
{
	public int ID;
	public int SpellPrice;
	public float fill;
}
