// Stand-in for UAP's base accessible element: what the screen reader reads for one UI object.
using System.Collections.Generic;
using UnityEngine;

public class UAP_BaseElement : MonoBehaviour
{
    public AccessibleUIGroupRoot.EUIElement m_Type = AccessibleUIGroupRoot.EUIElement.EUndefined;
    /// <summary>The object this element describes, when it is not this one.</summary>
    public GameObject m_ReferenceElement;
    /// <summary>The name spoken for the element (a localization key when m_IsLocalizationKey).</summary>
    public string m_Text = "";
    public bool m_IsLocalizationKey;
    /// <summary>When true, m_Text is read again from the label object each time.</summary>
    public bool m_TryToReadLabel = true;
    public GameObject m_NameLabel;
    public string m_Prefix = "";
    public bool m_PrefixIsLocalizationKey;
    public List<GameObject> m_AdditionalNameLabels = new List<GameObject>();

    void Awake()
    {
        AutoInitialize();
    }

    /// <summary>Finds the label object; elements that have one override this.</summary>
    protected virtual void AutoInitialize()
    {
    }

    /// <summary>Fills m_Text from a label; the base has none to read and returns false.</summary>
    public virtual bool AutoFillTextLabel()
    {
        return false;
    }

    public virtual bool IsElementActive()
    {
        return enabled && gameObject.activeInHierarchy;
    }

    public virtual bool IsInteractable()
    {
        return false;
    }

    public virtual void Interact()
    {
    }

    public virtual void HoverHighlight(bool enable)
    {
    }

    /// <summary>The element's name as spoken.</summary>
    public virtual string GetText()
    {
        if (m_TryToReadLabel) AutoFillTextLabel();
        return m_Text;
    }

    /// <summary>The element's value as spoken after its name ("Checked"); empty when it has none.</summary>
    public virtual string GetCurrentValueAsText()
    {
        return "";
    }

    public virtual AudioClip GetCurrentValueAsAudio()
    {
        return null;
    }

    protected bool IsNameLocalizationKey()
    {
        return m_IsLocalizationKey;
    }
}
