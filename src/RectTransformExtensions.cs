using UnityEngine;

// Size helpers of a RectTransform (global, so that files without extra imports see them).
public static class RectTransformExtensions
{
	public static void SetWidth(this RectTransform rect, float width)
	{
		rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
	}

	public static void SetHeight(this RectTransform rect, float height)
	{
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
	}

	public static float GetWidth(this RectTransform rect)
	{
		return rect.rect.width;
	}

	public static float GetHeight(this RectTransform rect)
	{
		return rect.rect.height;
	}
}
