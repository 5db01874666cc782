/*
 * Saves and restores one island group's terrain, placed builds, dropped items, creatures and
 * structures through an Easy Save 3 file, under keys prefixed by the archipelago and biome
 * indices. SaveData walks the generators, their blocks and the child lists under the parent
 * generator's container transforms. LoadData reads the same keys back in a set order: generators
 * and blocks first, then builds, generator links, expansion state, skill books, floor items,
 * creatures and structures. When no generator positions are stored, it builds a fresh island
 * instead. With teleporting requested, two delayed calls by method name follow: moving the player
 * and topping up block props.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SaveData_IPG : MonoBehaviour
{
    /// <summary>
    /// Parent generator whose generators, blocks and container transforms are saved and rebuilt;
    /// both key prefixes also read its biomeIndex.
    /// </summary>
    public IsleParentGenerator IsleParentGenerator;

    void Start()
    {
        
    }

    /// <summary>
    /// Used by LoadData when the save holds no generator positions for this biome; the flag is
    /// passed straight through to GenerateParentIsland.
    /// </summary>
    public void GenerateNewIsland(bool enableFirstPart)
    {
        IsleParentGenerator.GenerateParentIsland(enableFirstPart);
    }

    /// <summary>
    /// When file is null, the method opens the current slot's file itself and syncs it at the end;
    /// a caller that passes a file must sync it. Slot index 0 maps to "SaveFile1.es3".
    /// </summary>
    public void SaveData(ES3File file)
    {
        ES3File es3 = file;
        if (file == null) es3 = new ES3File("SaveFile" + (SaveDataGarden.instance.saveSlotIndex + 1) + ".es3");
        Vector3[] generators_Pos = new Vector3[IsleParentGenerator.isleGenerators.Count];
        // Prefix shared by every key of this island, e.g. archipelago 0 and biome 2 give
        // "AR_0IPG_2". LoadData must build the same string.
        string savingKey = "AR_" + ArchipelagoManager.instance.archipelagoIndex + "IPG_" + IsleParentGenerator.biomeIndex;
        for (int i = 0; i < IsleParentGenerator.isleGenerators.Count; i++)
        {
            IsleGenerator generator = IsleParentGenerator.isleGenerators[i];
            generators_Pos[i] = generator.transform.position;
            int blocksCount = generator.blocks.Count;

            Vector3[] blocks_Pos = new Vector3[blocksCount];
            Quaternion[] blocks_Rot = new Quaternion[blocksCount];
            Vector3[] blocks_Scale = new Vector3[blocksCount];
            int[] blocks_Index = new int[blocksCount];

            // Per-generator prefix: generator 1 under "AR_0IPG_2" becomes "AR_0IPG_21", and its
            // block arrays are stored under that plus a suffix.
            string savingKey_Gen = savingKey + i;
            // The four block arrays are filled in one pass at matching indices, so LoadData can
            // read element b of each as one block.
            for(int b = 0; b < blocksCount; b++)
            {
                blocks_Pos[b] = generator.blocks[b].position;
                blocks_Rot[b] = generator.blocks[b].rotation;
                blocks_Scale[b] = generator.blocks[b].localScale;
                // Only the prefab index is stored, not the prefab; on load it indexes
                // ArchipelagoManager.blocksList.
                blocks_Index[b] = generator.blocks[b].GetComponent<Block>().blockIndex;
            }
            es3.Save(savingKey_Gen + "generator_Unlocked", generator.unlocked);
            es3.Save(savingKey_Gen + "block_Pos", blocks_Pos);
            es3.Save(savingKey_Gen + "block_Rot", blocks_Rot);
            es3.Save(savingKey_Gen + "block_Scale", blocks_Scale);
            es3.Save(savingKey_Gen + "block_Index", blocks_Index);
        }
        es3.Save(savingKey + "generator_Pos", generators_Pos);
        es3.Save(savingKey + "ExpansionLevel", IsleParentGenerator.expansionLevel);
        es3.Save(savingKey + "NextBiomeBought", IsleParentGenerator.nextBiomeBought);

        //Save placed items

        GardenItem[] gardenItems = new GardenItem[IsleParentGenerator.buildsInIsland.childCount + IsleParentGenerator.buildPartsInIsland.childCount];
        for (int i = 0; i < IsleParentGenerator.buildsInIsland.childCount; i++)
        {
            gardenItems[i] = IsleParentGenerator.buildsInIsland.GetChild(i).GetComponent<GardenItem>();
        }
        for (int i = 0; i < IsleParentGenerator.buildPartsInIsland.childCount; i++)
        {
            gardenItems[i + IsleParentGenerator.buildsInIsland.childCount] = IsleParentGenerator.buildPartsInIsland.GetChild(i).GetComponent<GardenItem>();
        }
        for (int i = 0; i < gardenItems.Length; i++)
        {
            gardenItems[i].SaveData(es3, savingKey, i); 
        }
        // The count of combined items is stored so LoadData knows how many indexed build entries
        // to read.
        es3.Save(savingKey + "block_buildsCount", gardenItems.Length);

        //Save Items in floor
        int itemsInFloorCount = IsleParentGenerator.itemsInFloorParent.childCount;
        int[] itemsInFloorIDs = new int[itemsInFloorCount];
        int[] itemsInFloorQuantity = new int[itemsInFloorCount];
        Vector3[] itemsInFloor_Pos = new Vector3[itemsInFloorCount];

        // IDs, quantities and positions share index c, so the three arrays stay parallel.
        for (int c = 0; c < itemsInFloorCount; c++)
        {
            Transform item = IsleParentGenerator.itemsInFloorParent.GetChild(c);
            ItemPrefab itemPref = item.GetComponent<ItemPrefab>();
            itemsInFloorIDs[c] = itemPref.itemInfo.itemID;
            itemsInFloorQuantity[c] = itemPref.quantity;
            itemsInFloor_Pos[c] = item.transform.position;
        }
        es3.Save(savingKey + "ItemsInFloorIDs", itemsInFloorIDs);
        es3.Save(savingKey + "ItemsInFloorQuantity", itemsInFloorQuantity);
        es3.Save(savingKey + "ItemsInFloor_Pos", itemsInFloor_Pos);

        //Save monsters
        int creaturesInIsland = IsleParentGenerator.creaturesInIsland.childCount;
        // Creatures are capped at PauseUI's save_maxCreatures, and only the first children in
        // hierarchy order are kept. With 50 children and a cap of 30, children 0 to 29 are saved.
        if (creaturesInIsland >= PauseUI.instance.save_maxCreatures)
        {
            creaturesInIsland = PauseUI.instance.save_maxCreatures;
        }
        int[] creaturesInIslandIDs = new int[creaturesInIsland];
        Vector3[] creaturesInIsland_Pos = new Vector3[creaturesInIsland];

        for (int c = 0; c < creaturesInIsland; c++)
        {
            Transform monster = IsleParentGenerator.creaturesInIsland.GetChild(c);
            creaturesInIslandIDs[c] = monster.GetComponent<CreatureProperties>().creatureIndex;
            creaturesInIsland_Pos[c] = monster.position;
        }
        es3.Save(savingKey + "CreaturesInIslandIDs", creaturesInIslandIDs);
        es3.Save(savingKey + "CreaturesInIsland_Pos", creaturesInIsland_Pos);

        //Save structures
        int structuresCount = IsleParentGenerator.structuresInIslandParent.childCount;
        // The structure count goes out before the per-structure data, and LoadData loops over this
        // count to read back prop_Index and prop_Pos per index.
        es3.Save(savingKey + "structuresCount", structuresCount);

        for(int p = 0; p < structuresCount; p++)
        {
            PropConfig prop = IsleParentGenerator.structuresInIslandParent.GetChild(p).GetComponent<PropConfig>();
            prop.SaveData(es3, savingKey, p);
        }

        if (file == null)
        {
            es3.Sync();
        }
    }

    /// <summary>
    /// _tpPlayer makes the loaded island current and schedules the player teleport.
    /// _enableFirstIslandPart is handed to generation and, when true, blocks loading while the
    /// previous biome is not yet bought.
    /// </summary>
    public void LoadData(bool _tpPlayer, bool _enableFirstIslandPart = true)
    {
        // Always reads the current slot's file; unlike SaveData, no file can be passed in.
        ES3File es3 = new ES3File("SaveFile" + (SaveDataGarden.instance.saveSlotIndex + 1) + ".es3");
        string savingKey = "AR_" + ArchipelagoManager.instance.archipelagoIndex + "IPG_" + IsleParentGenerator.biomeIndex;

        // A biome after the first stays unloaded and ungenerated while its predecessor has not
        // bought the next biome, unless the caller disables the first part.
        if (IsleParentGenerator.IPG_previousBiome != null)
        {
            if (!IsleParentGenerator.IPG_previousBiome.nextBiomeBought && _enableFirstIslandPart)
            {
                return;
            }
        }

        // Empty-array default, so a missing key falls into the fresh-generation branch below
        // instead of failing.
        Vector3[] generators_Pos = es3.Load<Vector3[]>(savingKey + "generator_Pos", new Vector3[0]);

        if(!es3.KeyExists(savingKey + "generator_Pos") || generators_Pos.Length == 0)
        {
            // Fresh generation returns early, so the SetUpNewResources call scheduled at the end
            // only happens for islands restored from data.
            GenerateNewIsland(_enableFirstIslandPart);
            if (_tpPlayer)
            {
                IslandsManager.instance.SetCurrentIsland(IsleParentGenerator, false);
                Invoke("DelayTpPlayer", 0.5f);
            }
            return;
        }
        else
        {
            for (int p = 0; p < generators_Pos.Length; p++)
            {
                //Load generator
                IsleGenerator generator=  Instantiate(IsleParentGenerator.partGenerator, generators_Pos[p], Quaternion.identity);
                generator.transform.SetParent(transform);
                generator.isleParentGenerator = IsleParentGenerator;
                IsleParentGenerator.isleGenerators.Add(generator);
                generator.islePartInfo = IsleParentGenerator.biomeInfo.islePartsArray[p].islePartsInfo; //Assign islePart properties to the isleGenerator
                if (generator.islePartInfo.ambienceParticlesGO != null)
                {
                    for (int a = 0; a < generator.islePartInfo.ambienceParticlesGO.Length; a++)
                    {
                        // Each ambience effect sits above the generator by the part's baseHeight,
                        // plus its offset. At position (10,0,5) with baseHeight 2 and offset
                        // (0,1,0), it lands at (10,3,5).
                        GameObject particles = Instantiate(generator.islePartInfo.ambienceParticlesGO[a],
                            (generator.transform.position + new Vector3(0, generator.islePartInfo.baseHeight, 0))
                            + generator.islePartInfo.offset,
                            Quaternion.identity);
                        particles.transform.SetParent(generator.transform);
                    }
                }


                //Load blocks
                string savingKey_Gen = savingKey + p;
                generator.biomeIndex = IsleParentGenerator.biomeIndex;
                // These loads give no default, so every generator listed in generator_Pos needs
                // its full set of block keys.
                generator.unlocked = es3.Load<bool>(savingKey_Gen + "generator_Unlocked");
                Vector3[] blocks_Pos = es3.Load<Vector3[]>(savingKey_Gen + "block_Pos");
                Quaternion[] blocks_Rot = es3.Load<Quaternion[]>(savingKey_Gen + "block_Rot");
                Vector3[] blocks_Scale = es3.Load<Vector3[]>(savingKey_Gen + "block_Scale");
                int[] blocks_Index = es3.Load<int[]>(savingKey_Gen + "block_Index");

                for (int b = 0; b < blocks_Pos.Length; b++)
                {
                    // The saved prefab index selects the block prefab. The index is also written
                    // back to the block, so the next save stores the same value.
                    Block block = Instantiate(ArchipelagoManager.instance.blocksList[blocks_Index[b]],
                        blocks_Pos[b], blocks_Rot[b]);
                    block.transform.localScale = blocks_Scale[b];
                    block.transform.SetParent(generator.transform);
                    block.IsleGeneratorParent = generator;
                    block.blockIndex = blocks_Index[b];
                    // Blocks are added in saved order, keeping generator.blocks in the same order
                    // SaveData walked it.
                    generator.blocks.Add(block.transform); //Add it to the array of blocks in the generator
                }

            }

            if (generators_Pos.Length >= 1)
            {
                //Instantiate Builds
                int buildsCount = es3.Load<int>(savingKey + "block_buildsCount");
                for (int b = 0; b < buildsCount; b++)
                {
                    // Builds are read by their combined index b, matching the order
                    // builds-then-parts used when saving.
                    int buildId = es3.Load<int>(savingKey + b + "build_Index");
                    // Resolves the saved reference index to a building part's identifier, then
                    // looks that part up by identifier to get its GardenItemInfo and placement
                    // prefab.
                    GardenItemInfo itemInfo = EasyBuildSystem.Features.Runtime.Bases.Singleton<EasyBuildSystem.Features.Runtime.Buildings.Manager.BuildingManager>.Instance.GetBuildingPartByIdentifier(EasyBuildSystem.Features.Runtime.Bases.Singleton<EasyBuildSystem.Features.Runtime.Buildings.Manager.BuildingManager>.Instance.BuildingPartReferences[buildId].GetGeneralSettings.Identifier).GetGeneralSettings.gardenItemInfo;
                    Vector3 _pos;
                    Quaternion _rot;
                    _pos = es3.Load<Vector3>(savingKey + b + "build_Pos");
                    _rot = es3.Load<Quaternion>(savingKey + b + "build_Rot");
                    GameObject item_GO = Instantiate(itemInfo.prefabToPlace, _pos, Quaternion.identity);
                    // The item's info decides the container, so a reloaded item returns to the
                    // same list SaveData collects from.
                    if (itemInfo.unloadWhenChangeIsland)
                    {
                        item_GO.transform.SetParent(IsleParentGenerator.buildsInIsland);
                    }
                    else
                    {
                        item_GO.transform.SetParent(IsleParentGenerator.buildPartsInIsland);
                    }
                    // Spawned with identity rotation and set to the saved world rotation after
                    // parenting.
                    item_GO.transform.rotation = _rot;
                    GardenItem gardenItem = item_GO.GetComponent<GardenItem>();
                    // LoadData runs before PlaceItemToWorld_Load, so the item has its saved state
                    // when it is placed.
                    gardenItem.LoadData(es3, IsleParentGenerator, savingKey, b);
                    gardenItem.PlaceItemToWorld_Load();
                }

                //Set up next islands
                for (int i = 0; i < IsleParentGenerator.isleGenerators.Count; i++)
                {
                    // Each generator links to the next in saved order; the last one gets no link
                    // from here.
                    if (i + 1 < IsleParentGenerator.isleGenerators.Count)
                    {
                        IsleParentGenerator.isleGenerators[i].nextIsland = IsleParentGenerator.isleGenerators[i + 1];
                    }
                }

                //Next Biome bought / expansion level
                IsleParentGenerator.nextBiomeBought = es3.Load<bool>(savingKey + "NextBiomeBought");
                IsleParentGenerator.expansionLevel = es3.Load<int>(savingKey + "ExpansionLevel");

                IsleParentGenerator.UpdateIslandParts();

                //Generate skill books if not unlocked
                for (int i = 0; i < IsleParentGenerator.biomeInfo.bundlesArray.Length; i++)
                {
                    // Skill books come only in biomes up to the island manager's max biome index,
                    // and only for bundle groups up to the expansion level. With expansionLevel 1,
                    // groups 0 and 1 qualify, and only skills not yet unlocked get a book. Group i
                    // spawns on generator i.
                    if (IsleParentGenerator.biomeInfo.biomeIndex <= IslandsManager.instance.maxBiomeIndex)
                    {
                        if (i <= IsleParentGenerator.expansionLevel)
                        {
                            for (int b = 0; b < IsleParentGenerator.biomeInfo.bundlesArray[i].BundlesList.Length; b++)
                            {
                                int upgradeIndex = IsleParentGenerator.biomeInfo.bundlesArray[i].BundlesList[b].upgradeInfo.upgradeIndex;
                                if (UpgradesData.instance.skillsUnlocked[upgradeIndex] == false)
                                {
                                    IsleParentGenerator.isleGenerators[i].GenerateSkillBook(i, b);
                                }
                            }
                        }
                    }
                }

                //Instantiate Items in floor

                int[] itemsInFloorIDs = es3.Load<int[]>(savingKey + "ItemsInFloorIDs");
                int[] itemsInFloorQuantity = es3.Load<int[]>(savingKey + "ItemsInFloorQuantity");
                Vector3[] itemsInFloor_Pos = es3.Load<Vector3[]>(savingKey + "ItemsInFloor_Pos");

                for (int i = 0; i < itemsInFloorIDs.Length; i++)
                {
                    int id = itemsInFloorIDs[i];
                    // Saved IDs index ItemList.itemList directly.
                    ItemList.instance.SpawnItemPrefab(ItemList.instance.itemList[id],
                        itemsInFloor_Pos[i], itemsInFloorQuantity[i]);
                }

                //Instantiate Monsters
                int[] creaturesInIslandIDs = es3.Load<int[]>(savingKey + "CreaturesInIslandIDs", new int[0]);
                Vector3[] creaturesInIsland_Pos = es3.Load<Vector3[]>(savingKey + "CreaturesInIsland_Pos", new Vector3[0]);
                int creaturesInIsland = creaturesInIslandIDs.Length;
                {
                    // The cap is applied again, so lowering save_maxCreatures also trims older
                    // saves on load.
                    if (creaturesInIsland >= PauseUI.instance.save_maxCreatures)
                    {
                        creaturesInIsland = PauseUI.instance.save_maxCreatures;
                    }
                    for (int m = 0; m < creaturesInIsland; m++)
                    {
                        int chosenMonsterToSpawnId = creaturesInIslandIDs[m];
                        GameManagerGarden.instance.SpawnCreatureInWorld(chosenMonsterToSpawnId, IsleParentGenerator.creaturesInIsland, creaturesInIsland_Pos[m]);
                    }
                }

                //Instantiate structures
                int structuresCount = es3.Load<int>(savingKey + "structuresCount");
                for (int s = 0; s < structuresCount; s++)
                {
                    int propIndex = es3.Load<int>(savingKey + s + "prop_Index");
                    Vector3 propPos = es3.Load<Vector3>(savingKey + s + "prop_Pos");
                    // propIndex indexes SaveDataGarden's propsReferenceList. Parent and IPG are
                    // set before the prop's own LoadData runs.
                    PropConfig prop = Instantiate(SaveDataGarden.instance.propsReferenceList[propIndex], propPos, Quaternion.identity);
                    prop.transform.SetParent(IsleParentGenerator.structuresInIslandParent);
                    prop.IPG = IsleParentGenerator;
                    prop.LoadData(es3, savingKey, s);
                }
            }
        }
        if (_tpPlayer)
        {
            IslandsManager.instance.SetCurrentIsland(IsleParentGenerator, false);
            // Invoke finds these methods by name, so renaming DelayTpPlayer or SetUpNewResources
            // stops them without a compile error. The teleport comes after 0.5 s and the resource
            // top-up after 3.5 s.
            Invoke("DelayTpPlayer", 0.5f);
            Invoke("SetUpNewResources", 3.5f);
        }
    }

    void DelayTpPlayer()
    {
        IsleParentGenerator.TeleportPlayer();
    }

    void SetUpNewResources() //Only used if new resources are added to existing data
    {
        // Only unlocked generators are touched, and each of their blocks calls GenerateProp three
        // times.
        for (int i = 0; i < IsleParentGenerator.isleGenerators.Count; i++)
        {
            if (IsleParentGenerator.isleGenerators[i].unlocked)
            {
                for (int b = 0; b < IsleParentGenerator.isleGenerators[i].blocks.Count; b++)
                {
                    Block block = IsleParentGenerator.isleGenerators[i].blocks[b].GetComponent<Block>();
                    for (int p = 0; p < 3; p++)
                    {
                        block.GenerateProp(); 
                    }
                }
            }
        }
    }
}
