/*
 * Runs a cloning machine that holds one creature item and a stack of fuel, and while both are
 * loaded spawns a copy of the creature on a timer into the island it was placed on. TryEnterItems
 * reacts to the selected hotbar item by adding, swapping, refilling or removing the creature, or
 * adding or removing fuel, moving items to and from the inventory. Update spends one creature
 * charge and one fuel per clone and clears each slot at zero. UpdateKeyTips mirrors TryEnterItems'
 * choices as the hint, and SaveData/LoadData persist both slots under keys unique to this
 * building.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Build_Cloner : MonoBehaviour
{
    public float timeToClone = 2f;
    /// <summary>
    /// Countdown to the next clone; reset to timeToClone whenever a new creature is inserted and
    /// after each clone.
    /// </summary>
    private float _timeToClone;

    public ItemInfo creatureToCloneInfo;
    /// <summary>
    /// Clones left from the inserted creature item; set to maxClonesPerCreature on insert or refill
    /// and lowered by one per clone.
    /// </summary>
    public int currCreatureInMachine;
    public int maxClonesPerCreature = 3;

    public ItemInfo fuelNeededInfo;
    /// <summary>
    /// Fuel units loaded; each clone uses one.
    /// </summary>
    public int currFuel;

    /// <summary>
    /// Island index captured on placement; clones are parented under that island's creature
    /// container, not necessarily the island currently active.
    /// </summary>
    public int currBiome;

    public Animator workAnim;

    public GardenItem gardenItem;

    public Interactable interactable;

    public AudioSource sfx_Clone;

    public rotateCube rotateCube;

    public Transform cloneSpawnpoint;

    [Space]

    public Image quantityBar_Creature;
    public TextMeshProUGUI quantityText_Fuel;

    public GameObject itemCircleGO_Creature;
    public GameObject itemCircleGO_Fuel;

    public Image itemIcon_Creature;
    public Image itemIcon_Fuel;

    void Start()
    {
        _timeToClone = timeToClone;
    }

    public void SetupWhenPlaced()
    {
        currBiome = IslandsManager.instance.currIsleIndex;
    }

    public void TryEnterItems()
    {
        if (!gardenItem.objectPlaced)
            return;

        // With nothing selected, only the cancel sound and the work animation play.
        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            AudioManager2.instance.PlaySound("Cancel");
            workAnim.Play("Build_Work");
            return;
        }
        ItemInfo info = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (info != null)
        {
            // Cloneable items go into the creature slot, item ID 117 is the only accepted fuel,
            // and any other item is treated as a request to empty the machine.
            if (info.canBeCloned)
            {
                if(creatureToCloneInfo == null)
                {
                    //_Add Creature
                    creatureToCloneInfo = info;
                    // One item is taken from the inventory per insert, giving maxClonesPerCreature
                    // clones, e.g. 3 clones per item at the default.
                    InventoryManager.instance.RemoveItemFromInv(creatureToCloneInfo, 1);
                    currCreatureInMachine = maxClonesPerCreature;

                    _timeToClone = timeToClone;
                }
                else if(creatureToCloneInfo != info)
                {
                    //_Swap creatures
                    InventoryManager.instance.AddItemToInv(creatureToCloneInfo, 1);
                    InventoryManager.instance.EquipItemFromScript(creatureToCloneInfo);

                    creatureToCloneInfo = info;
                    currCreatureInMachine = maxClonesPerCreature;

                    // The old creature goes back to the inventory before the new one is taken, and
                    // the count resets to full regardless of how many charges the old one had
                    // left.
                    InventoryManager.instance.RemoveItemFromInv(creatureToCloneInfo, 1);

                    _timeToClone = timeToClone;
                }
                else if (currCreatureInMachine < maxClonesPerCreature)
                {
                    //__Heal creature
                    currCreatureInMachine = maxClonesPerCreature;

                    // Refilling spends one more item to restore the full count.
                    InventoryManager.instance.RemoveItemFromInv(creatureToCloneInfo, 1);
                }
                // Reached for every cloneable item, including when the same creature is already
                // full and nothing was taken.
                UpdateCreatureIcons();

                AudioManager2.instance.PlaySound("Build_Hit");
                workAnim.Play("Build_Work");
                UpdateKeyTips();
            }
            else if(info.itemID == 117)
            {
                if(fuelNeededInfo == null)
                {
                    //_Add fuel
                    fuelNeededInfo = info;
                    // The whole stack in the inventory is loaded at once, e.g. holding 12 fuel
                    // moves all 12 into the machine.
                    currFuel = InventoryManager.instance.itemsInInv[info.itemID];
                    InventoryManager.instance.RemoveItemFromInv(fuelNeededInfo, currFuel);
                }
                else
                {
                    //_Add more fuel
                    int qToTransfer = InventoryManager.instance.itemsInInv[info.itemID];
                    // Adds the full inventory count of fuel to what is already loaded.
                    currFuel += qToTransfer;
                    InventoryManager.instance.RemoveItemFromInv(fuelNeededInfo, qToTransfer);
                }
                UpdateFuelIcons();

                AudioManager2.instance.PlaySound("Build_Hit");
                workAnim.Play("Build_Work");
                UpdateKeyTips();
            }
            else
            {
                // Emptying removes the creature first; fuel is only returned on a later
                // interaction once the creature slot is empty.
                if (creatureToCloneInfo != null)
                {
                    //_Remove creature
                    InventoryManager.instance.AddItemToInv(creatureToCloneInfo, 1);
                    InventoryManager.instance.EquipItemFromScript(creatureToCloneInfo);

                    creatureToCloneInfo = null;
                    currCreatureInMachine = 0;
                    itemIcon_Creature.enabled = false;
                    itemCircleGO_Creature.SetActive(true);
                    quantityBar_Creature.transform.parent.gameObject.SetActive(false);

                    AudioManager2.instance.PlaySound("Build_Hit");
                    workAnim.Play("Build_Work");

                    rotateCube.enabled = false;
                    UpdateKeyTips();
                }
                else if(fuelNeededInfo != null)
                {
                    //_Remove fuel
                    InventoryManager.instance.AddItemToInv(fuelNeededInfo, currFuel);
                    InventoryManager.instance.EquipItemFromScript(fuelNeededInfo);
                    fuelNeededInfo = null;
                    currFuel = 0;
                    itemIcon_Fuel.enabled = false;
                    itemCircleGO_Fuel.SetActive(true);
                    quantityText_Fuel.text = "";

                    AudioManager2.instance.PlaySound("Build_Hit");
                    workAnim.Play("Build_Work");

                    rotateCube.enabled = false;
                    UpdateKeyTips();
                }
                else
                {
                    AudioManager2.instance.PlaySound("Cancel");
                    workAnim.Play("Build_Work");
                }
            }

            // The rotating cube runs only when both slots are filled; every path for a non-null
            // item ends here.
            rotateCube.enabled = creatureToCloneInfo != null && fuelNeededInfo != null;
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
            workAnim.Play("Build_Work");
        }
    }

    void UpdateCreatureIcons()
    {
        itemIcon_Creature.enabled = true;
        quantityBar_Creature.transform.parent.gameObject.SetActive(true);

        itemIcon_Creature.sprite = creatureToCloneInfo.itemIcon;
        UpdateQuantityBar_Creature();
    }
    void UpdateFuelIcons()
    {
        itemIcon_Fuel.enabled = true;

        itemIcon_Fuel.sprite = fuelNeededInfo.itemIcon;
        UpdateQuantityText_Fuel();
    }

    void UpdateQuantityBar_Creature()
    {
        // Fraction of clones left, e.g. 2 of 3 gives a fill of about 0.67.
        quantityBar_Creature.fillAmount = (float)currCreatureInMachine / (float)maxClonesPerCreature;
    }

    void UpdateQuantityText_Fuel()
    {

        // Zero shows as an empty label rather than 0.
        quantityText_Fuel.text = (currFuel == 0) ? "" : currFuel.ToString();
    }

    void Update()
    {
        if (!gardenItem.objectPlaced)
            return;
        // The timer keeps its value while either slot is empty instead of resetting.
        if (creatureToCloneInfo == null || fuelNeededInfo == null)
            return;

        _timeToClone -= Time.deltaTime;
        if(_timeToClone <= 0)
        {
            _timeToClone = timeToClone;

            // The clone prefab comes from the creature item's summonGO and is parented under the
            // creature container of the island recorded at placement.
            Instantiate(creatureToCloneInfo.summonGO, cloneSpawnpoint.position, Quaternion.identity).transform.SetParent(SaveDataGarden.instance.IPG_List[currBiome].IsleParentGenerator.creaturesInIsland);

            // Both counters drop together; e.g. 3 charges and 5 fuel give three clones, leaving 2
            // fuel and an empty creature slot.
            currCreatureInMachine--;
            if(currCreatureInMachine <= 0)
            {
                creatureToCloneInfo = null;
                rotateCube.enabled = false;
                itemIcon_Creature.enabled = false;
                itemCircleGO_Creature.SetActive(true);
                quantityBar_Creature.transform.parent.gameObject.SetActive(false);
            }

            UpdateQuantityBar_Creature();

            currFuel--;
            if (currFuel <= 0)
            {
                fuelNeededInfo = null;
                rotateCube.enabled = false;
                itemIcon_Fuel.enabled = false;
                itemCircleGO_Fuel.SetActive(true);
                quantityText_Fuel.text = "";
            }
            UpdateQuantityText_Fuel();

            sfx_Clone.Play();
            workAnim.Play("Build_Work");
        }
    }

    public void SaveData()
    {
        if (creatureToCloneInfo != null)
        {
            // Keys join the building's name, its build ID and a suffix, so several cloners keep
            // separate entries in the same save file.
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_creatureToCloneInfo", creatureToCloneInfo.itemID);
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_currCreatureInMachine", currCreatureInMachine);
        }
        else
        {
            // Keys of an empty slot are deleted so LoadData's KeyExists check doesn't restore
            // earlier contents.
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_creatureToCloneInfo");
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_currCreatureInMachine");
        }

        if (fuelNeededInfo != null)
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_currFuel", currFuel);
        else
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_currFuel");
    }

    public void LoadData()
    {
        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_creatureToCloneInfo"))
        {
            int id = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_creatureToCloneInfo");
            // The saved item ID indexes the global item list directly.
            creatureToCloneInfo = ItemList.instance.itemList[id];
            currCreatureInMachine = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_currCreatureInMachine");
            // With zero charges the creature info is still restored, but the icons are not shown.
            if (currCreatureInMachine >= 1)
                UpdateCreatureIcons();
        }

        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_currFuel"))
        {
            // Only item 117 is accepted as fuel, so just the count is saved and the item is looked
            // up by that ID.
            fuelNeededInfo = ItemList.instance.itemList[117];
            currFuel = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Cloner_currFuel");
            if(currFuel >= 1)
                UpdateFuelIcons();
        }

        // Same rule as in TryEnterItems: the cube rotates only with both slots filled.
        rotateCube.enabled = creatureToCloneInfo != null && fuelNeededInfo != null;
    }

    public void UpdateKeyTips()
    {
        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            interactable.interactHint = "";
            return;
        }
        ItemInfo info = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (info != null)
        {
            // The creature case here is chosen by item type, whereas TryEnterItems chooses it by
            // canBeCloned.
            if(info.itemType == ItemInfo.ItemType.Creature)
            {
                if (creatureToCloneInfo == null)
                {
                    string s = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Place creature", "Place creature");
                    interactable.interactHint = s;
                }
                else if (creatureToCloneInfo != info)
                {
                    string s = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Swap creature", "Swap creature");
                    interactable.interactHint = s;
                }
                else
                {
                    // The same creature as the one loaded reads as adding, matching the refill
                    // branch of TryEnterItems.
                    string s = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Add creature", "Add creature");
                    interactable.interactHint = s;
                }
            }
            else if(info.itemID == 117)
            {
                if (fuelNeededInfo == null)
                {
                    string s = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Place", "Place");
                    string t = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + info.itemName, info.itemName);
                    interactable.interactHint = s + " " + t;
                }
                else
                {
                    string s = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Add", "Add");
                    string t = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelNeededInfo.itemName, fuelNeededInfo.itemName);
                    interactable.interactHint = s + " " + t;
                }
            }
            else
            {
                // Any other item shows the removal TryEnterItems would perform: the creature
                // first, then the fuel.
                if (creatureToCloneInfo != null)
                {
                    string s = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Remove creature", "Remove creature");
                    interactable.interactHint = s;
                }
                else if (fuelNeededInfo != null)
                {
                    string s = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Remove", "Remove");
                    string t = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + fuelNeededInfo.itemName, fuelNeededInfo.itemName);
                    interactable.interactHint = s + " " + t;
                }
                else
                {
                    interactable.interactHint = "";
                }
            }
        }
        else
        {
            interactable.interactHint = "";
        }
    }

    public void DropItemsFromBreak()
    {
        // On breaking, one creature item is returned regardless of charges left, plus every loaded
        // fuel unit.
        if (creatureToCloneInfo != null)
        {
            InventoryManager.instance.AddItemToInv(creatureToCloneInfo, 1);
        }
        if (fuelNeededInfo != null)
        {
            InventoryManager.instance.AddItemToInv(fuelNeededInfo, currFuel);
        }
    }
}
