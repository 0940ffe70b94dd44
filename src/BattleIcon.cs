using UnityEngine;

// The battle icon of a hero class (BattleInterface.HeroIcons, looked up by BasicClass).
[System.Serializable]
public class BattleIcon
{
	public int BasicClass;
	public Sprite Icon;
}
