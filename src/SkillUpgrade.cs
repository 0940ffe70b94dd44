/*
 * Holds one skill upgrade's price, level requirements and prerequisite ID. Its effect can be
 * reached only through SetEffect and GetEffect, and GetEffect returns null until SetEffect has
 * been called.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class SkillUpgrade
{
    public ObscuredInt ID;
    public ObscuredInt DynamicID;
    public ObscuredInt ReqID;
    public ObscuredInt Price;
    public ObscuredInt Level;
    public ObscuredInt NeedLevel;
    public string Name;
    public string Description;
    private BonusEffect Effect;

    public ObscuredBool Upgraded;

    public SkillUpgrade(int id, int reqid, int req_level, int level, int price, string n, string d)
    {
        ID = id;
        ReqID = reqid;
        NeedLevel = req_level;
        Level = level;
        Price = price;
        Name = n;
        Description = d;
    }

    public void SetEffect(BonusEffect effect)
    {
        Effect = effect;
    }

    public BonusEffect GetEffect()
    {
        return Effect;
    }
}
