/*
 * Start-up menu that asks for a click mode and then for chill or normal play. Half a second after
 * Start it reads a saved flag. If the flag is set and the save already holds a day-night time key,
 * the menu hides and the cursor locks. Otherwise it shows the click group, hides the bars and
 * interaction, frees the cursor and stops camera rotation. Either chill choice sets the flag,
 * restores play controls, starts tasks and deactivates the menu. SaveData stores the flag.
 */
using UnityEngine;

public class HoldClickModeAtStart : MonoBehaviour
{
    public static HoldClickModeAtStart instance;

    bool oneTimeAskClickMode;

    public GameObject groupClickGO;
    public GameObject groupChillGO;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // LoadData is called by name and reads SaveDataGarden.instance.es3File, which must be
        // ready by then.
        Invoke("LoadData", 0.5f);
    }

    private void Update()
    {
        // Keeps the cursor free every frame while the menu is active. Update stops once a chill
        // choice deactivates the object.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    //INPUT
    public void ToggleHoldClick_On()
    {
        ToggleChillMenu();
        // Turning hold-click on gives one of item 53 and sets its crafted count to 1.
        InventoryManager.instance.AddItemToInv(ItemList.instance.itemList[53], 1, false);
        CraftManager.instance.craftedTimesList[53] = 1;
    }
    public void ToggleHoldClick_Off()
    {
        ToggleChillMenu();
    }
    void ToggleChillMenu()
    {
        AudioManager2.instance.PlaySound("ChangeHotbarCategory");
        groupClickGO.SetActive(false);
        groupChillGO.SetActive(true);
    }

    //CHILL
    public void ToggleChill_On()
    {
        oneTimeAskClickMode = true;

        InventoryManager.instance.ShowCurrentBar();
        InteractManager.instance.ToggleInteractGroup(true);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
        // Chill mode saves 1, hides the hunger and sleep bars and fills stamina to 100. The normal
        // choice saves -1 and shows the bars.
        PauseUI.instance.save_chillMode = 1;
        PlayerGarden.instance.ToggleHungerSleepBarsState(false);
        PlayerGarden.instance.statMaxStamina = 100;
        PlayerGarden.instance.statCurrStamina = 100;

        TasksManager.instance.StartTasks();
        gameObject.SetActive(false);
    }

    public void ToggleChill_Off()
    {
        oneTimeAskClickMode = true;

        InventoryManager.instance.ShowCurrentBar();
        InteractManager.instance.ToggleInteractGroup(true);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
        PauseUI.instance.save_chillMode = -1;
        PlayerGarden.instance.ToggleHungerSleepBarsState(true);

        TasksManager.instance.StartTasks();
        gameObject.SetActive(false);
    }

    //SAVE
    public void LoadData()
    {
        ES3File es3File = SaveDataGarden.instance.es3File;

        // The flag defaults to false when the key is missing, so the menu appears.
        oneTimeAskClickMode = es3File.Load<bool>("HoldClickModeAtStart.oneTimeAskClickMode", false);

        if (oneTimeAskClickMode && es3File.KeyExists("DayNightCycle.instance.time"))
        {
            gameObject.SetActive(false);

            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
            return;
        }

        groupClickGO.SetActive(true);
        InventoryManager.instance.HideBars();
        InteractManager.instance.ToggleInteractGroup(false);
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
        PlayerGarden.instance.inMenu = 5;
        PlayerGardenInventory.instance.ResetItemInHand();
    }

    public void SaveData(ES3File es3File)
    {
        es3File.Save("HoldClickModeAtStart.oneTimeAskClickMode", oneTimeAskClickMode);
    }
}
