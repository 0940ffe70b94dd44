// One bonus of an item worn by a hero (Hero.ClothBonuses). A struct: taking an item off removes the equal value.
[System.Serializable]
public struct ClothBonus
{
	public float BonusValue;
	public bool InPersent;
}
