// Stand-in for Unity UI (UnityEngine.UI, UnityEngine.EventSystems), TextMeshPro (TMPro) and UnityEvent:
// widgets keep plain fields; nothing is drawn. The host drives pointer events through EventTrigger.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RectTransform : Transform { }
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }

	public class BaseEventData { }

	public class PointerEventData : BaseEventData { }

	public class EventSystem : UIBehaviour
	{
		/// <summary>
		/// current searches the scene on each read; Unity's is set when an EventSystem becomes
		/// active.
		/// </summary>
		public static EventSystem current => Object.FindObjectOfType<EventSystem>();
	}

	public class BaseInputModule : UIBehaviour { }

	public class EventTrigger : MonoBehaviour
	{
		public virtual void OnPointerClick(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerDown(PointerEventData eventData) { }
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	/// <summary>
	/// Button here has no onClick event, unlike Unity's Button.
	/// </summary>
	public class Button : UIBehaviour { }

	public class Toggle : UIBehaviour
	{
		public bool isOn { get; set; }
	}

	public class RectMask2D : UIBehaviour { }

	public class GraphicRaycaster : UIBehaviour { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>The listeners are what the inspector would wire.</summary>
	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace TMPro
{
	using UnityEngine;

	public class TextMeshPro : MonoBehaviour
	{
		public string text { get; set; } = "";
		public float fontSize { get; set; } = 36;
		public float fontSizeMax { get; set; } = 72;
	}
}
