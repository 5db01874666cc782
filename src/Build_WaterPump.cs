/*
 * Generates water over time while the building is placed and able to work, and holds it up to a
 * capacity until a player collects it. Update counts down a randomized timer. Each expiry adds 5
 * to 9 units and re-arms the clicker. Once the cap is reached, it stops the spinning part, plays a
 * full sound, halts work and starts a looping wobble. TakeOutItems and TakeOutItemsFromClicker
 * spawn the stored water as a pickup, empty the store and resume work. SaveData and LoadData
 * persist the stored amount under a key built from the garden item's name and build id.
 */
using UnityEngine;
using TMPro;

public class Build_WaterPump : MonoBehaviour
{
    [MinMaxSlider(1f, 180f)]
    public Vector2 timeToPump;
    /// <summary>
    /// Current countdown in seconds, rolled from the x..y range of timeToPump in Start and again
    /// after every pump.
    /// </summary>
    public float _timeToPump;
    public int maxCapacity = 25;
    /// <summary>
    /// Stored water units, clamped to maxCapacity when a pump reaches or passes it.
    /// </summary>
    public int currCapacity;
    public ItemInfo waterInfo;
    public Transform wobbleTrans;
    public Interactable interactable;
    public DoSimpleTween doSimpleTween;
    public rotateCube rotatePart;
    public GardenItem gardenItem;
    public Build_ClickerReceiver clickerReceiver;
    /// <summary>
    /// Update does nothing while this is false; it is cleared when capacity fills and set again by
    /// collecting.
    /// </summary>
    public bool canWork;
    void Start()
    {
        _timeToPump = Random.Range(timeToPump.x, timeToPump.y);
    }
    public void TakeOutItems()
    {
        // With nothing stored, only a cancel sound plays and no state changes.
        if (currCapacity == 0)
        {
            AudioManager2.instance.PlaySound("Cancel");
            return;
        } 
        AudioManager2.instance.PlaySound_Local("Build_WaterPump_TakeItems", transform.position, 1, 5);

        // The pickup carries the whole stored count, e.g. 25 when the pump was full.
        ItemList.instance.SpawnItemPrefab(waterInfo, transform.position, currCapacity);
        rotatePart.enabled = true;
        doSimpleTween.Tween();
        currCapacity = 0;
        canWork = true;
        clickerReceiver.canClick = false;

        // Stops the full-capacity wobble and restores scale, since DoWorkingAnim refuses to start
        // while a tween is still running.
        ResetWorkingAnim();
    }
    public void TakeOutItemsFromClicker()
    {
        AudioManager2.instance.PlaySound_Local("Build_WaterPump_TakeItems", transform.position, 1, 5);

        ItemList.instance.SpawnItemPrefab(waterInfo, transform.position, currCapacity);
        rotatePart.enabled = true;
        doSimpleTween.Tween();
        currCapacity = 0;
        canWork = true;
        clickerReceiver.canClick = false;
    }
    void Update()
    {
        if (!canWork)return;
        if (!gardenItem.objectPlaced) return;

        _timeToPump -= Time.deltaTime;

        if(_timeToPump<=0)
        {
            _timeToPump = Random.Range(timeToPump.x, timeToPump.y);

            // The int overload of Random.Range excludes its upper bound, so each pump adds 5 to 9;
            // e.g. at 20 a roll of 7 gives 27, which is clamped to 25 below.
            currCapacity += Random.Range(5, 10);
            doSimpleTween.Tween();
            clickerReceiver.canClick = true;
            if(currCapacity>=maxCapacity)
            {
                currCapacity = maxCapacity;
                rotatePart.enabled = false;
                AudioManager2.instance.PlaySound_Local("Build_CapacityFull", transform.position, 1, 25);
                canWork = false;
                DoWorkingAnim();
            }
        }
    }
    void ResetWorkingAnim()
    {
        LeanTween.cancel(wobbleTrans.gameObject);
        wobbleTrans.localScale = Vector3.one;
    }
    void DoWorkingAnim()
    {
        // Skips when wobbleTrans already has a tween, so repeated fills do not stack looping
        // animations.
        if (LeanTween.isTweening(wobbleTrans.gameObject)) return;

        // Punch-eased squash to (0.9, 1.1, 0.9), looping, with a period jittered 15% either side
        // of one second.
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.1f, 0.9f), 1f * Random.Range(0.85f, 1.15f)).setLoopClamp().setEase(LeanTweenType.punch);
    }
    public void ReturnItemsToPlayer()
    {
        // Credits the stored amount to the inventory without clearing currCapacity.
        InventoryManager.instance.AddItemToInv(waterInfo, currCapacity);
    }
    public void SaveData()
    {
        // An empty store deletes the key instead of saving 0, so on load the KeyExists check
        // leaves currCapacity as it is.
        if (currCapacity >= 1)
        {
            gardenItem.es3File.Save<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_currCapacity", currCapacity);
        }
        else
        {
            gardenItem.es3File.DeleteKey(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_currCapacity");
        }
    }
    public void LoadData()
    {
        if (gardenItem.es3File.KeyExists(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_currCapacity"))
            currCapacity = gardenItem.es3File.Load<int>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_WaterPump_currCapacity");
        // Any stored water makes the clicker usable; at or above the cap the pump is put back into
        // the same stopped, wobbling state Update would leave it in.
        if (currCapacity >= 1)
        {
            clickerReceiver.canClick = true;
            if (currCapacity >= maxCapacity)
            {
                currCapacity = maxCapacity;
                rotatePart.enabled = false;
                canWork = false;
                DoWorkingAnim();
            }
        }
            
    }
    public void UpdateKeyTips()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOn_WaterPump(gardenItem, this);
        // The Collect hint shows only while water is stored; otherwise the hint is blanked.
        if (currCapacity >= 1)
        {
            string keyWord = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
            interactable.interactHint = keyWord;
        }
        else {
            interactable.interactHint = "";
        }
    }
    public void HideViewPanel()
    {
        UI_ExtraBuildsPanelsManager.instance.ToggleOff_Capacity();
    }
    public void DropItemsFromBreak()
    {
        InventoryManager.instance.AddItemToInv(waterInfo, currCapacity);

    }
}
