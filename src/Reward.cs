/*
 * Holds reward amounts per resource, all starting at zero, with previous glory and magic dust
 * stored alongside.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class Reward
{
    public ObscuredInt Gold = 0;
    public ObscuredInt Crystals = 0;
    public ObscuredInt Reputation = 0;
    public ObscuredInt Glory = 0;
    public ObscuredInt PrevGlory = 0;
    public ObscuredInt Exp = 0;
    public ObscuredInt MagicDust = 0;
    public ObscuredInt PrevMagicDust = 0;
}
