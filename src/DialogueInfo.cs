/*
 * Asset holding a sequence of dialogue lines. Each line can offer up to two answers, each with a
 * label, colour, key cost, sound name and an event invoked when it is chosen.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "New Dialogue Info", menuName = "Dialogue Info")]
public class DialogueInfo : ScriptableObject
{
    public DialogueLine[] dialogueLines;

    [System.Serializable]
    public class DialogueLine
    {
        /// <summary>
        /// Shown as a 2 to 4 line text box in the Inspector.
        /// </summary>
        [TextArea(2, 4)]
        public string dialogueLine = "";

        // An empty option hides its button; a key cost of 0 hides its key badge.
        public string option1 = "";
        public string option2 = "";
        public Color optionColor1 = Color.white;
        public Color optionColor2 = Color.white;
        public int optionKeys1;
        public int optionKeys2;
        public string option1SFX = "UI_PressButton";
        public string option2SFX = "UI_PressButton";

        /// <summary>
        /// Created with the field, so a new line always has events to invoke.
        /// </summary>
        public UnityEvent onOption1Event = new UnityEvent();
        public UnityEvent onOption2Event = new UnityEvent();
    }
}
