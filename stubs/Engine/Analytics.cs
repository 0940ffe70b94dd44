// Stand-in of the Unity engine: UnityEngine.Analytics (imported by src, nothing of it used).
namespace UnityEngine.Analytics
{
	public static class Analytics { }
}
