/*
 * Shows one island as a card in a scrolling list and moves the player to that island when its Go
 * action is pressed. The list's zero-based Index maps to a one-based island number that is looked
 * up in Storage. UpdateInfo fills the name, icon and captured-city progress, then picks one of
 * three looks: captured, opened, or locked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IslandCard : ListMember
{	public Image Icon;
    public Image SelectRect;
    public Image BluePanel;
    public Text NameLabel;
    public Text ProgressLabel;

    public GameObject CapturedButton;

    void Start()
	{	int CurrentMemberIndex = Index + 1;

        // Every card starts at 95% of its size in X and Y.
        transform.localScale = new Vector3(0.95f, 0.95f, 1f);
    }

    public override void SetType(int i) {}

    /// <summary>
    /// Only acts when the card's island differs from the current one and Storage knows it; it then
    /// asks the server to switch and closes the taxes window.
    /// </summary>
    public void Go()
    {
        int CurrentIsland = Index + 1;
        Debug.Log("Go:" + CurrentIsland);
        if (CurrentIsland != Player.Instance.GetCurrentIsland())
        {
            Island island = Storage.Instance.GetIsland(CurrentIsland);

            if (island != null)
            {
                        ServerController.Instance.SetIsland(CurrentIsland);

                        Interface.Instance.CloseTaxesWindow();
            }
        }

    }
	
	public override void UpdateInfo()
	{        int CurrentMemberIndex = Index + 1;
        Island IslandInfo = Storage.Instance.GetIsland(CurrentMemberIndex);

		if (IslandInfo != null)
		{string	NameLocalized = TextController.Instance.getText( IslandInfo.IslandName );
                NameLabel.text = NameLocalized;
						
				// The icon key is the island number as text, so Index 2 looks up sprite "3".
				string	IconName = string.Empty + CurrentMemberIndex;
			Sprite	IconSprite = Storage.Instance.GetIslandIcon( IconName );
			if (IconSprite != null)
			{	Icon.sprite = IconSprite;
				// Resizes the image to the sprite's own pixel size, so icons of different sizes
				// are not stretched.
				Icon.SetNativeSize();
			}
			
            int TotalCount = IslandInfo.CityList.Count;
            int CapturedCount = IslandInfo.GetCapturedCount();

            // Shows captured over total cities, e.g. 2 of 5 cities gives "2/5".
            ProgressLabel.text = string.Empty + CapturedCount + "/" + TotalCount;
            ProgressLabel.gameObject.SetActive(true);
			
			// Captured islands show the captured button and a plain highlight frame. Opened
			// islands show a frame with the blue material. Any other island is greyed out with the
			// disabled material and has no frame.
			if (IslandInfo.IsCaptured())
            {    CapturedButton.SetActive (true);
			
				SelectRect.material = null;
				SelectRect.gameObject.SetActive( true );

                BluePanel.material = null;

                Icon.material = null;
            }
            else
			if (IslandInfo.IsOpenedIsland())
            {        CapturedButton.SetActive (false);
			
                SelectRect.material = Interface.Instance.BlueMaterial;
				SelectRect.gameObject.SetActive( true );
			
                BluePanel.material = null;

                Icon.material = null;
            }
            else
            {        CapturedButton.SetActive (false);

                SelectRect.material = null;
				SelectRect.gameObject.SetActive( false );
			
                BluePanel.material = Interface.Instance.DisabledMaterial;

                Icon.material = Interface.Instance.DisabledMaterial;
            }
        }
    }
}
