// Stand-in of Unity's UI (uGUI), its events and TextMesh Pro: the components hold their state (text,
// sprite, colour, value) and the typed commands click buttons and type into fields; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
        /// <summary>
        /// In Unity this counts only listeners set in the Inspector. Here it counts every listener
        /// added with AddListener.
        /// </summary>
        public int GetPersistentEventCount() => calls.Count;
        internal UnityEventBase CloneWith(Func<Delegate, Delegate> remap)
        {
            var n = (UnityEventBase)Activator.CreateInstance(GetType());
            n.calls.AddRange(calls.Select(remap));
            return n;
        }
        protected void InvokeAll(params object[] args)
        {
            foreach (var d in calls.ToList())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { public Vector2 position; }
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, BeginDrag, EndDrag }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable] public class TriggerEvent : Events.UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }
        public List<Entry> triggers = new List<Entry>();
        public void OnPointerClick(PointerEventData eventData)
        {
            foreach (var e in triggers.Where(t => t.eventID == EventTriggerType.PointerClick).ToList()) e.callback.Invoke(eventData);
        }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => transform as RectTransform;
        public virtual void SetNativeSize() { }
        /// <summary>
        /// The alpha is written into color at once, and duration and ignoreTimeScale are ignored.
        /// Unity instead fades the CanvasRenderer's alpha over time and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => color = new Color(color.r, color.g, color.b, alpha);
        public void SetAllDirty() { }
    }
    public class MaskableGraphic : Graphic { public bool maskable = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        /// <summary>
        /// Setting this replaces sprite itself. In Unity, overrideSprite is held apart from sprite,
        /// and sprite is shown again once the override is set to null.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1;
        public bool preserveAspect;
        public override void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
    public class RawImage : MaskableGraphic { public Texture texture; }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public class Font : Object { }
    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public TextAnchor alignment;
        public bool supportRichText = true;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public bool IsInteractable() => interactable;
        public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData) { if (IsActive() && interactable) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (value && group != null) group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
        public void SetIsOnWithoutNotify(bool value) => m_IsOn = value;
    }
    public class ToggleGroup : UIBehaviour
    {
        /// <summary>
        /// This stub never reads the flag, so the last toggle of a group can always be switched
        /// off. Unity refuses that when allowSwitchOff is false.
        /// </summary>
        public bool allowSwitchOff;
        internal void NotifyToggleOn(Toggle on)
        {
            foreach (var t in FindObjectsOfType<Toggle>().Where(t => t.group == this && t != on)) t.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public ContentType contentType;
        public int characterLimit;
        public Text textComponent;
        public Graphic placeholder;
        [SerializeField] string m_Text = "";
        [NonSerialized] internal bool focused;
        public bool isFocused => focused;
        public string text
        {
            get => m_Text;
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (m_Text == v) return;
                m_Text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        public void ActivateInputField() => focused = true;
        public void DeactivateInputField() => focused = false;
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        public bool wholeNumbers;
        public RectTransform fillRect;
        [SerializeField] float m_Value;
        public float value
        {
            get => m_Value;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue => maxValue > minValue ? (value - minValue) / (maxValue - minValue) : 0;
    }

    public class Scrollbar : Selectable { public float value; public float size; }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true, vertical = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        [SerializeField] Vector2 m_Normalized = new Vector2(0, 1);
        public float horizontalNormalizedPosition { get => m_Normalized.x; set => normalizedPosition = new Vector2(value, m_Normalized.y); }
        public float verticalNormalizedPosition { get => m_Normalized.y; set => normalizedPosition = new Vector2(m_Normalized.x, value); }
        public Vector2 normalizedPosition
        {
            get => m_Normalized;
            // Only the stored position changes here, and content does not move. Unity moves
            // content to match, within its bounds.
            set { m_Normalized = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); onValueChanged.Invoke(m_Normalized); }
        }
        public Vector2 velocity;
        public void StopMovement() => velocity = Vector2.zero;
    }

    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class RectMask2D : UIBehaviour { }
    public class Outline : UIBehaviour { }
    public class Shadow : UIBehaviour { }
    public class GraphicRaycaster : UIBehaviour { }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class LayoutGroup : UIBehaviour { public int padding; public TextAnchor childAlignment; }
    /// <summary>Lays its active children out in a row (or a column), each after the one before, once a frame.</summary>
    public class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childControlWidth, childControlHeight, childForceExpandWidth, childForceExpandHeight;
        internal bool vertical;
        void LateUpdate()
        {
            float at = padding;
            foreach (Transform t in transform)
            {
                if (!t.gameObject.activeSelf || !(t is RectTransform rt)) continue;
                float size = vertical ? rt.sizeDelta.y : rt.sizeDelta.x;
                rt.anchoredPosition = vertical ? new Vector2(rt.anchoredPosition.x, -(at + size * (1 - rt.pivot.y)))
                                               : new Vector2(at + size * rt.pivot.x, rt.anchoredPosition.y);
                at += size + spacing;
            }
        }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { public VerticalLayoutGroup() { vertical = true; } }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize; public Vector2 spacing; }
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit, verticalFit;
    }
    public class LayoutElement : UIBehaviour { public float preferredWidth = -1, preferredHeight = -1; public bool ignoreLayout; }
    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both rebuild methods do nothing here. Unity lays the hierarchy out at once or on the
        /// next rebuild.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, Center = 514, Left = 513, Right = 516 }
    public class TMP_FontAsset : Object { }

    public class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public float fontSize = 36;
        public TMP_FontAsset font;
        public TextAlignmentOptions alignment;
        public bool richText = true;
        public bool enableAutoSizing;
        public void SetText(string sourceText) => text = sourceText;
        public void ForceMeshUpdate() { }
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }

    /// <summary>
    /// In TextMesh Pro, TMP_InputField derives from Selectable, not from InputField. Code that
    /// treats it as an InputField compiles only against this stub.
    /// </summary>
    public class TMP_InputField : InputField { }
}
