/*
 * Turns one unit of inventory item 317 into a spawned holyPrismItem at spawnPoint, and keeps the
 * interaction hint in step with whether that item is held. The conversion can be triggered by
 * player interaction or by an auto-clicker. Both paths share canTransformPrism as a short
 * cooldown: a fuse clears it and an Invoke sets it again 0.2 seconds later, so repeat calls inside
 * that window do nothing.
 */
using UnityEngine;

public class Build_CelestialView : MonoBehaviour
{
    public GardenItem gardenItem;
    public Interactable interactable;
    public DoSimpleTween doSimpleTween;

    public ItemInfo holyPrismItem;
    public Transform spawnPoint;

    /// <summary>
    /// Works only once the build is placed. Without item 317 it plays a cancel sound and the tween.
    /// With the item but during the cooldown, it does nothing at all.
    /// </summary>
    public void TryFuseItems()
    {
        if (!gardenItem.objectPlaced) { return; }

        if (InventoryManager.instance.itemsInInv[317] >= 1)
        {
            if (canTransformPrism)
            {
                var holyMushroom = ItemList.instance.itemList[317]; 
                canTransformPrism = false;
                AudioManager2.instance.PlaySound_Local("Build_CelestialView_Transform", transform.position, 3f, 15f);
                MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", spawnPoint.position, Quaternion.identity);
                ItemList.instance.SpawnItemPrefab(holyPrismItem, spawnPoint.position, 1);
                // The item is removed before both key-tip refreshes, so using the last unit
                // switches the hint to the "Need item:" text.
                InventoryManager.instance.RemoveItemFromInv(holyMushroom, 1, true);
                UpdateKeyTips();
                InteractManager.instance.UpdateKeyTips();
                // Invoke finds the method by its string name, so this must match
                // ResetCanTransformPrism exactly.
                Invoke("ResetCanTransformPrism", 0.2f);
                doSimpleTween.Tween();
                SteamIntegration.instance.UnlockAchievement("Revelation", 84);
            }
        }
        else
        {
            AudioManager2.instance.PlaySound("Cancel");
            doSimpleTween.Tween();
        }
    }
    /// <summary>
    /// Performs the same fuse as TryFuseItems, but skips the placement check and gives no cancel
    /// feedback when the item is missing.
    /// </summary>
    public void TryFuseItemsFromClicker()
    {
        if (InventoryManager.instance.itemsInInv[317] >= 1 && canTransformPrism)
        {
            var holyMushroom = ItemList.instance.itemList[317];
            canTransformPrism = false;
            AudioManager2.instance.PlaySound_Local("Build_CelestialView_Transform", transform.position, 3f, 15f);
            MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", spawnPoint.position, Quaternion.identity);
            ItemList.instance.SpawnItemPrefab(holyPrismItem, spawnPoint.position, 1);
            InventoryManager.instance.RemoveItemFromInv(holyMushroom, 1, true);
            UpdateKeyTips();
            InteractManager.instance.UpdateKeyTips();
            Invoke("ResetCanTransformPrism", 0.2f);
            doSimpleTween.Tween();
            SteamIntegration.instance.UnlockAchievement("Revelation", 84);
        }
    }
    private void ResetCanTransformPrism()
    {
        canTransformPrism = true;
    }

    public void UpdateKeyTips()
    {
        // The hint is joined with a space from two localisation lookups: an action term, then
        // "Items/" plus the item's itemName. With the item held it starts with Convert, otherwise
        // with Need item:.
        if (InventoryManager.instance.itemsInInv[317] >= 1)
        {
            var item = ItemList.instance.itemList[317];
            var str1 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Convert", "Convert");
            var str2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + item.itemName, item.itemName);
            interactable.interactHint = str1 + " " + str2;
        }
        else
        {
            var str1 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Need item:", "Need item:");
            var str2 = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + ItemList.instance.itemList[317].itemName, ItemList.instance.itemList[317].itemName);
            interactable.interactHint = str1 + " " + str2;
        }

    }

    public bool canTransformPrism = true;
}
