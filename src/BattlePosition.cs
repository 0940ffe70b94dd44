using UnityEngine;

// A unit slot on the battle field; Line is its battle line (0..2, FightController.GetLinePos).
public class BattlePosition : MonoBehaviour
{
	public int Line;
}
