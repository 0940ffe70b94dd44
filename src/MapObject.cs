/*
 * CityInfo gives a city's type and hex cell; MapObject is the base for pressable markers.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityInfo
{
    public int CityType;
    public int X;
    public int Y;
    public int CityID;
}

public class MapObject : MonoBehaviour
{
    public virtual void OnPress()
    {
    }
}
