// Stand-in for the game engine's (Unity's) UI, event system and events: graphics with a colour,
// images, texts, buttons with an onClick event, and the pointer handler interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		private List<UnityAction> mCalls = new List<UnityAction>();

		public void AddListener(UnityAction call) { mCalls.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in mCalls.ToArray()) { call(); }
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class RawImage : Graphic { }

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Button : Behaviour
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class InputField : Behaviour { }
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public static EventSystem current;
		public int pixelDragThreshold = 10;

		/// <summary>
		/// current is set on construction here, while in Unity it follows whichever event system is
		/// enabled.
		/// </summary>
		public EventSystem() { current = this; }
	}

	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}
}
