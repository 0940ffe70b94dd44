using UnityEngine;
using UnityEngine.UI;

// A floating battle label (miss, crit): a dynamic one rises and is removed after its life time.
public class DamageLabel : MonoBehaviour
{
	public Text Label;
	public MsgType currentType;
	public bool dynamic = true;
	public float LifeTime = 1f;
	public float RiseSpeed = 60f;

	void Start()
	{
		if (dynamic)
		{
			Destroy(gameObject, LifeTime);
		}
	}

	void Update()
	{
		if (dynamic)
		{
			transform.localPosition += Vector3.up * RiseSpeed * Time.deltaTime;
		}
	}

	public void SetText(string text)
	{
		Label.text = text;
	}

	public void SetColor(Color color)
	{
		Label.color = color;
	}
}
