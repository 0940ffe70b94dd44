/*
 * Shows a text hint in a UI panel and fades it out; holding the left mouse button hides it.
 * ShowHint makes the panel opaque, sets its text through TextController, and restarts the fade
 * coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class HintMessage : MonoBehaviour
{
    public TextMeshProUGUI message;
    public AnimationCurve ac;
    public float fadingTime;
    CanvasGroup canvasGroup;

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            gameObject.SetActive(false);
        }
    }

    public void ShowHint(string messLabel)
    {
        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        gameObject.SetActive(true);
        canvasGroup.alpha = 1f;
        TextController.Instance.SetText(message, TextController.Instance.getText(messLabel));
        // Stops an earlier fade so only one coroutine drives alpha.
        StopAllCoroutines();
        StartCoroutine(FadingWindow());
    }

    IEnumerator FadingWindow()
    {
        float curveTime = 0.0f;
        while (canvasGroup.alpha != 0)
        {
            // fadingTime is a rate: at 2, curveTime reaches 1 in half a second.
            curveTime = Mathf.MoveTowards(curveTime, 1f, fadingTime * Time.deltaTime);
            canvasGroup.alpha = ac.Evaluate(curveTime);
            yield return null;
        }
    }
}
