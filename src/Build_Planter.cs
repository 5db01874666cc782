/*
 * Runs an automatic planter that, once placed, works on a timer. Each tick it first tops up its
 * chest from a nearby supplier, then finds crop plots in range and performs one of three actions
 * on them. actionIndex cycles through seeding, fertilizing and watering, but only moves on when
 * the current action finds nothing to do, so a planter keeps seeding while seeds can still be
 * placed. Every action draws items from the linked chest and leaves at least one unit of each item
 * type behind. Each action returns whether any plot was served, and that result drives the cycle.
 */
using System.Collections.Generic;
using UnityEngine;

public class Build_Planter : MonoBehaviour
{
    /// <summary>
    /// Seconds between ticks after the first one; the first tick is randomized in Start.
    /// </summary>
    public float timeToFeed = 2f;
    public float radius = 5f;
    /// <summary>
    /// Countdown to the next tick. It starts at timeToFeed scaled by 0.8 to 1.2, which spreads out
    /// the first tick of planters placed together.
    /// </summary>
    private float _timeToFeed;

    public LayerMask cropBuildMask;

    [Space()]
    public DoSimpleTween doSimpleTween;
    public GardenItem gardenItem;
    public Interactable interactable;
    public rotateCube rotateCube;
    [Space()]
    public int actionIndex;

    public Build_RangeConfig build_RangeConfig;
    public Build_Chest chest;

    void Start()
    {
        // Copies radius into the range config so that its radius matches the OverlapSphere radius
        // used to find plots.
        build_RangeConfig.radius = radius;
        // Example: with timeToFeed 2 the first tick comes after 1.6 to 2.4 seconds; later ticks
        // use exactly timeToFeed.
        _timeToFeed = timeToFeed * Random.Range(0.8f, 1.2f);
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs until the object is placed, so a planter still being positioned neither
        // pulls items nor touches plots.
        if (!gardenItem.objectPlaced)
        {
            return;
        }

        _timeToFeed -= Time.deltaTime;
        if (_timeToFeed <= 0)
        {
            _timeToFeed = timeToFeed;

            // The chest is topped up before the action, so items pulled in this tick can already
            // be used by it.
            CheckForItems();
            // Plots are found on cropBuildMask within radius. With none found, the tick passes and
            // actionIndex is left as it is.
            Collider[] structures_around = Physics.OverlapSphere(transform.position, radius, cropBuildMask);

            if (structures_around.Length >= 1)
            {
                // A step that served no plot moves the cycle on to the next step; a successful
                // step repeats on the next tick.
                if (actionIndex == 0)
                {
                    if (!DoAction_Seed(structures_around))
                    {
                        actionIndex++;
                    }
                }
                else if (actionIndex == 1)
                {
                    if (!DoAction_Fertilizer(structures_around))
                    {
                        actionIndex++;
                    }
                }
                else if (actionIndex == 2)
                {
                    if (!DoAction_Water(structures_around))
                    {
                        actionIndex++;
                    }
                }

                // The tween plays on every tick that found plots, whether or not the action did
                // anything.
                doSimpleTween.Tween();
                if (actionIndex >= 3)
                {
                    actionIndex = 0;
                }
            }
        }
    }

