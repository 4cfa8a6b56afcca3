/*
 * Highlights a selectable UI element in one of three styles. When autoScroll is set, it also
 * scrolls the enclosing ScrollRect so the element comes into view. Underline toggles the text's
 * font style, and Composite calls the CompositeButtonPainter. Native changes nothing beyond the
 * pointer-exit call in Hide. Pointer entry selects the object, so hovering and keyboard selection
 * share one highlight.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SelectableHighlightRule : MonoBehaviour, IPointerEnterHandler
{

    public enum RuleType
    {
        Underline,
        Native,
        Composite
    }

    public RuleType type;

    public TextMeshProUGUI textTarget;

    public bool autoScroll;
    ScrollRect scrollRect;
    private CompositeButtonPainter compositeButtonPainter;

    /// <summary>
    /// The painter and text target are looked up once on first use, and an assigned textTarget is
    /// kept as it is.
    /// </summary>
    CompositeButtonPainter CompositeButtonPainter
    {
        get
        {

            if (compositeButtonPainter == null)
            {
                compositeButtonPainter = GetComponent<CompositeButtonPainter>();
            }

            return compositeButtonPainter;
        }
    }

    TextMeshProUGUI TextTarget
    {
        get
        {

            if (textTarget == null)
            {
                textTarget = GetComponentInChildren<TextMeshProUGUI>();
            }

            return textTarget;

        }
    }

    public RuleType Show()
    {

        // apply rule
        if (type == RuleType.Underline)
        {
            TextTarget.fontStyle = FontStyles.Underline;
        }
        else if (type == RuleType.Composite)
        {
            CompositeButtonPainter.ShowHighlight();
        }

        if (autoScroll)
        {
            AutoAdjustScroll();
        }

        return type;
    }

    public RuleType Hide()
    {

        // Passing a pointer exit to the Selectable clears its hover state, whatever the rule type.
        GetComponent<Selectable>().OnPointerExit(null);

        if (type == RuleType.Underline)
        {
            TextTarget.fontStyle = FontStyles.Normal;
        }
        else if (type == RuleType.Composite)
        {
            CompositeButtonPainter.HideHighlight();
        }

        return type;
    }

    public void AutoAdjustScroll()
    {

        if(scrollRect == null)
        {
            // The nearest ScrollRect on this object or its ancestors is cached after the first
            // call.
            scrollRect = gameObject.GetComponentInParent<ScrollRect>();
        }

        RectTransform rt = gameObject.GetComponent<RectTransform>();

        bool inside = true;

        if (scrollRect.viewport == null)
        {
            // With no viewport assigned, the ScrollRect's own transform is stored as the viewport
            // for this call and later ones.
            scrollRect.viewport = (RectTransform)scrollRect.transform;
        }

        RectTransform viewTransform = scrollRect.viewport;
        Vector3[] viewportCorners = new Vector3[4];
        // For an unrotated rect, corner 0 is bottom-left and corner 2 is top-right, so they hold
        // the minimum and maximum on both axes.
        viewTransform.GetWorldCorners(viewportCorners);

        Vector3[] selectableCorners = new Vector3[4];
        rt.GetWorldCorners(selectableCorners);

        bool horizontalOutOfBounds = selectableCorners[0].x < viewportCorners[0].x || selectableCorners[2].x > viewportCorners[2].x;
        bool verticalOutOfBounds = selectableCorners[0].y < viewportCorners[0].y || selectableCorners[2].y > viewportCorners[2].y;

        // Overflow on an axis that cannot scroll is ignored.
        if (!scrollRect.vertical)
        {
            verticalOutOfBounds = false;
        }

        if (!scrollRect.horizontal)
        {
            horizontalOutOfBounds = false;
        }

        if (horizontalOutOfBounds || verticalOutOfBounds)
        {
            inside = false;
        }

        if (!inside)
        {
            // Calculate maximum relative scroll range. Content bounds have to be calculated to handle movable content pivots
            Vector3[] contentCorners = new Vector3[4];
            scrollRect.content.GetWorldCorners(contentCorners);

            if (scrollRect.horizontal && horizontalOutOfBounds)
            {

                if (contentCorners[2].x == 0)
                {
                    contentCorners[2].x = 0.01f; // Weird content bounds, setting temporary values
                }

                float viewportWidth = viewportCorners[2].x - viewportCorners[0].x;
                float contentWidth = contentCorners[2].x - contentCorners[0].x;
                // This is the offset of the element's left edge from the content's left edge, not
                // its width.
                float selectableWidth = selectableCorners[0].x - contentCorners[0].x;

                // Dividing the offset by the scrollable range gives the normalized position, and
                // offsets at or beyond the range pin it to 1.
                float maxRange = contentWidth - viewportWidth;
                if (selectableWidth >= maxRange)
                {
                    scrollRect.horizontalNormalizedPosition = 1;
                }
                else
                {
                    float relativePos = selectableWidth / maxRange;
                    scrollRect.horizontalNormalizedPosition = relativePos;
                }
            }

            if (scrollRect.vertical && verticalOutOfBounds)
            {

                if (contentCorners[2].y == 0)
                {
                    contentCorners[2].y = 0.01f; // Weird content bounds, setting temporary values
                }

                float viewportHeight = viewportCorners[2].y - viewportCorners[0].y;
                float contentHeight = contentCorners[2].y - contentCorners[0].y;
                // Example: content 1000 high in a viewport 400 high gives a range of 600. An
                // element whose bottom sits 300 above the content's bottom sets 300 / 600 = 0.5,
                // and one at 700 sets 1.
                float selectableHeight = selectableCorners[0].y - contentCorners[0].y;

                float maxRange = contentHeight - viewportHeight;
                if (selectableHeight >= maxRange)
                {
                    scrollRect.verticalNormalizedPosition = 1;
                }
                else
                {
                    float relativePos = selectableHeight / maxRange;
                    scrollRect.verticalNormalizedPosition = relativePos;
                }
            }

        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

        // While the EventSystem is in the middle of a selection change, hovering does not start
        // another one.
        if (EventSystem.current.alreadySelecting)
        {
            return;
        }

        EventSystem.current.SetSelectedGameObject(gameObject);
    }

}
