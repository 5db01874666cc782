/*
 * Crafts one selected item at a time. Starting a fuse checks that the inventory covers every
 * material entry, removes the materials and starts a countdown from the item's craft time. Update
 * runs the countdown with a wobble animation, then delivers quantityWhenCrafted to the inventory
 * or as a world prefab depending on an upgrade, and frees the machine. A non-null itemFusing marks
 * a fuse in progress, and the save keys exist only while it is set.
 */
using I2.Loc;
using MyPooler;
using UnityEngine;

public class Build_Fuser : MonoBehaviour
{
    /// <summary>
    /// Remaining seconds of the current fuse; timeOfFuse holds the full duration.
    /// </summary>
    public float _timeOfFuse;
    public float timeOfFuse;
    /// <summary>
    /// Recipe chosen for the next fuse; itemFusing is the one in progress, and null means idle.
    /// </summary>
    public ItemInfo itemSelectedToFuse;
    public ItemInfo itemFusing;
    public GameObject itemIconGO;
    public GardenItem gardenItem;
    public DoSimpleTween doSimpleTween;
    public Transform wobbleTrans;
    public AnimationCurve workingCurve;
    public Interactable interactable;
    public Build_ClickerReceiver clickerReceiver;

    public void TryFuseItems()
    {
        // Counts how many material entries the inventory meets. For example, a three-entry recipe
        // with two met gives 2 < 3, so the cancel sound plays instead; a fuse already running also
        // cancels.
        if(!gardenItem.objectPlaced || itemSelectedToFuse == null) {return;}
        
        // Check if we can cook and take out ingredients. If so we also need to enable all the stuff like particles and stuff.
        int cookingMaterialsRemaining = 0;
        for (int i = 0; i < itemSelectedToFuse.itemMaterialList.Length; i++)
        {
            ItemInfo matInfo = itemSelectedToFuse.itemMaterialList[i].itemInfo;
            if(InventoryManager.instance.itemsInInv[matInfo.itemID] >= itemSelectedToFuse.itemMaterialList[i].quantityNeeded) {cookingMaterialsRemaining++;}
        }
        // Tween
        doSimpleTween.Tween();
        if(itemFusing == null && cookingMaterialsRemaining >= itemSelectedToFuse.itemMaterialList.Length)
        {
            itemFusing = itemSelectedToFuse;
            // SFX
            AudioManager2.instance.PlaySound("Build_OpenMenu_CreditShop");
            MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, Quaternion.identity);
            itemIconGO.SetActive(true);
            // SetItemToFuse removes the materials and sets the timer.
            SetItemToFuse(itemFusing);
            UI_BuildsMaterialsExtraManager.instance.ResetExtraMaterials();
            // The clicker stays blocked until the fuse finishes in Update.
            clickerReceiver.canClick = false;
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
        }
    }
    public void TryFuseFromClicker()
    {
        // Same check and start as TryFuseItems, without the placement check, sounds or particles,
        // and silent on failure. The material panel is reset only when this machine is being
        // interacted with.
        if(itemSelectedToFuse == null) {return;}
        // Check if we can cook and take out ingredients. If so we also need to enable all the stuff like particles and stuff.
        int cookingMaterialsRemaining = 0;
        for (int i = 0; i < itemSelectedToFuse.itemMaterialList.Length; i++)
        {
            ItemInfo matInfo = itemSelectedToFuse.itemMaterialList[i].itemInfo;
            if(InventoryManager.instance.itemsInInv[matInfo.itemID] >= itemSelectedToFuse.itemMaterialList[i].quantityNeeded) {cookingMaterialsRemaining++;}
        }
        // Tween
        doSimpleTween.Tween();
        if(itemFusing == null && cookingMaterialsRemaining >= itemSelectedToFuse.itemMaterialList.Length)
        {
            itemFusing = itemSelectedToFuse;

            itemIconGO.SetActive(true);
            SetItemToFuse(itemFusing);
            if(InteractManager.instance.interactable == interactable) 
            {
                UI_BuildsMaterialsExtraManager.instance.ResetExtraMaterials();
            }
            clickerReceiver.canClick = false;
        }
    }
    
    public void SetItemToFuse(ItemInfo _itemInfo, bool _fromLoad = false)
    {
        itemFusing = _itemInfo;
        // The timer starts from secondsToCraft; with _fromLoad set, materials are not removed and
        // key tips are not refreshed.
        timeOfFuse = _itemInfo.secondsToCraft;
        _timeOfFuse = timeOfFuse;
        if(!_fromLoad)
        {
            UpdateKeyTips();
            for (int i = 0; i < itemFusing.itemMaterialList.Length; i++)
            {
                InventoryManager.instance.RemoveItemFromInv(itemFusing.itemMaterialList[i].itemInfo, itemFusing.itemMaterialList[i].quantityNeeded, true);
            }
            InteractManager.instance.UpdateKeyTips();
        }
    }

    private void Update()
    {
        // Idle frames cancel the wobble and restore the scale.
        if(itemFusing == null) {ResetWorkingAnim(); return;}
        DoWorkingAnim();

        _timeOfFuse -= Time.deltaTime;
        if(_timeOfFuse <= 0)
        {
            _timeOfFuse = timeOfFuse;
            int quantityOfItem = itemFusing.quantityWhenCrafted;
            // With this upgrade the output goes straight to the inventory; otherwise it is spawned
            // at the machine.
            if(UpgradesData.instance.GetUpgrade_Bool(UpgradesData.UpgradeID.BIG_BuildPortableStackExceptStorage))
            {
                InventoryManager.instance.AddItemToInv(itemFusing, quantityOfItem, true);
            }
            else
            {
                ItemList.instance.SpawnItemPrefab(itemFusing, transform.position, quantityOfItem);
            }
            // Sfx
            AudioManager2.instance.PlaySound_Local("Build_FinishCraft", transform.position, 1, 25);
            // Anim
            doSimpleTween.Tween();

            // Adds crafted units, not fuse runs.
            CraftManager.instance.craftedTimesList[itemFusing.itemID] += quantityOfItem;

            itemFusing = null;

            clickerReceiver.canClick = true;
            if (InteractManager.instance.interactable == interactable)
            {
                UpdateKeyTips();
            }
            itemIconGO.SetActive(false);
            UI_ExtraBuildsPanelsManager.instance.ToggleOff_Research(gardenItem);
        }
    }

    void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }
    void DoWorkingAnim()
    {
        // Starts the looping squash only if none is running, so calling this every frame starts it
        // once. Its duration is 0.65 s scaled by 0.85–1.15, about 0.55–0.75 s.
        if (LeanTween.isTweening(wobbleTrans.gameObject)) return;

        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 0.65f * Random.Range(0.85f, 1.15f)).setLoopPingPong().setEase(workingCurve);
    }
    public void ReturnItemsToPlayer()
    {
        // Refunds the full material list of the running fuse regardless of progress; when idle,
        // nothing happens.
        if(itemFusing == null) {return;}
        // Return items to player
        for (int i = 0; i < itemFusing.itemMaterialList.Length; i++)
        {
            ItemInfo.ItemMaterial itemMat = itemFusing.itemMaterialList[i];
            InventoryManager.instance.AddItemToInv(itemMat.itemInfo, itemMat.quantityNeeded, true);
        }
    }

    #region SAVE / LOAD
    public void SaveData()
    {
        // Keys are deleted when idle, so the KeyExists check in LoadData restores a fuse only if
        // one was running.
        if(itemFusing != null)
        {
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Fuser_CurrItemID", itemFusing.itemID);
            gardenItem.es3File.Save<float>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Fuser_timeOfFuse", _timeOfFuse);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Fuser_CurrItemID");
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Fuser_timeOfFuse");
        }
    }
    public void LoadData()
    {
        if(gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Fuser_CurrItemID"))
        {
            int itemID = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Fuser_CurrItemID");
            _timeOfFuse = gardenItem.es3File.Load<float>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_Fuser_timeOfFuse");

            // The fuse is restored directly, so no materials are taken; remaining time comes from
            // the save and full duration from the item.
            itemFusing = ItemList.instance.itemList[itemID];
            timeOfFuse = itemFusing.secondsToCraft;

            itemIconGO.SetActive(true);
        }
    }
    #endregion

    // Update UI tips when we interact with the GO. We NEED to call This every time we equip the object
    public void UpdateKeyTips()
    {
        // Acts only when this machine is being interacted with. It shows the progress panel while
        // fusing, or the material panel while idle with a recipe selected. The Fuse hint is set
        // only when idle and every material entry is met; otherwise it is cleared.
        if(InteractManager.instance.interactable == interactable) 
        {
            if(itemFusing != null)
            {
                UI_ExtraBuildsPanelsManager.instance.ToggleOn_Build_Fuser(gardenItem, this);
            }
            if(itemSelectedToFuse != null && itemFusing == null)
            {
                UI_BuildsMaterialsExtraManager.instance.SetupExtraMaterials(itemSelectedToFuse);
            }

            int cookingMaterialsRemaining = 0;
            // itemSelectedToFuse may be null, in which case no hint is shown.
            for (int i = 0; itemSelectedToFuse != null && i < itemSelectedToFuse.itemMaterialList.Length; i++)
            {
                ItemInfo matInfo = itemSelectedToFuse.itemMaterialList[i].itemInfo;
                if(InventoryManager.instance.itemsInInv[matInfo.itemID] >= itemSelectedToFuse.itemMaterialList[i].quantityNeeded) {cookingMaterialsRemaining++;}
            }
            if(itemFusing == null && itemSelectedToFuse != null && cookingMaterialsRemaining >= itemSelectedToFuse.itemMaterialList.Length)
            {
                string fuse = LocalizationManager.GetTranslation_TermIfNull("Actions/Fuse", "Fuse");
                string itemName = LocalizationManager.GetTranslation_TermIfNull("Items/" + itemSelectedToFuse.itemName, itemSelectedToFuse.itemName);
                interactable.interactHint = fuse + " " + itemName;
            }
            else
            {
                interactable.interactHint = "";
            }
        }
    }
    public void HideCraftPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Research(gardenItem);
        UI_BuildsMaterialsExtraManager.instance.ResetExtraMaterials();
    }
}
