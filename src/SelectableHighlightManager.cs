/*
 * Draws a highlight around whichever UI object the EventSystem has selected, checking for a change
 * each frame. A target with a SelectableHighlightRule shows its own highlight. Any other target
 * with a RectTransform gets a single shared frame, moved inside it and sized to its rect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectableHighlightManager : MonoBehaviour
{
    RectTransform frame;
    GameObject prevSelectedGameObject;
    public GameObject frameTemplate;

    // Use this for initialization
    void Awake()
    {
        frame = GameObject.Instantiate(frameTemplate).transform as RectTransform;
    }
    // Update is called once per frame
    void Update()
    {
        GameObject currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
        if (prevSelectedGameObject != currentSelectedGameObject)
        {
            if (currentSelectedGameObject != null)
            {
                ShowHighlight(currentSelectedGameObject);
            }
            else
            {
                HideHighlight();
            }
            // Updated only after ShowHighlight or HideHighlight has run, because HideHighlight
            // reads the previous object to hide its rule.
            prevSelectedGameObject = currentSelectedGameObject;
        }
    }

    void ShowHighlight(GameObject target)
    {
        HideHighlight();
        SelectableHighlightRule hlRule = target.GetComponent<SelectableHighlightRule>();
        if (hlRule != null)
        {
            hlRule.Show();
        }
        else
        {
            // A target with neither a rule nor a RectTransform gets no highlight.
            RectTransform targetRT = target.GetComponent<RectTransform>();
            if (targetRT != null)
            {
                // The frame goes when a target carrying it is destroyed, so a new one is made.
                if (frame == null) frame = GameObject.Instantiate(frameTemplate).transform as RectTransform;
                frame.gameObject.SetActive(true);
                // Passing false keeps the frame's local layout, so it sits relative to the target
                // rather than staying where it was in world space.
                frame.transform.SetParent(targetRT, false);
                frame.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, targetRT.rect.height);
                frame.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, targetRT.rect.width);
            }
        }
    }

    /// <summary>
    /// Hides both kinds of highlight, since the previous target may have used either.
    /// </summary>
    void HideHighlight()
    {
        if (frame != null && frame.gameObject != null)
        {
            frame.gameObject.SetActive(false);
        }
        if (prevSelectedGameObject != null)
        {
            SelectableHighlightRule hlRule = prevSelectedGameObject.GetComponent<SelectableHighlightRule>();
            if (hlRule != null)
            {
                hlRule.Hide();
            }
        }
    }
}
