// A file to load from the server (OnlineBuffer.LoadResource), e.g. an island's map picture.
public class Resource
{
	public string FileName;
	public string Url;

	public Resource(string fileName, string url)
	{
		FileName = fileName;
		Url = url;
	}
}
