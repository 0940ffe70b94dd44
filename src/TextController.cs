using System.Collections.Generic;
using TMPro;
using UnityEngine;

// The texts of the current language by key. The server's texts arrive through LoadTexts;
// a key without a text is shown as it is.
public class TextController : MonoBehaviour
{
	public enum TextParams
	{
		NONE,
		// the label uses the Museo font of the interface (fonts are not drawn here)
		ISMUSEO
	}

	// MainController.CurrentLanguage of the right-to-left language
	public const int ArabicLanguage = (int)LangNumbers.Arabic;

	public static TextController Instance;

	public Dictionary<string, string> Texts = new Dictionary<string, string>();

	void Awake()
	{
		// The last TextController to wake becomes Instance.
		Instance = this;
	}

	// the texts of a language replace the ones kept so far
	public void LoadTexts(Dictionary<string, string> texts)
	{
		// A copy is kept, so later changes to the passed dictionary do not reach Texts.
		Texts = new Dictionary<string, string>(texts);
	}

	public string getText(string key)
	{
		string text;
		// TryGetValue throws on a null key, so null skips the lookup and null is returned.
		if (key != null && Texts.TryGetValue(key, out text))
		{
			return text;
		}
		return key;
	}

	public void SetText(TextMeshProUGUI label, string text, TextParams param = TextParams.NONE)
	{
		label.text = text;
	}

	// 1..3: "Label_Place1..3", later places: the rank label and the number
	public string getRankText(int rank)
	{
		if (rank >= 1 && rank <= 3)
		{
			return getText("Label_Place" + rank);
		}
		// Example: rank 4 gives the Label_Rank text, a space and 4; ranks 0 and below also take
		// this path.
		return getText(Enums.LabelType.Label_Rank.ToString()) + " " + rank;
	}

	// rarity grade 1..7: common, rare, epic, unique, legendary, ancient, immortal
	public string getRarityText(int rarity)
	{
		Enums.LabelType[] labels = new Enums.LabelType[]
		{
			Enums.LabelType.Label_Common,
			Enums.LabelType.Label_Rare,
			Enums.LabelType.Label_Epic,
			Enums.LabelType.Label_Unique,
			Enums.LabelType.Label_Legendary,
			Enums.LabelType.Label_Ancient,
			Enums.LabelType.Label_Immortal
		};
		// Example: rarity 3 reads labels[2], Label_Epic; any other grade gives an empty string.
		if (rarity >= 1 && rarity <= labels.Length)
		{
			return getText(labels[rarity - 1].ToString());
		}
		return string.Empty;
	}

	// Enums.Reputation: neutral, friendly, respect, honorable
	public string getReputationText(int reputation)
	{
		// An undefined number still casts, and its ToString is the digits, for example Label_9.
		return getText("Label_" + ((Enums.Reputation)reputation).ToString());
	}

	// the text key of a country's name (Storage.CountryDictionary)
	public string GetCountryName(int country)
	{
		string key;
		// The key itself is returned, not its translated text; an unknown country gives an empty
		// string.
		if (Storage.Instance.CountryDictionary.TryGetValue(country, out key))
		{
			return key;
		}
		return string.Empty;
	}

	// line breaks written as "\n" in the texts
	public static string MakeEnter(string text)
	{
		// Turns the two characters backslash and n into a real line break.
		return text.Replace("\\n", "\n");
	}

	// a right-to-left language shows the characters in reverse order
	public static string Reverse(string text)
	{
		// Only the Arabic language number is treated as right-to-left.
		if (MainController.CurrentLanguage != ArabicLanguage)
		{
			return text;
		}
		char[] chars = text.ToCharArray();
		System.Array.Reverse(chars);
		return new string(chars);
	}

	// a name: minLength..maxLength letters, digits, spaces, '-' and '_'; error 1 = length, 2 = a character
	public static bool checkValidInput(string text, int minLength, int maxLength, out int error)
	{
		if (!CheckLength(text, minLength, maxLength, out error))
		{
			return false;
		}
		foreach (char c in text)
		{
			// char.IsLetterOrDigit accepts letters and digits of any script, not only ASCII.
			if (!char.IsLetterOrDigit(c) && c != ' ' && c != '-' && c != '_')
			{
				error = 2;
				return false;
			}
		}
		return true;
	}

	// a description: minLength..maxLength characters without markup ('<', '>'); error 1 = length, 2 = a character
	public static bool checkValidDescription(string text, int minLength, int maxLength, out int error)
	{
		if (!CheckLength(text, minLength, maxLength, out error))
		{
			return false;
		}
		if (text.IndexOf('<') >= 0 || text.IndexOf('>') >= 0)
		{
			error = 2;
			return false;
		}
		return true;
	}

	private static bool CheckLength(string text, int minLength, int maxLength, out int error)
	{
		// error stays 0 when the length check passes.
		error = 0;
		// Null counts as a length error, so the callers never loop over or search a null text.
		if (text == null || text.Length < minLength || text.Length > maxLength)
		{
			error = 1;
			return false;
		}
		return true;
	}
}
