// Stand-in for UnityEngine.UI: graphics and controls as plain state holders; buttons and fields raise their events.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        /// <summary>
        /// Sets the alpha at once, ignoring duration; Unity fades the renderer's alpha over time
        /// and leaves color unchanged.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
        /// <summary>
        /// Replaces color at once and ignores duration and useAlpha, unlike Unity's timed tint of
        /// the renderer.
        /// </summary>
        public void CrossFadeColor(Color c, float duration, bool ignoreTimeScale, bool useAlpha) { color = c; }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
    }

    public abstract class MaskableGraphic : Graphic { public bool maskable = true; }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public struct TextGenerationSettings { public Vector2 generationExtents; public int fontSize; }

    public class TextGenerator
    {
        public int characterCount; public int lineCount;
        /// <summary>Characters the last layout put on screen (all of them here).</summary>
        public int characterCountVisible { get { return characterCount; } }
        /// <summary>
        /// Estimates half a font size per character, e.g. 4 characters at size 20 give 40; Unity
        /// measures the font's glyphs.
        /// </summary>
        public float GetPreferredWidth(string text, TextGenerationSettings settings) { return (text ?? string.Empty).Length * settings.fontSize * 0.5f; }
    }

    public class Text : MaskableGraphic
    {
        string value = string.Empty;
        public virtual string text { get { return value; } set { this.value = value ?? string.Empty; } }
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize = 10, resizeTextMaxSize = 40;
        public float lineSpacing = 1f;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public float preferredWidth { get { return value.Length * fontSize * 0.5f; } }
        /// <summary>
        /// Always one line high, whatever the text or wrapping, unlike Unity, which lays the text
        /// out.
        /// </summary>
        public float preferredHeight { get { return fontSize; } }
        public float pixelsPerUnit { get { return 1f; } }
        public TextGenerationSettings GetGenerationSettings(Vector2 extents) { return new TextGenerationSettings { generationExtents = extents, fontSize = fontSize }; }
        public TextGenerator cachedTextGenerator { get { return new TextGenerator { characterCount = value.Length, lineCount = value.Split('\n').Length }; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1f;
        public bool fillClockwise = true;
        public int fillOrigin;
        public bool preserveAspect;
        /// <summary>
        /// Does nothing in this stub; Unity sizes the RectTransform to the sprite.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic { public Texture texture; public Rect uvRect; }

    public class Selectable : UIBehaviour
    {
        bool interactableField = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public Transition transition = Transition.ColorTint;
        public virtual bool interactable { get { return interactableField; } set { interactableField = value; } }
        public bool IsInteractable() { return interactableField && isActiveAndEnabled; }
        public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return clicked; } set { clicked = value; } }

        internal override void ResetAfterClone() { base.ResetAfterClone(); }

        void Press()
        {
            if (!IsInteractable()) return;
            clicked.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        public Graphic graphic;
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (on && group != null) group.TurnOthersOff(this);
                onValueChanged.Invoke(on);
            }
        }
        public void SetIsOnWithoutNotify(bool value) { on = value; }
        /// <summary>
        /// allowSwitchOff is never checked, so clicking a toggle that is on turns it off even in a
        /// group; Unity keeps it on when switching off is not allowed.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { if (IsInteractable()) isOn = !isOn; }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal void TurnOthersOff(Toggle t)
        {
            foreach (Toggle o in FindObjectsOfType<Toggle>()) if (o != t && o.group == this) o.isOn = false;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float v;
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        public float value
        {
            get { return v; }
            set
            {
                float n = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
                if (n == v) return;
                v = n;
                onValueChanged.Invoke(v);
            }
        }
        public float normalizedValue { get { return maxValue > minValue ? (v - minValue) / (maxValue - minValue) : 0f; } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }
    }

    public class Scrollbar : Selectable { public float value, size; }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content, viewport;
        public bool horizontal, vertical = true;
        public Vector2 normalizedPosition;
        public float verticalNormalizedPosition, horizontalNormalizedPosition;
        public Scrollbar verticalScrollbar, horizontalScrollbar;
    }

    public class InputField : Selectable, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum InputType { Standard, AutoCorrect, Password }
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        string value = string.Empty;
        bool focused;
        public Text textComponent;
        public Graphic placeholder;
        public ContentType contentType;
        public LineType lineType;
        public InputType inputType;
        public int characterLimit;
        public bool readOnly;
        public int caretPosition;
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        public virtual string text
        {
            get { return value; }
            set
            {
                string n = value ?? string.Empty;
                if (characterLimit > 0 && n.Length > characterLimit) n = n.Substring(0, characterLimit);
                if (n == this.value) return;
                this.value = n;
                if (textComponent != null) textComponent.text = contentType == ContentType.Password || contentType == ContentType.Pin ? new string('*', n.Length) : n;
                onValueChanged.Invoke(n);
            }
        }

        /// <summary>
        /// Unlike the text setter, this ignores characterLimit and shows password text unmasked;
        /// Unity applies both here too.
        /// </summary>
        public void SetTextWithoutNotify(string n) { value = n ?? string.Empty; if (textComponent != null) textComponent.text = value; }

        public bool isFocused { get { return focused; } }

        public void ActivateInputField() { focused = true; }
        public void DeactivateInputField() { focused = false; }
        public override void Select() { base.Select(); focused = true; }
        public void MoveTextEnd(bool shift) { caretPosition = value.Length; }
        public void ForceLabelUpdate() { }

        /// <summary>The user ends editing with Enter: onEndEdit then onSubmit, as Unity's field does.</summary>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsInteractable()) return;
            focused = false;
            onEndEdit.Invoke(value);
            onSubmit.Invoke(value);
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode;
        public ScreenMatchMode screenMatchMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : UIBehaviour { }
    public class Shadow : UIBehaviour { public Color effectColor = Color.black; public Vector2 effectDistance = new Vector2(1, -1); public bool useGraphicAlpha = true; }
    public class Outline : Shadow { }
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class LayoutElement : UIBehaviour { public float preferredWidth, preferredHeight, minWidth, minHeight, flexibleWidth, flexibleHeight; public bool ignoreLayout; }
    public class ContentSizeFitter : UIBehaviour { }
    public class LayoutGroup : UIBehaviour { }
    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize, spacing; }
    /// <summary>
    /// Does nothing in this stub; Unity recalculates the layout at once.
    /// </summary>
    public static class LayoutRebuilder { public static void ForceRebuildLayoutImmediate(RectTransform r) { } }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
