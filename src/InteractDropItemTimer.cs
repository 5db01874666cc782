/*
 * Works like the untimed drop-for-cost interaction, but a cooldown that counts down every frame
 * gates it. The cooldown starts at initialTimeToEnableDrop, and each successful drop restarts it
 * at a random value from timeToEnableDrop. While it is above zero, interaction is cancelled and
 * the hint is cleared.
 */
using UnityEngine;
using UnityEngine.Events;

public class InteractDropItemTimer : MonoBehaviour
{
    public UnityEvent onInteractEvent;

    public bool needsItemInInv;
    public ItemInfo itemNeededInInv;
    public int itemNeededQuantity;

    [Space]
    public ItemInfo itemInfo;
    [MinMaxSlider(1,100)]
    public Vector2 quantityToDrop = new Vector2(1,1);
    [MinMaxSlider(1, 300)]
    public Vector2 timeToEnableDrop = new Vector2(60, 180);
    /// <summary>
    /// Seconds left before another drop is allowed; zero or below means ready.
    /// </summary>
    public float _timeToEnableDrop;
    public int initialTimeToEnableDrop = 60;
    public string sfx_Interact;    
    public string interactHint;
    public Interactable interactable;

    private void Start()
    {
        _timeToEnableDrop=initialTimeToEnableDrop;
    }

    private void Update()
    {
        // Stops decrementing once at or below zero, so the value stays near zero instead of
        // drifting further negative.
        if (_timeToEnableDrop > 0)
        {
            _timeToEnableDrop -= Time.deltaTime;
        }
    }

    public void InteractDropItem()
    {
        // The cooldown is checked before the item cost, so nothing is consumed while the drop is
        // unavailable.
        if (_timeToEnableDrop > 0)
        {
            AudioManager2.instance.PlaySound("Creature_Interact_Cancel");
            return;
        }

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

        int quantity = Mathf.RoundToInt(UnityEngine.Random.Range(quantityToDrop.x, quantityToDrop.y));
        ItemList.instance.SpawnItemPrefab(itemInfo, transform.position, quantity);
        AudioManager2.instance.PlaySound(sfx_Interact);
        
        // Random seconds between the slider ends; with the default (60, 180), the next drop is one
        // to three minutes away. It is set before UpdateKeyTips, so the hint is blanked straight
        // away.
        _timeToEnableDrop = UnityEngine.Random.Range(timeToEnableDrop.x, timeToEnableDrop.y);
        onInteractEvent.Invoke();
        UpdateKeyTips();
        InteractManager.instance.UpdateKeyTips();


    }

    public void UpdateKeyTips()
    {
        // While cooling down, the object shows no hint at all, whatever the inventory holds.
        if(_timeToEnableDrop >0)
        {
            interactable.interactHint2 = "";
            return;
        }        

        if (needsItemInInv && InventoryManager.instance.itemsInInv[itemNeededInInv.itemID] < itemNeededQuantity)
        {
            string text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Need item:", "Need item:");
            string itemText = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Items/" + itemNeededInInv.itemName, itemNeededInInv.itemName);
            interactable.interactHint2 = text + " " + itemText + " x" + itemNeededQuantity;
        }
        else
        {
            string text = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/" + interactHint, interactHint);
            interactable.interactHint2 = text;
        }

    }

    public void ACH_MilkACow()
    {        
        SteamIntegration.instance.UnlockAchievement("He Needs Some Milk", 1);        
    }

    public void ACH_TakeEgg()
    {        
        SteamIntegration.instance.UnlockAchievement("Egg", 2);        
    }
}
