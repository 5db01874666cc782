/*
 * Builds one biome's island from a randomly chosen map texture: each black pixel, scanned column
 * by column, becomes an island part spaced 18 units apart and centred on this object. The parts
 * start hidden at y = -200, and the first expansionLevel + 1 of them are raised to the
 * archipelago's island height and unlocked. isleGenerators is the shared list that the chest
 * timer, teleports, sounds, monolith placement and object toggling all read, and part 0 always
 * serves as the anchor. Regeneration tears down every prop, creature, build and part over several
 * timed steps, then rebuilds the island the same way without tweening.
 */
using TelviVel.FirstPersonController;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IsleParentGenerator : MonoBehaviour
{
    public List<IsleGenerator> isleGenerators = new List<IsleGenerator>();
    /// <summary>
    /// Upper limit on how many parts one map can produce; the count is also limited by the length
    /// of islePartsArray.
    /// </summary>
    public int maxIslandParts = 4;

    [Header("SAVE DATA")]
    public int biomeIndex;

    public SaveData_IPG saveData_IPG;

    [Header("INFO")]
    public int expansionLevel = 1;
    public float timeToSpawnPropMult = 1;


    [Space]
    [Header("INFO GENERATION")]
    public BiomeInfo biomeInfo;

    /// <summary>
    /// Entry n supplies the IslePartInfo for the nth black pixel found in the map scan.
    /// </summary>
    public BiomeInfo.MapPixel[] islePartsArray;
    /// <summary>
    /// Prefab that is instantiated once for each black map pixel.
    /// </summary>
    public IsleGenerator partGenerator;

    public Texture2D map;

    int isleNum;


    [Header("REFERENCES")]
    public Transform itemsInFloorParent;

    public Transform structuresInIslandParent;
    public Transform propsInIslandParent;
    public Transform creaturesInIsland;
    public Transform buildsInIsland;
    public Transform buildPartsInIsland;

    public CropsTimeManager cropsTimeManager;
    public IPG_VacuumsManager vacuumsManager;

    public AudioSource sfx_spotSound;
    public AudioSource sfx_MoveBlocks;

    [Header("REFERENCES - PROPS")]
    public Prop_BiomeEspansionManager expansionMonolithGO;
    /// <summary>
    /// The monolith instance spawned by SpawnInitialProps; regeneration later finds it by component
    /// under structuresInIslandParent.
    /// </summary>
    public Prop_BiomeEspansionManager currExpansionMonolith;
    public GameObject lastMonolith;

    public GameObject fishGO;
    float timeToSpawnFish;

    public GameObject lastDoorGO;
    /// <summary>
    /// Read during regeneration to decide whether the monolith should be hidden once every part is
    /// unlocked.
    /// </summary>
    public bool nextBiomeBought;

    [Header("NOT USED")]
    public GameObject crystalGO;

    /// <summary>
    /// Range in seconds for the delay between treasure-chest spawn attempts.
    /// </summary>
    [MinMaxSlider(1, 450)]public Vector2 minMaxTimeToSpawnChest;
    float timeToSpawnChest;
    public PropConfig tresureChest;

    public GameObject itemPackGO;

    bool oneTimeJumpPad;
    public GameObject jumpPadGO;

    [Space]
    public IsleParentGenerator IPG_previousBiome;
    public IsleParentGenerator IPG_nextBiome;

    public Build_ResourceAmplifier resourceAmplifier;


    /// <summary>
    /// Sets the first chest delay here, so the first attempt has a random offset like every later
    /// one.
    /// </summary>
    private void Start()
    {
        timeToSpawnChest = Random.Range(minMaxTimeToSpawnChest.x, minMaxTimeToSpawnChest.y);
    }

    public void SetUpIslandInfo(BiomeInfo _biomeInfo)
    {
        biomeInfo = _biomeInfo; biomeIndex = _biomeInfo.biomeIndex;
        islePartsArray = _biomeInfo.islePartsArray;
    }

    /// <summary>
    /// The chest timer only counts down while the props parent is active, so it is paused whenever
    /// ToggleIslandObjects has switched this biome off.
    /// </summary>
    private void Update()
    {
        if (propsInIslandParent.gameObject.activeInHierarchy)
        {
            UpdateTimer_Chest();
        }
    }



    IEnumerator defaewf()
    {
        for (int i = 0; i < isleGenerators.Count; i++)
        {
            expansionLevel++;

            if (!isleGenerators[i].unlocked)
            {
                isleGenerators[i].UnlockIslePart();
            }   isleGenerators[i].GenerateInitialProps();

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Every interval, tries to place one treasure chest on a random block of any unlocked part.
    /// </summary>
    void UpdateTimer_Chest()
    {
        timeToSpawnChest -= Time.deltaTime;

        if (timeToSpawnChest <= 0)
        {
            // The delay is re-rolled before the attempt, so a failed placement still waits a full
            // new interval.
            timeToSpawnChest = Random.Range(minMaxTimeToSpawnChest.x, minMaxTimeToSpawnChest.y);

            List<IsleGenerator> possibleIslands = new List<IsleGenerator>();
            for (int i = 0; i < isleGenerators.Count; i++)
            {
                if (isleGenerators[i].unlocked)
                {
                    possibleIslands.Add(isleGenerators[i]);
                }
            }

            // Tries up to 50 random blocks, stopping at the first one that is oneTime and has at
            // least one prop entry.
            for (int j = 0; j < 50; j++)
            {
                int random_Island = Random.Range(0, possibleIslands.Count);
                int random_Block = Random.Range(0, possibleIslands[random_Island].blocks.Count);
                Block block = possibleIslands[random_Island].blocks[random_Block].GetComponent<Block>();
                if (block.oneTime && block.propToSpawn.Length >= 1)
                {
                    Vector3 _pos = block.GetPropPos(tresureChest);

                    // Vector3.zero from GetPropPos means no free spot; in that case nothing
                    // spawns, but the loop still breaks, which ends this round.
                    if (_pos != Vector3.zero)
                    {
                        GameObject g = Instantiate(tresureChest, _pos, Quaternion.identity).gameObject;
                        // The chest is given the biome index of the part it landed on.
                        g.GetComponent<TresureChest>().SetupChestInfo(possibleIslands[random_Island].biomeIndex);
                    }
                    break;
                }
            }
        }
    }

    void UpdateTimer_Fish()
    {
    }

    /// <summary>
    /// Also used as the template for the rebuild inside DismantleAllBuilds, which repeats the same
    /// placement steps.
    /// </summary>
    public void GenerateParentIsland(bool enableFirstPart)
    {
        map = biomeInfo.possibleMaps[Random.Range(0, biomeInfo.possibleMaps.Length)];
        int width = map.width;
        int height = map.height;

        // Centres the grid, and RoundToInt rounds halves to even: a width of 5 gives 2, so x = 0
        // lands at -36 and x = 4 at +36; a width of 4 gives 1.5, which rounds to 2.
        int midWidth = Mathf.RoundToInt(width / 2f - 0.5f);
        int midHeight = Mathf.RoundToInt(height / 2f - 0.5f);

        float counter = 0;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (map.GetPixel(x, y) == Color.black)
                {
                    counter++;
                }
            }
        }


        int AddedIsle = 0;
        Vector3 startPos = transform.position;

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                // The x-outer, y-inner scan sets part order, which decides which parts are
                // unlocked first and how nextIsland links them.
                if (map.GetPixel(x, y) == Color.black && AddedIsle <= maxIslandParts - 1 && islePartsArray.Length > AddedIsle)
                {
                    AddedIsle += 1;
                    Vector3 _pos = new Vector3((x + (-midWidth)) * 18, 0, (y + (-midHeight)) * 18);
                    IsleGenerator isle = Instantiate(partGenerator, _pos, Quaternion.identity);
                    // Before parenting, localPosition equals world position, so this adds the
                    // parent's position as an offset, and SetParent keeps that world position.
                    isle.transform.localPosition += startPos;
                    isle.transform.SetParent(transform);
                    // Count is read before Add, so the names run IslandPart_0, IslandPart_1 and so
                    // on.
                    isle.gameObject.name = "IslandPart_" + isleGenerators.Count.ToString();
                    isle.isleParentGenerator = this;
                    isleGenerators.Add(isle);

                    isle.islePartInfo = islePartsArray[AddedIsle - 1].islePartsInfo;
                    // Receives the 1-based running count: 1 for the first part.
                    isle.GenerateIsland(AddedIsle);
                }
            }
        }

        // Links each part to the one after it in scan order; the last part keeps its existing
        // nextIsland.
        for (int i = 0; i < isleGenerators.Count; i++)
        {
            if (i + 1 < isleGenerators.Count)
            {
                isleGenerators[i].nextIsland = isleGenerators[i + 1];
            }
        }


        // Every part starts hidden at y = -200 until it is unlocked.
        for (int i = 0; i < isleGenerators.Count; i++)
        {
            isleGenerators[i].transform.position = new Vector3(isleGenerators[i].transform.position.x, -200, isleGenerators[i].transform.position.z);
        }
        if (enableFirstPart)
        {
            // Needs at least expansionLevel + 1 parts in isleGenerators, because the list is
            // indexed directly here.
            for (int i = 0; i < expansionLevel + 1; i++)
            {
                // Biome 0 snaps into place with a zero-length tween, while other biomes rise over
                // 2 seconds with sounds timed to the movement.
                if (biomeIndex == 0)
                {
                    float _y = ArchipelagoManager.instance.archipelagosInfoList[ArchipelagoManager.instance.archipelagoIndex].islands[biomeIndex].islandPosition.y;
                    LeanTween.move(isleGenerators[i].gameObject, new Vector3(isleGenerators[i].transform.position.x, _y, isleGenerators[i].transform.position.z), 0).setEase(LeanTweenType.easeInOutQuad);
                }   else
                {
                    float _y = ArchipelagoManager.instance.archipelagosInfoList[ArchipelagoManager.instance.archipelagoIndex].islands[biomeIndex].islandPosition.y;
                    LeanTween.move(isleGenerators[i].gameObject, new Vector3(isleGenerators[i].transform.position.x, _y, isleGenerators[i].transform.position.z), 2).setEase(LeanTweenType.easeInOutQuad);
                    // Invoke looks the method up by its name string, so renaming DoMoveSound or
                    // DoFinishSound silently stops these calls.
                    Invoke("DoMoveSound", 1.5f);
                    Invoke("DoFinishSound", 3);
                }

                isleGenerators[i].unlocked = true;
                    isleGenerators[i].GenerateInitialProps();
            }

            // At 2.25 s this runs just after the 2-second rise ends, so the monolith placement
            // raycasts against blocks that are already in place.
            Invoke("SpawnInitialProps", 2.25f);
        }
    }

    void DoMoveSound()
    {
        // The sound plays from part 0's position.
        sfx_MoveBlocks.transform.position = isleGenerators[0].transform.position;
        sfx_MoveBlocks.Play();
    }
    void DoFinishSound()
    {
        sfx_spotSound.transform.position = isleGenerators[0].transform.position;
        sfx_spotSound.Play();
    }

    /// <summary>
    /// Raises the unlocked part count to expansionLevel + 1; parts already unlocked are skipped, so
    /// their props are not generated a second time.
    /// </summary>
    public void UpdateIslandParts()
    {
        for (int i = 0; i < expansionLevel + 1; i++)
        {
            if (!isleGenerators[i].unlocked)
            {
                isleGenerators[i].UnlockIslePart();
                isleGenerators[i].GenerateInitialProps();
            }
        }
    }

    /// <summary>
    /// Places the expansion monolith on part 0 and wires its entry and next-biome components back
    /// to this generator.
    /// </summary>
    void SpawnInitialProps()
    {
        currExpansionMonolith = Instantiate(expansionMonolithGO, GetFreePos_BiomeExpansion(0), Quaternion.identity);

        Prop_BiomeExpansion biome1st_Entry = currExpansionMonolith.biomeExpansion;
        Prop_BuyNextBiome nextBiomeButton = currExpansionMonolith.biomeNextBuy;
        // Parenting it under structuresInIslandParent lets regeneration find and keep it, because
        // it is the only structure spared there.
        currExpansionMonolith.transform.SetParent(structuresInIslandParent);
        biome1st_Entry.isleParentGenerator = this;

        nextBiomeButton.SetupParts(this);
    }

    public void TeleportPlayer()
    {
        // Picks a random block on part 0; a zero result means it offered no spot, and the fallback
        // (0, 10, 0) is used instead.
        Vector3 _pos = isleGenerators[0].blocks[Random.Range(0, isleGenerators[0].blocks.Count)].GetComponent<Block>().GetPlayerPos();
        if (_pos == Vector3.zero)
        {
            _pos = new Vector3(0, 10, 0);
            // initialSpawn is updated on both branches so later respawns use the same point.
            PlayerGarden.instance.initialSpawn = _pos;
        }
        else
        {
            PlayerGarden.instance.initialSpawn = _pos;
        }
        FirstPersonController.instance.Teleport(_pos);
    }

    public void TeleportPlayerFromVoid()
    {
        FirstPersonController.instance.Teleport(new Vector3(0, 10, 0));
        PlayerGarden.instance.initialSpawn = new Vector3(0, 10, 0);
    }

    public void SpawnItemPacks()
    {
    }

    /// <summary>
    /// Returns Vector3.zero when both search phases fail, so callers must treat zero as "not
    /// found".
    /// </summary>
    public Vector3 GetFreePos_BiomeExpansion(int _islandPartIndex)
    {
        PropConfig config = expansionMonolithGO.GetComponent<PropConfig>();
        Vector3 _pos = Vector3.zero;
        // Phase one asks up to 5000 random blocks for a prop spot that fits the monolith's
        // PropConfig.
        for (int i = 0; i < 5000; i++)
        {
            int randBlock = Random.Range(0, isleGenerators[_islandPartIndex].blocks.Count);
            Vector3 newPos = isleGenerators[_islandPartIndex].blocks[randBlock].GetComponent<Block>().GetPropPos(config);

            if (newPos != Vector3.zero)
            {
                _pos = newPos;
                break;
            }
        }

        if (_pos == Vector3.zero)
        {
            for (int i = 0; i < 5000; i++)
            {
                int randBlock = Random.Range(0, isleGenerators[_islandPartIndex].blocks.Count);
                RaycastHit hit;

                // Phase two casts down from 100 units above a random block, up to 130 units,
                // against the Solid layer, and accepts the first hit point with no nearby props.
                Physics.Raycast(isleGenerators[_islandPartIndex].blocks[randBlock].GetComponent<Block>().transform.position + new Vector3(0, 100, 0), Vector3.down, out hit, 130, LayerMask.GetMask("Solid"));
                if (!config.CheckIfNearProps(hit.point, Quaternion.identity))
                {
                    _pos = hit.point;
                    break;
                }
            }
        }

        return _pos;
    }

    /// <summary>
    /// Searches for a water surface point near _pos.
    /// </summary>
    Vector3 GetFishPos(Vector3 _pos)
    {
        Vector3 pos = _pos;

        Debug.DrawRay(_pos, Vector3.down * 101, Color.red, 10);

        RaycastHit hit;

        int maxRange = 10;
        int breakLimit = 0;
        while (pos == _pos)
        {
            // Random.Range with ints excludes the upper bound, so the offsets span -10 to 9 on x
            // and z, starting 100 units up.
            Vector3 randomMultPos = new Vector3(Random.Range(-maxRange, maxRange), 100, Random.Range(-maxRange, maxRange));
            if (Physics.Raycast(_pos + randomMultPos, Vector3.down, out hit, 120, LayerMask.GetMask("Water", "Solid")))
            {
                // Layer 4 is Unity's built-in Water layer, so hits on Solid ground are rejected
                // and sampling continues.
                if (hit.collider.gameObject.layer == 4)
                {
                    Debug.DrawRay(_pos + randomMultPos, Vector3.down * 101, Color.green, 10);

                    pos = hit.point;
                    // The y value is flattened to 0.
                    pos.y = 0;
                }
            }

            // The loop runs until pos changes or 50 samples are spent; after that it returns _pos
            // unchanged.
            breakLimit += 1; if (breakLimit >= 50) break;
        }

        return pos;
    }


    public void TeleportToThisBiome()
    {
        StartCoroutine("_TeleportToThisBiome");
    }

    IEnumerator _TeleportToThisBiome()
    {
        // Waits one frame before switching the current island and moving the player.
        yield return null;

        IslandsManager.instance.SetCurrentIsland(this, false);
        Vector3 _pos = isleGenerators[0].blocks[Random.Range(0, isleGenerators[0].blocks.Count)].GetComponent<Block>().GetPlayerPos();
        // If the random block gives no spot, the fallback here is (0, 3, 0).
        if (_pos == Vector3.zero) _pos = new Vector3(0, 3, 0);


        PlayerGarden.instance.GoToBiome(_pos);
    }


    /// <summary>
    /// Shows or hides this biome's content, and sets each part's isLoaded flag to match.
    /// </summary>
    public void ToggleIslandObjects(bool _state)
    {
        itemsInFloorParent.gameObject.SetActive(_state);
        structuresInIslandParent.gameObject.SetActive(_state);
        propsInIslandParent.gameObject.SetActive(_state);
        creaturesInIsland.gameObject.SetActive(_state);
        buildsInIsland.gameObject.SetActive(_state);

        for (int i = 0; i < isleGenerators.Count; i++)
        {
            isleGenerators[i].isLoaded = _state;
            isleGenerators[i].buildsParent.gameObject.SetActive(_state);
            for (int j = 0; j < isleGenerators[i].blocks.Count; j++)
            {
                // Each block's first child is toggled, so every block must have at least one
                // child.
                isleGenerators[i].blocks[j].GetChild(0).gameObject.SetActive(_state);
            }
        }
    }


    public void StartIslandRegenerate()
    {
        StartCoroutine("DismantleAllBuilds");
    }


    /// <summary>
    /// Tears down the island in stages, with short waits spreading the destruction over several
    /// frames, then builds a fresh one from a newly picked map.
    /// </summary>
    IEnumerator DismantleAllBuilds()
    {
        // Disables the player's movement components for the teardown.
        PlayerGarden.instance.characterController.enabled = false;
        PlayerGarden.instance.controller.enabled = false;

        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable while this loop runs.
        for (int i = 0; i < structuresInIslandParent.childCount; i++)
        {
            // The expansion monolith is kept; it is moved to a new spot at the end.
            if (structuresInIslandParent.GetChild(i).GetComponent<Prop_BiomeEspansionManager>() == null)
            {
                Destroy(structuresInIslandParent.GetChild(i).gameObject);
            }
        }
        yield return new WaitForSeconds(0.1f);

        for (int i = 0; i < propsInIslandParent.childCount; i++)
        {
            Destroy(propsInIslandParent.GetChild(i).gameObject);
        }


        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < creaturesInIsland.childCount; i++)
        {
            Destroy(creaturesInIsland.GetChild(i).gameObject);
        }

        yield return new WaitForSeconds(0.5f);


        // Builds are dismantled through GardenItem rather than destroyed, so each child here must
        // carry that component.
        for (int i = 0; i < buildsInIsland.childCount; i++)
        {
            buildsInIsland.GetChild(i).GetComponent<GardenItem>().DismantleStructure();
        }

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < buildPartsInIsland.childCount; i++)
        {
            buildPartsInIsland.GetChild(i).GetComponent<GardenItem>().DismantleStructure();
        }

        // Lifts the player 50 units before the parts under them are destroyed.
        PlayerGarden.instance.DoTeleportMove(PlayerGarden.instance.transform.position + new Vector3(0, 50, 0), true);
        yield return new WaitForSeconds(0.5f);


        for (int i = 0; i < isleGenerators.Count; i++)
        {
            Destroy(isleGenerators[i].gameObject);
        }
        // The list is cleared so that part names and indices restart from 0 in the rebuild.
        isleGenerators.Clear();

        DestroyAllPropsWhenRegenerate();
        yield return new WaitForSeconds(0.5f);

        // The same placement as GenerateParentIsland, with a new random map, so the layout can
        // differ from the previous one.
        map = biomeInfo.possibleMaps[Random.Range(0, biomeInfo.possibleMaps.Length)];
        int width = map.width;
        int height = map.height;

        int midWidth = Mathf.RoundToInt(width / 2f - 0.5f);
        int midHeight = Mathf.RoundToInt(height / 2f - 0.5f);

        float counter = 0;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (map.GetPixel(x, y) == Color.black)
                {
                    counter++;
                }
            }
        }


        int AddedIsle = 0;
        Vector3 startPos = transform.position;
        print(startPos);
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                if (map.GetPixel(x, y) == Color.black && AddedIsle <= maxIslandParts - 1 && islePartsArray.Length > AddedIsle)
                {
                    AddedIsle += 1;
                    Vector3 _pos = new Vector3((x + (-midWidth)) * 18, 0, (y + (-midHeight)) * 18);
                    IsleGenerator isle = Instantiate(partGenerator, _pos, Quaternion.identity);

                    isle.transform.localPosition += startPos;
                    isle.transform.SetParent(transform);
                    isle.gameObject.name = "IslandPart_" + isleGenerators.Count.ToString();
                    isle.isleParentGenerator = this;
                    isleGenerators.Add(isle);

                    isle.islePartInfo = islePartsArray[AddedIsle - 1].islePartsInfo;
                    isle.GenerateIsland(AddedIsle);
                }
            }
        }

        for (int i = 0; i < isleGenerators.Count; i++)
        {
            if (i + 1 < isleGenerators.Count)
            {
                isleGenerators[i].nextIsland = isleGenerators[i + 1];
            }
        }


        // Unlike the first build, parts are placed without tweening: the first expansionLevel + 1
        // are raised and unlocked at once.
        for (int i = 0; i < isleGenerators.Count; i++)
        {
            if (i < expansionLevel + 1)
            {
                float _y = ArchipelagoManager.instance.archipelagosInfoList[ArchipelagoManager.instance.archipelagoIndex].islands[biomeIndex].islandPosition.y;
                isleGenerators[i].transform.position = new Vector3(isleGenerators[i].transform.position.x, _y, isleGenerators[i].transform.position.z);
                isleGenerators[i].unlocked = true;
                isleGenerators[i].GenerateInitialProps();
            }
            else
            {
                isleGenerators[i].transform.position = new Vector3(isleGenerators[i].transform.position.x, -200, isleGenerators[i].transform.position.z);
            }

            // isLoaded is set on every part, including those still hidden.
            isleGenerators[i].isLoaded = true;
        }


        yield return new WaitForSeconds(0.5f);

        // Moves the kept monolith to a free spot on the new part 0.
        for (int i = 0; i < structuresInIslandParent.childCount; i++)
        {
            Prop_BiomeEspansionManager g = structuresInIslandParent.GetChild(i).GetComponent<Prop_BiomeEspansionManager>();
            if (g != null)
            {
                g.transform.position = GetFreePos_BiomeExpansion(0);

                if (nextBiomeBought)
                {
                    // Once the next biome is bought and every part is unlocked, the monolith is
                    // hidden: with 4 parts, an expansionLevel of 3 meets 3 >= 3.
                    if (expansionLevel >= isleGenerators.Count -1)
                    {
                        g.gameObject.SetActive(false);
                    }
                }
            }
        }

        yield return new WaitForSeconds(1);
    }


    /// <summary>
    /// Runs after the parts are destroyed, clearing whatever the staged teardown left: props and
    /// creatures are destroyed, while builds and build parts are dismantled.
    /// </summary>
    private void DestroyAllPropsWhenRegenerate()
    {
        for (int i = 0; i < propsInIslandParent.childCount; i++)
        {
            Destroy(propsInIslandParent.GetChild(i).gameObject);
        }

        for (int i = 0; i < creaturesInIsland.childCount; i++)
        {
            Destroy(creaturesInIsland.GetChild(i).gameObject);
        }

        for (int i = 0; i < buildsInIsland.childCount; i++)
        {
            buildsInIsland.GetChild(i).GetComponent<GardenItem>().DismantleStructure();
        }

        for (int i = 0; i < buildPartsInIsland.childCount; i++)
        {
            buildPartsInIsland.GetChild(i).GetComponent<GardenItem>().DismantleStructure();
        }
    }
}
