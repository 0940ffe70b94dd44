using System.Text;

// One shared string builder: Add parts, then getString returns the text and starts anew.
public class StringConcatenator
{
	public static StringConcatenator Instance = new StringConcatenator();

	private StringBuilder Buffer = new StringBuilder();

	public StringConcatenator Add(string text)
	{
		Buffer.Append(text);
		return this;
	}

	public string getString()
	{
		string result = Buffer.ToString();
		Buffer.Length = 0;
		return result;
	}
}
