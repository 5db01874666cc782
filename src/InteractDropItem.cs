/*
 * Lets the player pay an optional inventory cost for a randomly sized drop of an item, which
 * spawns at this object's position. It then refreshes the prompt on the linked Interactable.
 * TryInteractDropItem checks and pays the cost, spawns the drop, plays the sound and fires the
 * event. UpdateKeyTips rebuilds the hint from the current inventory count, so it switches between
 * the action name and a "need item" message.
 */
using UnityEngine;
using UnityEngine.Events;

public class InteractDropItem : MonoBehaviour
{
    public UnityEvent onInteractEvent;

    public bool needsItemInInv;
    public ItemInfo itemNeededInInv;
    public int itemNeededQuantity;

    [Space]
    public ItemInfo itemInfo;
    [MinMaxSlider(1, 100)]
    public Vector2 quantityToDrop = new Vector2(1, 1);
    public string sfx_Interact;
    public string interactHint;
    public Interactable interactable;

    public void TryInteractDropItem()
    {
        // The inventory count is looked up by item ID; too few items cancels with a sound, and
        // nothing is removed.
        if (needsItemInInv &&
            InventoryManager.instance.itemsInInv[itemNeededInInv.itemID] < itemNeededQuantity)
        {
            AudioManager2.instance.PlaySound("Creature_Interact_Cancel");
            return;
        }

        if (needsItemInInv)
        {
            InventoryManager.instance.RemoveItemFromInv_NoUpdate(itemNeededInInv, itemNeededQuantity);

            InventoryManager.instance.UpdateHotbarName();

        }

        // The float roll is rounded to an int. With (1, 3), a roll of 2.4 gives 2, and 1 and 3
        // come only from the outer half-units, so they are rarer than 2.
        int quantity = Mathf.RoundToInt(UnityEngine.Random.Range(quantityToDrop.x, quantityToDrop.y));
        ItemList.instance.SpawnItemPrefab(itemInfo, transform.position, quantity);
        AudioManager2.instance.PlaySound(sfx_Interact);
        onInteractEvent.Invoke();
        // Runs after the item was removed, so the hint reflects the new count.
        UpdateKeyTips();
        InteractManager.instance.UpdateKeyTips();
    }


    public void UpdateKeyTips()
    {                
        if(needsItemInInv && InventoryManager.instance.itemsInInv[itemNeededInInv.itemID] < itemNeededQuantity)
        {
            string text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Need item:", "Need item:");
            string itemText = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + itemNeededInInv.itemName, itemNeededInInv.itemName);
            interactable.interactHint2 = text + " " + itemText + " x" + itemNeededQuantity;
        }
        else
        {
            string text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/" + interactHint, interactHint);
            interactable.interactHint2 = text ;
        }
        
    }

    public void ACH_MilkACow()
    {
        SteamIntegration.instance.UnlockAchievement("He Needs Some Milk", 1);
    }
}
