// Stand-in of the Unity engine: UnityEngine.EventSystems; the objects under the pointer are set by the caller.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static EventSystem instance;
		static GameObject[] hits = new GameObject[0];

		// The scene's event system (one is made when the scene has none).
		public static EventSystem current
		{
			get
			{
				if (instance == null) instance = new GameObject("EventSystem").AddComponent<EventSystem>();
				return instance;
			}
			set { instance = value; }
		}

		void OnEnable()
		{
			if (instance == null) instance = this;
		}

		// The objects under the pointer, topmost first (stands in for hit testing a rendered screen).
		public static void SetHits(params GameObject[] objects) { hits = objects; }

		public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			foreach (GameObject go in hits)
				if (go != null && go.activeInHierarchy)
					raycastResults.Add(new RaycastResult { gameObject = go, screenPosition = eventDataCurrentPosition.position });
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public Vector2 screenPosition;
	}
}
