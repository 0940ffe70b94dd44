/*
 * Animates a UI container's position and vertical scale through coroutines and forwards a craft
 * request for its curIndex to ItemObjectsController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemContainer : MonoBehaviour
{
    public ItemSlot[] slots;
    public Image arrowImage;

    private int curIndex;

    public void startSet(Vector3 pos, int itemID, int curIndex, bool isCraft = false)
    {
    }

    public void resetPos(Vector3 pos, bool withScale)
    {
        transform.localPosition = pos;
        if (withScale)
            transform.localScale = new Vector3(0.5f, 0.0f, 0.5f);
    }

    public IEnumerator startExpand(float expandDelta)
    {
        float curPos = transform.localPosition.x;
        float curPosDest = transform.localPosition.y - expandDelta;
        // MoveTowards lands exactly on the target, so the != loop ends; at 200 units per second a
        // 100-unit drop takes about half a second.
        while (transform.localPosition.y != curPosDest)
        {
            transform.localPosition = new Vector3(curPos, Mathf.MoveTowards(transform.localPosition.y, curPosDest, Time.deltaTime * 200f));
            yield return null;
        }
    }

    public IEnumerator startScale(bool scaleUP, float scaleDelay)
    {
        float scaleDest = 0.0f;
        yield return new WaitForSeconds(scaleDelay);

        if (scaleUP)
            scaleDest = 0.5f;

        // Scaling at 3 per second, a full 0 to 0.5 change takes about 0.17 seconds after the
        // delay.
        while (transform.localScale.y != scaleDest)
        {
            transform.localScale = new Vector3(0.5f, Mathf.MoveTowards(transform.localScale.y, scaleDest, Time.deltaTime * 3f), 0.5f);
            yield return null;
        }
    }

    public void sendCraft()
    {
        ItemObjectsController.Instance.sendCraft(curIndex);
    }
}
