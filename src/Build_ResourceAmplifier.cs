/*
 * Holds water capsules that speed up prop spawning on one island. While it has water and is
 * registered with that island's generator, the generator's timeToSpawnPropMult is 0.5; it goes
 * back to 1 when the water runs out, is withdrawn, or another amplifier takes over. Water comes in
 * by hand through TryEnterWater and its split-menu callbacks, or from a nearby supplier chest
 * every five seconds while active, and UseWater drains it one unit at a time. The generator's
 * single resourceAmplifier field holds the one registered amplifier per island. The state is saved
 * and restored per build ID through the garden item's ES3 file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Build_ResourceAmplifier : MonoBehaviour
{
    /// <summary>
    /// Item ID of the water capsule. It is used both to match the held item and to index
    /// ItemList.instance.itemList for the ItemInfo passed to inventory calls.
    /// </summary>
    private const int WATER_CAPSULE_ID = 140;

    /// <summary>
    /// True while this amplifier holds the island's spawn boost. It drives the wobble animation and
    /// the supplier polling in Update, and LoadData uses it to decide whether to restore anything.
    /// </summary>
    public bool amplifierActive;

    /// <summary>
    /// Index into SaveDataGarden.instance.IPG_List for the island whose generator this amplifier
    /// affects; -1 means not yet assigned, which SetBiome resolves.
    /// </summary>
    public int biomeIndex;
    [Space]
    public int currQuantity;

    public float radiusToPickWater = 4;

    public DoSimpleTween doSimpleTween;
    public Transform wobbleTrans;
    public AnimationCurve workingCurve;

    public GardenItem gardenItem;
    public Interactable interactable;
    public GameObject[] watersGO;

    public AudioSource sfx_Water;
    public ParticleSystem waterParticles;

    public Build_RangeConfig build_RangeConfig;

    /// <summary>
    /// Countdown in seconds to the next supplier scan. It starts at 0, so the first scan runs on
    /// the first active frame.
    /// </summary>
    private float timeToSearchWater;

    private void Start()
    {

    }

    private void Update()
    {
        // An inactive amplifier cancels its tween and restores its scale every frame, so the
        // wobble stops as soon as the boost is lost.
        if (amplifierActive == false)
        {
            ResetWorkingAnim();
            return;
        }

        DoWorkingAnim();

        timeToSearchWater -= Time.deltaTime;
        if (timeToSearchWater <= 0)
        {
            // The timer is reset before scanning, so the scan runs at most once every five seconds
            // of active time. The countdown pauses while the amplifier is inactive, because Update
            // returns early.
            timeToSearchWater = 5;
            CheckForWater();
        }
    }

    private void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }

    private void DoWorkingAnim()
    {
        // The tween loops forever, so starting one only when none is running keeps Update from
        // stacking a new tween each frame.
        if (LeanTween.isTweening(wobbleTrans.gameObject))
        {
            return;
        }

        // Ping-pongs the scale to (0.9, 1.1, 0.9) along workingCurve. Each half-cycle lasts 0.65 s
        // times a random factor in [0.85, 1.15], about 0.55 to 0.75 s.
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 0.65f * Random.Range(0.85f, 1.15f)).setLoopPingPong().setEase(workingCurve);
    }

    public void SetBiome()
    {
        // Assigns the current island only once; an index already set, including one restored by
        // LoadData, is kept.
        if (biomeIndex == -1)
        {
            biomeIndex = IslandsManager.instance.currIsleIndex;
        }
    }

    /// <summary>
    /// Pulls water from at most one supplier per scan. The sphere of radius 15 on the Build layer
    /// only gathers candidates; a supplier qualifies when this amplifier lies inside that
    /// supplier's own radiusToPicItems. It takes all but one capsule, capped at ten. A chest with
    /// 20 is capped to 11 and gives 10, a chest with 5 gives 4, and a chest with 1 gives nothing.
    /// </summary>
    private void CheckForWater()
    {
        Collider[] colls = Physics.OverlapSphere(transform.position, 15, LayerMask.GetMask("Build"));
        foreach (Collider col in colls)
        {
            Build_Supplier build_Supplier = col.GetComponent<Build_Supplier>();
            if (build_Supplier != null)
            {
                if (Vector3.Distance(transform.position, build_Supplier.transform.position) < build_Supplier.radiusToPicItems)
                {
                    int itemQuantity = build_Supplier.chest.TryGetQuantityFromItem(WATER_CAPSULE_ID);
                    if (itemQuantity > 1)
                    {
                        if (itemQuantity > 11)
                        {
                            itemQuantity = 11;
                        }

                        // currQuantity grows by the value RemoveItemFromChest returns, not by the
                        // requested itemQuantity - 1.
                        int removedAmount = build_Supplier.chest.RemoveItemFromChest(WATER_CAPSULE_ID, itemQuantity - 1);
                        currQuantity += removedAmount;
                        build_Supplier.ItemSupplied();
                        // Stops after the first supplier that gave water, so the remaining
                        // suppliers in colls wait for the next scan.
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Consumes one capsule. When the count reaches zero, the island's boost is removed and the
    /// water visuals and sound stop.
    /// </summary>
    public void UseWater()
    {
        currQuantity--;
        if (currQuantity <= 0)
        {
            ResetResourceAmplifierEffect();
            UpdateSFXEffects(false);
        }
    }

    /// <summary>
    /// Handles the player's interaction. Holding capsules adds them; holding anything else
    /// withdraws stored water. With Quick Stack held, or when only one capsule is on the giving
    /// side, the whole stack moves at once. Otherwise the split menu opens, and the matching
    /// *_FromSplit_WaterCapsule callback does the transfer on accept. An empty hotbar slot, an
    /// empty item, or nothing to withdraw plays the cancel sound.
    /// </summary>
    public void TryEnterWater()
    {
        // Nothing happens until the build has been placed.
        if (gardenItem.objectPlaced == false)
        {
            return;
        }

        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
            return;
        }

        ItemInfo selecteditem = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (selecteditem != null)
        {
            if (selecteditem.itemID == WATER_CAPSULE_ID)
            {
                ItemInfo itemToRemove = ItemList.instance.itemList[WATER_CAPSULE_ID];

                if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || InventoryManager.instance.itemsInInv[selecteditem.itemID] == 1)
                {

                    // Both branches move every capsule the player holds into the amplifier: the
                    // first assigns the count, the second adds to what is already stored.
                    if (currQuantity == 0)
                    {
                        currQuantity = InventoryManager.instance.itemsInInv[selecteditem.itemID];
                        InventoryManager.instance.RemoveItemFromInv(itemToRemove, currQuantity, true);
                    }
                    else
                    {
                        int itemQuantity = InventoryManager.instance.itemsInInv[selecteditem.itemID];
                        currQuantity += itemQuantity;
                        InventoryManager.instance.RemoveItemFromInv(itemToRemove, itemQuantity, true);
                    }

                    AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
                    doSimpleTween.Tween();
                    UpdateKeyTips();
                    // Registers this amplifier with the island only after the water is in; this
                    // may send another amplifier's water back to the player.
                    SetupResourceAmplifierEffect();
                }
                else
                {
                    UI_SplittingMenu.instance.ToggleMenu(true, true);
                    UI_SplittingMenu.instance.SetupSlider(itemToRemove.itemIcon, InventoryManager.instance.itemsInInv[itemToRemove.itemID]);
                    // The transfer happens only in the accept callback, so currQuantity is
                    // unchanged when this branch returns.
                    UI_SplittingMenu.instance.onAcceptEvent.AddListener(AddQuantityFromSplit_WaterCapsule);

                    AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                    UI_Tooltip_Item.instance.ToggleState(false);
                }
            }
            else
            {
                if (currQuantity >= 1)
                {
                    ItemInfo itemRef = ItemList.instance.itemList[WATER_CAPSULE_ID];

                    if (CharacterInput.instance.GetKeyState_Pressed("Quick Stack") || currQuantity == 1)
                    {
                        // Returns the whole store to the inventory and equips the capsules, then
                        // clears the boost.
                        InventoryManager.instance.AddItemToInv(itemRef, currQuantity, true);
                        InventoryManager.instance.EquipItemFromScript(itemRef);
                        currQuantity = 0;

                        AudioManager2.instance.PlaySound("Build_Hit");
                        doSimpleTween.Tween();
                        UpdateSFXEffects(false);
                        UpdateKeyTips();
                        ResetResourceAmplifierEffect();
                    }
                    else
                    {
                        UI_SplittingMenu.instance.ToggleMenu(true, true);
                        UI_SplittingMenu.instance.SetupSlider(itemRef.itemIcon, currQuantity);
                        UI_SplittingMenu.instance.onAcceptEvent.AddListener(RemoveQuantityFromSplit_WaterCapsule);

                        AudioManager2.instance.PlaySound("Inv_ChangeCategory");
                        UI_Tooltip_Item.instance.ToggleState(false);
                    }
                }
                else
                {
                    AudioManager2.instance.PlaySound("Cancel");
                    doSimpleTween.Tween();
                }
            }

            // Runs after every held-item branch. In the split-menu branches it reflects the count
            // before the player accepts, and the callbacks update the effects again.
            UpdateSFXEffects(currQuantity >= 1);
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
        }
    }

    /// <summary>
    /// Accept callback for adding through the split menu. GetStackQuantity gives the slider's
    /// chosen amount, which moves from the inventory into the amplifier; the boost is then set up
    /// as in the quick path.
    /// </summary>
    private void AddQuantityFromSplit_WaterCapsule()
    {
        ItemInfo itemToRemove = ItemList.instance.itemList[WATER_CAPSULE_ID];

        if (currQuantity == 0)
        {
            currQuantity = UI_SplittingMenu.instance.GetStackQuantity();
            InventoryManager.instance.RemoveItemFromInv(itemToRemove, currQuantity, true);
        }
        else
        {
            int itemQuantity = UI_SplittingMenu.instance.GetStackQuantity();
            currQuantity += itemQuantity;
            InventoryManager.instance.RemoveItemFromInv(itemToRemove, itemQuantity, true);
        }

        AudioManager2.instance.PlaySound("Build_CropPlot_ApplyWater");
        doSimpleTween.Tween();
        UpdateKeyTips();
        UpdateSFXEffects(currQuantity >= 1);
        SetupResourceAmplifierEffect();
    }

    /// <summary>
    /// Accept callback for withdrawing: the chosen amount goes to the inventory and is subtracted.
    /// For example, 7 stored and 3 chosen leaves 4 and keeps the boost, while choosing all 7 leaves
    /// 0 and removes it.
    /// </summary>
    private void RemoveQuantityFromSplit_WaterCapsule()
    {
        ItemInfo itemRef = ItemList.instance.itemList[WATER_CAPSULE_ID];

        InventoryManager.instance.AddItemToInv(itemRef, UI_SplittingMenu.instance.GetStackQuantity(), true);
        InventoryManager.instance.EquipItemFromScript(itemRef);
        currQuantity -= UI_SplittingMenu.instance.GetStackQuantity();

        AudioManager2.instance.PlaySound("Build_Hit");
        doSimpleTween.Tween();
        if (currQuantity >= 1)
        {
            UpdateSFXEffects(true);
        }
        else
        {
            // Clamps to zero before removing the boost, so a non-positive count is stored as
            // exactly 0.
            currQuantity = 0;
            UpdateSFXEffects(false);
            ResetResourceAmplifierEffect();
        }
        UpdateKeyTips();
    }

    /// <summary>
    /// true starts the water sound and particles and shows every watersGO object; false stops and
    /// hides them all.
    /// </summary>
    public void UpdateSFXEffects(bool _state)
    {
        if (_state)
        {
            sfx_Water.Play();
            waterParticles.Play();
        }
        else
        {
            sfx_Water.Stop();
            waterParticles.Stop();
        }

        for (int i = 0; i < watersGO.Length; i++)
        {
            watersGO[i].SetActive(_state);
        }
    }

    /// <summary>
    /// biomeIndex is written every time, but the count and active flag are written only when water
    /// is stored. With no water the active key is deleted, so LoadData falls back to false and
    /// skips reading the count.
    /// </summary>
    public void SaveData()
    {
        gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_biomeIndex", biomeIndex);

        if (currQuantity >= 1)
        {
            gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_currQuantity", currQuantity);
            gardenItem.es3File.Save(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_amplifierActive", amplifierActive);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_amplifierActive");
        }
    }

    /// <summary>
    /// Restores state only for an amplifier saved as active. It re-registers with the saved island
    /// and re-applies the 0.5 multiplier directly, without SetupResourceAmplifierEffect, so no
    /// other amplifier is evicted.
    /// </summary>
    public void LoadData()
    {
        amplifierActive = gardenItem.es3File.Load<bool>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_amplifierActive", false);
        if (amplifierActive)
        {
            biomeIndex = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_biomeIndex");
            currQuantity = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_ResourceAmplifier_currQuantity");

            SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.resourceAmplifier = this;
            SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.timeToSpawnPropMult = 0.5f;

            UpdateSFXEffects(true);
        }
    }

    /// <summary>
    /// Shows this build's panel and sets the interaction hint from the held item. The hint is Place
    /// when holding capsules with none stored, Add when holding capsules with some stored, Remove
    /// when holding something else with water stored, and empty otherwise.
    /// </summary>
    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_ResourceAmplifier(gardenItem, this);

        if (InventoryManager.instance.selectedHotbarSlot == null)
        {
            interactable.interactHint = "";
            return;
        }

        ItemInfo selecteditem = InventoryManager.instance.selectedHotbarSlot.itemInfo;
        if (selecteditem != null)
        {
            if (selecteditem.itemID == WATER_CAPSULE_ID)
            {
                if (currQuantity == 0)
                {
                    string hintPlace = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Place", "Place");
                    string hintItem = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + selecteditem.itemName, selecteditem.itemName);
                    interactable.interactHint = hintPlace + " " + hintItem;
                }
                else
                {
                    ItemInfo itemToRemove = ItemList.instance.itemList[WATER_CAPSULE_ID];
                    string hintAdd = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Add", "Add");
                    string hintItem = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + itemToRemove.itemName, itemToRemove.itemName);
                    interactable.interactHint = hintAdd + " " + hintItem;
                }
            }
            else
            {
                if (currQuantity >= 1)
                {
                    ItemInfo itemToRemove = ItemList.instance.itemList[WATER_CAPSULE_ID];
                    string hintRemove = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Remove", "Remove");
                    string hintItem = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + itemToRemove.itemName, itemToRemove.itemName);
                    interactable.interactHint = hintRemove + " " + hintItem;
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

    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_CapacityNoLimit();
    }

    /// <summary>
    /// When the build breaks, stored water goes to the player's inventory. The island boost is
    /// cleared only if this amplifier is the registered one, so breaking an evicted amplifier
    /// leaves the current one working.
    /// </summary>
    public void DropItemsFromBreak()
    {
        if (currQuantity >= 1)
        {
            ItemInfo itemRef = ItemList.instance.itemList[WATER_CAPSULE_ID];
            InventoryManager.instance.AddItemToInv(itemRef, currQuantity, true);
        }

        if (SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.resourceAmplifier == this)
        {
            ResetResourceAmplifierEffect();
        }
    }

    private void SetupResourceAmplifierEffect()
    {
        // Already registered, so there is nothing to change.
        if (SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.resourceAmplifier == this)
        {
            return;
        }
        if (SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.resourceAmplifier != null)
        {
            // The previous amplifier is reset while it is still the registered one, because
            // ResetFromAnotherAmplifier reads the registration to find whose water to return.
            // Doing this after the assignment below would empty this amplifier instead.
            SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.resourceAmplifier.ResetFromAnotherAmplifier();
        }

        amplifierActive = true;
        SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.resourceAmplifier = this;
        // ResetResourceAmplifierEffect puts this multiplier back to 1.
        SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.timeToSpawnPropMult = 0.5f;
    }

    /// <summary>
    /// Clears the island's registration and multiplier unconditionally, whichever amplifier is
    /// registered.
    /// </summary>
    private void ResetResourceAmplifierEffect()
    {
        amplifierActive = false;
        SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.resourceAmplifier = null;
        SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.timeToSpawnPropMult = 1f;
    }

    /// <summary>
    /// Called on the evicted amplifier. The registered amplifier, which is itself at the call in
    /// SetupResourceAmplifierEffect, is deactivated, its whole count goes back to the player's
    /// inventory, and its effects are turned off. The caller then overwrites the generator's
    /// registration and multiplier.
    /// </summary>
    public void ResetFromAnotherAmplifier()
    {
        Build_ResourceAmplifier resourceAmplifier = SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.resourceAmplifier;
        resourceAmplifier.amplifierActive = false;

        ItemInfo itemRef = ItemList.instance.itemList[WATER_CAPSULE_ID];
        InventoryManager.instance.AddItemToInv(itemRef, resourceAmplifier.currQuantity, true);

        resourceAmplifier.currQuantity = 0;
        resourceAmplifier.UpdateSFXEffects(false);
    }
}
