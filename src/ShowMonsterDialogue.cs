/*
 * Shows a single on-screen line for monster dialogue. Other code reaches it through the static
 * instance set in Awake. ShowMonsterText writes the text with the given color and alpha, then
 * schedules ClearText after the given duration.
 */
using TMPro;
using UnityEngine;

public class ShowMonsterDialogue : MonoBehaviour
{
    public static ShowMonsterDialogue instance;

    public TextMeshProUGUI monsterDialogueText;

    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
     
    }

    public void ShowMonsterText(string _text, Color _color, float _alpha = 1f, float _duration = 1.5f)
    {
        monsterDialogueText.text = _text;
        monsterDialogueText.color = new Color(_color.r, _color.g, _color.b, _alpha);
        // ClearText is looked up by name, so renaming that method silently stops the text from
        // clearing.
        Invoke("ClearText", _duration);
    }

    void ClearText()
    {
        monsterDialogueText.text = string.Empty;
    }
}
