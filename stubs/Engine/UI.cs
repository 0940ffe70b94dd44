// Stand-in of the Unity engine: UnityEngine.UI widgets and UnityEngine.Events, as values (nothing is drawn).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }

		// A copy for Instantiate: listeners on objects inside the copied hierarchy (like the calls set in
		// the editor) are bound to their copies; other listeners (added at run time) are not copied.
		internal UnityEvent CopyFor(IDictionary<object, object> map)
		{
			UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (UnityAction call in listeners)
				if (call.Target != null && map.TryGetValue(call.Target, out object target))
					copy.listeners.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
			return copy;
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;

		public void SetNativeSize() { }
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		Image targetImage;

		// The graphic set for the button, else the Image on its object (as Unity sets it up).
		public Image image
		{
			get { return targetImage != null ? targetImage : GetComponent<Image>(); }
			set { targetImage = value; }
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour
	{
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public Vector2 velocity { get; set; }

		public void StopMovement() { velocity = Vector2.zero; }
	}

	public class LayoutElement : UIBehaviour
	{
		public float preferredHeight { get; set; } = -1f;
	}
}
