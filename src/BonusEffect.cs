/*
 * Stores bonus values keyed by ID, while EffectIDList keeps IDs in insertion order so effects can
 * also be read by index. SummEffect adds to an existing entry or creates it through AddEffect, and
 * ResetEffect zeroes an entry but keeps it listed. StatNode holds values in ObscuredInt and
 * ObscuredFloat, and scales listed bonus IDs by 100 for percentage display.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat;
using DG.Tweening;

public class BonusEffect
{
    /// <summary>
    /// AddEffect is the only method that adds to both this dictionary and EffectIDList, which keeps
    /// them in step.
    /// </summary>
    Dictionary<int, StatNode> EffectList = new Dictionary<int, StatNode>();
    public List<int> EffectIDList = new List<int>();
    /// <summary>
    /// Never assigned, so lookups that miss return the default StatNode.
    /// </summary>
    StatNode EmptyNode;
    public BonusEffect()
    {

    }

    public void AddEffect(int id, float effect)
    {
        StatNode newitem;
        newitem = new StatNode();
        newitem.ID = id;
        newitem.Value = effect;
        // A duplicate ID throws here, before EffectIDList is touched; use SummEffect when the ID
        // may already exist.
        EffectList.Add(id, newitem);
        EffectIDList.Add(id);
    }


    public void SummEffect(int id, float effect) {
        if (EffectList.ContainsKey(id))
        {
            // StatNode is a struct, so this is a copy and must be written back into the dictionary
            // below.
            StatNode t = EffectList[id];
            t.Value = t.Value + effect;
            EffectList[id] = t;
        } else
        {
            AddEffect(id, effect);
        }
    }

    public void ResetEffect (int id) {
        if (EffectList.ContainsKey(id))
        {
            StatNode t = EffectList[id];
            t.Value = 0;
            EffectList[id] = t;
        }
    }

    public int GetCount()
    {
        return EffectList.Count;
    }

    public StatNode GetEffectAtIndex(int index)
    {
        // Maps the position to an ID through EffectIDList; an out-of-range index returns
        // EmptyNode.
        if (index >= 0 && index < EffectIDList.Count)
        {
            int id = EffectIDList[index];
            return EffectList[id];
        }
        return EmptyNode;
    }
   
    public StatNode GetEffect(int id)
    {
        if (EffectList.ContainsKey(id))
        {
            return EffectList[id];
        }
        return EmptyNode;
    }

}

public struct StatNode {
    public ObscuredInt ID; //id бонуса
    public ObscuredFloat Value; //значение бонуса

    public bool isPercent;

    public ObscuredFloat ValueWithPercent
    {
        get
        {
            int percent;
            
            switch ((int)ID)
            {
                case (int)Enums.BonusList.damage:
                case (int)Enums.BonusList.hp:
                case (int)Enums.BonusList.crit_chance_add:
                case (int)Enums.BonusList.crit_dmg_add:
                case (int)Enums.BonusList.hp_from_dmg:
                case (int)Enums.BonusList.armor:
                case (int)Enums.BonusList.dodge:
                case (int)Enums.BonusList.tripple:
                case (int)Enums.BonusList.thor:
                case (int)Enums.BonusList.reflect:
                case (int)Enums.BonusList.attack_speed:
                case (int)Enums.BonusList.sword_buff:
                case (int)Enums.BonusList.shield_buff:
                    // A damage bonus with Value 0.15 reads as 15; unlisted IDs are returned
                    // unscaled.
                    percent = 100;
                    break;
                default:
                    percent = 1;
                    break;
            }

            return Value * percent;
        }
    }

    public string ValueWithPercentString
    {
        get
        {
            // The " %" suffix appears only when scaling changed the value, so a listed bonus of 0
            // shows as "0".
            return (ValueWithPercent).ToString() + ((float)ValueWithPercent != (float)Value ? " %" : string.Empty);
        }
    }


}
