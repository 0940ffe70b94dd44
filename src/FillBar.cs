using UnityEngine;

// The HP bar over a unit in battle: the fill sprite is scaled to the part of HP left.
public class FillBar : MonoBehaviour
{
	public SpriteRenderer Fill;
	public SpriteRenderer Back;
	public float CurFill = 1f;
	private float Opacity = 1f;

	public void SetFill(float fill)
	{
		CurFill = Mathf.Clamp01(fill);
		Vector3 scale = Fill.transform.localScale;
		scale.x = CurFill;
		Fill.transform.localScale = scale;
	}

	public void SetColor(Color color)
	{
		Fill.color = new Color(color.r, color.g, color.b, Opacity);
	}

	public void SetOpacity(float opacity)
	{
		Opacity = opacity;
		Color fill = Fill.color;
		Fill.color = new Color(fill.r, fill.g, fill.b, opacity);
		Color back = Back.color;
		Back.color = new Color(back.r, back.g, back.b, opacity);
	}
}
