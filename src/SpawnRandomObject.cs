/*
 * After delayToSpawn seconds, picks one Item by weighted random choice and spawns it as a child of
 * this object, moved by its offset. Weights come from each entry's score and are turned into prob
 * on every pick. An entry can spawn both an ItemInfo-based item and a plain prefab.
 */
using UnityEngine;

public class SpawnRandomObject : MonoBehaviour
{
    public float delayToSpawn;
    public Item[] itemInfoToSpawn;
    [System.Serializable]
    public class Item
    {
        public ItemInfo itemInfo;
        public GameObject itemPrefab;
        public Vector3 offsetToSpawn;
        [HideInInspector]
        public float prob;
        public float score = 1f;
    }

    // Start is called before the first frame update
    void Start()
    {
        Invoke("SpawnObject", delayToSpawn);
    }

    void SpawnObject()
    {
        Item item = PickItemInfo();
        if (item.itemInfo != null)
        {
            GameObject obj = ItemList.instance.SpawnItemPrefab(item.itemInfo, transform.position + item.offsetToSpawn, 1);
            obj.transform.SetParent(this.transform);
        }
        if (item.itemPrefab != null)
        {
            GameObject obj = Instantiate(item.itemPrefab, transform.position + item.offsetToSpawn, Quaternion.identity);
            obj.transform.SetParent(transform);
        }
       
    }

    void Setup()
    {
        float tot = 0f;
        for (int i = 0; i < itemInfoToSpawn.Length; i++)
        {
            tot += itemInfoToSpawn[i].score;
        }
        for (int i = 0; i < itemInfoToSpawn.Length; i++)
        {
            itemInfoToSpawn[i].prob = itemInfoToSpawn[i].score / tot;
        }
    }

    Item PickItemInfo()
    {
        Setup();
        int index = 0;
        float p = Random.Range(0f, 1f);

        // Walks the cumulative probabilities: scores 1,1,2 give 0.25,0.25,0.5, and p=0.6 drops to
        // 0.35, 0.10, then -0.4, leaving index 3, which becomes 2, the third item. If p is 0, the
        // loop is skipped and -1 is clamped to 0.
        while(p > 0f && index < itemInfoToSpawn.Length)
        {
            p -= itemInfoToSpawn[index].prob;
            index++;
        }
        index--;
        index = Mathf.Clamp(index, 0, itemInfoToSpawn.Length - 1);
       
        return itemInfoToSpawn[index];
    }
}
