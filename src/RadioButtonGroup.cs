/*
 * Keeps one named radio selected among several buttons. It colours the selected tick with
 * selectedColor and the others with defaultColor, and reports clicks through OnRadioSelected.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadioButtonGroup : MonoBehaviour
{

    [System.Serializable]
    public struct Radio
    {
        public string name;
        public Image tick;
        public Button button;
    }

    public delegate void RadioSelectedEvent(string name);
    public event RadioSelectedEvent OnRadioSelected;

    public Radio[] radios;
    public Color defaultColor;
    public Color selectedColor;

    private string currentSelected;

    void Start()
    {
        for (int i = 0; i < radios.Length; ++i)
        {

            Radio radio = radios[i];
            // Copying the name into a loop-local variable gives each click listener its own value.
            string name = radio.name;

            radio.button.onClick.AddListener(() =>
            {
                Select(name);
            });

        }
    }

    void Select(string name)
    {
        // Names are matched by string equality, so a name that no radio has leaves every tick in
        // defaultColor.
        currentSelected = name;

        if(OnRadioSelected != null)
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
                radios[i].tick.color = selectedColor;
            }
            else
            {
                radios[i].tick.color = defaultColor;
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

        // Falls back to the first radio when the stored name matches none, for example before any
        // Init or click.
        return radios[0];
    }

    public void Init(string name)
    {
        // Unlike a click, this does not raise OnRadioSelected.
        currentSelected = name;
        UpdateDisplay();
    }

}
