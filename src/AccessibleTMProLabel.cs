using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Accessible tmp pro label.
/// This script is a replacement for the default UAP_AccessibleLabel and should be used on the same GameObject as a label
/// You can also use this script with TextMeshPro Text literals instead of simple Text literals
/// </summary>
[AddComponentMenu("Accessibility/UI/Accessible TMPro Label")]
public class AccessibleTMProLabel : UAP_BaseElement
{
    private AccessibleTMProLabel () { m_Type = AccessibleUIGroupRoot.EUIElement.ELabel; }
    
    /// <summary>
    /// Check if object is visible
    /// </summary>
    public override bool IsElementActive()
	{
		if (!base.IsElementActive())
			return false;

		TextMeshProUGUI lText = GetLabel ();

		// With no text component found, the label still counts as active and falls back to m_Text.
		if (lText != null) 
		{
			if (lText.gameObject.activeInHierarchy == false || lText.enabled == false)
				return false;

			return true;
		}

		return true;
	}

	/// <summary>
	/// Selects the text from the corner label.
	/// </summary>
	/// <returns><c>true</c>, if the text was sucessfully selected from the corner label, <c>false</c> otherwise.</returns>
	public override bool AutoFillTextLabel()
	{
		// Always reports success, so m_Text is never replaced from a found label.
		return true;
	}

	/// <summary>
	/// Get the text in the label.
	/// If no Text component was found, this function returns the labels name
	/// </summary>
	/// <returns>The text.</returns>
	public override string GetText()
	{
		// Only the localized m_Text gets the prefix here. The raw m_Text is returned unprefixed.
		if (m_TryToReadLabel == false) 
		{
			if (IsNameLocalizationKey () == true)
				return Combine (UAP_AccessibilityManager.Localize (m_Text));
			
			return m_Text;
		}

		TextMeshProUGUI lText = GetLabel ();

		if (lText != null) 
		{
			if (IsNameLocalizationKey () == true)
				return Combine (UAP_AccessibilityManager.Localize (lText.text));
			
			return Combine (lText.text);
		} 

		if (IsNameLocalizationKey () == true)
			return UAP_AccessibilityManager.Localize (m_Text);
		
		return m_Text;
	}

	/// <summary>
	/// Combine prefix with text
	/// </summary>
	public string Combine(string text)
	{
		string prefix = m_PrefixIsLocalizationKey == true ? UAP_AccessibilityManager.Localize (m_Prefix) : m_Prefix;

		// An empty prefix leaves the text unchanged.
		if (prefix.Length == 0)
			return text;

		// Placeholder {n} takes the text of m_AdditionalNameLabels[n-1]. For example, prefix
		// "Score: {0} of {1}" with text "5" and label one showing "10" gives "Score: 5 of 10".
		// Placeholders that cannot be resolved stay literal.
		if (prefix.IndexOf ("{0}") != -1) 
		{
			string phrase = prefix;
			phrase = phrase.Replace ("{0}", text);

			if (m_AdditionalNameLabels != null)
			if (m_AdditionalNameLabels.Count > 0) 
			{
				for (int i = 0; i < m_AdditionalNameLabels.Count; i++) 
				{
					if (phrase.IndexOf ("{" + (i+1).ToString ("0") + "}") != -1) 
					{
						GameObject obj = m_AdditionalNameLabels [i];
						if (obj != null) 
						{
							TextMeshProUGUI comp = obj.GetComponent<TextMeshProUGUI> ();
							if (comp != null)
								phrase = phrase.Replace ("{" + (i+1).ToString ("0") + "}", comp.text);
						}
					}
				}
			}

			return phrase;
		}

		// Without {0}, a space joins the two, so "Volume" and "80" give "Volume 80".
		return prefix + " " + text;
	}

	/// <summary>
	/// Get the text component
	/// </summary>
	private TextMeshProUGUI GetLabel()
	{
		TextMeshProUGUI comp = null;

		if (m_ReferenceElement != null)
			comp = m_ReferenceElement.GetComponent<TextMeshProUGUI> ();

		// m_NameLabel overrides the reference element even if it has no text component. In that
		// case the search falls through to this object.
		if (m_NameLabel != null)
			comp = m_NameLabel.GetComponent<TextMeshProUGUI> ();

		if (comp == null)
			comp = GetComponent<TextMeshProUGUI> ();

		return comp;
	}

	/// <summary>
	/// Auto initilize the script
	/// </summary>
	protected override void AutoInitialize()
	{
		if (m_TryToReadLabel == true) 
		{
			TextMeshProUGUI comp = GetLabel ();
			if (comp != null)
				m_NameLabel = comp.gameObject;
		} 
		else
			m_NameLabel = null;
	}
}
