using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so each new DialogueManager replaces the previous one as the shared instance.
    /// </summary>
    public static DialogueManager instance;

    public GameObject dialogueGroup;

    public TextMeshProUGUI dialogueText;
    public TextMeshProUGUI option1Text;
    public TextMeshProUGUI option2Text;

    public TextMeshProUGUI keys1Text;
    public TextMeshProUGUI keys2Text;

    private DialogueInfo dialogueInfo;

    /// <summary>
    /// Index into dialogueInfo.dialogueLines. It is reset by SetupDialogue and raised only by
    /// NextDialogueLine.
    /// </summary>
    [HideInInspector] public int currDialogueLine;

    /// <summary>
    /// Counts how many times NPC_Clown_MoveButton has moved the first option. Nothing in this class
    /// resets it, so once the limit is reached every later call takes the closing branch.
    /// </summary>
    private int npc_Clown_TimesToMoveButton;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The panel starts hidden, even if it was left active in the scene, until SetupDialogue
        // opens it.
        dialogueGroup.SetActive(false);
    }

    public void SetupDialogue(DialogueInfo _dialogueInfo)
    {
        dialogueGroup.SetActive(true);
        dialogueInfo = _dialogueInfo;
        currDialogueLine = 0;

        // The cursor is freed so the options can be clicked. DisableDialogue reverses this.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        UpdateText();
    }

    private void UpdateText()
    {
        dialogueText.text = dialogueInfo.dialogueLines[currDialogueLine].dialogueLine;

        string option1 = dialogueInfo.dialogueLines[currDialogueLine].option1;
        option1Text.gameObject.SetActive(true);
        // An empty option string hides that option's text object, so a line can offer one choice
        // or none.
        if (option1 == string.Empty) option1Text.gameObject.SetActive(false);
        else option1Text.text = option1;

        string option2 = dialogueInfo.dialogueLines[currDialogueLine].option2;
        option2Text.gameObject.SetActive(true);
        if (option2 == string.Empty) option2Text.gameObject.SetActive(false);
        else option2Text.text = option2;

        option1Text.color = dialogueInfo.dialogueLines[currDialogueLine].optionColor1;
        option2Text.color = dialogueInfo.dialogueLines[currDialogueLine].optionColor2;

        int option1Keys = dialogueInfo.dialogueLines[currDialogueLine].optionKeys1;
        keys1Text.transform.parent.gameObject.SetActive(true);
        // A key count of 0 hides the parent object of the key text, which removes the whole badge
        // rather than showing "0".
        if (option1Keys == 0) keys1Text.transform.parent.gameObject.SetActive(false);
        else keys1Text.text = option1Keys.ToString();

        int option2Keys = dialogueInfo.dialogueLines[currDialogueLine].optionKeys2;
        keys2Text.transform.parent.gameObject.SetActive(true);
        if (option2Keys == 0) keys2Text.transform.parent.gameObject.SetActive(false);
        else keys2Text.text = option2Keys.ToString();
    }

    public void NextDialogueLine()
    {
        // There is no bounds check, so the caller must not advance past the last entry of
        // dialogueLines.
        currDialogueLine++;
        UpdateText();
    }

    public void SelectOption1()
    {
        // The sound plays before the event, so it still starts if the event closes or changes the
        // dialogue.
        AudioManager2.instance.PlaySound(dialogueInfo.dialogueLines[currDialogueLine].option1SFX);
        dialogueInfo.dialogueLines[currDialogueLine].onOption1Event.Invoke();
    }

    public void SelectOption2()
    {
        AudioManager2.instance.PlaySound(dialogueInfo.dialogueLines[currDialogueLine].option2SFX);
        dialogueInfo.dialogueLines[currDialogueLine].onOption2Event.Invoke();
    }

    public void DisableDialogue()
    {
        dialogueGroup.SetActive(false);

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void NPC_Clown_MoveButton()
    {
        // Allows 4 moves plus the level of perk 11. For example, at level 1 the first five calls
        // move the button, and the sixth restores its position and ends the encounter.
        if (npc_Clown_TimesToMoveButton < 4 + DungeonEvolver.instance.GetPerk_Int(11))
        {
            npc_Clown_TimesToMoveButton++;
            // Random.Range with int arguments excludes the upper bound, so the new y offset falls
            // between -96 and 104.
            option1Text.transform.parent.GetComponent<RectTransform>().localPosition = new Vector2(Random.Range(-160, -160), Random.Range(-96, 105));
        }
        else
        {
            option1Text.transform.parent.GetComponent<RectTransform>().localPosition = new Vector2(-82.7f, -86.1f);
            PlayerMovement.instance.SetTargetView(null);
            // FindObjectOfType takes the first EnemyAI_Pink found in the scene. The panel is then
            // hidden directly, without the cursor changes that DisableDialogue makes.
            FindObjectOfType<EnemyAI_Pink>().TakeHug();
            dialogueGroup.SetActive(false);
        }
    }
}
