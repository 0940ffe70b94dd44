/*
 * Holds a numeric TypeID on a hex object for other code.
 */
using UnityEngine;
using UnityEngine.UI;

public class HexObject : MonoBehaviour {
	public int TypeID;
}
