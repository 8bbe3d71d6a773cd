// Stand-in of the Unity engine's API (not Unity's code): UnityEngine.UI and the canvas types of
// UnityEngine. The controls hold their state (a Text's text, an Image's sprite and colour, a
// toggle's isOn, a slider's value, an input's text, a scroll view's position) and raise their
// events as Unity documents, reacting to the pointer events that ExecuteEvents delivers; nothing is
// drawn and layout components only keep their settings (children are not moved or resized).
// State lives in [SerializeField] fields so that Instantiate copies it; events are not copied.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        [SerializeField] int m_SortingOrder;
        [SerializeField] bool m_OverrideSorting;
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;
        public float alpha { get => m_Alpha; set => m_Alpha = value; }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
    }

    // The per-draw alpha that Graphic.CrossFadeAlpha sets, apart from the Graphic's colour; like
    // Unity's, it is runtime state and not copied by Instantiate.
    public sealed class CanvasRenderer : Component
    {
        float _alpha = 1f;
        public float GetAlpha() => _alpha;
        public void SetAlpha(float alpha) => _alpha = alpha;
    }
}

namespace UnityEngine.UI
{
    // ---- graphics ----
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material _defaultMaterial;
        [SerializeField] Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial => _defaultMaterial ??= new Material(Shader.Find("UI/Default")) { name = "Default UI Material" };
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set { m_Material = value; SetMaterialDirty(); } }
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        // Unity tweens the CanvasRenderer's alpha (not the colour) over the duration; nothing is
        // drawn here, so it takes the final value at once.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        static readonly Regex RichTag = new Regex(@"</?(b|i|size|color|material)(=[^>]*)?>|<quad[^>]*>", RegexOptions.Compiled);
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_RichText = true;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public bool supportRichText { get => m_RichText; set => m_RichText = value; }

        // Estimates, as no font is read: a character is half the font size wide (a CJK or other
        // full-width one the whole size), a line 1.2 times the size high. preferredWidth is the
        // widest line unwrapped; preferredHeight wraps the lines at the rect's width, as Unity does.
        public virtual float preferredWidth => Lines().Select(l => l.Sum(CharWidth)).DefaultIfEmpty(0f).Max();
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                return Lines().Sum(l => WrappedLines(l, width)) * m_FontSize * 1.2f;
            }
        }

        string[] Lines() => string.IsNullOrEmpty(m_Text) ? new string[0] : (m_RichText ? RichTag.Replace(m_Text, "") : m_Text).Split('\n');

        float CharWidth(char c) => m_FontSize * (c >= 0xDC00 && c <= 0xDFFF ? 0f : Wide(c) ? 1f : 0.5f);

        static bool Wide(char c) => (c >= 0x1100 && c <= 0x115F) || (c >= 0x2E80 && c <= 0xA4CF) || (c >= 0xAC00 && c <= 0xD7A3)
            || (c >= 0xD800 && c <= 0xDBFF) || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFE30 && c <= 0xFE4F)
            || (c >= 0xFF00 && c <= 0xFF60) || (c >= 0xFFE0 && c <= 0xFFE6);

        int WrappedLines(string line, float width)
        {
            if (width <= 0f) return 1;
            int lines = 1;
            float x = 0f;
            foreach (var c in line)
            {
                float w = CharWidth(c);
                if (x + w > width && x > 0f) { lines++; x = 0f; }
                x += w;
            }
            return lines;
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

        // The sprite's size in pixels (a sprite's pixels per unit and the canvas's reference pixels
        // per unit are both taken as 100); the anchors close to one point, as in Unity.
        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = m_Sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get => m_Texture; set => m_Texture = value; }

        public override void SetNativeSize()
        {
            if (m_Texture == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(m_Texture.width, m_Texture.height);
        }
    }

    // ---- controls ----
    [Serializable]
    public struct SpriteState
    {
        [SerializeField] Sprite m_HighlightedSprite, m_PressedSprite, m_SelectedSprite, m_DisabledSprite;
        public Sprite highlightedSprite { get => m_HighlightedSprite; set => m_HighlightedSprite = value; }
        public Sprite pressedSprite { get => m_PressedSprite; set => m_PressedSprite = value; }
        public Sprite selectedSprite { get => m_SelectedSprite; set => m_SelectedSprite = value; }
        public Sprite disabledSprite { get => m_DisabledSprite; set => m_DisabledSprite = value; }
    }

    // The base of the controls. Its pointer handlers do nothing (nothing is tinted or swapped);
    // as in Unity they make the control the object that a press goes to.
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        [SerializeField] bool m_Interactable = true;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] Graphic m_TargetGraphic;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Transition transition { get => m_Transition; set => m_Transition = value; }
        public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }
        public Graphic targetGraphic { get => m_TargetGraphic; set => m_TargetGraphic = value; }
        public Image image { get => m_TargetGraphic as Image; set => m_TargetGraphic = value; }

        // Interactable, and no enabled CanvasGroup above (up to one that ignores its parents) forbids it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    stop |= g.ignoreParentGroups;
                }
                if (stop) break;
            }
            return true;
        }

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn { get => m_IsOn; set => Set(value); }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                Join();
            }
        }

        bool InActiveGroup => m_Group != null && m_Group.isActiveAndEnabled && IsActive();

        void Join()
        {
            if (m_Group == null || !IsActive()) return;
            m_Group.RegisterToggle(this);
            if (m_IsOn) m_Group.NotifyToggleOn(this);
        }

        // Fires onValueChanged when the value changes. In a group that does not allow switching
        // off, the last toggle on stays on (and nothing fires); turning one on turns the others off.
        void Set(bool value)
        {
            if (m_IsOn == value) return;
            if (!value && InActiveGroup && !m_Group.allowSwitchOff && !m_Group.ActiveToggles().Any(t => t != this)) return;
            m_IsOn = value;
            if (value && InActiveGroup) m_Group.NotifyToggleOn(this);
            ShowGraphic();
            onValueChanged.Invoke(m_IsOn);
        }

        void ShowGraphic()
        {
            if (graphic != null) graphic.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
        }

        protected override void OnEnable()
        {
            Join();
            ShowGraphic();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (m_Group != null) m_Group.UnregisterToggle(this);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle)) _toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => _toggles.Remove(toggle);
        public bool AnyTogglesOn() => _toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => _toggles.Where(t => t.isOn);

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in _toggles.ToList())
                if (t != toggle) t.isOn = false;
        }

        public void SetAllTogglesOff()
        {
            bool allow = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (var t in _toggles.ToList()) t.isOn = false;
            m_AllowSwitchOff = allow;
        }

        // Once the toggles have registered: exactly one on unless switching off is allowed, and never more than one.
        protected override void Start()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && _toggles.Count > 0) _toggles[0].isOn = true;
            var on = ActiveToggles().ToList();
            foreach (var t in on.Skip(1)) t.isOn = false;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue, m_MaxValue = 1f, m_Value;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value); }

        public float normalizedValue
        {
            get => Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.Clamp01((value - m_MinValue) / (m_MaxValue - m_MinValue));
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }

        // Clamped to [minValue, maxValue] (and rounded with wholeNumbers); fires when it changes.
        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = "";
        [SerializeField] int m_CharacterLimit;
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; UpdateLabel(); } }
        public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; UpdateLabel(); } }
        // As in Unity, a new limit applies to later text; the text already there is kept.
        public int characterLimit { get => m_CharacterLimit; set => m_CharacterLimit = Math.Max(0, value); }

        // Cut to characterLimit when that is above 0; fires onValueChanged when the text changes.
        public string text
        {
            get => m_Text;
            set
            {
                var v = value ?? "";
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (v == m_Text) return;
                m_Text = v;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        // The shown text goes to the text component; the placeholder shows while the text is empty.
        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected override void OnEnable() => UpdateLabel();
    }

    // ---- scrolling ----
    // Positions are measured between the content's rect and the viewport's (or, without a
    // viewport, the ScrollRect's own) rect: a normalized position of 0 puts the content's left or
    // bottom edge at the view's, 1 its right or top edge (so verticalNormalizedPosition 1 is the
    // top). When not dragged, content that leaves the view is put back at once (Elastic and Clamped),
    // where Unity's spring would bring it; there is no inertial glide. onValueChanged fires in
    // LateUpdate when the position changed since the last call, and at once on a drag or scroll.
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content, m_Viewport;
        [SerializeField] bool m_Horizontal = true, m_Vertical = true, m_Inertia = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] float m_ScrollSensitivity = 1f;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Vector2 _velocity, _prevPosition, _prevNormalized;
        bool _dragging, _notified;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public bool inertia { get => m_Inertia; set => m_Inertia = value; }
        public MovementType movementType { get => m_MovementType; set => m_MovementType = value; }
        public float scrollSensitivity { get => m_ScrollSensitivity; set => m_ScrollSensitivity = value; }
        public Vector2 velocity { get => _velocity; set => _velocity = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public void StopMovement() => _velocity = Vector2.zero;

        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(0, value); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(1, value); }
        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalized(0), GetNormalized(1));
            set { SetNormalized(0, value.x); SetNormalized(1, value.y); }
        }

        RectTransform ViewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        // The content's rect in the view's local space.
        Rect ContentBounds()
        {
            var view = ViewRect;
            var r = m_Content.rect;
            Vector2 a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)));
            Vector2 b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)));
            return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
        }

        static float Min(Rect r, int axis) => axis == 0 ? r.xMin : r.yMin;
        static float Size(Rect r, int axis) => axis == 0 ? r.width : r.height;

        float GetNormalized(int axis)
        {
            if (m_Content == null || ViewRect == null) return 0f;
            Rect view = ViewRect.rect, c = ContentBounds();
            float hidden = Size(c, axis) - Size(view, axis);
            if (hidden <= 0.001f) return Min(view, axis) - Min(c, axis) > 0.001f ? 1f : 0f;
            return (Min(view, axis) - Min(c, axis)) / hidden;
        }

        void SetNormalized(int axis, float value)
        {
            if (m_Content == null || ViewRect == null) return;
            Rect view = ViewRect.rect, c = ContentBounds();
            float delta = Min(view, axis) - value * (Size(c, axis) - Size(view, axis)) - Min(c, axis);
            if (Mathf.Abs(delta) > 0.001f) MoveContent(axis == 0 ? new Vector2(delta, 0f) : new Vector2(0f, delta));
            if (axis == 0) _velocity.x = 0f; else _velocity.y = 0f;
        }

        // Moves the content by a distance given in the view's space.
        void MoveContent(Vector2 delta)
        {
            var view = ViewRect;
            Vector3 from = view.TransformPoint(Vector3.zero), to = view.TransformPoint(delta);
            var parent = m_Content.parent;
            m_Content.anchoredPosition += parent == null ? (Vector2)(to - from) : (Vector2)(parent.InverseTransformPoint(to) - parent.InverseTransformPoint(from));
        }

        // How far (in the view's space, on the enabled axes) the content must move to cover the
        // view; content smaller than the view rests at the side its pivot names.
        Vector2 Offset()
        {
            if (m_MovementType == MovementType.Unrestricted) return Vector2.zero;
            Rect view = ViewRect.rect, c = ContentBounds();
            var pivot = m_Content.pivot;
            return new Vector2(m_Horizontal ? AxisOffset(view.xMin, view.width, c.xMin, c.width, pivot.x) : 0f,
                m_Vertical ? AxisOffset(view.yMin, view.height, c.yMin, c.height, pivot.y) : 0f);
        }

        static float AxisOffset(float viewMin, float viewSize, float min, float size, float pivot)
        {
            if (size < viewSize) { min -= (viewSize - size) * pivot; size = viewSize; }
            if (min > viewMin) return viewMin - min;
            if (min + size < viewMin + viewSize) return viewMin + viewSize - (min + size);
            return 0f;
        }

        void Settle()
        {
            if (ViewRect == null) return;
            var offset = Offset();
            if (offset.sqrMagnitude > 1e-6f) MoveContent(offset);
        }

        void Notify()
        {
            var position = m_Content.anchoredPosition;
            var normalized = normalizedPosition;
            if (_notified && position == _prevPosition && normalized == _prevNormalized) return;
            _notified = true;
            _prevPosition = position;
            _prevNormalized = normalized;
            m_OnValueChanged.Invoke(normalized);
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null || ViewRect == null) return;
            if (!_dragging && m_MovementType != MovementType.Unrestricted) { Settle(); _velocity = Vector2.zero; }
            Notify();
        }

        protected override void OnDisable()
        {
            _dragging = false;
            _velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null) return;
            _velocity = Vector2.zero;
            _dragging = true;
        }

        // The drag's screen delta, taken into the content's parent space, on the enabled axes.
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive() || m_Content == null) return;
            var parent = m_Content.parent;
            Vector2 d = parent == null ? eventData.delta
                : (Vector2)(parent.InverseTransformPoint(eventData.position) - parent.InverseTransformPoint(eventData.position - eventData.delta));
            if (!m_Horizontal) d.x = 0f;
            if (!m_Vertical) d.y = 0f;
            m_Content.anchoredPosition += d;
            if (m_MovementType == MovementType.Clamped) Settle();
            _velocity = Time.unscaledDeltaTime > 0f ? d / Time.unscaledDeltaTime : Vector2.zero;
            Notify();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
            _velocity = Vector2.zero;
        }

        // The stand-in's PointerEventData has no scrollDelta: a scroll event's delta is the
        // amount, in the content's units, up positive; it goes to the one enabled axis if only one is.
        public virtual void OnScroll(PointerEventData eventData)
        {
            if (!IsActive() || m_Content == null) return;
            var d = eventData.delta;
            if (m_Vertical && !m_Horizontal) { if (Mathf.Abs(d.x) > Mathf.Abs(d.y)) d.y = d.x; d.x = 0f; }
            if (m_Horizontal && !m_Vertical) { if (Mathf.Abs(d.y) > Mathf.Abs(d.x)) d.x = d.y; d.y = 0f; }
            m_Content.anchoredPosition += d * m_ScrollSensitivity;
            if (m_MovementType == MovementType.Clamped) Settle();
            Notify();
        }
    }

    // ---- masks and effects (nothing is clipped or drawn) ----
    [RequireComponent(typeof(RectTransform))]
    public class Mask : UIBehaviour
    {
        [SerializeField] bool m_ShowMaskGraphic = true;
        public bool showMaskGraphic { get => m_ShowMaskGraphic; set => m_ShowMaskGraphic = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour { }

    public class Shadow : UIBehaviour
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;
        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
        public Vector2 effectDistance { get => m_EffectDistance; set => m_EffectDistance = value; }
        public bool useGraphicAlpha { get => m_UseGraphicAlpha; set => m_UseGraphicAlpha = value; }
    }

    public class Outline : Shadow { }

    // ---- canvas helpers (the canvas is not scaled: the player sizes the root canvases) ----
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] float m_MatchWidthOrHeight;
        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : UIBehaviour { }

    // ---- layout (settings only: nothing is laid out) ----
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_MinWidth = -1f, m_MinHeight = -1f, m_PreferredWidth = -1f, m_PreferredHeight = -1f, m_FlexibleWidth = -1f, m_FlexibleHeight = -1f;
        public float minWidth { get => m_MinWidth; set => m_MinWidth = value; }
        public float minHeight { get => m_MinHeight; set => m_MinHeight = value; }
        public float preferredWidth { get => m_PreferredWidth; set => m_PreferredWidth = value; }
        public float preferredHeight { get => m_PreferredHeight; set => m_PreferredHeight = value; }
        public float flexibleWidth { get => m_FlexibleWidth; set => m_FlexibleWidth = value; }
        public float flexibleHeight { get => m_FlexibleHeight; set => m_FlexibleHeight = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        public TextAnchor childAlignment { get => m_ChildAlignment; set => m_ChildAlignment = value; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] float m_Spacing;
        public float spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f), m_Spacing;
        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] FitMode m_HorizontalFit, m_VerticalFit;
        public FitMode horizontalFit { get => m_HorizontalFit; set => m_HorizontalFit = value; }
        public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }
    }
}
