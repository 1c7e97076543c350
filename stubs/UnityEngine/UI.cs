// Stands in for the Unity engine: UI components as data, UnityEvents, and pointer events that the host points at.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// PointAt walks the target's parent chain, sends exit events to objects no longer under the
	/// pointer and enter events to new ones from the root down, then stores that chain. Press(true)
	/// picks the nearest down or click handler in the chain, and Press(false) sends up to it and a
	/// click only while the pointer still leads to that same handler.
	/// </summary>
	public class CanvasRenderer : Component { }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Copy();
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }

		internal override UnityEventBase Copy()
		{
			UnityEvent e = (UnityEvent)MemberwiseClone();
			e.listeners = new List<UnityAction>(listeners);
			return e;
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }

		internal override UnityEventBase Copy()
		{
			UnityEvent<T0> e = (UnityEvent<T0>)MemberwiseClone();
			e.listeners = new List<UnityAction<T0>>(listeners);
			return e;
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { position = Input.mousePosition; }
	}

	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour
	{
		static GameObject pointer, pressed;
		static List<GameObject> under = new List<GameObject>();

		public static EventSystem current
		{
			get { return Player.components.OfType<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled); }
		}

		public bool IsPointerOverGameObject() { return pointer && pointer.activeInHierarchy; }

		internal static void ResetPointer()
		{
			pointer = pressed = null;
			under.Clear();
		}

		static List<GameObject> Chain(GameObject target)
		{
			List<GameObject> chain = new List<GameObject>();
			for (Transform t = target ? target.transform : null; t != null; t = t.parent) chain.Add(t.gameObject);
			return chain;
		}

		static IEnumerable<T> Handlers<T>(GameObject g)
		{
			return g && g.activeInHierarchy ? g.Components.Where(c => c is T && ((Behaviour)c).enabled).Cast<T>() : new T[0];
		}

		static GameObject Nearest<T>(GameObject target)
		{
			return Chain(target).FirstOrDefault(g => Handlers<T>(g).Any());
		}

		// The host points at a UI object (null: at none).
		public static void PointAt(GameObject target)
		{
			List<GameObject> chain = Chain(target);
			PointerEventData data = new PointerEventData(current);
			foreach (GameObject g in under.Where(g => !chain.Contains(g)).ToArray())
				foreach (IPointerExitHandler h in Handlers<IPointerExitHandler>(g)) h.OnPointerExit(data);
			foreach (GameObject g in chain.Where(g => !under.Contains(g)).Reverse().ToArray())
				foreach (IPointerEnterHandler h in Handlers<IPointerEnterHandler>(g)) h.OnPointerEnter(data);
			pointer = target;
			under = chain;
		}

		internal static void Press(bool down)
		{
			PointerEventData data = new PointerEventData(current);
			if (down)
			{
				pressed = pointer && pointer.activeInHierarchy ? Nearest<IPointerDownHandler>(pointer) ?? Nearest<IPointerClickHandler>(pointer) : null;
				foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(pressed)) h.OnPointerDown(data);
				return;
			}
			if (!pressed) return;
			foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(pressed)) h.OnPointerUp(data);
			if (pointer && Nearest<IPointerClickHandler>(pointer) == pressed)
				foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(pressed)) h.OnPointerClick(data);
			pressed = null;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public bool resizeTextForBestFit;
		public TextAnchor alignment;
	}

	public class Image : Graphic { }

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		public bool interactable = true;
		/// <summary>
		/// These bodies are empty in this stub, whereas Unity's Selectable updates its pressed
		/// state and visual transition on pointer down and up.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && isActiveAndEnabled) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue, maxValue = 1;
		float current;

		public float value
		{
			get { return current; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}
}
