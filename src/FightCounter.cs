/*
 * Holds an id and an amount as ObscuredTypes values, which stay encoded in memory.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FightCounter
{
    private ObscuredInt ID;
    public ObscuredFloat Amount;

    public FightCounter(int id)
    {
        // Assigning the int converts it implicitly to ObscuredInt.
        ID = id;
    }
}
