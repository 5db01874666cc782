/*
 * Biome data asset holding generation inputs, expansion costs, fishing settings, night events and
 * star rain tuning. Its three star methods look up this biome's live island generator in
 * SaveDataGarden's list by biomeIndex and forward the call to that generator's IPG_Events
 * component.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Biome Info",menuName = "Biome Info")]
public class BiomeInfo : ScriptableObject
{ 
    /// <summary>
    /// Must match this biome's position in SaveDataGarden.instance.IPG_List, since the star methods
    /// index that list with it.
    /// </summary>
    public int biomeIndex;

    [Header("BIOME INFO")]

    public AnimationCurve fogDensityBiome;

    [Header("GENERATION")]
    public string biomeName;
    public BlockType[] blockTypes;
    public int[] possibleTypeBlockMaterials;


    public Texture2D[] possibleMaps;
    /// <summary>
    /// Each entry pairs a pixel colour with an IslePartInfo and the points needed to buy that part.
    /// </summary>
    public MapPixel[] islePartsArray;

    public BundleGroup[] bundlesArray;
    public Prop_Bundle bundleGO;


    [System.Serializable]
    public class BlockType
    {
        public int blockTypeIndex;
        public int[] blockMaterials;

    }

    [System.Serializable]
    public class MapPixel
    {
        public Color pixel;      

        public IslePartInfo islePartsInfo;
        public int pointsToBuyPart;
    }

    [System.Serializable]
    public class BundleGroup
    {

        public BundleInfo[] BundlesList;

    }

    [Header("EXPANSION")]

    public ItemRequiredGroup itemGroupRequiredBuyNextBiome1;
    public ItemRequiredGroup itemGroupRequiredBuyNextBiome2;
    public ItemRequiredGroup itemGroupRequiredBuyNextBiome3;
    public ItemRequiredGroup itemGroupRequiredBuyNextBiome4;

    [System.Serializable]
    public class ItemRequiredGroup
    {
        public ItemRequired[] itemsRequired;

    }

    public ItemRequired[] itemsRequiredBuyNextBiome;


    [System.Serializable]
    public class ItemRequired
    {

        public ItemInfo itemInfo;
        /// <summary>
        /// Pairs the required item and count with a reward item and its count.
        /// </summary>
        public int quantityNeeded = 1;

        public ItemInfo itemAsReward;
        public int itemAsRewardQuantity = 1;

    }

    [Header("FISHING")]
    public BiomeFishingInfo biomeFishingInfo;


    [Space]
    public UnityEngine.Events.UnityEvent onStartNightEvent;
    public UnityEngine.Events.UnityEvent onEndNightEvent;


   

    [Header("EVENT - STAR RAIN")]
    [Range(0,1)]
    public float probToBeStarRain;
    [Range(0,1)]
    public float moreProbToBeStarRainByDay;
    [MinMaxSlider(0, 300)]
    public Vector2 minMaxWaitForNewStar;
    [Range(0, 1)]
    public float probToSpawnASingleStar;   
    public void TrySpawnOneStar()
    {
        // Fails if the list has no entry at biomeIndex or that generator has no IPG_Events
        // component; the two methods below look it up the same way.
        SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.GetComponent<IPG_Events>().TrySpawnAStar();
    }    

    public void TryRainOfStars()
    {
        SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.GetComponent<IPG_Events>().TryRainOfStars();
    }  
    public void StopRainOfStars()
    {
        SaveDataGarden.instance.IPG_List[biomeIndex].IsleParentGenerator.GetComponent<IPG_Events>().StopTrySomeStars();
    }
}
