/*
 * Fills a collection net over a random delay, then yields random items drawn from weighted pools.
 * Update counts down only while the net is placed and not full; on expiry it either adds the items
 * straight to the inventory and restarts (when upgrade 4 is set) or turns ready, enabling its
 * clicker receiver and a wobble loop. TakeOutItem and TakeOutItemsFromClicker empty a ready net by
 * spawning item prefabs, restarting the timer and disabling the receiver. GetItemInfo makes the
 * weighted pick for each spawned item.
 */
using UnityEngine;

public class Build_CollectionNet : MonoBehaviour
{
    /// <summary>
    /// Bounds in seconds for each random fill delay.
    /// </summary>
    [MinMaxSlider(1, 300)] public Vector2 minMaxTimeToCollect;
    public float timeToCollect;

    [System.Serializable]
    public class ItemDrop
    {
        public ItemInfo itemInfo;
        [HideInInspector]
        public float prob;
        /// <summary>
        /// Relative weight within its pool; only its ratio to the pool's total matters.
        /// </summary>
        public float score = 1.0f;
    }
    [System.Serializable]
    public class ItemDropGroup
    {
        /// <summary>
        /// Bounds for how many items this group gives per collection, rounded to a whole number.
        /// </summary>
        [MinMaxSlider(0, 30)] public Vector2 quantityToSpawn;
        public ItemDrop[] itemPool;
    }
    public ItemDropGroup[] itemPoolGroups;

    public bool canTakeItem;

    public GardenItem gardenItem;

    public Transform wobbleTrans;
    public Interactable interactable;

    public Build_ClickerReceiver clickerReceiver;

    public DoSimpleTween doSimpleTween;

    private void Start()
    {
        timeToCollect = Random.Range(minMaxTimeToCollect.x, minMaxTimeToCollect.y);
    }

