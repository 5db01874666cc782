/*
 * ScriptableObject asset that describes one buildable: its identity, UI text and icon, prefab,
 * placement and grid settings, allowed ground tags, material cost, fuel, synergies, research cost
 * and placement rewards. GardenItem reads the cost list for spending and refunds, and
 * GardenItemColl reads groundTagsArray and detectCeilingOffset for its placement tests.
 */
using UnityEngine;
using EasyBuildSystem.Features.Runtime.Buildings.Part;

[CreateAssetMenu(fileName = "New GardenItem Info", menuName = "GardenItem Info")]
public class GardenItemInfo : ScriptableObject
{
    public int buildIndex;
    public int biomeNeededToUnlockBuild;
    public string itemName;
    [TextArea(3, 5)] public string buildDesc;
    public Sprite buildIcon;
    public GameObject prefabToPlace;

    public BuildingPart buildingPart;
    public Build_Craft buildingCraft;

    public Vector3 viewOffset;
    public Vector3 viewScale;

    [Space]
    public Vector3 placeOffset;
    [Space]
    public float gridSize = 0.25f;
    public bool canBePlacedInCave = true;
    [Space]
    public Vector3 detectCeilingOffset;

    /// <summary>
    /// A ground probe counts only if the collider it hits has one of these tags. An empty array
    /// therefore blocks placement.
    /// </summary>
    public string[] groundTagsArray;
    public bool canBefloating;
    public bool destroyWhenBlockChangedMaterial;
    public bool scalablePrice = true;

    public ItemMaterial[] itemMaterialList;

    [Header("FUEL")]
    public bool fuelEnergy;
    public ItemInfo fuelItem;

    [Header("SYNERGY")]
    public GardenItemInfo[] synergyBuilds;

    [Header("RESEARCH")]
    public int creditsToResearch;
    public int secondsToResearch;

    [Header("CRAFT INFO")]
    public string soundWhenPlaced = "PlaceObject_Vegetation";
    public int creditsWhenBuild = 1;

    public bool unloadWhenChangeIsland = true;

    [System.Serializable]

    public class ItemMaterial
    {
        public ItemInfo itemInfo;
        /// <summary>
        /// This is the base amount, which InventoryManager.QuantityNeeded turns into the real cost
        /// or refund.
        /// </summary>
        public int quantityNeeded = 1;
    }

}
