/*
 * Shows the command menu for one pet so the player can make it stay or follow. Either choice
 * applies the setting through Pet.SetStay and then closes the menu, restoring cursor lock and
 * camera look. ToggleMenu(true, pet) must run first, since it stores the pet the buttons act on.
 */
using UnityEngine;

public class UI_PetManager : MonoBehaviour
{
    public static UI_PetManager instance;

    public GameObject menuGO;

    public GameObject buttonGO_Stay;
    public GameObject buttonGO_Follow;

    private Pet pet;
    
    void Awake()
    {
        instance = this;
    }

    public void ToggleMenu(bool _state, Pet _pet = null)
    {
        menuGO.SetActive(_state);

        if (_state)
        {
            InventoryManager.instance.HideBars();
            pet = _pet;
            
            InteractManager.instance.ToggleInteractGroup(false);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
            // 10 marks this menu as open; CloseMenu sets the value back to -1.
            PlayerGarden.instance.inMenu = 10;
            
            PlayerGardenInventory.instance.ResetItemInHand();

            UpdateStayButtons();
        }
    }

    public void Sleep_No()
    {
        CloseMenu();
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
    }

    public void SetState_Stay()
    {
        pet.SetStay(true);
        CloseMenu();
    }

    public void SetState_Follow()
    {
        pet.SetStay(false);
        CloseMenu();
    }

    private void UpdateStayButtons()
    {
        // Only the button for the mode the pet is not in is shown, so a staying pet offers Follow.
        buttonGO_Stay.SetActive(!pet.stay);
        buttonGO_Follow.SetActive(pet.stay);
    }
    
}
