// Stand-in for Unity's UI, events and event system: the components the game's screens use, and taps handed to pointer handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	[Serializable]
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action call) => listeners.Add(call);
		public void RemoveListener(Action call) => listeners.Remove(call);
		public void Invoke() => Array.ForEach(listeners.ToArray(), l => l());
	}

	[Serializable]
	public class UnityEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>>();
		public void AddListener(Action<T> call) => listeners.Add(call);
		public void Invoke(T arg) => Array.ForEach(listeners.ToArray(), l => l(arg));
	}
}

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
		[SerializeField] float m_FillAmount = 1;
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp(value, 0, 1); }
	}

	public class Text : MonoBehaviour
	{
		public string text;
		public Color color = Color.white;
	}

	public class Button : MonoBehaviour, IPointerClickHandler
	{
		public UnityEvent onClick;
		public Image image => GetComponent<Image>();
		/// <summary>
		/// Invokes onClick for any pointer button and in any state, unlike Unity's Button, which
		/// reacts only to the left button and only when active and interactable.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();
	}

	public class InputField : MonoBehaviour
	{
		public string text;
		public UnityEvent<string> onEndEdit;
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public int pixelDragThreshold = 10;
	}

	public class PointerEventData
	{
		public enum InputButton { Left, Right, Middle }
		public int pointerId;
		public InputButton button;
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}
