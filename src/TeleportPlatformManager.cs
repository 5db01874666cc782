/*
 * Keeps the list of built teleport platforms and runs the teleport menu. ToggleMenu(true,
 * platform) frees the cursor, stops camera rotation and interaction, and rebuilds the panel. In
 * the panel the opening platform fills the name field and every other platform gets a button
 * holding its list index. TeleportPlayerToLocation closes the menu and moves the player to the
 * platform at that index, and SetCustomName renames the opening platform. AddTeleporter and
 * RemoveTeleporter change the list, so button indices hold only while it stays the same.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class TeleportPlatformManager : MonoBehaviour
{
    public static TeleportPlatformManager instance;
    public List<Build_TeleportPlatform> build_TeleportPlatforms = new List<Build_TeleportPlatform>();

    public GameObject menuGO;
    public Transform teleporterParent;
    public UI_TeleporterTeleportButton teleportButtonPrefab;
    public TMP_InputField currTeleportInputField;

    public GameObject notEnoughTeleportersGO;
    /// <summary>
    /// The platform that opened the menu; SetCustomName renames it.
    /// </summary>
    Build_TeleportPlatform teleportPlatform;
    private void Awake()
    {
        instance = this;
    }

    public void ToggleMenu(bool _state, Build_TeleportPlatform _teleportPlatform = null)
    {
        menuGO.SetActive(_state);

        if (_state)
        {
            InventoryManager.instance.HideBars();
            teleportPlatform = _teleportPlatform;
            InteractManager.instance.ToggleInteractGroup(false);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = false;
            PlayerGarden.instance.inMenu = 15;
            PlayerGardenInventory.instance.ResetItemInHand();
            InventoryManager.instance.HideBars();
            UpdateTeleporterPanel();
        }
    }

    void UpdateTeleporterPanel()
    {
        // delete childs (except first two)
        for (int i = 2; i < teleporterParent.childCount; i++)
        {
            Destroy(teleporterParent.GetChild(i).gameObject);
        }

        for (int i = 0; i < build_TeleportPlatforms.Count; i++)
        {
            if (this.teleportPlatform == build_TeleportPlatforms[i]) {
                currTeleportInputField.text = this.teleportPlatform.teleporterName ;
            }else {
                UI_TeleporterTeleportButton _teleportButtonPrefab= Instantiate(teleportButtonPrefab, teleporterParent);
                // i is the list index that TeleportPlayerToLocation later receives.
                _teleportButtonPrefab.Setup(i,build_TeleportPlatforms[i].teleporterName);
            }
        }

        // With one platform or none there is nowhere to teleport to.
        if (build_TeleportPlatforms.Count <= 1)
        {
            notEnoughTeleportersGO.SetActive(true);
        }
        else
        {
            notEnoughTeleportersGO.SetActive(false);
        }
    }

    public void TeleportPlayerToLocation(int _index)
    {
        CloseMenu();
        PlayerGarden.instance.DoTeleportMoveTeleporter(build_TeleportPlatforms[_index].transform.position);

    }


    public void SetCustomName(string _tpName)
    {
        // An empty name restores the platform's default name. Any other name is stored and unlocks
        // the renaming achievement.
        if (_tpName == "") {
            teleportPlatform.SetDefaultName();
        }else {
        teleportPlatform.teleporterName = _tpName;
        SteamIntegration.instance.UnlockAchievement("Teleporter renamer", 41);

        }
    }

    public void AddTeleporter(Build_TeleportPlatform _build)
    {
        build_TeleportPlatforms.Add(_build);
    }
    public void RemoveTeleporter(Build_TeleportPlatform _build)
    {
        build_TeleportPlatforms.Remove(_build);
    }

    public void CloseMenu()
    {
        // ToggleMenu(false) only hides the menu. The lines after it restore the cursor lock,
        // camera rotation, interaction, the menu state and the hotbar.
        ToggleMenu(false,null);
        InventoryManager.instance.ShowCurrentBar();
        InteractManager.instance.ToggleInteractGroup(true);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        TelviVel.FirstPersonController.FirstPersonController.instance.enableCameraRotation = true;
        PlayerGarden.instance.inMenu = -1;
        InventoryManager.instance.ShowCurrentBar();
        InventoryManager.instance.UpdateHotbarName();
    }
}
