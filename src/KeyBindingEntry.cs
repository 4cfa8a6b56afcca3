using Rewired;
using UnityEngine;
using TMPro;

// A single row in the controls list: the action label and its current bindings.
public class KeyBindingEntry : MonoBehaviour
{
    public TextMeshProUGUI labelText;
    public TextMeshProUGUI bindingText;
    public string rewiredActionId;
    public Pole direction;

    /// <summary>
    /// Only bindingText is written here; labelText keeps whatever is already set on the row.
    /// </summary>
    public void Init(string label, string binding)
    {
        bindingText.text = binding;
    }
}
