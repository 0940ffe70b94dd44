/*
 * Tracks one achievement type's progress, and the Progress setter caps any assigned value at
 * maxProgress, so set maxProgress first; with maxProgress 10, assigning 15 stores 10.
 */
using UnityEngine;

public class Achievement {

    private int progress;
    public int maxProgress;
    public Enums.AchievementType CurrentType;
    

    public Achievement (Enums.AchievementType t) {
        CurrentType = t;
    }

    public int Progress
    {
        get
        {
            return progress;
        }

        set
        {
            if (value <= maxProgress)
            {
                progress = value;
            } else
            {
                progress = maxProgress;
            }
        }
    }
}
