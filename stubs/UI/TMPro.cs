// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshProUGUI and TMP_InputField.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    // While focused it takes the typed characters of Input.inputString (backspace deletes); a Pin field takes digits
    // only. Its textComponent shows the text, as asterisks for Pin and Password.
    public class TMP_InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Password,
            Pin
        }

        string value = "";

        public TMP_Text textComponent;
        public ContentType contentType;

        public bool isFocused { get; private set; }

        public string text
        {
            get => value;
            set
            {
                this.value = value ?? "";
                if (textComponent)
                {
                    bool hidden = contentType == ContentType.Pin || contentType == ContentType.Password;
                    textComponent.text = hidden ? new string('*', this.value.Length) : this.value;
                }
            }
        }

        public void ActivateInputField()
        {
            isFocused = true;
        }

        void Update()
        {
            if (!isFocused || !interactable)
            {
                return;
            }
            foreach (char c in Input.inputString)
            {
                if (c == '\b')
                {
                    text = value.Length > 0 ? value.Substring(0, value.Length - 1) : value;
                }
                else if (!char.IsControl(c) && (contentType != ContentType.Pin || char.IsDigit(c)))
                {
                    text = value + c;
                }
            }
        }

        void OnDisable()
        {
            isFocused = false;
        }
    }
}
