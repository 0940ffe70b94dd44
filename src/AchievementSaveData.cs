/*
 * Serializable record pairing an achievement name with a saved count.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementSaveData {
	public string achName;
	public int count;
	public AchievementSaveData () {}
}
