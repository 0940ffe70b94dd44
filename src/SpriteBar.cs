/*
 * Draws an integer progress value as a row of images: the first progress entries are filled and
 * the rest are normal.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SpriteBar : MonoBehaviour {

    public Sprite NormalImage;
    public Sprite FilledImage;
    public List<Image> ImageList = new List<Image>();
    public int MaxProgress = 5;

    public void SetProgress(int progress)
    {
        // Progress is capped at MaxProgress, so 7 with a cap of 5 fills five images, and zero or
        // negative progress fills none. SetNativeSize follows each swap because the two sprites
        // can differ in size.
        if (progress > MaxProgress) progress = MaxProgress;
        int ind = 0;
        foreach (var item in ImageList)
        {
            if (ind < progress)
            {
                item.sprite = FilledImage;
                item.SetNativeSize();
            }
            else
            {
                item.sprite = NormalImage;
                item.SetNativeSize();
            }
            ind++;
        }
    }
}
