/*
 * Scene singleton that keeps the master ItemInfo array used by fixed index elsewhere and spawns
 * pooled item pickups. itemsTypes groups items for inventory sorting.
 */
using UnityEngine;

public class ItemList : MonoBehaviour
{
    public static ItemList instance;

    public ItemPrefab itemPrefab;
    public ItemInfo[] itemList;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Pickups come from the "ItemPrefab" pool. The float quantity is truncated by the int cast, so
    /// 2.9 becomes 2.
    /// </summary>
    public GameObject SpawnItemPrefab(ItemInfo _itemInfo, Vector3 _pos, float _quantity = 1)
    {
        GameObject _newItemPrefab = MyPooler.ObjectPooler.Instance.GetFromPool("ItemPrefab", _pos, Quaternion.identity);

        ItemPrefab _ip = _newItemPrefab.GetComponent<ItemPrefab>();

        _ip.SetupItemInfo(_itemInfo, (int)_quantity);

        return _newItemPrefab;
    }

    [Header("INVENTORY SORT SYSTEM")]
    public ItemsType[] itemsTypes;

    [System.Serializable]
    public class ItemsType
    {
        public string itemTypeName;
        public ItemInfo[] itemsList;
    }
}
