using UnityEngine;
using UnityEngine.UI;

// The card of a general science upgrade in the science window.
public class UpgradeCard : MonoBehaviour
{
	// the GeneralUpgrade this card shows
	public int ID;
	public Image Icon;
}
