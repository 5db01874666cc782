/*
 * Registers a teleport platform with TeleportPlatformManager, opens the travel menu when the
 * placed platform is used, and persists a per-build name. When the name is empty, it defaults to
 * the rounded position.
 */
using UnityEngine;


public class Build_TeleportPlatform : MonoBehaviour
{
    public string teleporterName;
    public GardenItem gardenItem;

    public void OpenTeleportMenu()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
        TeleportPlatformManager.instance.ToggleMenu(true, this);
    }

    public void AddToTeleporterList()
    {
        TeleportPlatformManager.instance.AddTeleporter(this);
        SetDefaultName();
    }

    /// <summary>
    /// Only an exactly empty name is replaced; for example, position (12.4, 3.6, -7.2) becomes "12,
    /// 4, -7".
    /// </summary>
    public void SetDefaultName()
    {
        if (teleporterName == "")
        {
            teleporterName = transform.position.x.ToString("F0") + ", " + transform.position.y.ToString("F0") + ", " + transform.position.z.ToString("F0");
        }
    }

    public void RemoveToTeleporterList()
    {
        TeleportPlatformManager.instance.RemoveTeleporter(this);
    }

    public void SaveData()
    {
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Teleporter_teleporterName", teleporterName);
    }

    public void LoadData()
    {
        // SetDefaultName runs after loading so a saved empty name still gets a coordinate label.
        teleporterName = gardenItem.es3File.Load<string>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Teleporter_teleporterName");
        SetDefaultName();
    }
}
