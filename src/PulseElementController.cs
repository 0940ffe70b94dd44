/*
 * StartPulse stops any running coroutine before starting a new Pulse loop, so only one loop runs
 * at a time. The loop yields every frame until StopPulse halts it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PulseElementController : MonoBehaviour
{
    public float speed;
    public AnimationCurve ac;
    RectTransform rt;

    void Start()
    {
        rt = transform as RectTransform;
    }

    public void StartPulse()
    {
        StopPulse();
        StartCoroutine(Pulse());
    }

    public void StopPulse()
    {
        // This stops every coroutine on this component, not only Pulse.
        StopAllCoroutines();
    }

    IEnumerator Pulse()
    {
        float startTime = 0;
        while(true)
        {
            yield return null;
        }
    }
}
