/*
 * Singleton that opens and closes the bed menu. Opening remembers the bed, hides the inventory
 * bars and interact prompts, frees the cursor and stops camera rotation; closing reverses this and
 * tells the bed to stop sleeping. Choosing to sleep hides the menu, returns build items to the
 * player and reloads the game scene after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using I2.Loc;
using TMPro;
using TelviVel.FirstPersonController;
using Newtonsoft.Json.Linq;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;

public class UI_BedManager : MonoBehaviour
{
    public static UI_BedManager instance;

    public GameObject menuGO;

    [HideInInspector]
    public Build_Bed build_Bed;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Passing false only hides the menu object; the cursor, camera, bars and bed are restored by
    /// CloseMenu, so closing should go through that method.
    /// </summary>
    public void ToggleMenu(bool _state, Build_Bed _build_Bed = null)
    {
        menuGO.SetActive(_state);

        if(_state)
        {
            InventoryManager.instance.HideBars();

            this.build_Bed = _build_Bed;

            InteractManager.instance.ToggleInteractGroup(false);

            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            FirstPersonController.instance.enableCameraRotation = false;
            PlayerGarden.instance.inMenu = 5;

            PlayerGardenInventory.instance.ResetItemInHand();
        }
    }

    public void Sleep_Yes()
    {
        menuGO.SetActive(false);


        PlayerGarden.instance.ChangeEye(1f);
        // Started by name, so the string must match the coroutine method exactly.
        StartCoroutine("SleepDelay");
    }

    private IEnumerator SleepDelay()
    {
        PlayerGardenInventory.instance.ReturnBuildItemsToPlayer();
        yield return new WaitForSeconds(1f);

        SceneManager.LoadScene("Scene_Game");
    }



    public void Sleep_No()
    {
        CloseMenu();
    }

    public void CloseMenu()
    {
        // Closing is skipped entirely while inMenu is 18 or the HoldClickModeAtStart object is
        // active.
        if(PlayerGarden.instance.inMenu != 18 && !HoldClickModeAtStart.instance.gameObject.activeSelf)
        {
            ToggleMenu(false);

            if(build_Bed != null)
            {
                build_Bed.StopSleeping();
            }

            InventoryManager.instance.ShowCurrentBar();
            InteractManager.instance.ToggleInteractGroup(true);
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            FirstPersonController.instance.enableCameraRotation = true;
            PlayerGarden.instance.inMenu = -1;
        }

    }




}
