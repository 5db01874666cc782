/*
 * Opens and closes the reading screen for letter items, swapping gameplay controls for a free
 * cursor while it is shown. ToggleMenu(true, item) hides the inventory bars and interaction
 * prompts, frees the cursor and stops camera look. It also sets inMenu to 11, plays the item's
 * sound, unlocks an achievement and fills in the note text. CloseMenu hides the panel, restores
 * those controls and sets inMenu back to -1.
 */
using UnityEngine;
using TMPro;

public class UI_NotesManager : MonoBehaviour
{
    public static UI_NotesManager instance;

    public GameObject menuGO;
    public TextMeshProUGUI noteText;
    
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// When _state is true, _itemInfo must not be null, because its sound and itemID are read.
    /// Passing false only hides the panel; CloseMenu restores the rest.
    /// </summary>
    public void ToggleMenu(bool _state, ItemInfo _itemInfo = null)
    {
        menuGO.SetActive(_state);

        if (_state)
        {
            InventoryManager.instance.HideBars();
            InteractManager.instance.ToggleInteractGroup(false);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
            PlayerGarden.instance.inMenu = 11;

            PlayerGardenInventory.instance.ResetItemInHand();
            InventoryManager.instance.HideBars();

            // Uses the item's own right-click sound rather than a fixed clip name.
            AudioManager2.instance.PlaySound(_itemInfo.sfx_RightClick);

            SteamIntegration.instance.UnlockAchievement("To whom is this addressed?", 43);
            
            noteText.text = GetNoteText(_itemInfo);
        }
    }

    public void CloseMenu()
    {
        ToggleMenu(false, null);
        InventoryManager.instance.ShowCurrentBar();
        InteractManager.instance.ToggleInteractGroup(true);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;

        InventoryManager.instance.ShowCurrentBar();
    }

    private string GetNoteText(ItemInfo _itemInfo)
    {
        string itemName = "";
        
        // Item IDs 149 to 156 map in order to eight localized letter terms, with the English name
        // used if a term has no translation. Any other ID returns an empty string.
        switch(_itemInfo.itemID)
        {
            case 149:
                itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Letter 1", "Letter 1");
            break;

            case 150:
                itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Letter 2", "Letter 2");
            break;

            case 151:
                itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Letter 3", "Letter 3");
            break;

            case 152:
                itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Letter 4", "Letter 4");
            break;

            case 153:
                itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Letter 5", "Letter 5");
            break;

            case 154:
                itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Letter 6", "Letter 6");
            break;

            case 155:
                itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Letter 7", "Letter 7");
            break;

            case 156:
                itemName = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Random/Letter 8", "Letter 8");
            break;
        }
        
        return itemName;
    }
    
}
