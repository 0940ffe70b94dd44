// Stands in for the Facebook SDK for Unity (namespace Facebook.Unity). src only imports the namespace and calls
// nothing in it; the SDK stays uninitialised and signed out.
namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get { return false; } }

		public static bool IsLoggedIn { get { return false; } }
	}
}
