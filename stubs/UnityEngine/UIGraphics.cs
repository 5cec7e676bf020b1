// Stand-in for the engine's UnityEngine.UI graphics: Graphic, MaskableGraphic, Text (with UnityEngine.TextGenerator),
// Image, RawImage, CanvasUpdate, GraphicRaycaster, CanvasScaler. Nothing is drawn: a dirty graphic is rebuilt
// once at the end of the frame (as the engine does before rendering), and CrossFadeAlpha moves the
// CanvasRenderer's alpha over time.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class TextGenerator
    {
        // How many leading characters of the text the last generation laid out inside the rect.
        public int characterCountVisible { get; internal set; }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
    }

    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;
        bool m_Dirty = true;
        bool m_Fading, m_FadeUnscaled;
        float m_FadeFrom, m_FadeTo, m_FadeDuration, m_FadeElapsed;

        public virtual Color color { get { return m_Color; } set { m_Color = value; SetAllDirty(); } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public virtual Texture mainTexture { get { return null; } }

        public CanvasRenderer canvasRenderer
        {
            get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); }
        }

        public virtual void SetAllDirty() { m_Dirty = true; }

        public virtual void Rebuild(CanvasUpdate update) { }

        // Moves the renderer's alpha to `alpha` over `duration` seconds; at once when the duration is 0 or the
        // graphic is not in an active hierarchy.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            m_Fading = false;
            if (duration <= 0f || !gameObject.activeInHierarchy) { canvasRenderer.SetAlpha(alpha); return; }
            m_FadeFrom = canvasRenderer.GetAlpha();
            m_FadeTo = alpha;
            m_FadeDuration = duration;
            m_FadeElapsed = 0f;
            m_FadeUnscaled = ignoreTimeScale;
            m_Fading = true;
        }

        internal override void EngineTick()
        {
            if (m_Fading)
            {
                m_FadeElapsed += m_FadeUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                float t = Mathf.Clamp01(m_FadeElapsed / m_FadeDuration);
                canvasRenderer.SetAlpha(Mathf.Lerp(m_FadeFrom, m_FadeTo, t));
                if (t >= 1f) m_Fading = false;
            }
            if (m_Dirty)
            {
                m_Dirty = false;
                Rebuild(CanvasUpdate.PreRender);
            }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        TextGenerator m_Generator;

        public virtual string text
        {
            get { return m_Text; }
            set { if (value == null) value = ""; if (m_Text != value) { m_Text = value; SetAllDirty(); } }
        }
        public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetAllDirty(); } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; SetAllDirty(); } }
        public TextGenerator cachedTextGenerator { get { return m_Generator ?? (m_Generator = new TextGenerator()); } }

        public override void Rebuild(CanvasUpdate update)
        {
            base.Rebuild(update);
            if (update == CanvasUpdate.PreRender) cachedTextGenerator.characterCountVisible = VisibleCount();
        }

        // Lays the text out as the engine's defaults do (wrapped at spaces to the rect's width, lines below its
        // height cut off), with every glyph half the font size wide and every line the font size tall.
        int VisibleCount()
        {
            Vector2 size = rectTransform.rect.size;
            int perLine = Mathf.Max(1, (int)(size.x / (m_FontSize * 0.5f))), lines = (int)(size.y / m_FontSize), i = 0;
            for (int line = 0; line < lines && i < m_Text.Length; line++)
            {
                int end = System.Math.Min(m_Text.Length, i + perLine), newline = m_Text.IndexOf('\n', i, end - i);
                if (newline >= 0) end = newline + 1;
                else if (end < m_Text.Length && m_Text[end] != ' ' && m_Text.LastIndexOf(' ', end - 1, end - i) > i) end = m_Text.LastIndexOf(' ', end - 1, end - i) + 1;
                else if (end < m_Text.Length && m_Text[end] == ' ') end++;
                i = end;
            }
            return i;
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetAllDirty(); } }
        public Type type { get { return m_Type; } set { m_Type = value; SetAllDirty(); } }
        public override Texture mainTexture { get { return m_Sprite != null ? m_Sprite.texture : null; } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; SetAllDirty(); } }
        public override Texture mainTexture { get { return m_Texture; } }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster { }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour { }
}
