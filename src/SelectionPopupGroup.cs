/*
 * Tracks one selected option among named buttons, underlining the chosen label and setting the
 * others to normal style. Clicks are announced through OnRadioSelected.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectionPopupGroup : MonoBehaviour
{

    [System.Serializable]
    public struct Radio
    {
        public string name;
        public TextMeshProUGUI label;
        public Button button;
    }

    public delegate void RadioSelectedEvent(string name);
    public event RadioSelectedEvent OnRadioSelected;

    public Radio[] radios;

    private string currentSelected;

    void Start()
    {
        for (int i = 0; i < radios.Length; ++i)
        {

            Radio radio = radios[i];
            // Each listener captures its own copy of the name, so every button selects its own
            // option.
            string name = radio.name;

            radio.button.onClick.AddListener(() =>
            {
                Select(name);
            });

        }
    }

    void Select(string name)
    {
        // The event fires before the labels are restyled.
        currentSelected = name;

        if (OnRadioSelected != null)
        {
            OnRadioSelected(currentSelected);
        }

        UpdateDisplay();
    }

    void UpdateDisplay()
    {

        for (int i = 0; i < radios.Length; ++i)
        {
            if (radios[i].name == currentSelected)
            {
                radios[i].label.fontStyle = FontStyles.Underline;
            }
            else
            {
                radios[i].label.fontStyle = FontStyles.Normal;
            }

        }

    }

    public Radio CurrentSelected()
    {

        for (int i = 0; i < radios.Length; ++i)
        {
            if (radios[i].name == currentSelected)
            {
                return radios[i];
            }
        }

        // When no name matches, the first option is returned.
        return radios[0];
    }

    public void Init(string name)
    {
        // Restyles the labels for the given name without firing OnRadioSelected.
        currentSelected = name;
        UpdateDisplay();
    }

}
