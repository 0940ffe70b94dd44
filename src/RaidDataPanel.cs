/*
 * Writes three counts (staying, reserve, dead) into their labels as plain integers.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class RaidDataPanel : MonoBehaviour
{
    public Text StayCount;
    public Text ReserveCount;
    public Text DeathCount;

    public void Set(int Stay, int Reserver, int Death)
    {
        StayCount.text = Stay.ToString();
        ReserveCount.text = Reserver.ToString();
        DeathCount.text = Death.ToString();
    }
}
