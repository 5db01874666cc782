/*
 * Runs an egg incubator placed in the garden. Interacting while holding an egg item puts that egg
 * in and starts a countdown from its incubation time. Update counts the time down each frame, and
 * a later interaction spawns the egg's animal once the countdown reaches zero. Every method
 * branches on the pair eggInPlace (the egg inside, or null when empty) and canTakeAnimal (set when
 * the countdown ends). SaveData and LoadData persist the remaining time and the egg's item ID
 * under keys prefixed by the build's name and ID.
 */
using I2.Loc;
using UnityEngine;

public class Build_Incubator : MonoBehaviour
{
    /// <summary>
    /// Seconds left before the egg hatches. It is set from the egg's timeToIncubate on placement
    /// and decremented only while an egg sits inside and is not yet ready.
    /// </summary>
    public float _timeToWork;

    /// <summary>
    /// The egg currently inside, or null when empty. SaveData writes its itemID, and LoadData finds
    /// it again by using that ID as an index into the item list.
    /// </summary>
    public ItemInfo eggInPlace;
    public ItemInfo[] possibleEggs;

    public GameObject readyGO;
    public AudioSource sfx_Filled;
    public Animator workAnim;
    public Renderer eggModel;

    /// <summary>
    /// Becomes true when the countdown reaches zero and stays true until the animal is taken. While
    /// it is true, Update stops counting and no new egg can be placed.
    /// </summary>
    private bool canTakeAnimal;
    public GardenItem gardenItem;
    public Interactable interactable;

    private void Start()
    {
        _timeToWork = 1f;
    }

    /// <summary>
    /// One interaction entry point with two jobs: it places the held egg when the incubator is
    /// empty and idle, or it hatches the animal when ready.
    /// </summary>
    public void TakeOutItems()
    {
        if (!gardenItem.objectPlaced)
            return;
        ItemInfo itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        // Placing needs a held item whose eggAnimalGO is set and an empty, not-ready incubator.
        // Every other case falls to the hatch branch, which does nothing unless canTakeAnimal is
        // true.
        if (itemInfo != null && itemInfo.eggAnimalGO != null && !canTakeAnimal && eggInPlace == null)
        {
            AudioManager2.instance.PlaySound("Build_Incubator_PlaceEgg");
            eggInPlace = itemInfo;
            eggModel.gameObject.SetActive(true);
            eggModel.material = eggInPlace.eggMaterial;
            _timeToWork = eggInPlace.timeToIncubate;
            // Only one egg is removed from the held stack.
            InventoryManager.instance.RemoveItemFromInv(eggInPlace, 1, true);
        }
        else
        {
            if (!canTakeAnimal)
                return;
            canTakeAnimal = false;
            eggModel.gameObject.SetActive(false);
            AudioManager2.instance.PlaySound("Build_Incubator_Hatch");
            // The animal spawns at the incubator's position. It is then parented under the
            // island's creature container, or under the current cave's creature parent when the
            // build has no IPG.
            GameObject gameObject = Instantiate(eggInPlace.eggAnimalGO, transform.position, Quaternion.identity);
            if (gardenItem.IPG != null)
                gameObject.transform.SetParent(gardenItem.IPG.creaturesInIsland);
            else
                gameObject.transform.SetParent(CaveManager.instance.currCavePlayer.creaturesParent);
            // Clearing the egg returns the incubator to the empty state, so the next interaction
            // can place a new egg.
            eggInPlace = null;
            workAnim.Play("Build_Work");
            readyGO.SetActive(false);
            // Both this build's hint and the global key tips are refreshed, since the state
            // changed while the player was looking at it.
            UpdateKeyTips();
            InteractManager.instance.UpdateKeyTips();
        }
    }

