/*
 * An opponent entry that pairs Member with its own Player.PublicData, which starts empty on
 * construction.
 */
using UnityEngine;

[System.Serializable]

public class Enemy : Member {
	
	public Player.PublicData PlayerData = new Player.PublicData();

	public Enemy () {
	}
}
