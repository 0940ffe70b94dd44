/*
 * Backs the clan create and edit form. Awake fills the join-type and country selectors, and each
 * enable sets the buttons and, for an existing clan, the field values from ClanController. Save
 * and Create both run ParseInput, which copies valid field text into private fields and shows
 * warnings for bad input, before the values go to ServerController and the window closes. Save
 * requires ClanController.CurrentRank to be 4, and Create requires gold of at least
 * BalanceController.ClanCreatePrice.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ClanEditor : MonoBehaviour {

	public InputField NameField;
	public InputField DescField;
	public InputField GloryField;
	public SelectField JoinTypeField;
	public SelectField CountryField;
	public GameObject SaveButton;
	public GameObject CreateButton;

	private int JoinType;
	private string Name;
	private string Desc;
	private int Country;
	private int Glory;

	/// <summary>
	/// Runs in Awake so the selector values exist before UpdateWindow sets their current keys on
	/// enable.
	/// </summary>
	void Awake()
	{
		LoadFields();
	}

	void Start()
	{
	}

	void LoadFields()
	{
		string label_1 = TextController.Instance.getText(Enums.LabelType.Label_JoinType1.ToString());
		// Join types use keys 1 to 3; ParseInput reads the selected key back as JoinType.
		JoinTypeField.AddValue(1, label_1);

		string label_2 = TextController.Instance.getText(Enums.LabelType.Label_JoinType2.ToString());
		JoinTypeField.AddValue(2, label_2);

		string label_3 = TextController.Instance.getText(Enums.LabelType.Label_JoinType3.ToString());
		JoinTypeField.AddValue(3, label_3);

		var list = Storage.Instance.CountryDictionary;

		foreach(KeyValuePair<int , string> kvp in list)
		{
			CountryField.AddValue(kvp.Key , TextController.Instance.getText(kvp.Value));
		}
	}

	void OnEnable () 
	{
		UpdateWindow();
	}

	public void PlusGlory()
	{
		string input = GloryField.text;
		
		int output = 0;
		// Text that fails to parse counts as 0, so pressing plus on an empty field gives 1.
		int.TryParse(input, out output);

		output ++; 

		GloryField.text = output.ToString();
	}

	public void MinusGlory()
	{
		string input = GloryField.text;
		
		int output = 0;
		int.TryParse(input, out output);
		
		output --; 

		// Clamped at zero, so "0" and unparsable text both end up as "0".
		if(output < 0)
			output = 0;

		GloryField.text = output.ToString();
	}

	void UpdateWindow()
	{
		// The button choice follows ClanController.Joined, while the field filling below follows
		// ClanID, so the two checks can disagree.
		if(!ClanController.Joined)
		{
			CreateButton.SetActive(true);
			SaveButton.SetActive(false);
		}
		else
		{
			SaveButton.SetActive(true);
			CreateButton.SetActive(false);
		}

		//EDITING FIELDS:
		if(ClanController.Instance.ClanID > 0) // It is not new clan, so we editing it
		{
			NameField.text = ClanController.Instance.ClanName;
			DescField.text = ClanController.Instance.Description;
			GloryField.text = ClanController.Instance.MinGlory.ToString();
			JoinTypeField.SetCurrentKey(ClanController.Instance.JoinType);
			CountryField.SetCurrentKey(ClanController.Instance.CountryID);
		}
	}

	// PRESS ACTION
	public void CloseWindow()
	{
		Interface.Instance.CloseClanEditor();
		// Returns to the clan window only when a clan ID exists; otherwise the editor just closes.
		if(ClanController.Instance.ClanID > 0)
		{
			Interface.Instance.OpenClanWindow();
		}
	}

	public void Save()
	{
		if(ClanController.CurrentRank == 4)
		{
			if(ParseInput())
			{
				ServerController.Instance.EditClan(Name, Desc, JoinType, Glory, Country);
				CloseWindow();
			}
			else
			{
				Interface.Instance.DebugOutToConsole(DebugLevel.Errors, "Not correct clan info");
				
				Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText("msg.clan.10"), string.Empty);
			}
		}
		else
		{
			Interface.Instance.DebugOutToConsole(DebugLevel.Errors, "You have no right to edit clan");

			Interface.Instance.ShowMessageWindow(MessageType.Info, TextController.Instance.getText("msg.clan.9"), string.Empty);
		}
	}

	public void Create()
	{
		// Without enough gold ParseInput is not run, and a need-resource window is shown instead.
		// When parsing fails, only the field warnings appear.
		if(Player.Instance.Gold >= BalanceController.ClanCreatePrice)
		{
			if(ParseInput())
			{
				ServerController.Instance.CreateClan(Name, Desc, JoinType, Glory, Country);
				CloseWindow();
			}
		}
		else
		{
			Interface.Instance.ShowNeedResource(BalanceController.ClanCreatePrice, ResourceType.Gold);
		}
	}

	public void ShowWarning(int code)
	{
		// Only codes 1 and 2 show a message; any other code shows nothing.
		if(code == 1)
		{
			string message = TextController.Instance.getText("msg.edit.1");
			Interface.Instance.ShowMessageWindow(MessageType.Info, message, string.Empty);
		}
		else if(code == 2)
		{
			string message = TextController.Instance.getText("msg.edit.2");
			Interface.Instance.ShowMessageWindow(MessageType.Info, message, string.Empty);
		}
	}

	bool ParseInput()
	{
		bool result = true;
		int error = 0;
	
		// An empty name always fails with warning 1. Empty description and glory fields are
		// skipped, and Desc and Glory keep their previous values.
		if(NameField.text.Length > 0)
		{
			// The name must pass checkValidInput with bounds 3 and 20; on failure, the error code
			// it returns picks the warning.
			if(TextController.checkValidInput(NameField.text, 3, 20, out error))
			{
				Name = NameField.text;
				Debug.Log("Correct name");
			}
			else
			{
				ShowWarning(error);
				result = false;
			}
		}
		else
		{
			ShowWarning(1);
			result = false;
		}
		
		error = 0;
		
		if(DescField.text.Length > 0)
		{
			if(TextController.checkValidDescription(DescField.text, 3, 76, out error))
			{
				Desc = DescField.text;
				Debug.Log("Correct description"+Desc.Length);
			}
			else
			{
				ShowWarning(error);
				result = false;
			}
		}
		
		error = 0;
		
		if(GloryField.text.Length > 0)
		{
			// Glory text is checked with bounds 1 and 6 before it is parsed into Glory.
			if(TextController.checkValidInput(GloryField.text, 1, 6, out error))
			{
				int.TryParse(GloryField.text, out Glory);
				Debug.Log("Correct glory");
			}
			else
			{
				ShowWarning(error);
				result = false;
			}
		}
		
		// Selector keys are read whatever the validation outcome; the result only decides whether
		// the caller sends the data.
		Country = CountryField.GetCurrentKey();
		JoinType = JoinTypeField.GetCurrentKey();

		return result;
	}
}
