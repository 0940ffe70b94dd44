/*
 * Spins and tints a circle graphic that is either a world sprite or a UI Image, selected by
 * ImageRenderer. While rotation is on, FixedUpdate turns it by speed degrees every physics step.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityCircle : MonoBehaviour {
	private bool rotation = false;
	public bool ImageRenderer = false;
	public Vector3 speed = new Vector3 (0.0f, 0.0f, 1f);
	private Color current = Color.white;
	
	/// <summary>
	/// For UI images the Inspector speed is replaced at start with -0.5 on z, which spins the other
	/// way at half the default rate.
	/// </summary>
	void Start () {
		if(ImageRenderer)
		{
			speed = new Vector3 (0.0f, 0.0f, -0.5f);
		}
	}

	void FixedUpdate () {
		if (rotation)
			transform.Rotate (speed);
	}
	public void SetColor(Color c){
		if(!ImageRenderer)
		{
			// Sprite mode tints the renderer's material, while the UI branch sets the Image color
			// directly.
			Material temp = gameObject.GetComponent<SpriteRenderer>().material;
			temp.color = c;
		}
		else
		{
			gameObject.GetComponent<Image>().color = c;
		}
	}
	public void SetRotation(bool value) {
		rotation = value;
		if(!rotation)
		{
			// Stopping rebuilds the rotation from x alone, which zeroes y and z and undoes the
			// spin that FixedUpdate added about z.
			Quaternion TempLocation = transform.localRotation;
			TempLocation.eulerAngles = new Vector3(TempLocation.eulerAngles.x,0);
			transform.localRotation = TempLocation;
			
		}
	}
}
