using System.Collections.Generic;

/// <summary>
/// A text with one entry per language; GetLocalizedText reads the entry for the current text
/// locale.
/// </summary>
[System.Serializable]
public class LocalizedField
{
    private Dictionary<string, string> texts = new Dictionary<string, string>();

    public void AddText(string language, string text)
    {
        texts[language] = text;
    }

    public string GetLocalizedText()
    {
        return texts.TryGetValue(LocalizationManager.Instance.CurrentTextLocale, out string text) ? text : string.Empty;
    }
}
