/*
 * Lays child items out in a five-column grid, filling rows left to right and moving down one
 * itemHeight per row.
 */
using UnityEngine;

public class ItemListContainer : MonoBehaviour
{
    public float itemWidht = 100f;
    public float itemHeight = 100f;
    public float leftPadding;
    public float topPadding;

    private RectTransform curTransform;
    private Vector3 oneScale = Vector3.one;
    private int curIndexW;
    private int curIndexH;

    void Awake()
    {
        curTransform = GetComponent<RectTransform>();
    }

    public void addToContainer(RectTransform item)
    {
        item.SetParent(curTransform);
        item.localScale = oneScale;
        item.sizeDelta = new Vector2(itemWidht, itemHeight);
        // For example, the seventh item has column 1, row 1 and lands at leftPadding + itemWidht,
        // topPadding - itemHeight.
        item.anchoredPosition = new Vector2(leftPadding + itemWidht * curIndexW, topPadding - itemHeight * curIndexH);
        curIndexW++;
        if (curIndexW == 5)
        {
            curIndexW = 0;
            curIndexH++;
        }
    }
}