    /// <summary>
    /// Counting runs only while the build is placed, not already ready, and holding an egg. For
    /// example, with timeToIncubate 30 the ready state is reached on the first frame after 30
    /// seconds of accumulated deltaTime.
    /// </summary>
    private void Update()
    {
        if (!gardenItem.objectPlaced)
            return;
        if (canTakeAnimal)
            return;
        if (eggInPlace == null)
            return;
        _timeToWork -= Time.deltaTime;
        // Once this triggers, canTakeAnimal blocks further ticks, so the ready effects play a
        // single time per egg.
        if (_timeToWork <= 0.0)
        {
            canTakeAnimal = true;
            readyGO.SetActive(true);
            workAnim.Play("Build_Work");
            sfx_Filled.Play();
            UpdateKeyTips();
        }
    }

    /// <summary>
    /// The remaining time is always saved. The egg ID key is deleted when the incubator is empty,
    /// so LoadData can treat the key's presence as meaning an egg is inside.
    /// </summary>
    public void SaveData()
    {
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Incubator_TimeToWork",
            _timeToWork);
        if (eggInPlace != null)
            gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Incubator_itemID",
                eggInPlace.itemID);
        else
            gardenItem.es3File.DeleteKey(
                gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Incubator_itemID");
    }

    public void LoadData()
    {
        _timeToWork = gardenItem.es3File.Load<float>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID +
            "build_Incubator_TimeToWork");
        // A saved time at or below zero with an egg key present restores the ready state at once,
        // showing readyGO without the sound or animation that Update plays.
        if (_timeToWork <= 0.0 && gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID +
                "build_Incubator_itemID"))
        {
            canTakeAnimal = true;
            readyGO.SetActive(true);
        }

        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID +
                "build_Incubator_itemID"))
        {
            // The saved itemID is used directly as an index into ItemList.instance.itemList to get
            // the egg's ItemInfo.
            int index =
                gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID + "build_Incubator_itemID");
            eggInPlace = ItemList.instance.itemList[index];
            eggModel.gameObject.SetActive(true);
            eggModel.material = eggInPlace.eggMaterial;
        }
    }

    /// <summary>
    /// Picks the hint by checking, in order: an empty hand with an empty incubator, a held non-egg
    /// item, a held egg, a ready animal, and finally an egg still incubating, which clears the
    /// hint.
    /// </summary>
    public void UpdateKeyTips()
    {
        ItemInfo itemInfo = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (itemInfo == null && !canTakeAnimal && eggInPlace == null)
        {
            // In all three placing cases, the item name shown is the entry at index 25 of the item
            // list, whichever item is actually held.
            var translationIfNull1 = LocalizationManager.GetTranslation_TermIfNull("Actions/Need item in hand:", "Need item in hand:");
            string translationIfNull2 = LocalizationManager.GetTranslation_TermIfNull("Items/" + ItemList.instance.itemList[25].itemName,
                ItemList.instance.itemList[25].itemName);
            interactable.interactHint = translationIfNull1 + " " + translationIfNull2;
        }
        else if (itemInfo != null && itemInfo.eggAnimalGO == null && !canTakeAnimal && eggInPlace == null)
        {
            var translationIfNull3 = LocalizationManager.GetTranslation_TermIfNull("Actions/Need item in hand:", "Need item in hand:");
            string translationIfNull4 = LocalizationManager.GetTranslation_TermIfNull("Items/" + ItemList.instance.itemList[25].itemName,
                ItemList.instance.itemList[25].itemName);
            interactable.interactHint = translationIfNull3 + " " + translationIfNull4;
        }
        else if (itemInfo != null && itemInfo.eggAnimalGO != null && !canTakeAnimal && eggInPlace == null)
        {
            var translationIfNull5 = LocalizationManager.GetTranslation_TermIfNull("Actions/Place", "Place");
            string translationIfNull6 = LocalizationManager.GetTranslation_TermIfNull("Items/" + ItemList.instance.itemList[25].itemName,
                ItemList.instance.itemList[25].itemName);
            interactable.interactHint = translationIfNull5 + " " + translationIfNull6;
        }
        else if (canTakeAnimal)
        {
            string translationIfNull7 = LocalizationManager.GetTranslation_TermIfNull("Actions/Hatch", "Hatch");
            interactable.interactHint = translationIfNull7;
        }
        else if (!canTakeAnimal && eggInPlace != null)
        {
            interactable.interactHint = "";
        }
    }
}
