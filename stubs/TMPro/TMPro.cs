// Stand-in for TextMesh Pro (TMPro): TMP_Text/TextMeshProUGUI as UI graphics holding their text
// and font style (normal or underlined), and TMP_InputField holding typed text.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles
    {
        Normal,
        Underline
    }

    public abstract class TMP_Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public FontStyles fontStyle { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string m_Text = string.Empty;
        public OnChangeEvent onValueChanged = new OnChangeEvent();

        /// <summary>Null is stored as the empty string; a changed text raises onValueChanged.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText) return;
                m_Text = newText;
                onValueChanged.Invoke(newText);
            }
        }
    }
}
