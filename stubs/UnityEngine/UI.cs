// Stand-in for the Unity engine: UnityEngine.UI (Graphic, Text, Image, Button, InputField, Slider, Canvas...), EventTrigger and UnityEvent, as value holders.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	// a call wired in a layout: a public method of a component, with no argument or one int/string/bool/float
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public string arg;
		// with no "arg", a method of one parameter takes the event's own value (dynamic, as Slider.onValueChanged gives its value)
		internal System.Reflection.MethodInfo find(Type dynamic)
		{
			foreach (var m in target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
			{
				if (m.Name != method) continue;
				var ps = m.GetParameters();
				if (arg == null && ps.Length == 0 || arg != null && ps.Length == 1) return m;
				if (arg == null && ps.Length == 1 && dynamic != null && ps[0].ParameterType.IsAssignableFrom(dynamic)) return m;
			}
			return null;
		}
		internal void invoke(Type dynamic, object value)
		{
			if (target == null) return;
			var m = find(dynamic);
			object[] a = null;
			if (arg != null)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				a = new[] { pt.IsEnum ? Enum.Parse(pt, arg, true) : Convert.ChangeType(arg, pt, System.Globalization.CultureInfo.InvariantCulture) };
			}
			else if (m.GetParameters().Length == 1) a = new[] { value };
			try { m.Invoke(target, a); }
			catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> calls = new List<PersistentCall>();
		internal virtual Type argType => null;
		internal void invokePersistent(object value) { foreach (PersistentCall c in calls.ToArray()) c.invoke(argType, value); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void Invoke()
		{
			invokePersistent(null);
			foreach (UnityAction a in listeners.ToArray()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		internal override Type argType => typeof(T0);
		/// <summary>
		/// Only the persistent calls from a layout run, because this stub keeps no runtime
		/// listeners for UnityEvent&lt;T0&gt;, unlike Unity, whose version also has AddListener and
		/// calls those listeners as well.
		/// </summary>
		public void Invoke(T0 arg) => invokePersistent(arg);
	}
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class CanvasGroup : Behaviour { public float alpha = 1; }

	public class Canvas : Behaviour { public Camera worldCamera; }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;
		public float preferredWidth => sprite != null ? sprite.rect.width : 0;
		public float preferredHeight => sprite != null ? sprite.rect.height : 0;
		public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
	}

	public class Selectable : MonoBehaviour { public bool interactable = true; }

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();
		public float value
		{
			get => m_Value;
			set
			{
				// The value is always clamped to 0..1, since this stub has no minValue, maxValue
				// or wholeNumbers, which set the bounds and rounding of the value in Unity.
				float v = Mathf.Clamp01(value);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		[SerializeField] string m_Text = "";
		public int characterLimit;
		public string text
		{
			get => m_Text;
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				m_Text = v;
			}
		}
	}

	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
		public float matchWidthOrHeight;
	}

	public class GraphicRaycaster : MonoBehaviour { }
}

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType { PointerDown, PointerUp, Drag, EndDrag }

	// the pointer events a layout wires to handlers ("triggers": [{"eventID": "Drag", "callback": [calls]}]); Driver.drag sends them
	public class EventTrigger : MonoBehaviour
	{
		[Serializable] public class TriggerEvent : UnityEvent { }
		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}
		public List<Entry> triggers = new List<Entry>();

		internal void send(EventTriggerType id)
		{
			foreach (Entry e in triggers.ToArray())
				if (e.eventID == id)
				{
					try { e.callback.Invoke(); } catch (Exception x) { Debug.LogException(x); }
				}
		}
	}
}
