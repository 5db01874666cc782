/*
 * A pooled pickup item. When a collector touches it, it freezes its Rigidbody, waits delayToGo
 * seconds, then speeds toward the collector and is collected within collectDistance.
 * OnRequestedFromPool resets its state for reuse, and collecting or discarding returns it to the
 * pool and deactivates it. The collected flag lets collection run at most once per use. Inside a
 * mine the item goes to the backpack by ID, elsewhere to the normal inventory.
 */
using MyPooler;
using UnityEngine;

public class ItemPrefab : MonoBehaviour, IPooledObject
{
    public ItemInfo itemInfo;
    public int quantity = 1;

    public SpriteRenderer sp;
    public Rigidbody rb;
    public string poolTag = "ItemPrefab";

    public float delayToGo = 0.25f;
    public float speed = 6f;
    public float acceleration = 25f;
    public float collectDistance = 0.5f;

    [HideInInspector] public bool followPlayer;
    [HideInInspector] public GameObject targetGoesToThisItem;

    /// <summary>
    /// Per-use flight state; the pool reset and DiscardToPool clear it.
    /// </summary>
    Transform target;
    bool canGoToTarget;
    bool collected;
    float currSpeed;

    private void Awake()
    {
        if (rb == null) rb = GetComponent<Rigidbody>();
    }

    public void OnRequestedFromPool()
    {
        // Cancels an EnableCanGoToTarget left pending from a previous use, so a reused item
        // doesn't start flying early.
        CancelInvoke();
        followPlayer = false;
        targetGoesToThisItem = null;
        target = null;
        canGoToTarget = false;
        collected = false;
        if (rb != null)
        {
            rb.isKinematic = false;
            rb.velocity = Vector3.zero;
        }
        gameObject.SetActive(true);
    }

    public void SetupItemInfo(ItemInfo _itemInfo, int _quantity)
    {
        itemInfo = _itemInfo;
        quantity = _quantity;
        if (sp != null) sp.sprite = _itemInfo.itemIcon;
    }

    // The item stops on the ground and flies to the target after a short delay.
    public void FirstContact(Transform _target)
    {
        // A second contact neither restarts the delay nor switches the target.
        if (followPlayer || collected) return;

        followPlayer = true;
        target = _target;
        // Speed restarts for each approach. With the defaults (6, accelerating 25 per second), it
        // is 31 after one second of flight.
        currSpeed = speed;
        if (rb != null)
        {
            rb.velocity = Vector3.zero;
            rb.isKinematic = true;
        }
        // Called by name, so renaming EnableCanGoToTarget stops the flight from ever starting.
        Invoke("EnableCanGoToTarget", delayToGo);
    }

    void EnableCanGoToTarget()
    {
        canGoToTarget = true;
    }

    // Called by the player's magnet and by pets: collected when in reach, otherwise pulled in.
    public void PickupItemFromPlayer(Transform _collector)
    {
        if (collected) return;

        if (Vector3.Distance(transform.position, _collector.position) <= collectDistance)
        {
            DirectCollect();
        }
        else
        {
            FirstContact(_collector);
        }
    }

    public void DirectCollect()
    {
        // With no itemInfo the item stays uncollected and in the world.
        if (collected || itemInfo == null) return;
        collected = true;

        // Mine pickups use the item's ID and go to the backpack rather than the main inventory.
        if (MineManager.instance != null && MineManager.instance.inMine)
        {
            InventoryManager.instance.AddItemToBackpack(itemInfo.itemID, quantity);
        }
        else
        {
            InventoryManager.instance.AddItemToInv(itemInfo, quantity, true);
        }
        AudioManager2.instance.PlaySound("Item_Pickup");
        DiscardToPool();
    }

    public void DiscardToPool()
    {
        CancelInvoke();
        followPlayer = false;
        canGoToTarget = false;
        target = null;
        targetGoesToThisItem = null;
        if (rb != null) rb.isKinematic = false;

        ObjectPooler.Instance.ReturnToPool(poolTag, gameObject);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (!followPlayer || !canGoToTarget) return;

        if (target == null || !target.gameObject.activeInHierarchy)
        {
            // The collector is gone, so the item drops back to the ground.
            followPlayer = false;
            canGoToTarget = false;
            target = null;
            // followPlayer is false again, so a later FirstContact can start a new approach.
            if (rb != null) rb.isKinematic = false;
            return;
        }

        // Example: at 31 units per second in a 0.02 s frame the item moves 0.62, and MoveTowards
        // never overshoots the target.
        currSpeed += acceleration * Time.deltaTime;
        transform.position = Vector3.MoveTowards(transform.position, target.position, currSpeed * Time.deltaTime);

        if (Vector3.Distance(transform.position, target.position) <= collectDistance)
        {
            DirectCollect();
        }
    }
}
