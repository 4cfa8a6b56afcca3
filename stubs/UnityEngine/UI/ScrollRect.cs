// Stand-in for Unity UI's ScrollRect (UnityEngine.UI): scroll positions are read from and applied
// to where the content rect sits inside the viewport (0 = bottom/left, 1 = top/right).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        /// <summary>The visible area; without one the ScrollRect's own rect is used.</summary>
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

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
            get { return viewport != null ? viewport : (RectTransform)transform; }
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
            if (content == null) return 0f;
            Span(content, axis, out float contentMin, out float contentSize);
            Span(ViewRect, axis, out float viewMin, out float viewSize);
            float hidden = contentSize - viewSize;
            if (hidden <= 0) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / hidden;
        }

        /// <summary>Moves the content so that GetNormalizedPosition reads the given value.</summary>
        void SetNormalizedPosition(float value, int axis)
        {
            if (content == null) return;
            Span(content, axis, out float contentMin, out float contentSize);
            Span(ViewRect, axis, out float viewMin, out float viewSize);
            float hidden = contentSize - viewSize;
            float offset = viewMin - value * hidden - contentMin;
            if (offset == 0) return;
            Vector3 local = content.localPosition;
            Vector2 anchored = content.anchoredPosition;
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
            content.localPosition = local;
            content.anchoredPosition = anchored;
        }
    }
}
