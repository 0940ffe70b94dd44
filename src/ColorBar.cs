using UnityEngine;
using UnityEngine.UI;

// Bar filled by a part 0..1 (HP, experience, damage)
public class ColorBar : MonoBehaviour
{
	public Image Bar;

	public float Progress { get; private set; }

	public void SetProgress(float value)
	{
		Progress = Mathf.Clamp01(value);
		Bar.fillAmount = Progress;
	}
}
