// Stand-in for Unity's UI package (UnityEngine.UI) and its pointer events (UnityEngine.EventSystems):
// components that keep their values; no layout or rendering here. The host sends the pointer events.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		/// <summary>No pointer is held down here: a tap is a whole click.</summary>
		public bool IsPressed() { return false; }
	}

	public class Button : Selectable
	{
		public Events.UnityEvent onClick = new Events.UnityEvent();
		/// <summary>A tap, as Unity's Button.Press: the onClick calls of an active, interactable button.</summary>
		void Press() { if (isActiveAndEnabled && interactable) onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		public float minValue;
		public float maxValue = 1f;
		float val;
		public float value { get { return val; } set { val = Mathf.Clamp(value, minValue, maxValue); } }
		public float normalizedValue
		{
			get { return maxValue == minValue ? 0f : (val - minValue) / (maxValue - minValue); }
			set { this.value = minValue + Mathf.Clamp01(value) * (maxValue - minValue); }
		}
	}

	public class InputField : Selectable
	{
		/// <summary>A property as in Unity, so that typing reaches it as a call (set_text).</summary>
		public string text { get; set; } = string.Empty;
	}

	public class ScrollRect : Behaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public Vector2 velocity;
		public float horizontalNormalizedPosition;
		public bool dragging;
		public void OnBeginDrag(PointerEventData eventData) { dragging = true; }
		public void OnDrag(PointerEventData eventData) { }
		public void OnEndDrag(PointerEventData eventData) { dragging = false; }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
		public Vector2 pressPosition;
		public GameObject pointerDrag;
	}
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler { void OnDrop(PointerEventData eventData); }
}
