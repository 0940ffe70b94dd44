/*
 * Plain mutable data holder: one integer type code plus X and Y integers, with no behavior or
 * validation.
 */
using UnityEngine;

public class HexInfo
{
    public int HexType;
    public int X;
    public int Y;


}
