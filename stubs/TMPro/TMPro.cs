// Stand-in for TextMesh Pro: text components and the input field hold their text and draw nothing.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontWeight { Thin = 100, ExtraLight = 200, Light = 300, Regular = 400, Medium = 500, SemiBold = 600, Bold = 700, Heavy = 800, Black = 900 }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected FontWeight m_fontWeight = FontWeight.Regular;
        public virtual string text { get { return m_text; } set { m_text = value; } }
        public FontWeight fontWeight { get { return m_fontWeight; } set { m_fontWeight = value; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] TMP_Text m_TextComponent;
        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();

        public TMP_Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; Show(); } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }

        public string text { get { return m_Text; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string input) => SetText(input, false);

        // What the host calls when the player finishes typing: sets the text, then ends the edit and submits.
        public void Submit(string input)
        {
            SetText(input, true);
            m_OnEndEdit.Invoke(m_Text);
            m_OnSubmit.Invoke(m_Text);
        }

        bool editing, allSelected;

        // While selected, it takes the typed characters; Backspace deletes the last, Return ends the edit. Selecting it selects all its
        // text, which the first character or Backspace replaces.
        void Update()
        {
            // Losing the selection only clears the editing flag. TextMesh Pro's field also raises
            // onEndEdit when it loses focus, but this stub raises it only on Return or through
            // Submit.
            if (EventSystem.current == null || EventSystem.current.currentSelectedGameObject != gameObject) { editing = false; return; }
            if (!editing) editing = allSelected = true;
            if (allSelected && (Input.GetKeyDown(KeyCode.Backspace) || Input.inputString.Length > 0)) { allSelected = false; SetText(Input.inputString, true); }
            else
            {
                // There is no caret, so Backspace and typed characters act only at the end of the
                // text. TextMesh Pro's field edits at the caret position.
                if (Input.GetKeyDown(KeyCode.Backspace) && m_Text.Length > 0) SetText(m_Text.Substring(0, m_Text.Length - 1), true);
                if (Input.inputString.Length > 0) SetText(m_Text + Input.inputString, true);
            }
            if (Input.GetKeyDown(KeyCode.Return)) { EventSystem.current.SetSelectedGameObject(null); Submit(m_Text); }
        }

        void SetText(string input, bool sendCallback)
        {
            input ??= "";
            if (m_Text == input) return;
            m_Text = input;
            Show();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }
        void Show() { if (m_TextComponent != null) m_TextComponent.text = m_Text; }
    }
}
