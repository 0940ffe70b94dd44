using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class HintMessage : MonoBehaviour
{
    public TextMeshProUGUI message;
    public AnimationCurve ac;
    public float fadingTime;
    CanvasGroup cg;

    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            gameObject.SetActive(false);
        }
    }

    public void ShowHint(string messLabel)
    {
        if (cg == null)
        {
            cg = GetComponent<CanvasGroup>();
        }

        gameObject.SetActive(true);
        cg.alpha = 1f;
        TextController.Instance.SetText(message, TextController.Instance.getText(messLabel));
        StopAllCoroutines();
        StartCoroutine(FadingWindow());
    }

    IEnumerator FadingWindow()
    {
        float startTime = 0.0f;
        while (cg.alpha != 0)
        {
            startTime = Mathf.MoveTowards(startTime, 1f, fadingTime * Time.deltaTime);
            cg.alpha = ac.Evaluate(startTime);
            yield return null;
        }
    }
}