    void Update()
    {
        if (!gardenItem.objectPlaced)
            return;
        // A full net stops counting down, leaving the timer at zero or below until it is emptied;
        // LoadData relies on that to restore the ready state.
        if (canTakeItem)
            return;
        timeToCollect -= Time.deltaTime;
        if(timeToCollect <= 0)
        {
            if (UpgradesData.instance.GetUpgrade_Bool(4))
            {
                //_Has item const farming
                doSimpleTween.Tween();
                AudioManager2.instance.PlaySound_Local("Build_CapacityFull", transform.position, 1f, 25f);

                timeToCollect = Random.Range(minMaxTimeToCollect.x, minMaxTimeToCollect.y);
                for (int i = 0; i < itemPoolGroups.Length; i++)
                {
                    // A float in the range rounded to the nearest integer, e.g. a range of 1–3
                    // drawing 2.4 yields 2 items; each item is a separate weighted draw.
                    float rand = Random.Range(itemPoolGroups[i].quantityToSpawn.x, itemPoolGroups[i].quantityToSpawn.y);
                    int quantity = Mathf.RoundToInt(rand);
                    for (int j = 0; j < quantity; j++)
                    {
                        InventoryManager.instance.AddItemToInv(GetItemInfo(i), 1);
                    }
                }
            }
            else
            {
                canTakeItem = true;

                doSimpleTween.Tween();
                AudioManager2.instance.PlaySound_Local("Build_CapacityFull", transform.position, 1f, 25f);

                UpdateKeyTips();
                // Lets a clicker claim the net while it is full.
                clickerReceiver.canClick = true;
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
        // Skips starting a second looping tween while one is already running.
        if(LeanTween.isTweening(wobbleTrans.gameObject))
            return;
        LeanTween.scale(wobbleTrans.gameObject, new Vector3(0.9f, 1.25f, 0.9f), 1.0f * Random.Range(0.85f, 1.15f)).setLoopClamp().setEase(LeanTweenType.punch);
    }

    public void TakeOutItem()
    {
        if (!gardenItem.objectPlaced)
            return;
        if (canTakeItem)
        {
            canTakeItem = false;
            timeToCollect = Random.Range(minMaxTimeToCollect.x, minMaxTimeToCollect.y);

            for (int i = 0; i < itemPoolGroups.Length; i++)
            {
                float rand = Random.Range(itemPoolGroups[i].quantityToSpawn.x, itemPoolGroups[i].quantityToSpawn.y);
                int quantity = Mathf.RoundToInt(rand);
                for (int j = 0; j < quantity; j++)
                {
                    ItemList.instance.SpawnItemPrefab(GetItemInfo(i), transform.position + new Vector3(0, 0.2f, 0), 1).GetComponent<ItemPrefab>().FirstContact(PlayerGarden.instance.transform);
                }
            }
            AudioManager2.instance.PlaySound_Local("Build_CollectionNet_Pickup", transform.position, 5f, 15f);
            doSimpleTween.Tween();
            UpdateKeyTips();
            InteractManager.instance.UpdateKeyTips();
            clickerReceiver.canClick = false;
            ResetWorkingAnim();
        }
    }
    /// <summary>
    /// Like TakeOutItem, but without the placement and ready checks, and the spawned items are not
    /// sent toward the player.
    /// </summary>
    public void TakeOutItemsFromClicker()
    {
        canTakeItem = false;
        timeToCollect = Random.Range(minMaxTimeToCollect.x, minMaxTimeToCollect.y);

        for (int i = 0; i < itemPoolGroups.Length; i++)
        {
            float rand = Random.Range(itemPoolGroups[i].quantityToSpawn.x, itemPoolGroups[i].quantityToSpawn.y);
            int quantity = Mathf.RoundToInt(rand);
            for (int j = 0; j < quantity; j++)
            {
                ItemList.instance.SpawnItemPrefab(GetItemInfo(i), transform.position + new Vector3(0, 0.2f, 0), 1);
            }
        }
        AudioManager2.instance.PlaySound_Local("Build_CollectionNet_Pickup", transform.position, 5f, 15f);
        doSimpleTween.Tween();
        UpdateKeyTips();
        InteractManager.instance.UpdateKeyTips();
        clickerReceiver.canClick = false;
        ResetWorkingAnim();
    }

    /// <summary>
    /// Normalises scores to probabilities, e.g. scores 1, 1 and 2 give 0.25, 0.25 and 0.5.
    /// </summary>
    private void Setup(int _index)
    {
        float temp = 0f;
        for (int i = 0; i < itemPoolGroups[_index].itemPool.Length; i++)
        {
            temp += itemPoolGroups[_index].itemPool[i].score;
        }
        for (int i = 0; i < itemPoolGroups[_index].itemPool.Length; i++)
        {
            itemPoolGroups[_index].itemPool[i].prob = itemPoolGroups[_index].itemPool[i].score / temp;
        }
    }
    private ItemInfo GetItemInfo(int _index)
    {
        Setup(_index);

        int result = 0;
        float rand = Random.Range(0f, 1f);

        // Subtracts probabilities until the draw is used up; with the example weights a draw of
        // 0.6 passes item 0 (0.35 left) and item 1 (0.1 left), stops after item 2, and the
        // decrement selects index 2.
        while (rand > 0 && result < itemPoolGroups[_index].itemPool.Length)
        {
            rand -= itemPoolGroups[_index].itemPool[result].prob;
            result++;
        }
        result--;
        // A draw of exactly 0 never enters the loop, so the index clamps to the first item.
        if (result < 0)
            result = 0;

        return itemPoolGroups[_index].itemPool[result].itemInfo;
    }

    public void SaveData()
    {
        // Only the timer is saved; a ready net is stored as a non-positive value.
        gardenItem.es3File.Save<float>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CollNet_TimeToCollect", timeToCollect);
    }

    public void LoadData()
    {
        timeToCollect = gardenItem.es3File.Load<float>(gardenItem.IG_NAME + gardenItem.IG_BUILD_ID.ToString() + "build_CollNet_TimeToCollect");
        if (timeToCollect <= 0)
        {
            canTakeItem = true;
            UpdateKeyTips();
            clickerReceiver.canClick = true;
            DoWorkingAnim();
        }
    }

    public void UpdateKeyTips()
    {
        if (canTakeItem)
        {
            string s = I2.Loc.LocalizationManager.GetTranslation_TermIfNull("Actions/Collect", "Collect");
            interactable.interactHint = s;
        }
        else
        {
            interactable.interactHint = "";
        }
    }
}
