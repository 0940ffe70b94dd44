/*
 * Shows the given string in a UI Text; Instance refers to whichever component ran Awake last.
 */
using LostAndCoin;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class KingMoneyTutor : MonoBehaviour
{
    public Text MyText;
    public static KingMoneyTutor Instance;
    void Awake()
    {
        Instance = this;
    }
    public void SetData(string TutorText)
    {
        MyText.text = TutorText;
    }
}
