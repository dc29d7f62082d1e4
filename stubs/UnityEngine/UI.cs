// Stand-in for the Unity engine: UnityEngine.UI (Graphic, Text, Image, Button, InputField, Slider, Toggle, Canvas...) and UnityEvent, as value holders.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// a call wired in a layout: a public method of a component, with no argument or one int/string/bool/float
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public string arg;
		// with no "arg", a method of one parameter takes the event's own value (dynamic, as InputField.onEndEdit gives its text)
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
		public int GetPersistentEventCount() => calls.Count;
		public void RemoveAllListeners() => clearListeners();
		internal abstract void clearListeners();
		internal virtual Type argType => null;
		internal void invokePersistent(object value) { foreach (PersistentCall c in calls.ToArray()) c.invoke(argType, value); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) => listeners.Add(call);
		public void RemoveListener(UnityAction call) => listeners.Remove(call);
		internal override void clearListeners() => listeners.Clear();
		public void Invoke()
		{
			invokePersistent(null);
			foreach (UnityAction a in listeners.ToArray()) a();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => listeners.Add(call);
		public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
		internal override void clearListeners() => listeners.Clear();
		internal override Type argType => typeof(T0);
		public void Invoke(T0 arg)
		{
			invokePersistent(arg);
			foreach (UnityAction<T0> a in listeners.ToArray()) a(arg);
		}
	}
}

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public RenderMode renderMode;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public float planeDistance = 100;
		public bool overrideSorting;
		public float scaleFactor = 1;
	}
}

namespace UnityEngine.UI
{
	public class UIBehaviour : MonoBehaviour { }

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public bool raycastTarget = true;
		public RectTransform rectTransform => (RectTransform)transform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public virtual void SetNativeSize() { }
		public void SetAllDirty() { }
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
	}
	public class MaskableGraphic : Graphic { public bool maskable = true; }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public float lineSpacing = 1;
		public bool supportRichText = true, resizeTextForBestFit;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;
		public float preferredWidth => text.Length * fontSize;
		public float preferredHeight => fontSize * (text.Split('\n').Length);
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
		public Sprite sprite;
		public Sprite overrideSprite { get => sprite; set => sprite = value; }
		public Type type;
		public FillMethod fillMethod;
		public float fillAmount = 1;
		public bool fillClockwise = true, preserveAspect;
		public int fillOrigin;
		public float preferredWidth => sprite != null ? sprite.rect.width : 0;
		public float preferredHeight => sprite != null ? sprite.rect.height : 0;
		public override void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
	}
	public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect = new Rect(0, 0, 1, 1); }

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;
		public bool IsInteractable() => interactable;
		public virtual void Select() { }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		[SerializeField] bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public Graphic graphic;
		public bool isOn { get => m_IsOn; set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		[SerializeField] float m_Value;
		public float minValue, maxValue = 1;
		public bool wholeNumbers;
		public SliderEvent onValueChanged = new SliderEvent();
		public float value
		{
			get => m_Value;
			set
			{
				float v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
				if (v == m_Value) return;
				m_Value = v;
				onValueChanged.Invoke(v);
			}
		}
		public float normalizedValue { get => maxValue == minValue ? 0 : (m_Value - minValue) / (maxValue - minValue); set => this.value = Mathf.Lerp(minValue, maxValue, value); }
	}

	public class Scrollbar : Selectable { public float value, size = 1; }

	public class InputField : Selectable
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		[SerializeField] string m_Text = "";
		public int characterLimit;
		public ContentType contentType;
		public Text textComponent;
		public Graphic placeholder;
		public bool readOnly;
		public SubmitEvent onEndEdit = new SubmitEvent();
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public string text
		{
			get => m_Text;
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == m_Text) return;
				m_Text = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
		public bool isFocused => false;
		public void ActivateInputField() { }
		public void DeactivateInputField() { }
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true;
		public Vector2 normalizedPosition;
		public float verticalNormalizedPosition, horizontalNormalizedPosition;
	}

	public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	public class Outline : UIBehaviour { public Color effectColor = Color.black; public Vector2 effectDistance = new Vector2(1, -1); }
	public class Shadow : Outline { }

	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public ScaleMode uiScaleMode;
		public Vector2 referenceResolution = new Vector2(800, 600);
		public float matchWidthOrHeight;
		public float scaleFactor = 1;
	}

	public class GraphicRaycaster : UIBehaviour
	{
		public bool ignoreReversedGraphics = true;
	}
}
