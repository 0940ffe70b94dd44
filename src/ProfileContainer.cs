/*
 * Component that only stores a basic class ID and a class ID.
 */
using UnityEngine;

public class ProfileContainer : MonoBehaviour
{
	public int BasicClassID;
	public int ClassID;
}
