/*
 * Fishing settings for a biome with weighted loot pools; each draw first turns the pool's scores
 * into probabilities, then walks the pool with a random number to pick one entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Biome Fishing Info", menuName = "Biome Fishing Info")]
public class BiomeFishingInfo : ScriptableObject
{
    [MinMaxSlider(1, 60)]
    public Vector2 minMaxFishing_MaxFishCatch;

    [MinMaxSlider(1, 60)]
    public Vector2 minMaxFishing_MaxTreasureCatch;

    public float creditsWhenCatchMult = 1;

    public ItemDrop[] fishLootPool_Day;

    public ItemDrop[] fishLootPool_Night;

    public ItemDrop[] fishLootPool_Tresure;

    public AnimationCurve[] fishAnimationCurves;
    [System.Serializable]
    public class ItemDrop
    {

        public Vector2 minMaxQuantity;

        public ItemInfo[] itemsInfo;

        [HideInInspector]
        public float prob;

        public float score = 1;

    }

    void Setup_FishLoot(ItemDrop[] _pool)
    {
        float sumScore = 0;

        for (int i = 0; i < _pool.Length; i++)
        {
            sumScore += _pool[i].score;
        }


        for (int i = 0; i < _pool.Length; i++)
        {
            // Normalizes the weights: scores 1 and 3 give probabilities 0.25 and 0.75.
            _pool[i].prob = _pool[i].score / sumScore;
        }



    }


    public ItemDrop GetItemFishLoot(ItemDrop[] _pool)
    {

        // Recomputed on every draw, so score edits take effect at once; the pool must be non-empty
        // with a positive total score.
        Setup_FishLoot(_pool);

        int index = 0;
        float rnd = Random.Range(0, 1f);
        // With probabilities 0.25 and 0.75 and rnd 0.4, rnd drops to 0.15 then -0.6, leaving index
        // 2, and the decrement below returns the second entry.
        while (rnd > 0)
        {
            rnd -= _pool[index].prob;
            index++;

        }
        index--;

        return _pool[index];

    }
}
