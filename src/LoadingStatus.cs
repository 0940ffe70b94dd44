using UnityEngine;

public class LoadingStatus : MonoBehaviour {

	float RotationSpeed = -6.0f;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		Rotate();
	}

	void Rotate()
	{
		// Turns −6° about z each fixed step. At Unity's default 50 steps per second, that is 300°
		// per second.
		this.transform.Rotate(0, 0, this.RotationSpeed);
	}
}
