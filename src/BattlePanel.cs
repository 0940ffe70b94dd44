using UnityEngine;

// The battle start panel (Interface.BattlePanel); windowFrom records which window sent the player to battle.
public class BattlePanel : MonoBehaviour
{
	public enum WindowFromID
	{
		LEAGUE
	}

	public WindowFromID windowFrom;
}
