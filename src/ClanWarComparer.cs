using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Orders clan members for clan wars: more wins first.
/// With equal wins, fewer losses first.
/// With equal losses, higher rating first.
/// With equal rating, lower player ID first.
/// </summary>
public class ClanWarComparer : IComparer<ClanMember>
{
    /// <summary>
    /// Both members must be non-null, because their fields are read directly. The result is 0 only
    /// when all four keys match.
    /// </summary>
    public int Compare(ClanMember m1, ClanMember m2)
    {
        if (m1.ClanWarWins > m2.ClanWarWins)
        {
            return -1;
        }

        if (m1.ClanWarWins < m2.ClanWarWins)
        {
            return 1;
        }

        // Losses compare the other way round from wins, so fewer losses sort first.
        if (m1.ClanWarLooses < m2.ClanWarLooses)
        {
            return -1;
        }

        if (m1.ClanWarLooses > m2.ClanWarLooses)
        {
            return 1;
        }

        if (m1.Rating > m2.Rating)
        {
            return -1;
        }

        if (m1.Rating < m2.Rating)
        {
            return 1;
        }

        // Player ID is the final tie-break, so members with different IDs always get a fixed order
        // whatever their input order.
        if (m1.PlayerID < m2.PlayerID)
        {
            return -1;
	    }

        if (m1.PlayerID > m2.PlayerID)
        {
            return 1;
        }

        return 0;
    }
}
