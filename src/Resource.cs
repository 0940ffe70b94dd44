// A file to load from the server (OnlineBuffer.LoadResource), e.g. an island's map picture. Nothing is
// downloaded here (LoadResource reports it loaded at once), so nothing reads its name or address.
public class Resource
{
	public Resource(string fileName, string url)
	{
	}
}
