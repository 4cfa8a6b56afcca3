// Stand-in for Unity UI's ScrollRect (UnityEngine.UI): scroll positions are read from and applied
// to where the content rect sits inside the viewport (0 = bottom/left, 1 = top/right).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        /// <summary>The visible area; without one the ScrollRect's own rect is used.</summary>
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        RectTransform ViewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        /// <summary>World-space start (left or bottom edge) and length of a rect along an axis.</summary>
        static void Span(RectTransform rt, int axis, out float min, out float size)
        {
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            min = axis == 0 ? corners[0].x : corners[0].y;
            size = axis == 0 ? corners[2].x - corners[0].x : corners[2].y - corners[0].y;
        }

        /// <summary>
        /// How far the content has been scrolled through the part that does not fit. Content that
        /// fits gives 1 if it sits below/left of the view's edge, else 0.
        /// </summary>
        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            Span(m_Content, axis, out float contentMin, out float contentSize);
            Span(ViewRect, axis, out float viewMin, out float viewSize);
            float hidden = contentSize - viewSize;
            if (hidden <= 0) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        /// <summary>Moves the content so that GetNormalizedPosition reads the given value.</summary>
        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Span(m_Content, axis, out float contentMin, out float contentSize);
            Span(ViewRect, axis, out float viewMin, out float viewSize);
            float hidden = contentSize - viewSize;
            float offset = viewMin - value * hidden - contentMin;
            if (offset == 0) return;
            Vector3 local = m_Content.localPosition;
            Vector2 anchored = m_Content.anchoredPosition;
            if (axis == 0)
            {
                local.x += offset;
                anchored.x += offset;
            }
            else
            {
                local.y += offset;
                anchored.y += offset;
            }
            m_Content.localPosition = local;
            m_Content.anchoredPosition = anchored;
        }
    }
}
