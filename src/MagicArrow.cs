/*
 * Rotates this object to face the direction from the world origin toward a given point, then moves
 * it to the first collider in Mask that a 20-unit 2D ray along that direction hits.
 */
using UnityEngine;

public class MagicArrow : MonoBehaviour
{
    public LayerMask Mask;
    // Use this for initialization
    void Start()
    {

    }

	// Update is called once per frame
	void Update () {
		
	}

    public void UpdatePosition(Vector3 nextPosition)
    {
        Vector3 currentPosition = Vector3.zero;

        Vector2 myDir = new Vector2(nextPosition.x - currentPosition.x, nextPosition.y - currentPosition.y);
        float angle = Vector2.Angle(myDir, new Vector2(0,1));

        // Vector2.Angle is unsigned (0 to 180), so it is negated for points on the right side,
        // making the Z rotation clockwise; for example, a point at (1,1) gives 45 and then -45.
        float mod_angle = -Mathf.Sign(myDir.x) * angle;

        Quaternion rotation = transform.localRotation;
        rotation.eulerAngles = new Vector3(0, 0, mod_angle);
        transform.localRotation = rotation;
               
        RaycastHit2D hit = Physics2D.Raycast(Vector2.zero, myDir, 20, Mask);

        transform.position = hit.point;
    }

    public void SetVisible(bool value)
    {
        this.gameObject.SetActive(value);
    }
}
