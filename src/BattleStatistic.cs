// What one unit did in the last battle (built by BattleInterface.AddBattleLog, kept by BattleController).
[System.Serializable]
public class BattleStatistic
{
	public Hero hero;
	public int Hits;
	public float Damage;
	public float MissDamage;
	public float FatDamage;
	public float DamageTaken;
	public float MyMiss;
	public float HealthLeft;
	public int TeamID;
}
