/*
 * Tracks active status effects as StatusTimer objects under statusTimerParent, plus a power total
 * per effect in effectsPowerList. AddEffect either creates a timer and adds the item's power, or
 * extends the timer already made for the same ItemInfo. Timers end through RemoveEffect, which
 * subtracts that power again. Other code reads an effect's strength with the GetEffectState
 * methods. LoadStatusEffects rebuilds timers from saved item IDs and remaining durations.
 */
using System.Collections.Generic;
using Extensions;
using UnityEngine;

public class StatusManager : MonoBehaviour
{
    public static StatusManager instance;

    /// <summary>
    /// Written only through ToggleCurrEffect, e.g. from StatusInfo events.
    /// </summary>
    public bool[] currEffectsList;

    /// <summary>
    /// Summed power per effect index; power from several different items for one effect adds up.
    /// </summary>
    public float[] effectsPowerList;

    public Transform statusTimerParent;
    public StatusTimer statusTimerPrefab;

    public StatusInfo[] statusList;

    public List<StatusTimer> currStatusTimerList;

    /// <summary>
    /// Number of potion timers at which the overload achievement is unlocked.
    /// </summary>
    public int maxPotionEffects = 7;

    // Effect indices the int-indexed callers leave free (0, 1, 4, 5, 7-10, 12-14 are taken).
    public enum StatusType { Magnets = 2, CashCash = 3 }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        
    }

    public void AddEffect(int _index, ItemInfo _itemInfo, bool _byPlayer = true)
    {
        // -1 marks an item with no effect.
        if (_index == -1) return;

        // Cant add this effect because is max
        if (EffectDurationExceeded(_itemInfo.duration, _index)) return;

        StatusTimer statusTimer = null;
        for (int i = 0; i < currStatusTimerList.Count; i++)
        {
            // Matched by ItemInfo reference, so a different item for the same effect gets its own
            // timer and adds its own power.
            if (currStatusTimerList[i].itemInfo == _itemInfo)
            {
                statusTimer = currStatusTimerList[i];
                break;
            }
        }

        float newTime = 0;
        
        if (UpgradesData.instance.GetUpgrade_Bool(14))
        {
            // Upgrade 14 adds half the base duration per level; e.g. duration 60 at level 2 adds
            // 60, giving 120 s.
            newTime += (_itemInfo.duration * 0.5f) * UpgradesData.instance.GetUpgrade_Int(14);
        }

        // Create New status Timer
        if (statusTimer == null)
        {
            StatusTimer newStatusTimer = Instantiate(statusTimerPrefab, statusTimerParent);
            // Power is added only when a new timer is made; refreshing an existing one changes
            // only its time. RemoveEffect subtracts at itemInfo.effectID, so the total returns to
            // its earlier value only when _index equals that ID.
            newStatusTimer.SetupInfo(statusList[_index], _itemInfo, _itemInfo.itemIcon, _itemInfo.duration + newTime);
        
            // New power of the potion
            effectsPowerList[_index] += _itemInfo.power;
        
            // Add timer to list   
            currStatusTimerList.Add(newStatusTimer);
        }
        // Update status timer
        else
        {
            // The item's resetDurationUponEat decides whether the remaining time is raised or
            // added to.
            statusTimer.AddTimeToDestroy(_itemInfo.resetDurationUponEat, _itemInfo.duration + newTime);
        }

        if (_itemInfo.isPotion)
        {
            SteamIntegration.instance.UnlockAchievement("First Sip", 22);
        }

        // Counts potion timers among the children; the timer instantiated above is already a
        // child, so it is included.
        int effetsCount = 0;
        for (int i = 0; i < statusTimerParent.childCount; i++)
        {
            StatusTimer potionEffect = statusTimerParent.GetChild(i).GetComponent<StatusTimer>();
            if (potionEffect != null)
            {
                if (potionEffect.itemInfo.isPotion)
                {
                    effetsCount++;
                }
            }
        }
        if (effetsCount >= maxPotionEffects)
        {
            SteamIntegration.instance.UnlockAchievement("Effects Overload", 23);
        }

        int fruitCount = 0;
        for (int i = 0; i < statusTimerParent.childCount; i++)
        {
            StatusTimer item = statusTimerParent.GetChild(i).GetComponent<StatusTimer>();
            if (item != null)
            {
                // Timers whose item ID is one of these three IDs are counted; three or more such
                // timers unlock the achievement.
                if (item.itemInfo.itemID == 246 || item.itemInfo.itemID == 244 || item.itemInfo.itemID == 243)
                {
                    fruitCount++;
                }
            }
        }
        Debug.Log(fruitCount);
        if (fruitCount >= 3)
        {
            SteamIntegration.instance.UnlockAchievement("My diet", 65);
        }
    }

    public void RemoveEffect(StatusTimer _statusTimer)
    {
        effectsPowerList[_statusTimer.itemInfo.effectID] -= _statusTimer.itemInfo.power;

        // Clamping at zero keeps the total from going below zero through float rounding; the
        // timer's GameObject is not destroyed here, since StatusTimer destroys itself.
        if (effectsPowerList[_statusTimer.itemInfo.effectID] <= 0)
        {
            effectsPowerList[_statusTimer.itemInfo.effectID] = 0;
        }

        currStatusTimerList.Remove(_statusTimer);
    }

    public void ToggleCurrEffect(int _index, bool _state)
    {
        currEffectsList[_index] = _state;
    }

    public bool GetEffectState_Bool(int _index)
    {
        if (effectsPowerList[_index] > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public float GetEffectState_Float(int _index)
    {
        return effectsPowerList[_index];
    }

    public int GetEffectState_Int(int _index)
    {
        // Mathf.RoundToInt rounds halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
        return Mathf.RoundToInt(effectsPowerList[_index]);
    }

    public void RemoveAllEffects()
    {
        for (int i = 0; i < currStatusTimerList.Count; i++)
        {
            // Same subtraction and clamp as RemoveEffect, but the list is cleared after the loop
            // rather than inside it, so indices do not shift; no off event is invoked here.
            StatusTimer s = currStatusTimerList[i];
            effectsPowerList[s.itemInfo.effectID] -= s.itemInfo.power;

            // Remove effects
            if (effectsPowerList[s.itemInfo.effectID] <= 0)
            {
                effectsPowerList[s.itemInfo.effectID] = 0;
            }

            // Destroy effect
            Destroy(s.gameObject);
        }

        // Clear timers list
        currStatusTimerList.Clear();
    }

    public bool EffectDurationExceeded(float duration, int _index)
    {
        // Search first if in the current timers there is the same effect
        for (int i = 0; i < currStatusTimerList.Count; i++)
        {
            // Only timers with the same status index count. One with more than 3570 s left blocks
            // the new effect, so additive refreshes can still reach the 3600 s cap in
            // AddTimeToDestroy.
            if (currStatusTimerList[i].statusInfo.statusIndex == _index)
            {
                // Then if exceeded the maximum duration
                if (currStatusTimerList[i].timeToDestroy > 59.5f * 60)   // Maximun is 59m 30s
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void LoadStatusEffects(int[] _statusEffectsIndexList, float[] _statusEffectsDurationList)
    {
        for (int i = 0; i < _statusEffectsIndexList.Length; i++)
        {
            // The two arrays are parallel: entry i is an index into ItemList.itemList and that
            // timer's remaining seconds. Durations are used as saved, with no upgrade bonus or
            // limit check, and power goes to itemInfo.effectID.
            ItemInfo itemInfo = ItemList.instance.itemList[_statusEffectsIndexList[i]];
            
            // Create New status Timer
            StatusTimer newStatusTimer = Instantiate(statusTimerPrefab, statusTimerParent);
            newStatusTimer.SetupInfo(statusList[itemInfo.effectID], itemInfo, itemInfo.itemIcon, _statusEffectsDurationList[i]);
        
            // New power of the potion
            effectsPowerList[itemInfo.effectID] += itemInfo.power;
        
            // Add timer to list   
            currStatusTimerList.Add(newStatusTimer);
        }
    }
}
