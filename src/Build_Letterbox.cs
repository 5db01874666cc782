/*
 * Controls a letterbox whose flag rotation doubles as its state: an upright flag (x = 0) means a
 * letter waits, and a lowered one (x = 90) means empty. ToggleStateFlag raises the flag with sound
 * and a tween, while ToggleFromLoad sets it silently. When the flag is up, ReadNote takes a letter
 * from BottlesManager, opens it in the notes UI and adds it to the inventory. The box registers
 * and unregisters itself with BottlesManager.
 */
using UnityEngine;

public class Build_Letterbox : MonoBehaviour
{
    public DoSimpleTween doSimpleTween;
    public GardenItem gardenItem;
    public Interactable interactable;
    public AudioSource sfx_NewLetter;
    public Transform flagTrans;

    public void ToggleStateFlag(bool _state)
    {
        if (_state)
        {
            flagTrans.localEulerAngles = new Vector3(0.0f, 180f, 0.0f);
            sfx_NewLetter.Play();
            doSimpleTween.Tween();
        }
        else
        {
            flagTrans.localEulerAngles = new Vector3(90f, 180f, 0.0f);
        }
    }

    public void ToggleFromLoad(bool _state)
    {
        if (_state)
            flagTrans.localEulerAngles = new Vector3(0.0f, 180f, 0.0f);
        else
            flagTrans.localEulerAngles = new Vector3(90f, 180f, 0.0f);
    }

    public void ReadNote()
    {
        // The tween plays on every interaction, even when the build is not placed or the box is
        // empty.
        doSimpleTween.Tween();
        if (!gardenItem.objectPlaced)
            return;
        // State is read back from the Euler angles by Vector3 equality, so these angle values must
        // match the ones the toggle methods write.
        if (flagTrans.localEulerAngles == new Vector3(90f, 180f, 0.0f))
            return;
        AudioManager2.instance.PlaySound("Build_Letterbox_ReadNote_Metal");
        var letterToBox = BottlesManager.instance.GetLetterToBox();
        // When BottlesManager returns no letter, only the metal sound has played and nothing is
        // added.
        if (!(letterToBox != null))
            return;
        AudioManager2.instance.PlaySound("Build_Letterbox_ReadNote_Paper");
        BottlesManager.instance.AddBottleToInv(letterToBox.itemID);
        UI_NotesManager.instance.ToggleMenu(true, letterToBox);
        InteractManager.instance.UpdateKeyTips();
        InventoryManager.instance.AddItemToInv(letterToBox, 1, true);
        PetManager.instance.UpdateFirstPetState();
    }

    public void AddToLetterboxList()
    {
        BottlesManager.instance.AddLetterbox(this);
    }

    public void RemoveToLetterboxList()
    {
        BottlesManager.instance.RemoveLetterbox(this);
    }

    /// <summary>
    /// Only the raised-flag angle shows a hint, and any other rotation clears it.
    /// </summary>
    public void UpdateKeyTips()
    {
        if (flagTrans.localEulerAngles == new Vector3(0.0f, 180f, 0.0f))
        {
            var translationIfNull1 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Read letter", "Read letter");
            interactable.interactHint = translationIfNull1;
        }
        else
        {
            interactable.interactHint = "";
        }
    }
}
