using System.Collections.Generic;
using UnityEngine;

// The subclass choice of the selected hero (Interface.ClassWindow): one button per class of the hero's class tree
public class ClassWindow : MonoBehaviour
{
	// the class ids offered, in the order of the buttons
	public List<int> Classes = new List<int>();

	void OnEnable()
	{
		Classes.Clear();
		Hero hero = Interface.Instance.SelectedHero;
		Branch branch = hero != null ? BalanceController.Instance.getBranch(hero.BasicClass) : null;
		if (branch != null)
		{
			Classes.AddRange(branch.Classes.Keys);
		}
	}

	// a class button: the hero takes that class on the server (ServerController.OnClassUpdate)
	public void Choose(int index)
	{
		ServerController.Instance.SetHeroSubClass(Interface.Instance.SelectedHero.ID, Classes[index]);
		Interface.Instance.CloseClassWindow();
	}
}
