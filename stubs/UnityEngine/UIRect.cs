// Stand-in for the engine's UI layout and canvas types in UnityEngine: RectTransform, RectTransformUtility,
// Canvas, RenderMode, CanvasGroup, CanvasRenderer, Font, FontStyle. Nothing is drawn; a
// screen-space overlay canvas is laid out in screen pixels, so a rect's world position is a screen point.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        // The rect in local space around the pivot: its size is sizeDelta plus the anchors' share of the parent.
        public Rect rect
        {
            get
            {
                RectTransform p = parent as RectTransform;
                Vector2 ps = p != null ? p.rect.size : Vector2.zero;
                float w = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * ps.x;
                float h = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * ps.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        // Where the pivot sits in the parent's space when anchoredPosition is zero.
        Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null) return Vector2.zero;
            Rect r = p.rect;
            return new Vector2(r.x + Mathf.Lerp(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x) * r.width,
                               r.y + Mathf.Lerp(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y) * r.height);
        }

        public Vector2 anchoredPosition
        {
            get { Vector3 lp = localPosition; Vector2 a = AnchorReference(); return new Vector2(lp.x - a.x, lp.y - a.y); }
            set { Vector2 a = AnchorReference(); localPosition = new Vector3(a.x + value.x, a.y + value.y, localPosition.z); }
        }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        // Anchors and pivot keep anchoredPosition and sizeDelta, as in the engine.
        public Vector2 anchorMin { get { return m_AnchorMin; } set { Vector2 ap = anchoredPosition; m_AnchorMin = value; anchoredPosition = ap; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { Vector2 ap = anchoredPosition; m_AnchorMax = value; anchoredPosition = ap; } }
        public Vector2 pivot { get { return m_Pivot; } set { Vector2 ap = anchoredPosition; m_Pivot = value; anchoredPosition = ap; } }

        public Vector2 offsetMin
        {
            get { return new Vector2(anchoredPosition.x - m_SizeDelta.x * m_Pivot.x, anchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 d = value - offsetMin;
                Vector2 ap = anchoredPosition;
                m_SizeDelta -= d;
                anchoredPosition = new Vector2(ap.x + d.x * (1f - m_Pivot.x), ap.y + d.y * (1f - m_Pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(anchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), anchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y)); }
            set
            {
                Vector2 d = value - offsetMax;
                Vector2 ap = anchoredPosition;
                m_SizeDelta += d;
                anchoredPosition = new Vector2(ap.x + d.x * m_Pivot.x, ap.y + d.y * m_Pivot.y);
            }
        }
    }

    public static class RectTransformUtility
    {
        // Screen-space overlay only: the screen point is taken in the rect's own space (its position is in pixels).
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = rect.InverseTransformPoint(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = new Vector2(p.x, p.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            Vector2 local;
            return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public float scaleFactor = 1f;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool ignoreParentGroups;
    }

    // Holds the alpha a Graphic's CrossFadeAlpha moves.
    public sealed class CanvasRenderer : Component
    {
        float m_Alpha = 1f;
        public float GetAlpha() { return m_Alpha; }
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
