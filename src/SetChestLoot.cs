/*
 * Fills the chest on the same object when the chest starts. It rolls how many draws to make, and
 * each draw picks an ItemDrop weighted by its score. Each draw rolls that drop's quantity within
 * its range and adds it to the Build_Chest, so the same item can be added more than once.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SetChestLoot : MonoBehaviour
{
    [MinMaxSlider(0, 100)] public Vector2 quantityToSpawn;
    public ItemDrop[] itemDrops;

    [System.Serializable]
    public class ItemDrop
    {
        public ItemInfo itemInfo;
        [MinMaxSlider(0, 10000)] public Vector2 quantityToSpawn;
        /// <summary>
        /// Relative weight; only its share of the total score matters.
        /// </summary>
        public float score = 1;
        [HideInInspector] public float prob;
    }

    void Start()
    {
        // Draw count rounds a float in the min–max range, e.g. range 1–3 with roll 2.6 gives 3.
        int itemTypesToSpawn = Mathf.RoundToInt(Random.Range(quantityToSpawn.x, quantityToSpawn.y));
        for (int i = 0; i < itemTypesToSpawn; i++)
        {
            ItemDrop itemDropped = GetItemInfo();
            int itemQuantity = Mathf.RoundToInt(Random.Range(itemDropped.quantityToSpawn.x, itemDropped.quantityToSpawn.y));
            GetComponent<Build_Chest>().AddItemToChest(itemDropped.itemInfo.itemID, itemQuantity);
        }
    }

    /// <summary>
    /// Turns scores into shares of their sum: scores 1 and 3 give probabilities 0.25 and 0.75.
    /// </summary>
    void Setup()
    {
        float score = 0;
        for (int i = 0; i < itemDrops.Length; i++)
        {
            score = (score + itemDrops[i].score);
        }
        for (int i = 0; i < itemDrops.Length; i++)
        {
            itemDrops[i].prob = (itemDrops[i].score / score);
        }
    }

    /// <summary>
    /// Subtracts probabilities in order until the roll drops to zero or below, then steps back one.
    /// With probabilities 0.25 and 0.75 and roll 0.6: 0.35 after the first, -0.4 after the second,
    /// so index 1 is picked.
    /// </summary>
    ItemDrop GetItemInfo()
    {
        Setup();

        int i = 0;
        float value = Random.Range(0f, 1f);

        while (value > 0)
        {
            value = (value - itemDrops[i].prob);
            i++;
        }
        i--;

        return (itemDrops[i]);
    }
}
