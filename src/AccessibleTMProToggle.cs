using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Accessible tmp pro toggle.
/// This script is a replacement for the default UAP_AccessibleToggle and should be used on the same GameObject as a toggle
/// You can also use this script with TextMeshPro Text literals instead of simple Text literals
/// </summary>
[AddComponentMenu("Accessibility/UI/Accessible TMPro Toggle")]
public class AccessibleTMProToggle : UAP_BaseElement
{
	public AccessibleTMProToggle() {m_Type = AccessibleUIGroupRoot.EUIElement.EToggle;}
	
	/// <summary>
	/// The custom text and audio apply only while m_UseCustomOnOff is true.
	/// </summary>
	public bool m_UseCustomOnOff = false;
	public bool m_CustomHintsAreLocalizationKeys = false;
	public AudioClip m_CustomOnAudio;
	public AudioClip m_CustomOffAudio;
	public string m_CustomOn = "Checked";
	public string m_CustomOff = "Not Checked";
    
    /// <summary>
    /// Check if checkbox is active
    /// </summary>
    public override bool IsElementActive()
	{
		if (!base.IsElementActive())
			return false;

		if (m_ReferenceElement != null)
		if (m_ReferenceElement.activeInHierarchy == false)
			return false;

		if (UAP_AccessibilityManager.GetSpeakDisabledInteractables() == false)
		if (IsInteractable() == false)
			return false;

		return true;
	}

	/// <summary>
	/// Check if checkbox is interactable
	/// </summary>
	public override bool IsInteractable()
	{
		Toggle lToggle = GetToggle ();

		if (lToggle != null) 
		{
			if (lToggle.enabled == false || lToggle.IsInteractable() == false)
				return false;

			return true;
		}

		return false;
	}

    /// <summary>
    /// Simulate a click on the checkbox
    /// </summary>
    public override void Interact()
    {
		Toggle lToggle = GetToggle ();

		if (lToggle != null) 
		{
			PointerEventData ped = new PointerEventData(EventSystem.current);
			// Toggle.OnPointerClick flips isOn itself and raises onValueChanged, but only while
			// the toggle is active and interactable.
			lToggle.OnPointerClick (ped);
		}
    }

	/// <summary>
	/// Get the toggle component
	/// </summary>
	protected Toggle GetToggle()
	{
		Toggle comp = null;

		// Unlike the button lookup, the reference element is used here even while it is inactive.
		if (m_ReferenceElement != null)
			comp = m_ReferenceElement.GetComponent<Toggle>();
		
		if (comp == null)
			comp = GetComponent<Toggle> ();

		return comp;
	}
    
	/// <summary>
	/// Get the current toggle value as a text
	/// </summary>
	public override string GetCurrentValueAsText()
	{
		if (IsChecked() == true)
		{
			if (m_UseCustomOnOff == true) 
			{
				if (m_CustomHintsAreLocalizationKeys == true)
					return UAP_AccessibilityManager.Localize (m_CustomOn);
				else
					return m_CustomOn;
			} 
			else 
			{
				// Without custom hints, these fixed English strings are returned unlocalized.
				return "Checked";
			}
		}

		if (m_UseCustomOnOff == true) 
		{
			if (m_CustomHintsAreLocalizationKeys == true)
				return UAP_AccessibilityManager.Localize (m_CustomOff);
			else
				return m_CustomOff;
		} 

		return "Not Checked";
	}

	/// <summary>
	/// Get the toggle is checked
	/// </summary>
	public bool IsChecked()
	{
		Toggle toggle = GetToggle ();
		if (toggle != null)
			return toggle.isOn;

		return false;
	}

	/// <summary>
	/// Set the toggle to an explicit new state
	/// </summary>
	public void SetToggleState(bool toggleState)
	{
		// If the state already matches, nothing is assigned. With no Toggle, the call does
		// nothing.
		if (toggleState == IsChecked ())
			return;

		Toggle toggle = GetToggle ();
		if (toggle != null)
			toggle.isOn = toggleState;
	}

	/// <summary>
	/// Get the current toggle value as a sound clip
	/// </summary>
	public override AudioClip GetCurrentValueAsAudio() 
	{
		Toggle toggle = GetToggle ();

		if (toggle == null)
			return null;
		
		// Audio exists only with custom on/off. Otherwise the result is null and the value is
		// spoken as text.
		if (m_UseCustomOnOff == true) 
		{
			if (toggle.isOn == true) 
				return m_CustomOnAudio;
			else 
				return m_CustomOffAudio;
		}

		return null;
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
		if (m_NameLabel != null)
		{
			TextMeshProUGUI text = m_NameLabel.GetComponent<TextMeshProUGUI>();
			if (text != null)
			{
				m_Text = text.text;
				success = true;
			}
		}

		//Try to find "Label" as a child
		Transform tr = gameObject.transform.Find("Label");
		if (success == false && tr != null) 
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
	/// Highlights or unhighlights the described element (not followed by the screen reader).
	/// </summary>
	/// <param name="enable">True to highlight the described element</param>
	public override void HoverHighlight(bool enable)
	{
		Toggle lToggle = GetToggle();
		if (lToggle != null)
		{
			PointerEventData ped = new PointerEventData(EventSystem.current);
			// Enter and exit must be paired, or the toggle's hover transition stays on.
			if (enable == true)
			{
				lToggle.OnPointerEnter (ped);
			}
			else
			{
				lToggle.OnPointerExit (ped);
			}
		}
	}

	/// <summary>
	/// Auto initilize the script
	/// </summary>
	protected override void AutoInitialize()
	{
		// If no label is found, m_NameLabel keeps its previous value.
		if (m_TryToReadLabel == true) 
		{
			bool success = false;
			//Try to find TMPro text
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
}
