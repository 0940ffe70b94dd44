/// <summary>
/// Plain mutable data holder with no logic: an ID, war zone, clan level, and gold and crystal
/// min/max fields.
/// </summary>
public class RegionBonus
{
    public int ID;
    public int ClanWarZoneID;
    public int ClanLevel;
    public int GoldMin;
    public int GoldMax;
    public int CrystalMin;
    public int CrystalMax;
}
