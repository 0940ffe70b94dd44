/*
 * Shows gold or crystal packs as a vertical list of two-card rows and handles taps on them. A tap
 * raycasts under the mouse to find the card and any tagged button. It then selects the card, fades
 * every other card's glow, and buys when a button was hit. On enable the list reloads and all
 * glows are reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Holoville.HOTween;
using Assets.Scripts.Extensions;

public class ResourceShop: MemberList
{
    /// <summary>
    /// Set only by the first Awake, so a later shop does not replace it.
    /// </summary>
    public static ResourceShop Instance;

    public int ResourceType = 0;

    //Vertical List params
    public Vector3 Top = new Vector3(0, 83, 0);
    public float CardOffset = 44f;
    public float BottomOffset = 0f;
    public int VisibleMembers = 3;

    /// <summary>
    /// Three rows of two cards each, so up to six packs.
    /// </summary>
    private int ListSize = 3;

    public Color SelectedColor;

    private void Awake()
    {
        if (Instance == null) Instance = this;
    }


    void Start()
    {
        SetParametersVertical(Top, CardOffset, VisibleMembers);
        SetBottomOffset(BottomOffset);

        UpdateList();
        UpdateWindow();
    }

    public override void OnPress()
    {
        if (IsAllowPress())
        {
            GameObject ClickedButton = GetSelectedButton();
            GameObject ClickedCard = GetSelectedPanel();

            if (ClickedCard != null)
            {
                ClickedCard.GetComponent<ListMember>().Press();
                // Fades every card except the one just pressed, matched by the ResourceCard's
                // instance ID.
                ResetOther(ClickedCard.GetComponent<ResourceCard>().GetInstanceID());

                // A "Button"-tagged object under the pointer means buy. The hit button is not
                // checked to belong to this card.
                if (ClickedButton != null)
                {
                    ClickedCard.GetComponent<ResourceCard>().PressBuy();
                    ClickedButton.GetComponent<ActionButton>().Jump(1.2f, 0.3f);
                }
                else
                {
                    ClickedCard.GetComponent<ActionButton>().Jump(1.05f, 0.5f);
                }
            }
        }    
    }

    /// <summary>
    /// Casts every list member to ResourcePanel, so the list must only hold panels.
    /// </summary>
    public void ResetOther(int code)
    {
        foreach (ListMember member in CardList)
        {
            ResourcePanel panel = (ResourcePanel)member;

            panel.Card1.TryReset(code);
            panel.Card2.TryReset(code);
        }
    }

    GameObject GetSelectedButton()
    {
        // Builds a pointer event at the current mouse position and raycasts all UI under it.
        var pointer = new PointerEventData(EventSystem.current);
        pointer.position = (Vector2)Input.mousePosition;

        List<RaycastResult> RayResult = new List<RaycastResult>();

        EventSystem.current.RaycastAll(pointer, RayResult);

        foreach (RaycastResult res in RayResult)
        {
            // Returns the first hit in raycast order whose tag is "Button", or null when there is
            // none.
            if (res.gameObject.tag == "Button")
            {
                return res.gameObject;
            }
        }
        return null;
    }

    GameObject GetSelectedPanel()
    {
        var pointer = new PointerEventData(EventSystem.current);
        pointer.position = (Vector2)Input.mousePosition;

        List<RaycastResult> RayResult = new List<RaycastResult>();

        EventSystem.current.RaycastAll(pointer, RayResult);

        foreach (RaycastResult res in RayResult)
        {
            // Returns the first hit that has a ResourceCard, or null when there is none.
            if (res.gameObject.GetComponent<ResourceCard>())
            {
                return res.gameObject;
            }
        }

        return null;
    }


    public void OnScroll(Vector2 dir)
    {
        OnScroll(dir, ListSize);
    }
   
    void OnEnable()
    {
        UpdateList();
        UpdateWindow();

        // Passes -1 so that every card whose instance ID differs fades its glow.
        ResetOther(-1);
    }

    void UpdateList()
    {
        Load(ListSize);
    }

    void UpdateWindow()
    {

    }

    public void ToHeroShop()
    {
        // Closes this shop before opening the hero shop.
        CloseWindow();

        Interface.Instance.OpenHeroShop();
    }


    public void CloseWindow()
    {
        Interface.Instance.CloseResourceShop();
    }
  
}
