// 替身：UnityEngine.UI 的组件（Graphic、Text、Image、RawImage、Button、Toggle、ToggleGroup、Slider、InputField、
// Dropdown、ScrollRect、Scrollbar、布局组）。不画任何东西：播放器打印它们显示的内容和状态。
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public virtual Material material { get; set; }
        public RectTransform rectTransform => (RectTransform)transform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        /// <summary>
        /// Sets the color property's alpha at once and ignores duration, unlike Unity, which tweens
        /// the CanvasRenderer colour over the duration and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { var c = color; c.a = alpha; color = c; }
        public void CrossFadeColor(Color target, float duration, bool ignoreTimeScale, bool useAlpha) { color = target; }
        public virtual void SetNativeSize() { }
        public Rect GetPixelAdjustedRect() => rectTransform.rect;
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
    }
    public abstract class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Text : MaskableGraphic
    {
        private string _text = "";
        public virtual string text { get => _text; set => _text = value ?? ""; }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        /// <summary>
        /// A rough estimate rather than Unity's glyph measurement: "Hello" at size 14 gives 5 × 14
        /// × 0.6 = 42.
        /// </summary>
        public float preferredWidth => text.Length * fontSize * 0.6f;
        /// <summary>
        /// Counts lines by newlines, so "a\nb" at size 14 gives 14 × 1.2 × 2 = 33.6, with no
        /// wrapping taken into account.
        /// </summary>
        public float preferredHeight => fontSize * 1.2f * (1 + text.Count(c => c == '\n'));
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public Sprite sprite { get; set; }
        /// <summary>
        /// Writes straight through to sprite, unlike Unity, where overrideSprite is kept separately
        /// and leaves sprite untouched.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool fillClockwise { get; set; } = true;
        public int fillOrigin { get; set; }
        public bool preserveAspect { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }
    public class RectMask2D : UIBehaviour { }
    public class Outline : UIBehaviour { public Color effectColor { get; set; } }
    public class Shadow : UIBehaviour { public Color effectColor { get; set; } }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image; set => targetGraphic = value; }
        public Transition transition { get; set; }
        public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
        public bool IsInteractable() => interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        // 与 Unity 相同：按下可交互的按钮时它成为 EventSystem 的选中对象（currentSelectedGameObject）
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) { Select(); onClick.Invoke(); } }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        private bool _isOn;
        private ToggleGroup _group;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }
        public ToggleGroup group
        {
            get => _group;
            set { _group?.toggles.Remove(this); _group = value; _group?.toggles.Add(this); if (_isOn) _group?.NotifyOn(this); }
        }
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                if (!value && _group != null && !_group.allowSwitchOff && _group.toggles.Count(t => t.isOn) == 1) return;
                _isOn = value;
                if (value) _group?.NotifyOn(this);
                onValueChanged.Invoke(value);
            }
        }
        /// <summary>
        /// Leaves the other toggles in the group on, unlike Unity, where switching on without
        /// notify still turns the rest of the group off silently.
        /// </summary>
        public void SetIsOnWithoutNotify(bool v) { _isOn = v; }
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && interactable) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }
        internal void NotifyOn(Toggle t) { foreach (var o in toggles.Where(o => o != t && o.isOn).ToList()) { o.SetIsOnWithoutNotify(false); o.onValueChanged.Invoke(false); } }
        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn);
        public void SetAllTogglesOff(bool sendCallback = true) { foreach (var t in toggles.Where(t => t.isOn).ToList()) { t.SetIsOnWithoutNotify(false); if (sendCallback) t.onValueChanged.Invoke(false); } }
        public void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
        public void UnregisterToggle(Toggle t) => toggles.Remove(t);
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        private float _value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public Direction direction { get; set; }
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public float value
        {
            get => _value;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == _value) return;
                _value = v; onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue { get => maxValue > minValue ? (value - minValue) / (maxValue - minValue) : 0f; set => this.value = minValue + value * (maxValue - minValue); }
        /// <summary>
        /// Clamps but never rounds, even when wholeNumbers is set, unlike Unity, which rounds here
        /// as the value setter does.
        /// </summary>
        public void SetValueWithoutNotify(float v) { _value = Mathf.Clamp(v, minValue, maxValue); }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        private float _value;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
        public float size { get; set; } = 0.2f;
        public float value { get => _value; set { var v = Mathf.Clamp01(value); if (v == _value) return; _value = v; onValueChanged.Invoke(v); } }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        private string _text = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public OnChangeEvent onValueChange => onValueChanged;
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public ContentType contentType { get; set; }
        public InputType inputType { get; set; }
        public LineType lineType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public int characterLimit { get; set; }
        public bool readOnly { get; set; }
        public bool isFocused { get; private set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int caretPosition { get; set; }
        public string text
        {
            get => _text;
            set
            {
                var v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }
        /// <summary>
        /// Skips characterLimit and leaves textComponent showing the old text, unlike Unity, which
        /// truncates to the limit here too.
        /// </summary>
        public void SetTextWithoutNotify(string v) { _text = v ?? ""; }
        public void ActivateInputField() { isFocused = true; }
        public void DeactivateInputField() { isFocused = false; }
        public void ForceLabelUpdate() { }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public class OptionData
        {
            public string text { get; set; }
            public Sprite image { get; set; }
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
        }
        private int _value;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public int value
        {
            get => _value;
            set { var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1); if (v == _value) return; _value = v; RefreshShownValue(); onValueChanged.Invoke(v); }
        }
        /// <summary>
        /// No clamping to the option range here, unlike Unity; an index past the end makes
        /// RefreshShownValue show an empty caption.
        /// </summary>
        public void SetValueWithoutNotify(int v) { _value = v; RefreshShownValue(); }
        public void ClearOptions() { options.Clear(); _value = 0; RefreshShownValue(); }
        public void AddOptions(List<string> o) { options.AddRange(o.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void AddOptions(List<OptionData> o) { options.AddRange(o); RefreshShownValue(); }
        public void AddOptions(List<Sprite> o) { options.AddRange(o.Select(s => new OptionData(s))); RefreshShownValue(); }
        public void RefreshShownValue() { if (captionText != null) captionText.text = options.Count > _value ? options[_value].text : ""; }
        /// <summary>
        /// Show and Hide do nothing, unlike Unity, which builds and opens the option list or
        /// destroys it.
        /// </summary>
        public void Show() { }
        public void Hide() { }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        private Vector2 _pos = new Vector2(0, 1);
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; }
        public bool inertia { get; set; } = true;
        public float elasticity { get; set; } = 0.1f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public Vector2 normalizedPosition { get => _pos; set { if (value == _pos) return; _pos = value; onValueChanged.Invoke(value); } }
        public float horizontalNormalizedPosition { get => _pos.x; set => normalizedPosition = new Vector2(value, _pos.y); }
        public float verticalNormalizedPosition { get => _pos.y; set => normalizedPosition = new Vector2(_pos.x, value); }
        public void StopMovement() { velocity = Vector2.zero; }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
        /// <summary>
        /// All layout methods are empty, so children are never sized or placed, unlike Unity's
        /// layout groups.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; }
        public bool childControlHeight { get; set; }
    }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
    }
    public class LayoutElement : UIBehaviour
    {
        public float minWidth { get; set; } = -1; public float minHeight { get; set; } = -1;
        public float preferredWidth { get; set; } = -1; public float preferredHeight { get; set; } = -1;
        public float flexibleWidth { get; set; } = -1; public float flexibleHeight { get; set; } = -1;
        public bool ignoreLayout { get; set; }
    }
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
        public void SetLayoutHorizontal() { }
        public void SetLayoutVertical() { }
    }
    public class AspectRatioFitter : UIBehaviour { public float aspectRatio { get; set; } = 1f; }
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(1920, 1080);
        public float matchWidthOrHeight { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
    }
    public class GraphicRaycaster : UIBehaviour
    {
        /// <summary>
        /// Adds no hits, unlike Unity, which fills results with the graphics under the pointer.
        /// </summary>
        public void Raycast(PointerEventData data, List<RaycastResult> results) { }
    }
    public static class LayoutRebuilder
    {
        /// <summary>
        /// No layout is computed, unlike Unity, which recalculates the layout under the given
        /// transform.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform r) { }
        public static void MarkLayoutForRebuild(RectTransform r) { }
    }
    public static class LayoutUtility
    {
        /// <summary>
        /// Returns the current size instead of asking the layout components, as Unity does, so a
        /// Text's preferredWidth is not used.
        /// </summary>
        public static float GetPreferredWidth(RectTransform r) => r.sizeDelta.x;
        public static float GetPreferredHeight(RectTransform r) => r.sizeDelta.y;
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
