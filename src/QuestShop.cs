/*
 * Fills the quest-point shop window from the online buffer's purchase pack each time it is
 * enabled. It also handles the video button and closing the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Assets.Scripts.Extensions;

public class QuestShop : MonoBehaviour
{
	public QuestPointCard PointCard;
    public Image VideoBack;
    public Image VideoIcon;

	public static QuestShop Instance;
	public void Awake()
	{
		Instance = this;
	}
	
	void OnEnable()
	{
		UpdateWindow();
    }
	
	public void UpdateWindow()
	{
		Player.QuestsPurchasing pack = OnlineBuffer.Instance.GetBuyQuestPoints();

		// Copies the pack's ID and gem price into a QuestPointPack. Only the price reaches the
		// card, together with the amount 20.
		QuestPointPack point = new QuestPointPack();
		point.ID = pack.ID;
		point.Price = pack.Gems;

		if (point != null)
			PointCard.SetInfo(20, point.Price); 
	}

    public void ShowVideo ()
    {
        // When lastWatchVideoTime plus 14400 is earlier than ServerTime, only a log line is
        // written. Otherwise an error message window is shown.
        if (OnlineBuffer.Instance.CurrentUserData.lastWatchVideoTime + 14400 < OnlineBuffer.ServerTime)
        {
            Debug.Log("Video Ads is not supported at this platform");
        }
        else
        {
            Interface.Instance.ShowMessageWindow(MessageType.OK, TextController.Instance.getText("Label_AdError"), string.Empty);
        }
    }

    public void Close()
	{
		Interface.Instance.CloseQuestShop();
	}	
}
