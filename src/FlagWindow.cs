/*
 * Lets the player pick one of ten flags: each selection moves the SelectImage marker onto the
 * matching button, and Next closes the window through Interface and gives the chosen number to
 * Player.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class FlagWindow : MonoBehaviour {

    public GameObject SelectImage;
    public List<Button> ButtonList = new List<Button>();

    int SelectedFlag = 1;

    void Start() {
        SetFlag(1);
    }
    void OnEnable() {
        SetFlag(1);
    }

    public void SetFlag(int i) {
        SelectedFlag = i;
        UpdateWindow();
    }

    public void UpdateWindow() {

        // Flags are 1-based, so flag 3 uses ButtonList[2]; numbers outside 1..10 leave the marker
        // where it is.
        if (SelectedFlag >= 1 && SelectedFlag <= 10) {
            if (SelectImage != null) {
                Button b = ButtonList[SelectedFlag - 1];
                SelectImage.transform.position = b.transform.position;
            }
        }
    }

    public void Next() {
		Interface.Instance.CloseFlagWindow ();

        Player.Instance.setHeroFlag(SelectedFlag);
        Debug.Log("Selected" + SelectedFlag);
    }
    public void Prev() {

    }

}
