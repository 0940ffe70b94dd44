/*
 * Lays out island cards in a horizontal list and sends a confirm press to the selected card's Go
 * button. The island count comes from WorldController and is read again on every enable. On enable
 * the list reloads with that count and resets, so the number of cards follows the active islands.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IslandList : MemberList
{
    private int VisibleMembers = 3;
    private int IslandCount = 2;

    public Vector3 Left = new Vector3(0, 83, 0);
    public float CardOffset = 44f;
    public float RightOffset = 10f;

    public int TempMaxIslands = 19;

    void Start()
    {
        IslandCount = WorldController.Instance.GetActiveIslandsCount();

        OnSelect += OnMemberSelect;
        // Sets the layout before Load runs, so the cards are placed with the start position,
        // spacing and visible count.
        SetParametersHorizontal(Left, CardOffset, VisibleMembers);
        SetRightOffset(RightOffset);

        UpdateList();

    }

    void UpdateList()
    {
        Load(IslandCount);    
    }

    public void OnScroll(Vector2 dir)
    {
        // Passes the current island count so scrolling stops at the last active island.
        OnScroll(dir, IslandCount);
    }

    public override void OnPress()
    {
        if (IsAllowPress())
        {
            GameObject button = null;

            // Presses the RaycastButton on the object that MainController reports as selected
            // under "Go". Nothing happens when no such object is selected or it is null.
            if (MainController.Instance.IsObjectSelected("Go", out button))
            {
                if (button != null)
                {
                    button.GetComponent<RaycastButton>().Press();
                }
            }
        }
    }

    void OnEnable()
    {
        IslandCount = WorldController.Instance.GetActiveIslandsCount();

        Debug.Log("Island Count" + IslandCount);
        UpdateList();
        ResetAll();
    }

    public void OnMemberSelect(ListMember member)
    {
        // The cast assumes the list only creates IslandCard members. Any other ListMember would
        // throw here.
        IslandCard card = (IslandCard)member;

        Debug.Log("island" + (card.Index + 1));
    }
}
