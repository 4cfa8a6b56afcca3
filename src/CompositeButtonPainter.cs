/*
 * Recolors several graphics of one button together from per-graphic color sets. It keeps the last
 * state so that the highlight can be toggled without the caller sending the state again.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class CompositeButtonPainter : MonoBehaviour
{
	[System.Serializable]
	public struct ColorSet
	{
		public Color defaultColor;
		public Color disabledColor;
		public Color highlightedColor;
		public Color activeColor;
	}

	public enum State
	{
		Default,
		Normal = Default,
		Disabled,
		Active
	}

	[System.Serializable]
	public struct Target
	{
		public Graphic graphic;
		public ColorSet set;
	}

	public Target[] targets;

	public bool highlighted = false;

    /// <summary>
    /// Starts as Default, so ShowHighlight before any SetState paints highlightedColor.
    /// </summary>
    private State latestState; 

	public void SetState(State state)
	{
		foreach (var target in targets)
		{
			// Highlight only matters in Default (same as Normal), so a highlighted Active button
			// still gets activeColor.
			target.graphic.color = state == State.Default ? (highlighted ? target.set.highlightedColor : target.set.defaultColor) : (state == State.Disabled ? target.set.disabledColor : target.set.activeColor);
		}
		latestState = state;
	}

	public void ShowHighlight()
	{
		highlighted = true;
        SetState(latestState);
	}

	public void HideHighlight()
	{
		highlighted = false;
        SetState(latestState);
	}
}
