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
    /// Writes the action label and its bindings on the row.
    /// </summary>
    public void Init(string label, string binding)
    {
        labelText.text = label;
        bindingText.text = binding;
    }
}
