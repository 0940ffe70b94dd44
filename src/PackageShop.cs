/*
 * Horizontal list of four package cards built on MemberList. Awake keeps the first instance as the
 * singleton, Start sets the layout and loads the cards, and each enable reloads them and resets
 * every card. OnPress raycasts at the pointer: a hit PackageCard is pressed and the others reset;
 * if a "Button"-tagged object is hit as well, the package is bought and the button pulses,
 * otherwise the card pulses.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class PackageShop : MemberList {

    public static PackageShop Instance;
    public float RightOffset;
    public Vector3 Top = new Vector3(0, 83, 0);
    public float CardOffset = 44;
    public int VisibleMembers = 3;
    private int ListSize = 4;

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        SetParametersHorizontal(Top, CardOffset, VisibleMembers);
        SetRightOffset(RightOffset);
        UpdateList();
        UpdateWindow();

    }

    public void OnScroll(Vector2 dir)
    {
        // Forwards the scroll with the list size of four.
        OnScroll(dir, ListSize);
    }

    void OnEnable()
    {
        UpdateList();
        UpdateWindow();
        // Passes -1, so every card whose instance ID differs is reset.
        ResetOther(-1);
    }

    public void OnPress()
    {
        if (IsAllowPress())
        {
            GameObject Button = GetSelectedButton();
            GameObject Panel = GetSelectedPanel();
            if(Panel != null)
            {
                Panel.GetComponent<ListMember>().Press();
                // Keeps the pressed card as it is and resets the rest.
                ResetOther(Panel.GetComponent<PackageCard>().GetInstanceID());
                if (Button != null)
                {
                    Panel.GetComponent<PackageCard>().PressBuy();
                    Button.GetComponent<ActionButton>().Jump(1.1f, 0.3f);
                }
                else
                {
                    Panel.GetComponent<ActionButton>().Jump(1.05f, 0.5f);
                }
            }
        }
    }

    public void ResetOther(int code)
    {
        foreach (ListMember i in CardList)
        {
            // The cast requires CardList to hold only PackageCard members; any other member
            // throws.
            PackageCard j = (PackageCard)i;
            j.TryReset(code);
        }
    }

    private GameObject GetSelectedButton()
    {
        // Raycasts through all UI under the mouse and returns the first hit tagged "Button", or
        // null.
        PointerEventData p = new PointerEventData(EventSystem.current);
        p.position = Input.mousePosition;

        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(p, list);

        foreach (RaycastResult i in list)
        {
            if (i.gameObject.tag == "Button") return i.gameObject;
        }
        return null;
    }

    private GameObject GetSelectedPanel()
    {
        PointerEventData p = new PointerEventData(EventSystem.current);
        p.position = Input.mousePosition;

        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(p, list);

        foreach (RaycastResult i in list)
        {
            // Same raycast as above, returning the first hit that carries a PackageCard.
            if (i.gameObject.GetComponent<PackageCard>()) return i.gameObject;
        }
        return null;
    }

    void UpdateList()
    {
        Load(ListSize);
    }

    void UpdateWindow()
    {

    }
}
