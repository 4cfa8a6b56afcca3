using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Accessible tmp pro button.
/// This script is a replacement for the default UAP_AccessibleButton and should be used on the same GameObject as a button
/// You can also use this script with TextMeshPro Text literals instead of simple Text literals
/// </summary>
[AddComponentMenu("Accessibility/UI/Accessible TMPro Button")]
public class AccessibleTMProButton : UAP_BaseElement
{
    /// <summary>
    /// Sets the element type before any base logic runs. Unity creates components itself, so the
    /// private constructor does not stop AddComponent.
    /// </summary>
    private AccessibleTMProButton () { m_Type = AccessibleUIGroupRoot.EUIElement.EButton; }
    
    /// <summary>
    /// Simulate a click on the Button
    /// </summary>
    public override void Interact()
    {
		Button button = GetButton();
		if (button != null)
		{
			// A new PointerEventData defaults to the left button, which Button.OnPointerClick
			// needs. The button still ignores the click if it is inactive or not interactable.
			PointerEventData ped = new PointerEventData(EventSystem.current);
			button.OnPointerClick (ped);
		}
    }

	/// <summary>
	/// Check if button is visible and interactable
	/// </summary>
	public override bool IsElementActive()
	{
		if (!base.IsElementActive())
			return false;

		if (m_ReferenceElement != null)
		if (m_ReferenceElement.activeInHierarchy == false)
			return false;

		// Disabled buttons stay navigable only when the manager is set to speak disabled
		// interactables.
		if (UAP_AccessibilityManager.GetSpeakDisabledInteractables() == false)
		if (IsInteractable() == false)
			return false;

		return true;
	}

	/// <summary>
	/// Get the button component
	/// </summary>
	private Button GetButton()
	{
		Button button = null;

		// The reference element wins only while it is active in the hierarchy. Otherwise this
		// object is used, so the result is null if neither is active or has a Button.
		if (m_ReferenceElement != null)
		if (m_ReferenceElement.activeInHierarchy == true)
			button = m_ReferenceElement.GetComponent<Button> ();

		if (button == null)
		if (gameObject.activeInHierarchy == true)
			button = gameObject.GetComponent<Button> ();

		return button;
	}

	/// <summary>
	/// Check if button is interactable
	/// </summary>
	public override bool IsInteractable()
	{
		Button button = GetButton ();

		if (button != null) 
		{
			// A disabled Button component counts as not interactable even when its interactable
			// flag is set.
			if (button.enabled == false || button.IsInteractable() == false)
				return false;

			return true;
		}

		return false;
	}

    /// <summary>
    /// Selects the text from the corner label.
    /// </summary>
    /// <returns><c>true</c>, if the text was sucessfully selected from the corner label, <c>false</c> otherwise.</returns>
    public override bool AutoFillTextLabel()
	{
		if (base.AutoFillTextLabel() == true)
			return true;

		bool success = false;

		//Try to find TMPro Text on GameObject
		Transform tr = gameObject.transform.Find("Text");
		if (tr != null) 
		{
			TextMeshProUGUI text = tr.gameObject.GetComponent<TextMeshProUGUI>();
			if (text != null)
			{
				m_Text = text.text;
				success = true;
			}
		}
		if (success == false) 
		{
			// GetComponentInChildren also checks this object, but by default it skips inactive
			// children.
			TextMeshProUGUI text = gameObject.GetComponentInChildren<TextMeshProUGUI>();
			if (text != null)
			{
				m_Text = text.text;
				success = true;
			}
		}

		// The object name is stored so something can be spoken, but false is still returned.
		if (success == false)
			m_Text = gameObject.name;

		return success;
    }

	/// <summary>
	/// Auto initilize the script
	/// </summary>
	protected override void AutoInitialize()
	{
		// If no label is found, m_NameLabel keeps its previous value rather than being cleared.
		if (m_TryToReadLabel == true) 
		{
			bool success = false;

			//Try to find text
			Transform tr = gameObject.transform.Find("Text");
			if (tr != null) 
			{
				TextMeshProUGUI text = tr.gameObject.GetComponent<TextMeshProUGUI>();
				if (text != null)
				{
					m_NameLabel = text.gameObject;
					success = true;
				}
			}

			if (success == false) 
			{
				TextMeshProUGUI text = gameObject.GetComponentInChildren<TextMeshProUGUI>();
				if (text != null)
				{
					m_NameLabel = text.gameObject;
					success = true;
				}
			}
		} 
		else
			m_NameLabel = null;
	}

	/// <summary>
	/// Highlights or unhighlights the described element (not followed by the screen reader).
	/// </summary>
	/// <param name="enable">True to highlight the described element</param>
	public override void HoverHighlight(bool enable)
	{
		Button button = GetButton();
		if (button != null)
		{
			PointerEventData ped = new PointerEventData(EventSystem.current);
			// Enter and exit must be paired, or the button's hover transition stays on.
			if (enable == true)
			{
				button.OnPointerEnter (ped);
			}
			else
			{
				button.OnPointerExit (ped);
			}
		}
	}
}
