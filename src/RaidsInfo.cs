/*
 * Describes one raid balance entry: an inclusive player level range, a difficulty, and lists of
 * personal and clan rewards that start empty. checkUserRaid matches the difficulty and the current
 * player's level. RaidCard reads the first reward of each list to fill its text.
 */
using System.Collections.Generic;

public class RaidsInfo 
{
    private int level_from;
    private int level_to;
    private int difficulty;
    public List<PersonalRaidRevard> personalRaidRevard;
    public List<ClanRaidRevard> clanRaidRevard;

    public RaidsInfo(int level_from, int level_to, int difficulty)
    {
        this.level_from = level_from;
        this.level_to = level_to;
        this.difficulty = difficulty;
        this.personalRaidRevard = new List<PersonalRaidRevard>();
        this.clanRaidRevard = new List<ClanRaidRevard>();

    }

    public int MinLevel => this.level_from;

    public int MaxLevel => this.level_to;

    public int Difficulty => this.difficulty;

    public bool checkUserRaid(int difficulty)
    {
        // Both bounds are inclusive, so the range 10–20 accepts levels 10 and 20.
        return this.difficulty == difficulty && Player.Instance.Level >= level_from && Player.Instance.Level <= level_to;
    }

    public class PersonalRaidRevard
    {
        public int dynamicID;
        public int raidID;
        public int reward_hp_package;
        /// <summary>
        /// RaidCard multiplies this value by TaxesPerHourBest to show the gold reward.
        /// </summary>
        public float goldTaxPecent;
        public int userExp;
        public int magicDust;

        public PersonalRaidRevard()
        {
            
        }
    }

    public class ClanRaidRevard
    {
        public int dynamicID;
        public int raidID;
        /// <summary>
        /// RaidCard inserts this number into the "&lt;x&gt;" slot of the reward info text.
        /// </summary>
        public int reward_hp_package;
        public int item_level;
        public float item_count;

        public ClanRaidRevard()
        {
        }
    }
}
