// Stands in for the Unity UI Extensions package (namespace UnityEngine.UI.Extensions). src only imports the
// namespace (RightScroll) and uses none of its components; one of them is declared so that the namespace exists.
namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour
	{
	}
}
