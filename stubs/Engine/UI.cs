// Stand-in for Unity's UI system (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the UI components
// are plain data components; a button press is onClick.Invoke(), which calls the listeners. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 a_arg0);

	public abstract class UnityEventBase
	{
		/// <summary>
		/// Always 0 in this stub, which keeps no persistent listeners; Unity counts the listeners
		/// set up in the Inspector.
		/// </summary>
		public int GetPersistentEventCount() { return 0; }
	}

	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_ltListeners = new List<UnityAction>();

		public void AddListener(UnityAction a_call) { m_ltListeners.Add(a_call); }
		public void RemoveAllListeners() { m_ltListeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in m_ltListeners.ToArray())
				call();
		}
	}

	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_ltListeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> a_call) { m_ltListeners.Add(a_call); }
		public void RemoveAllListeners() { m_ltListeners.Clear(); }

		public void Invoke(T0 a_arg0)
		{
			foreach (UnityAction<T0> call in m_ltListeners.ToArray())
				call(a_arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public bool IsDestroyed() { return m_bDestroyed; }
	}

	public class PointerEventData
	{
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData a_eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData a_eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData a_eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData a_eventData); }
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public bool preserveAspect;

		public void SetNativeSize()
		{
			RectTransform rt = transform as RectTransform;
			if (sprite != null && rt != null)
				rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;

		// The button's own Image (as the target graphic is in the game's prefabs).
		public Image image { get { return GetComponent<Image>(); } }
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		public SliderEvent onValueChanged = new SliderEvent();
		float m_fValue;

		public float value
		{
			get { return m_fValue; }
			set
			{
				// This stub always clamps to 0..1 and has no minValue, maxValue or whole-number
				// rounding, unlike Unity's Slider; as in Unity, an unchanged value fires no
				// onValueChanged.
				float fNew = Mathf.Clamp01(value);
				if (fNew == m_fValue)
					return;
				m_fValue = fNew;
				onValueChanged.Invoke(fNew);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text = string.Empty;
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public Vector2 normalizedPosition = new Vector2(0f, 1f);
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
	}

	public class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}

	public class HorizontalLayoutGroup : LayoutGroup { }

	public class VerticalLayoutGroup : LayoutGroup { }

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }

		public FitMode horizontalFit;
	}
}
