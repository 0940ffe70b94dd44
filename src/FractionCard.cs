/*
 * Fills one list entry for a quest group, picking the group from the entry's position, and tints
 * the entry when the list selects or resets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FractionCard : ListMember
{
	public Text NameLabel;
	public Text ReputationLabel;
	public Text QuestsLabel;
	public int Fraction;
	public Text ReputationStatus;

    private QuestGroup currentFraction;

    public Image Icon;
    public Image Background;

	public override void SetType(int i)
	{
	}

	public override void MakeSelected () {


		AdditionalTutor.Instance.allQuestCheck(2,false);

		QuestWindow qw = QuestWindow.Instance;

        Image m_Graphic = base.GetComponent<Image>();

        // Fades the card's own Image to the quest window's selection color over 0.3 seconds;
        // MakeReset fades it back to white in 0.1 seconds.
        GoTweenConfig colorTweenConfig = new GoTweenConfig()
            .colorProp("color", qw.SelectedColor, false);

        Go.to(m_Graphic, 0.3f, colorTweenConfig);

    }

	public override void MakeReset () {

        Image m_Graphic = base.GetComponent<Image>();

		GoTweenConfig colorTweenConfig = new GoTweenConfig()
			.colorProp("color", Color.white, false);
		Go.to( m_Graphic, 0.1f, colorTweenConfig );
    }

	public override void UpdateInfo()
	{
		// List positions start at 0 while group numbers start at 1, so Index 0 shows group 1.
		Fraction = Index + 1;
		currentFraction = BalanceController.Instance.GetQuestGroup(Fraction);

		if(currentFraction!=null){
            // Locked groups draw the background and icon with the shared disabled material;
            // clearing the material restores normal drawing.
            if (currentFraction.IsUnlocked()) {
                Background.material = null;
                Icon.material = null;
            }
            else{
                Background.material = Interface.Instance.DisabledMaterial;
                Icon.material = Interface.Instance.DisabledMaterial;
            }

			string label = TextController.Instance.getText(currentFraction.Name).ToUpper();
			NameLabel.text = label;
			// Reputation is truncated to an int before display, so 37.8 out of 100 shows as
			// 37/100.
			int rep = (int)(currentFraction.Reputation);
			string repInfo = string.Empty + rep + "/" + currentFraction.MaxReputation;
			ReputationLabel.text = repInfo;

      		Enums.Reputation repValue = QuestController.Instance.getReputation ((int)(currentFraction.Reputation), (int)(currentFraction.ID));
            ReputationStatus.text = TextController.Instance.getReputationText((int)(repValue));

			QuestsLabel.text = QuestController.Instance.getQuestCount(Fraction).ToString();

            Sprite sprite = Storage.Instance.GetQuestGroupIcon(Fraction);
			// The icon is left unchanged when storage has no sprite; SetNativeSize resizes the
			// Image to the sprite's pixel size.
			if (sprite != null)
			{
				Icon.sprite = sprite;
				Icon.SetNativeSize();
			}

		}

	}
}
