/*
 * Fills the sibling text component with the localized text for key, on Start and on each later
 * enable, and optionally registers for language changes.
 */
using UnityEngine;
using TMPro;

public class InterfaceText : MonoBehaviour
{
    public string key;
    public bool refreshOnLanguageSelect = false;
    private bool started = false;
    private void Start()
    {
        RefreshText();
        started = true;
        if (refreshOnLanguageSelect)
        {
            LocalizationManager.Instance.RegisterTextComponent(this);
        }
    }
    private void OnEnable()
    {
        // OnEnable runs before Start on first activation, so refreshing waits until Start has done
        // it once.
        if (!started) return;
        RefreshText();
    }
    public void RefreshText()
    {
        transform.GetComponent<TextMeshProUGUI>().text = LocalizationManager.Instance.GetText(key);
    }
}
