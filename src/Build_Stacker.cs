/*
 * Moves player inventory into nearby chests whose sub-type matches the stacker's mode.
 * StackInvItems checks chests on the Build layer within radius, and for every item ID already
 * present in a matching chest it transfers the player's whole inventory count of that ID.
 * ToggleStackType switches the mode between 0 and 1 and swaps the model texture to match. SaveData
 * and LoadData persist the mode per build, and LoadData reapplies the texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class Build_Stacker : MonoBehaviour
{
    public float radius = 5;
    /// <summary>
    /// The mode is compared with Build_Chest.subChestTypeIndex; ToggleStackType and
    /// UpdateStackerModel handle only the values 0 and 1.
    /// </summary>
    public int stackChestType;
    public Renderer mesh;

    public Texture textureChest;
    public Texture textureSupplier;

    public GardenItem gardenItem;
    public DoSimpleTween doSimpleTween;
    public Build_RangeConfig build_RangeConfig;
    public Interactable interactable;

    // Start is called before the first frame update
    void Start()
    {
        build_RangeConfig.radius = radius;
    }

    public void StackInvItems()
    {
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        // Chests are found by overlap on the Build layer, so only builds with a collider inside
        // radius are considered.
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Build"));

        foreach (Collider c in hitColliders)
        {
            Build_Chest chest = c.GetComponent<Build_Chest>();

            if (chest != null && chest.subChestTypeIndex == stackChestType)
            {
                bool hasStackedOnce = false;

                //get a new dictionary to avoid error from multiple itens with same location
                foreach (KeyValuePair<int, int> kvp in new Dictionary<int, int>(chest.itemsInChest))
                {
                    // Only item IDs the chest already holds are filled; items the chest does not
                    // contain stay in the inventory.
                    int _hasItemQuantity = InventoryManager.instance.itemsInInv[kvp.Key];
                    if (_hasItemQuantity >= 1)
                    {
                        hasStackedOnce = true;
                        ItemInfo itemInfoToRemove = ItemList.instance.itemList[kvp.Key];
                        InventoryManager.instance.RemoveItemFromInv(itemInfoToRemove, _hasItemQuantity, true);
                        chest.AddItemToChest(kvp.Key, _hasItemQuantity);
                    }
                }

                // The achievement unlocks only in mode 0 and only when at least one item actually
                // moved into that chest.
                if (stackChestType == 0 && hasStackedOnce)
                {
                    SteamIntegration.instance.UnlockAchievement("Organized inventory", 69);
                }
            }
        }
        // The sound, particle and tween play even when nothing was stacked.
        AudioManager2.instance. PlaySound("Build_OpenMenu_CreditShop");
        MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, Quaternion.identity);

        doSimpleTween.Tween();
    }

    public void ToggleStackType()
    {
        if (stackChestType == 0)
        {
            stackChestType = 1;
            // Switches to the supplier texture and posts the new mode name to the chat log in
            // yellow.
            mesh.material.SetTexture("_BaseMap", textureSupplier);
            string tip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Builds/Supplier", "Supplier");
            string _text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Stacker mode changed to:", "Stacker mode changed to:");
            InventoryManager.instance.AddChatlog(_text + " <color=yellow>" + tip + "</color>", Color.grey);
        }
        else if (stackChestType == 1)
        {
            stackChestType = 0;
            mesh.material.SetTexture("_BaseMap", textureChest);
            string tip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Builds/Chest", "Chest");
            string _text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Stacker mode changed to:", "Stacker mode changed to:");
            InventoryManager.instance.AddChatlog(_text + " <color=yellow>" + tip + "</color>", Color.grey);
        }

        AudioManager2.instance.PlaySound("Build_WeatherController_ChangeMode");
        MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, Quaternion.identity);
        doSimpleTween.Tween();
    }

    void UpdateStackerModel()
    {
        if (stackChestType == 0)
        {
            mesh.material.SetTexture("_BaseMap", textureChest);
        }
        else if (stackChestType == 1)
        {
            mesh.material.SetTexture("_BaseMap", textureSupplier);
        }
    }

    public void UpdateKeyTips()
    {
        string tip = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Toggle stacker mode", "Toggle stacker mode");
        interactable.interactHint2 = tip;
    }

    public void SaveData()
    {
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Stacker_stackChestType", stackChestType);
    }

    public void LoadData()
    {
        // When no saved key exists, the mode and texture stay as set on the object.
        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Stacker_stackChestType"))
        {
            stackChestType = gardenItem.es3File.Load(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Stacker_stackChestType", 0);
            print(stackChestType);
            UpdateStackerModel();
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Stacker_stackChestType");
        }
    }

}
