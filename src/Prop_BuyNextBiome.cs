/*
 * A gate that unlocks the next biome once its four required item counts reach zero. SetupParts,
 * for a fresh island, or LoadData, for a saved one, fills itemsRequired and currQuantityLeft and
 * configures one part per slot. Once AreAllPartsBought holds, CheckAllParts applies the unlock,
 * and UpdateGems shows one gem per finished slot. Both arrays are persisted under keys prefixed by
 * the prop's IG_NAME and IG_BUILD_ID.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using PolyLabs;
using Sirenix.OdinInspector;

public class Prop_BuyNextBiome : MonoBehaviour
{
    /// <summary>
    /// Item IDs and remaining counts, index-parallel; setup writes four entries, so both arrays
    /// need at least four.
    /// </summary>
    public int[] itemsRequired;
    public int[] currQuantityLeft;
    public Prop_BuyNextBiomePart[] buyNextBiomeParts;

    [Space]
    public IsleParentGenerator isleParentGenerator;

    public PropConfig propConfig;
    public Prop_BiomeEspansionManager biomeEspansionManager;
    public GameObject unlockBiomeParticlesPrefab;

    public GameObject[] gemsList;

    #region NEW
    public void SetupParts(IsleParentGenerator _isleParentGenerator)
    {
        isleParentGenerator = _isleParentGenerator;

        // Slots are filled only when a next biome exists or the first requirement has an
        // itemAsReward; otherwise every part is hidden.
        if(_isleParentGenerator.IPG_nextBiome != null || _isleParentGenerator.biomeInfo.itemsRequiredBuyNextBiome[0].itemAsReward != null)
        {
            for (int i = 0; i < 4; i++)
            {
                itemsRequired[i] = _isleParentGenerator.biomeInfo.itemsRequiredBuyNextBiome[i].itemInfo.itemID;
                currQuantityLeft[i] = _isleParentGenerator.biomeInfo.itemsRequiredBuyNextBiome[i].quantityNeeded;
            }

            for (int i2 = 0; i2 < buyNextBiomeParts.Length; i2++)
            {
                buyNextBiomeParts[i2].Setup(i2, ItemList.instance.itemList[itemsRequired[i2]], currQuantityLeft[i2]);
            }
        }
        else
        {
            for (int i2 = 0; i2 < buyNextBiomeParts.Length; i2++)
            {
                buyNextBiomeParts[i2].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Any slot with 1 or more left means not bought; an empty array counts as all bought.
    /// </summary>
    public bool AreAllPartsBought()
    {
        for (int i = 0; i < currQuantityLeft.Length; i++)
        {
            if(currQuantityLeft[i] >= 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Applies the unlock once: it flags the generator, updates maxBiomeIndex, gives feedback,
    /// finishes task 4, queues a letter and prepares the next biome.
    /// </summary>
    public void CheckAllParts()
    {
        if (AreAllPartsBought())
        {
            isleParentGenerator.nextBiomeBought = true;

            bool hasMonoliths = biomeEspansionManager.CheckMonolithState(); // no animation if monolith, so not yet biome unlocked

            if(isleParentGenerator.IPG_nextBiome != null)
            {
                IslandsManager.instance.maxBiomeIndex = isleParentGenerator.IPG_nextBiome.biomeIndex; // so not multiple nextbiome unlocks in the future at certain actions
            }

            
            AudioManager2.instance.PlaySound("Prop_ExpandBiome_Buy");

            if (!hasMonoliths)
            {
                Instantiate(unlockBiomeParticlesPrefab, transform.position, Quaternion.identity);
            }

            TasksManager.instance.FinishTask(4, -1, 1f);


            MusicManager.instance.AddVolume(10, 0.5f);

            // Biomes 0 to 4 queue letter biomeIndex + 1; other biomes queue none.
            if(isleParentGenerator.biomeIndex == 0)
            {
                BottlesManager.instance.AddLetterToSpawnNext(1);
            }
            else if (isleParentGenerator.biomeIndex == 1)
            {
                BottlesManager.instance.AddLetterToSpawnNext(2);
            }
            else if (isleParentGenerator.biomeIndex == 2)
            {
                BottlesManager.instance.AddLetterToSpawnNext(3);
            }
            else if (isleParentGenerator.biomeIndex == 3)
            {
                BottlesManager.instance.AddLetterToSpawnNext(4);
            }
            else if (isleParentGenerator.biomeIndex == 4)
            {
                BottlesManager.instance.AddLetterToSpawnNext(5);
            }

            // Loads the next biome's saved state and calls ToggleIslandObjects(false) on it.
            if(isleParentGenerator.IPG_nextBiome != null)
            {
                isleParentGenerator.IPG_nextBiome.saveData_IPG.LoadData(false, true);
                isleParentGenerator.IPG_nextBiome.ToggleIslandObjects(false);
            }

            

            InteractManager.instance.DeleteKeyTips();

            // Deactivating the gate stops it from triggering again.
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts slots exactly at 0 among the first four and lights that many gems from the start of
    /// gemsList; e.g. two finished slots light gems 0 and 1, whichever slots they were.
    /// </summary>
    public void UpdateGems()
    {
        int gateGemsDone = 0;
        for (int i = 0; i < 4; i++)
        {
            if (currQuantityLeft[i] == 0)
            {
                gateGemsDone++;
            }

        }

        for (int i = 0; i < gemsList.Length; i++)
        {
            gemsList[i].SetActive(false);
        }
        for (int i2 = 0; i2 < gateGemsDone; i2++)
        {
            gemsList[i2].SetActive(true);
        }
    }

    public void SaveData()
    {
        propConfig.es3File.Save<int[]>(propConfig.IG_NAME + propConfig.IG_BUILD_ID + "Prop_BuyNextBiome_itemsRequiredIDs", itemsRequired);
        propConfig.es3File.Save<int[]>(propConfig.IG_NAME + propConfig.IG_BUILD_ID + "Prop_BuyNextBiome_currQuantityLeft", currQuantityLeft);
    }
    public void LoadData()
    {
        isleParentGenerator = propConfig.IPG;

        int[] emptyArray = new int[4];


        itemsRequired = propConfig.es3File.Load<int[]>(propConfig.IG_NAME + propConfig.IG_BUILD_ID + "Prop_BuyNextBiome_itemsRequiredIDs", emptyArray);
        // A missing ID key yields four zeros, while a missing count key keeps the current
        // in-memory array.
        currQuantityLeft = propConfig.es3File.Load<int[]>(propConfig.IG_NAME + propConfig.IG_BUILD_ID + "Prop_BuyNextBiome_currQuantityLeft", currQuantityLeft);

        if (isleParentGenerator.IPG_nextBiome != null || isleParentGenerator.biomeInfo.itemsRequiredBuyNextBiome[0].itemAsReward != null)
        {
            for (int i = 0; i < buyNextBiomeParts.Length; i++)
            {
                // Slots with nothing left are hidden rather than set up.
                if (currQuantityLeft[i] >= 1)
                {
                    buyNextBiomeParts[i].Setup(i, ItemList.instance.itemList[itemsRequired[i]], currQuantityLeft[i]);
                }
                else
                {
                    buyNextBiomeParts[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < buyNextBiomeParts.Length; i++)
            {
                buyNextBiomeParts[i].gameObject.SetActive(false);
            }
        }

        UpdateGems();
    }
    #endregion
}
