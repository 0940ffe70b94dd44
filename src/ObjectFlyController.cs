/*
 * Moves a UI element toward a target rect at speed units per second and destroys it when it
 * arrives.
 */
using UnityEngine;
using System.Collections;

public class ObjectFlyController : MonoBehaviour
{
	public float speed;

	public void StartMoving(RectTransform target){
		// The speed is passed by value, so changing the field later does not affect a move already
		// running.
		StartCoroutine(startMove(target,speed));
	}

	IEnumerator startMove(RectTransform target, float speed){
		RectTransform curTransform = this.GetComponent<RectTransform>();
		// The target's position is read again every frame, so a moving target is followed.
		while(curTransform.position != target.position){
			curTransform.position = Vector3.MoveTowards(curTransform.position,target.position,speed *Time.deltaTime);
			yield return null;
		}
		Destroy(this.gameObject);
	}


}
