/*
 * A MemberList whose first enabled instance becomes the shared Instance; later ones are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemController : MemberList
{
    public static ItemController Instance = null;
    void OnEnable()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
}