    void CheckForItems()
    {
        // Suppliers are searched in a fixed 15-unit sphere on the Build layer, then filtered by
        // each supplier's own pick radius.
        Collider[] b = Physics.OverlapSphere(transform.position, 15, LayerMask.GetMask("Build"));

        foreach (Collider build_Colider in b)
        {
            //Check if build is a supplier
            if (build_Colider.TryGetComponent<Build_Supplier>(out var build_Supplier))
            {
                if (build_Supplier != null)
                {
                    //Check if supplier is close enough to this planter
                    if (Vector3.Distance(transform.position, build_Supplier.transform.position) < build_Supplier.radiusToPicItems)
                    {
                        //Search for applicable items
                        foreach (var item in chest.itemsInChest)
                        {
                            // Only item types already present in the chest are requested from the
                            // supplier.
                            int itemQuantity = build_Supplier.GetQuantityOfItem(item.Key);
                            // The supplier keeps at least one unit: the amount moved is its
                            // quantity capped at 4, minus one. Example: 10 held moves 3, 2 held
                            // moves 1, and 1 held moves nothing.
                            if (itemQuantity > 1)
                            {
                                if (itemQuantity > 4)
                                {
                                    itemQuantity = 4;
                                }

                                chest.AddItemToChest(item.Key, itemQuantity - 1);
                                build_Supplier.RemoveItemFromSupplier(item.Key, itemQuantity - 1);
                                // Returning after the first transfer moves one item type per tick.
                                // It also stops the enumeration of itemsInChest right after the
                                // chest was changed.
                                return;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gives each plot at most one seed per call, in its first slot that has neither a crop nor a
    /// harvest-ready crop. The seed type is chosen at random among types the chest holds more than
    /// one of. Returns true, with a sound, if any plot got a seed.
    /// </summary>
    private bool DoAction_Seed(Collider[] crops)
    {
        int seedsGivenCount = 0;
        for (int i = 0; i < crops.Length; i++)
        {
            //Seed
            if (crops[i].TryGetComponent<Build_CropPlot>(out var crop))
            {
                if (crop != null)
                {
                    // Used item IDs are gathered here and removed only after the chest's items
                    // have been enumerated, so the chest is not changed during its own foreach.
                    List<int> itemsUsed = new List<int>();
                    List<ItemInfo> seedsInChest = new List<ItemInfo>();

                    //Search for seeds
                    foreach (var item in chest.itemsInChest)
                    {
                        ItemInfo itemInfo = ItemList.instance.itemList[item.Key];
                        if (itemInfo.itemType == ItemInfo.ItemType.Seed)
                        {
                            // A seed type is eligible only while the chest holds more than one,
                            // so one of each type stays in the chest. The count is current, as
                            // each plot's seed is removed before the next plot is checked.
                            if (item.Value > 1)
                            {
                                seedsInChest.Add(itemInfo);
                            }
                        }
                    }


                    if (seedsInChest.Count >= 1)
                    { //Add seeds
                        for (int j = 0; j < crop.crops.Length; j++)
                        {
                            if (crop.crops[j].cropItemInfo == null && crop.crops[j].readyToHarvestCrop == null)
                            {
                                var seed = seedsInChest[Random.Range(0, seedsInChest.Count)];
                                seedsGivenCount++;
                                crop.AddSeeds_Structure(j, seed);
                                itemsUsed.Add(seed.itemID);
                                // Stops at the first free slot, so a plot gets one seed per tick.
                                break;
                            }
                        }
                    }

                    foreach (var item in itemsUsed)
                    {
                        chest.RemoveItemFromChest(item, 1);
                    }
                }
            }
        }

        if (seedsGivenCount >= 1)
        {
            AudioManager2.instance.PlaySound_Local("Build_Planter_ApplySeed", transform.position, 5f, 15f);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gives each plot at most one fertilizer: the first fertilizer type in chest order whose index
    /// differs from the plot's current one. When the plot's fertilizer duration has run out, any
    /// type qualifies. Returns true, with a sound, if any plot was fertilized.
    /// </summary>
    private bool DoAction_Fertilizer(Collider[] crops)
    {
        int fertilizersGivenCount = 0;
        for (int i = 0; i < crops.Length; i++)
        {
            //Fertilizer
            if (crops[i].TryGetComponent<Build_CropPlot>(out var crop))
            {
                if (crop != null)
                {
                    List<int> itemsUsed = new List<int>();

                    //Add fertilize
                    foreach (var item in chest.itemsInChest)
                    {
                        ItemInfo itemInfo = ItemList.instance.itemList[item.Key];
                        if (itemInfo.itemType == ItemInfo.ItemType.Fertilizer)
                        {

                            // One unit of each type stays in the chest. This stops the loop at
                            // the first fertilizer type that can't spare a unit. Later fertilizer
                            // types are not tried for this plot.
                            if (item.Value <= 1)
                            {
                                break;
                            }

                            // Example: a plot with fertilizerIndex 1 and duration left takes a
                            // type with index 2. It skips another index-1 type until its duration
                            // reaches 0.
                            if (crop.fertilizerIndex != itemInfo.cropFertilizerIndex || crop._fertilizerDuration == 0)
                            {
                                fertilizersGivenCount++;
                                crop.AddFertilizer_Structure(itemInfo);
                                itemsUsed.Add(item.Key);
                                // One fertilizer per plot.
                                break;
                            }

                        }
                    }


                    foreach (var item in itemsUsed)
                    {
                        chest.RemoveItemFromChest(item, 1);
                    }
                }
            }
        }

        if (fertilizersGivenCount >= 1)
        {
            AudioManager2.instance.PlaySound_Local("Build_Planter_ApplyFertilizer", transform.position, 5f, 15f);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Gives one unit of item 140 to each plot whose waterLevel is 0, as long as the chest holds
    /// more than one unit. Each plot's unit is removed before the next plot is checked. Returns
    /// true, with a sound, if any plot was served.
    /// </summary>
    private bool DoAction_Water(Collider[] crops)
    {
        int wateringCount = 0;

        for (int i = 0; i < crops.Length; i++)
        {
            //Water
            if (crops[i].TryGetComponent<Build_CropPlot>(out var crop))
            {
                if (crop != null)
                {
                    List<int> itemsUsed = new List<int>();

                    //Add water
                    foreach (var item in chest.itemsInChest)
                    {
                        if (item.Key == 140)
                        {
                            if (item.Value <= 1)
                            {
                                break;
                            }

                            if (crop.waterLevel == 0)
                            {
                                wateringCount++;
                                crop.AddWater_Structure();
                                itemsUsed.Add(item.Key);

                                if (wateringCount >= item.Value - 1)
                                {
                                    break;
                                }
                            }

                        }
                    }


                    foreach (var item in itemsUsed)
                    {
                        chest.RemoveItemFromChest(item, 1);
                    }
                }
            }
        }

        if (wateringCount >= 1)
        {
            AudioManager2.instance.PlaySound_Local("Build_Planter_ApplyWater", transform.position, 3f, 10f);
            return true;
        }

        return false;
    }
}
