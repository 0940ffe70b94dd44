/*
 * Runs a step-by-step UI walkthrough. StartTutor selects a TutorialInfo by ID and sets the step
 * index to 0. Each later MakeStep call first runs the action left pending by the previous step: a
 * Button's onClick or a HeroCard Press. It then places the arrow, highlight mask, continue button
 * and text for the current step, and advances the index. Once every step has been shown, EndTutor
 * hides the overlay, reports the ID to the server and may chain a follow-up tutorial.
 */
using LostAndCoin;
using Network;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildingTutorial : MonoBehaviour
{
    [System.Serializable]
    public struct Step {
        public RectTransform arrowTarget;
        public AdditionalTutor.Arrow.Directions dir;
        /// <summary>
        /// When root is set, this is replaced for the step by root's child at childPos.
        /// </summary>
        public RectTransform maskTarget;
        /// <summary>
        /// A zero vector hides the continue button for the step.
        /// </summary>
        public Vector2 buttonPos;
        /// <summary>
        /// A zero width hides the step's text.
        /// </summary>
        public Rect textPos;
        public Button buttonToClick;
        public Transform root;
        public int childPos;
        /// <summary>
        /// True copies the target's anchors and position; false centres the mask on the target
        /// rect's centre.
        /// </summary>
        public bool isMaskPosNew;
    }

    [System.Serializable]
    public class TutorialInfo {
        public int ID;
        public Step[] steps;
    }

    public static BuildingTutorial THIS;

    public GameObject bg;
    public RectTransform mask;
    public RectTransform button;
    public RectTransform text;

    public AdditionalTutor.Arrow arrowController;

    public TutorialInfo[] tutorInfos;

    private TutorialInfo curTutor;
    /// <summary>
    /// Stays -1 until StartTutor sets it to 0; after each MakeStep it holds the index of the next
    /// step to show.
    /// </summary>
    private int curStep = -1;

    private bool isPassRaycasts = true;
    public bool IsPassRaycasts {
        get {
            return isPassRaycasts;
        }
    }

    private Button nextStepButton;

    private HeroCard heroCard;
    private HireCard hireCard;

    // Use this for initialization
    void Awake () {
        THIS = this;
    }

    public void StartTutor(int ID)
    {
        // A tutorial whose ID is already a key in MyTutorials is not started again.
        if (OnlineBuffer.Instance.MyTutorials.ContainsKey(ID))
        {
            return;
        }
        curTutor = FindTutor(ID);
        curStep = 0;
        MakeStep();
    }

    public void MakeStep() {

        // The previous step's pending action runs before the next step is laid out.
        if (nextStepButton) {
            nextStepButton.onClick.Invoke();
        }

        if (heroCard) {
            heroCard.Press();
            heroCard = null;
        }

        if (hireCard) {
            hireCard.Press();
            hireCard = null;
        }

        // Cleared so that a step with no clickable target does not replay the earlier click.
        nextStepButton = null;

        // With 3 steps, calls at indices 0, 1 and 2 show the steps; the fourth call runs step 2's
        // pending action and then ends the tutorial.
        if (curStep == curTutor.steps.Length) {
            EndTutor();
            return;
        }

        bg.SetActive(true);

        // Step is a struct, so reassigning maskTarget below changes only this local copy, not the
        // array entry.
        Step curStepIn = curTutor.steps[curStep];

        if (curStepIn.arrowTarget != null) {
            arrowController.setArrow(curStepIn.arrowTarget, curStepIn.dir);
        } else {
            arrowController.ResetArrow();
        }

        if (curStepIn.maskTarget != null)
        {
            if (curStepIn.root != null) {
                Transform childTransform = curStepIn.root.GetChild(curStepIn.childPos);
                curStepIn.maskTarget = childTransform.GetComponent<RectTransform>();
                nextStepButton = childTransform.GetComponent<Button>();
                // A cloned hero card panel gets its HeroCard pressed on the next step instead of a
                // Button click.
                if (childTransform.name.Equals("HeroCardBotomPanel(Clone)")) {
                    nextStepButton = null;
                    heroCard = childTransform.GetComponent<HeroCard>();
                }
            }

            mask.gameObject.SetActive(true);


            mask.SetWidth(curStepIn.maskTarget.GetWidth());
            mask.SetHeight(curStepIn.maskTarget.GetHeight());

            if (curStepIn.isMaskPosNew) {
                mask.anchorMin = curStepIn.maskTarget.anchorMin;
                mask.anchorMax = curStepIn.maskTarget.anchorMax;
                mask.position = curStepIn.maskTarget.position;


            }
            else {
                mask.position = curStepIn.maskTarget.TransformPoint(curStepIn.maskTarget.rect.center);
            }

            // An explicit buttonToClick overrides a Button found under root.
            if (curStepIn.buttonToClick) {
                nextStepButton = curStepIn.buttonToClick;
            }

           
        }
        else {
            mask.gameObject.SetActive(false);
        }

        button.gameObject.SetActive(curStepIn.buttonPos != Vector2.zero);
        button.localPosition = curStepIn.buttonPos;

        if (curStepIn.textPos.width != 0) {
            text.gameObject.SetActive(true);
            text.localPosition = new Vector3(curStepIn.textPos.x, curStepIn.textPos.y);
            text.SetWidth(curStepIn.textPos.width);
            text.SetHeight(curStepIn.textPos.height);
            TextMeshProUGUI tm = text.GetComponent<TextMeshProUGUI>();
            // The text key joins the tutorial ID and the 1-based step number, e.g.
            // "Tutorial.Name.5.1" for the first step of tutorial 5.
            TextController.Instance.SetText(tm, TextController.Instance.getText("Tutorial.Name." + curTutor.ID + "." + (curStep + 1)), TextController.TextParams.ISMUSEO);
        }
        else {
            text.gameObject.SetActive(false);
        }

        curStep++;
        
    }

    /// <summary>
    /// Returns the first entry with a matching ID, or null.
    /// </summary>
    TutorialInfo FindTutor(int ID) {
        for (int i = 0; i < tutorInfos.Length; i++) {
            if (tutorInfos[i].ID == ID) {
                return tutorInfos[i];
            }
        }
        return null;
    }

    void Update()
    {
        // the developers' test tutorial, in the editor only
        if (Application.isEditor && Input.GetKeyDown(KeyCode.Space)) {
            StartTutor(2020);
        }
    }

    void EndTutor() {
        isPassRaycasts = true;
        bg.SetActive(false);
        AdditionalTutor.Instance.arrowController.ResetArrow();
        
        ServerController.Instance.SetTutorialStep(curTutor.ID);

        // After tutorial 1000, if HireReady is false, the third hero card's SlotType selects the
        // follow-up: 2 starts 1001, anything else starts 1002.
        if (curTutor.ID == 1000 && !MainController.Instance.HireReady)
        {
            if (HeroPanel.Instance.CardList[2].SlotType == 2)
                StartTutor(1001);
            else
                StartTutor(1002);
        }
    }
}
