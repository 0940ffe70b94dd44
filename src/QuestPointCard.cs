/*
 * Buys quest points for crystals only while the player has fewer than 20; with too few crystals it
 * shows the shortfall instead.
 */
using UnityEngine;

public class QuestPointCard : TrainingPointCard {

    public override void Press()
    {
        if ((int)Player.Instance.QuestPoints < 20)
        {            
            if ((int)Player.Instance.Crystals >= Price)
            {
				ServerController.Instance.BuyQuestPoints();
				Interface.Instance.CloseQuestShop();
			}
			else
			{
                Interface.Instance.ShowNeedResource(Price - (int)Player.Instance.Crystals, ResourceType.Crystals);
			}
		}
    }

}
