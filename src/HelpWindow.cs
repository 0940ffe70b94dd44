/*
 * Shows a help panel whose text is built from numbered translation keys listed for each help
 * topic. openWindow builds the text for a topic index, sets it on the TextMeshPro field, and shows
 * the panel with its background Image; closeWindows hides both.
 */
using System.Text;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HelpWindow : MonoBehaviour {

    #region Variables
    [SerializeField]
    private GameObject helpWindow;
    [SerializeField]
    private TextMeshProUGUI infoWindows;
    private Image background;
    private int currentOpenWindow;

    public static HelpWindow Instance;
    #endregion

    #region UnityMethods

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start () {
        background = gameObject.GetComponent<Image>();
	}

    #endregion

    #region OpenCloseWindow

    [Serializable]
    public class TranslateData
    {
        public string Name;
        public string key;
        public int wordCount;
    }

    [SerializeField]
    List<TranslateData> dataForTranslate = new List<TranslateData>();

    /// <summary>
    /// Puts a leading dash before the text and bolds everything up to the first period, so 'Attack.
    /// Deals damage' becomes '&lt;b&gt;- Attack&lt;/b&gt;. Deals damage'. When the text has no
    /// period, IndexOf returns -1, Insert throws, and the original text comes back unchanged.
    /// </summary>
    public string Interpreter(String text)
    {
        string textForBold = text;
        try
        {
            textForBold = textForBold.Insert(0, "<b>- ");
            textForBold = textForBold.Insert(textForBold.IndexOf('.'), "</b>");
            return textForBold;
        }
        catch (Exception)
        {
            return text;
        }

    }

	public void openWindow(int index){
		TextController.Instance.SetText(infoWindows, textConstruct(index).ToString(), TextController.TextParams.ISMUSEO);
        activeSelf(true);
        infoWindows.gameObject.SetActive(true);
        currentOpenWindow = index;
	}

    public StringBuilder textConstruct(int index)
    {
        StringBuilder _stringBuilder = new StringBuilder();
        // Keys are numbered from 1 to wordCount, so key 'help' with wordCount 2 reads 'help.1' and
        // 'help.2', each followed by a blank line.
        for (int i = 1; i <= dataForTranslate[index].wordCount; i++)
        {
            _stringBuilder.Append(Interpreter(TextController.Instance.getText(dataForTranslate[index].key+"."+i))+"\n\n");
        }

        return _stringBuilder;
    }

	public void closeWindows(){
        activeSelf(false);
		infoWindows.gameObject.SetActive(false);
        currentOpenWindow = -1;
	}

    /// <summary>
    /// background is fetched in Start, so this relies on Start having run.
    /// </summary>
    public void activeSelf(bool status)
    {
        helpWindow.SetActive(status);
        background.enabled = status;
    }

    #endregion
}
