/*
 * Builds and runs one part of an island. GenerateIsland picks a random map texture from
 * IslePartInfo and, for each black pixel, places a template prefab on a 6-unit grid. It replaces
 * every IslandBlock_Info marker in that template with a real Block and then destroys the template.
 * Once the part is both loaded and unlocked, Update drives two timers: one spawns props on random
 * blocks, the other spawns creatures and, on the island the player is on, lost barrels or chests
 * and shiny resources or creatures. UnlockIsland raises the part to its archipelago height and
 * later dismantles builds overlapping its blocks, and AddPoint unlocks nextIsland once enough
 * points build up.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IsleGenerator : MonoBehaviour
{
    public int biomeIndex;
    public IslePartInfo islePartInfo;


    [Header("Generation Config")]
    [Header("NOT USED?")]
    public int baseHeight = 10;
    [Range(0, 1)]
    public float probMoreHeightBaseBlock = 0.5f;
    [MinMaxSlider(0,15)]
    public Vector2 minMaxMoreHeightBaseBlock;
    public bool sameWidthBaseBlock = true;
    [MinMaxSlider(3, 12)]
    public Vector2 minMaxMoreWidthBaseBlock;

    [Range(-15, 15)]
    public int heightToBeSand = -9;

    [Space]
    public bool spawnExtraBlocks = true;
    [Range(0, 1)]
    public float probToSpawnExtraBlocks = 0.5f;
    [Range(0, 1)]
    public float probMoreHeightExtraBlock = 0.5f;
    [MinMaxSlider(0, 15)]
    public Vector2 minMaxMoreHeightExtraBlock;
    public bool sameWidthExtraBlock = true;
    [MinMaxSlider(3, 12)]
    public Vector2 minMaxMoreWidthExtraBlock;

    public Texture2D map;
    public bool unlocked;
    public bool isLoaded;
    /// <summary>
    /// Transforms of the Blocks made by GenerateIsland. The timers index this with Random.Range(0,
    /// Count) and read a Block from each entry, so they expect at least one block.
    /// </summary>
    public List<Transform> blocks = new List<Transform>();

    public IsleGenerator nextIsland;
    [HideInInspector]
    public IsleParentGenerator isleParentGenerator;

    /// <summary>
    /// Incremented once per AddPoint call and compared with maxPointsToUnlock.
    /// </summary>
    int currPointsToUnlock;
    public int maxPointsToUnlock;

    public Transform buildsParent;
    public AudioSource sfx_spotSound;
    public AudioSource sfx_MoveBlocks;

    /// <summary>
    /// Prop countdown. It starts at 0, so the first prop attempt happens on the first Update after
    /// the part is loaded and unlocked.
    /// </summary>
    float _timeToSpawnProp;
    public float timeToSpawnProp = 2;

    [MinMaxSlider(30, 300)]
    public Vector2 minMaxTimeToSpawnCreature;
    /// <summary>
    /// timeToSpawnCreature is the creature period; _timeToSpawnCreature is the running countdown
    /// that gets reset to it.
    /// </summary>
    public float timeToSpawnCreature = 10, _timeToSpawnCreature;


    [Space]
    public GameObject seaBarrelGO;
    public PropConfig landBarrel;
    /// <summary>
    /// Extra barrel chance that grows by 0.02 with each missed roll on this part.
    /// </summary>
    public float timesNoBarrel;



    [Space]
    public TakeOutResource resourceShiny;
    public EnemyHealth creatureShiny;
    public GameObject makePropShinyParticlesGO;
    public GameObject shinyParticlesGO;

    /// <summary>
    /// Extra shiny chances, each growing by 0.05 per failed roll and reset to zero when a shiny is
    /// picked.
    /// </summary>
    float moreProbShinyResource;
    float moreProbShinyCreature;
    void Start()
    {
        // The first creature period is a quarter of a random value in the slider range, so a 30 to
        // 300 range gives 7.5 to 75 seconds. The clamp applied after the first spawn raises it
        // back to at least the minimum.
        timeToSpawnCreature = UnityEngine.Random.Range(minMaxTimeToSpawnCreature.x, minMaxTimeToSpawnCreature.y) / 4;
        _timeToSpawnCreature = timeToSpawnCreature;
    }

    public void GenerateInitialProps()
    {
        StartCoroutine("GenerateInitialPropsDelay");
    }

    /// <summary>
    /// After a 3 second wait, this part's position in the parent's isleGenerators list becomes its
    /// bundle group. If the part is not found, the group defaults to 0.
    /// </summary>
    IEnumerator GenerateInitialPropsDelay()
    {
        yield return new WaitForSeconds(3f);

        int isleGenIndex = 0;
        for (int i = 0; i < isleParentGenerator.isleGenerators.Count; i++)
        {
            if (isleParentGenerator.isleGenerators[i] == this)
            {
                isleGenIndex = i;
                break;
            }
        }
        int bundleGroupIndex = isleGenIndex;

        // Only parts with a matching bundle group get bundles. Each bundle whose skill is still
        // locked spawns one Prop_Bundle, one unit above a free expansion position, with a random
        // yaw, under the island's structures parent.
        if (isleParentGenerator.biomeInfo.bundlesArray.Length > bundleGroupIndex)
        {
            for (int i = 0; i < isleParentGenerator.biomeInfo.bundlesArray[bundleGroupIndex].BundlesList.Length; i++)
            {
                if (isleParentGenerator.biomeInfo.bundlesArray[bundleGroupIndex].BundlesList.Length >= 1)
                {
                    BundleInfo bundleInfo = isleParentGenerator.biomeInfo.bundlesArray[bundleGroupIndex].BundlesList[i];
                    if (!UpgradesData.instance.skillsUnlocked[bundleInfo.upgradeInfo.upgradeIndex])
                    {
                        Prop_Bundle go = Instantiate(isleParentGenerator.biomeInfo.bundleGO, isleParentGenerator.GetFreePos_BiomeExpansion(bundleGroupIndex) + new Vector3(0, 1, 0), Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0));

                        Physics.Raycast(go.transform.position + new Vector3(0, .5f, 0), Vector3.down, out RaycastHit hit, 1, LayerMask.GetMask("Solid"));
                        go.transform.SetParent(isleParentGenerator.structuresInIslandParent);
                        go.bundleGroupIndex = bundleGroupIndex;
                        go.bundleIndex = i;

                        int skillsNeeded = GetNumberOfSkillsNeeded(bundleGroupIndex);
                        go.Setup_Bundle(bundleInfo, skillsNeeded);
                    }

                }
            }
        }

        yield return new WaitForSeconds(.5f);

        // Random.Range(15, 15) returns 15, so there are 15 random picks. Blocks can repeat, and
        // blocks with no props are skipped, so fewer than 15 props may appear.
        for (int i = 0; i < UnityEngine.Random.Range(15, 15); i++)
        {
            int rd = UnityEngine.Random.Range(0, blocks.Count);
            Block myBlock = blocks[rd].GetComponent<Block>();

            if (myBlock.propToSpawn.Length >= 1)
            {
                myBlock.GenerateProp();
            }
        }
    }

    /// <summary>
    /// Spawns one bundle, index i in group _bundleIndex, after half a second, using the same steps
    /// as the initial bundle pass.
    /// </summary>
    public void GenerateSkillBook(int _bundleIndex, int i)
    {
        StartCoroutine(_GenerateSkillBook(_bundleIndex, i));
    }

    IEnumerator _GenerateSkillBook(int _bundleIndex, int i)
    {
        yield return new WaitForSeconds(.5f);

        BundleInfo bundleInfo = isleParentGenerator.biomeInfo.bundlesArray[_bundleIndex].BundlesList[i];
        if (!UpgradesData.instance.skillsUnlocked[bundleInfo.upgradeInfo.upgradeIndex])
        {
            Prop_Bundle go = Instantiate(isleParentGenerator.biomeInfo.bundleGO, isleParentGenerator.GetFreePos_BiomeExpansion(_bundleIndex) + new Vector3(0, 1, 0), Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0));

            Physics.Raycast(go.transform.position + new Vector3(0, .5f, 0), Vector3.down, out RaycastHit hit, 1, LayerMask.GetMask("Solid"));
            go.transform.SetParent(isleParentGenerator.structuresInIslandParent);
            go.bundleGroupIndex = _bundleIndex;
            go.bundleIndex = i;

            int skillsNeeded = GetNumberOfSkillsNeeded(_bundleIndex);
            go.Setup_Bundle(bundleInfo, skillsNeeded);
        }
    }

    /// <summary>
    /// Biomes 0 and 1 need no skills. Otherwise the count is twice the biome index plus the group,
    /// so biome 3 with group 1 needs 7.
    /// </summary>
    int GetNumberOfSkillsNeeded(int _bundleIndex)
    {
        if (biomeIndex == 0 || biomeIndex == 1)
            return 0;

        return (biomeIndex * 2) + _bundleIndex;
    }

    private void Update()
    {
        // Both flags must be set before any timer runs.
        if(isLoaded && unlocked)
        {
            UpdateTimer_Object();
            UpdateTimer_CreatureAndBarrel();
        }
        
    }

    void UpdateTimer_Object()
    {
        _timeToSpawnProp -= Time.deltaTime;
        if (_timeToSpawnProp <= 0)
        {
            // The new period is the base period times the parent's and the part's multipliers; for
            // example 2 × 1 × 1.5 gives 3 seconds.
            _timeToSpawnProp = timeToSpawnProp * isleParentGenerator.timeToSpawnPropMult * islePartInfo.mult_ResourceGeneration;

            // Up to ten random picks look for a block flagged oneTime that has props. The first
            // such block ends the tick through the return below.
            for (int i = 0; i < 10; i++)
            {
                int rd = UnityEngine.Random.Range(0, blocks.Count);
                Block myBlock = blocks[rd].GetComponent<Block>();

                if (myBlock.oneTime == true && myBlock.propToSpawn.Length >= 1)
                {
                    // A prop that actually spawned uses the island's resource amplifier water half
                    // of the time, if an amplifier exists.
                    if(myBlock.GenerateProp() && UnityEngine.Random.value < 0.5f)
                    {
                        if(isleParentGenerator.resourceAmplifier != null)
                        {
                            isleParentGenerator.resourceAmplifier.UseWater();
                        }
                    }

                    // Each spawn stretches the period by 0.15 seconds. Starting from 2, it reaches
                    // 8 after about 40 spawns, and then the period drops to 3 and the countdown to
                    // 0, so the next frame tries again.
                    timeToSpawnProp += .15f;

                    if(timeToSpawnProp >= 8)
                    {
                        _timeToSpawnProp = 0;
                        timeToSpawnProp = 3;
                    }

                    return;
                }
            }
            // If none of the ten picks found an eligible block, the part retries after one second.
            _timeToSpawnProp = 1;
        }
    }



    void UpdateTimer_CreatureAndBarrel()
    {
        // The first biome spawns no creatures or barrels before its first expansion.
        if (isleParentGenerator.expansionLevel == 0 && isleParentGenerator.biomeIndex == 0)
            return;

        _timeToSpawnCreature -= Time.deltaTime;
        if (_timeToSpawnCreature <= 0)
        {
            _timeToSpawnCreature = timeToSpawnCreature;

            // Each unit of upgrade 18 takes 10% off the reset countdown: 60 seconds with the
            // upgrade at 3 becomes 42. At 10 or more units the countdown starts at zero or below
            // and fires again on the next frame.
            _timeToSpawnCreature -= (_timeToSpawnCreature * .1f) * UpgradesData.instance.GetUpgrade_Int(18);

            // Barrel and shiny rolls only happen on the island the player is currently on.
            // Creature spawning below runs on every unlocked part.
            if (IslandsManager.instance.currIsleIndex == isleParentGenerator.biomeIndex)
            {
                //Barrel-Chest Timer
                if (UpgradesData.instance.GetUpgrade_Bool(31) && UnityEngine.Random.value < .01f + timesNoBarrel)
                {
                    //resetting times across islands
                    for (int i = 0; i < isleParentGenerator.isleGenerators.Count; i++)
                    {
                        // This part's own value is quartered, and that result is written to every
                        // part of the same island, this one included. For example, 0.2 becomes
                        // 0.05 everywhere.
                        isleParentGenerator.isleGenerators[i].timesNoBarrel = timesNoBarrel /= 4;
                    }

                    // In 66% of hits, biomes 0 to 3 get a sea barrel and later biomes get a chest.
                    // The remaining 34% always get a chest, and the chest path also spawns a sea
                    // barrel.
                    if (UnityEngine.Random.value <= 0.66f)
                    {
                        if (biomeIndex == 0 || biomeIndex == 1 || biomeIndex == 2 || biomeIndex == 3)
                            SpawnLost_Barrel();
                        else
                            SpawnLost_Chest();
                    }
                    else
                    {
                        SpawnLost_Chest();
                    }
                }
                else
                {
                    timesNoBarrel += 0.02f;
                }



                //Shiny Res Timer
                if (UpgradesData.instance.GetUpgrade_Bool(30) && resourceShiny == null && UnityEngine.Random.value < .05f + moreProbShinyResource && isleParentGenerator.propsInIslandParent.childCount >= 1)
                {
                    resourceShiny = isleParentGenerator.propsInIslandParent.GetChild(UnityEngine.Random.Range(0, isleParentGenerator.propsInIslandParent.childCount)).GetComponent<TakeOutResource>();
                    if (resourceShiny != null)
                    {
                        resourceShiny.ConvertToShiny(makePropShinyParticlesGO, shinyParticlesGO);
                    }
                    moreProbShinyResource = 0;
                }
                else
                {
                    // This also grows whenever the upgrade is missing or a shiny already exists.
                    // After 19 increases the roll always passes.
                    moreProbShinyResource += .05f;
                }


                //Shiny creature Timer
                if (UpgradesData.instance.GetUpgrade_Bool(40) && creatureShiny == null && UnityEngine.Random.value < .05f + moreProbShinyCreature && isleParentGenerator.creaturesInIsland.childCount >= 1)
                {
                    creatureShiny = isleParentGenerator.creaturesInIsland.GetChild(UnityEngine.Random.Range(0, isleParentGenerator.creaturesInIsland.childCount)).GetComponent<EnemyHealth>();
                    if (creatureShiny != null)
                    {
                        creatureShiny.ConvertToShiny(makePropShinyParticlesGO, shinyParticlesGO);
                    }
                    moreProbShinyCreature = 0;
                }
                else
                {
                    moreProbShinyCreature += .05f;
                }
            }

            // Up to 50 random picks look for a block flagged oneTime that has creatures. If none
            // is found, nothing spawns until the countdown runs out again.
            int loopCount = 0;
            do
            {
                int rd = UnityEngine.Random.Range(0, blocks.Count);
                Block myBlock = blocks[rd].GetComponent<Block>();

                if (myBlock.oneTime == true && myBlock.creatureToSpawn.Length >= 1)
                {
                    // A creature spawns only while the island's creature count is at most
                    // save_maxCreatures. Either way the period grows by 5 seconds and is clamped
                    // into the slider range.
                    if (isleParentGenerator.creaturesInIsland.childCount <= PauseUI.instance.save_maxCreatures)
                    {
                        myBlock.GenerateCreature();
                    }

                    timeToSpawnCreature += 5; 
                    timeToSpawnCreature = Mathf.Clamp(timeToSpawnCreature, minMaxTimeToSpawnCreature.x, minMaxTimeToSpawnCreature.y);

                    return;
                }

                loopCount++;
            } while (loopCount < 50);
        }
    }

    /// <summary>
    /// BottlesManager returning Vector3.zero is treated as no position, and no barrel is spawned.
    /// Otherwise the height is fixed at -0.8.
    /// </summary>
    void SpawnLost_Barrel()
    {
        //sea barrel
        Vector3 pos = BottlesManager.instance.GetRandomPos();
        if (pos != Vector3.zero)
        {
            pos.y = -.8f;
            GameObject bottle = Instantiate(seaBarrelGO, pos, Quaternion.identity);
            GameObject spawnBottleParticles = Instantiate(BottlesManager.instance.spawnBottleParticles, bottle.transform.position, Quaternion.identity);
        }
    }
    

    /// <summary>
    /// First up to 20 random picks look for a block flagged oneTime to hold the land chest; if all
    /// 20 fail, no chest is placed. A sea barrel is attempted afterwards in either case.
    /// </summary>
    void SpawnLost_Chest()
    {
        //land chest
        for (int i = 0; i < 20; i++) //i < 20 is to try find a valid position a few times
        {
            int rd = UnityEngine.Random.Range(0, blocks.Count);
            Block myBlock = blocks[rd].GetComponent<Block>();

            if (myBlock.oneTime == true)
            {
                myBlock.GenerateCustomPropAtPos(landBarrel, myBlock.GetPropPos(landBarrel));
                break;
            }
        }

        //sea barrel
        Vector3 pos = BottlesManager.instance.GetRandomPos();
        if (pos != Vector3.zero)
        {
            pos.y = -.8f;
            GameObject bottle = Instantiate(seaBarrelGO, pos, Quaternion.identity);
            GameObject spawnBottleParticles = Instantiate(BottlesManager.instance.spawnBottleParticles, bottle.transform.position, Quaternion.identity);
        }
    }





    public void GenerateIsland(int _islandPartIndex)
    {
        biomeIndex = isleParentGenerator.biomeIndex;

        // biomeIndex is copied from the parent first. The map is then chosen at random, so each
        // generation can produce a different shape.
        map = islePartInfo.possibleMaps[UnityEngine.Random.Range(0, islePartInfo.possibleMaps.Length)];


        int width = map.width;
        int height = map.height;

        // These offsets centre the grid. A width of 5 gives an offset of 2, so columns sit at -12
        // to 12 units. A width of 4 rounds 1.5 to 2, so columns sit at -12 to 6.
        int int_Xmax = Mathf.RoundToInt(width / 2f - .5f);
        int int_Zmax = Mathf.RoundToInt(height / 2f - .5f);


        if (islePartInfo.ambienceParticlesGO != null)
        {
            for (int i = 0; i < islePartInfo.ambienceParticlesGO.Length; i++)
            {
                // Each ambience particle object sits at the part's base height plus the configured
                // offset and is parented to this part.
                GameObject partGO = Instantiate(islePartInfo.ambienceParticlesGO[i], transform.position + new Vector3(0, islePartInfo.baseHeight, 0) + islePartInfo.offset, Quaternion.identity);
                partGO.transform.SetParent(transform);
            }
        }

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++) //instantiates block
            {
                var newBlockType = 0;
                if (map.GetPixel(x, y) == Color.black)
                {
                    int islandHeight = islePartInfo.baseHeight;
                    // When this roll passes, the height is replaced, not increased, by a rounded
                    // random value in the slider range.
                    if (UnityEngine.Random.value <= islePartInfo.probMoreHeightBaseBlock)
                    {
                        islandHeight = Mathf.RoundToInt(UnityEngine.Random.Range(islePartInfo.minMaxMoreHeightBaseBlock.x, islePartInfo.minMaxMoreHeightBaseBlock.y));
                    }

                    //----------------- Creates the shape ---------------
                    Vector3 pos = new Vector3((x - int_Xmax) * 6, islandHeight, (y - int_Zmax) * 6) + transform.position;
                    // The template's yaw is one of eight 45-degree steps.
                    int[] rd = { 0, 45, 90, 135, 180, 225, 270, 315 };
                    Quaternion quaternion = Quaternion.Euler(0, rd[UnityEngine.Random.Range(0, rd.Length)], 0);
                    // The template's IslandBlock_Info children supply the position and scale for
                    // each real block.
                    GameObject go = Instantiate(islePartInfo.GetBlockGO_Extra(), pos, quaternion);
                    IslandBlock_Info[] islandBlock_Info = go.GetComponentsInChildren<IslandBlock_Info>();

                    for (int i = 0; i < islandBlock_Info.Length; i++)
                    {
                        // Base markers draw from the base block types. Other markers draw from the
                        // extra types and are first nudged by up to 0.001 on each axis.
                        if (islandBlock_Info[i].baseBlock == true)
                        {
                            newBlockType = islePartInfo.GetBlockType_Base(islePartInfo.blockTypes_Base);
                        }
                        else
                        {
                            Vector3 newPos2 = new Vector3(UnityEngine.Random.Range(-.001f, .001f), UnityEngine.Random.Range(-.001f, .001f), UnityEngine.Random.Range(-.001f, .001f));
                            islandBlock_Info[i].transform.position += newPos2;
                            newBlockType = islePartInfo.GetBlockType_Base(islePartInfo.blockTypes_Extra);
                        }

                        // A marker whose top, y plus scale.y, is at or below heightToBeSand
                        // becomes sand. For example, y -12 with scale 2 gives -10, which is under
                        // -9.
                        if (islandBlock_Info[i].transform.position.y + islandBlock_Info[i].transform.localScale.y <= islePartInfo.heightToBeSand)
                        {
                            newBlockType = islePartInfo.GetBlockType_Base(islePartInfo.blockTypes_Sand);
                        }
                      

                        // Only markers flagged canBeRotated get a random yaw.
                        Quaternion blockRotation = islandBlock_Info[i].canBeRotated ? Quaternion.Euler(0, rd[UnityEngine.Random.Range(0, rd.Length)], 0) : Quaternion.identity;

                        // The block type indexes ArchipelagoManager's blocksList. The block copies
                        // the marker's scale, is parented here, points back to this part and is
                        // recorded in blocks.
                        Block block = Instantiate(ArchipelagoManager.instance.blocksList[newBlockType], islandBlock_Info[i].transform.position, blockRotation);
                        block.transform.localScale = islandBlock_Info[i].transform.localScale;
                        block.transform.SetParent(transform);

                        block.IsleGeneratorParent = this;

                        block.blockIndex = newBlockType;

                        blocks.Add(block.transform);
                    }

                    // The template is destroyed only after all of its markers have been copied.
                    Destroy(go);
                }
            }
        }
    }


    /// <summary>
    /// The check uses &gt;=, so every AddPoint call after the threshold calls UnlockIsland on
    /// nextIsland again.
    /// </summary>
    public void AddPoint()
    {
        currPointsToUnlock++;
        if(currPointsToUnlock >= maxPointsToUnlock && nextIsland != null)
        {
            nextIsland.UnlockIsland();
        }
    }

    public void UnlockIslePart()
    {
        UnlockIsland();
    }

    /// <summary>
    /// The next prop comes 10 seconds sooner, and the period shrinks by 0.5 within 5 to 15. A
    /// period below 5 is raised to 5, so the default 2 becomes 5.
    /// </summary>
    public void ReduceCooldownProp()
    {
        _timeToSpawnProp -= 10;

        timeToSpawnProp -= .5f;
        timeToSpawnProp = Mathf.Clamp(timeToSpawnProp, 5, 15);
    }

    /// <summary>
    /// The next creature comes 5 seconds sooner, and the period shrinks by 15 within the slider
    /// range.
    /// </summary>
    public void ReduceCooldownCreature()
    {
        _timeToSpawnCreature -= 5;

        timeToSpawnCreature -= 15;
        timeToSpawnCreature = Mathf.Clamp(timeToSpawnCreature, minMaxTimeToSpawnCreature.x, minMaxTimeToSpawnCreature.y);
    }

    public void UnlockIsland()
    {
        unlocked = true;
        sfx_MoveBlocks.Play();

        // The target height comes from the current archipelago's entry for this biome. Only y
        // changes during the 2.75 second tween.
        float yValue = ArchipelagoManager.instance.archipelagosInfoList[ArchipelagoManager.instance.archipelagoIndex].islands[biomeIndex].islandPosition.y;

        LeanTween.move(gameObject, new Vector3(transform.position.x, yValue, transform.position.z), 2.75f).setEase(LeanTweenType.easeInOutQuad);

        MusicManager.instance.AddVolume(10f, .5f);

        StartCoroutine("DoSpotSound");
    }

    /// <summary>
    /// The 3 second wait outlasts the 2.75 second tween, so the overlap checks below use the raised
    /// block positions.
    /// </summary>
    IEnumerator DoSpotSound()
    {
        yield return new WaitForSeconds(3f);
        sfx_spotSound.Play();

        //remove buildings above
        for (int i = 0; i < blocks.Count; i++)
        {
            // The box uses half of each block's scale as extents, along with the block's rotation,
            // and checks only the "Build" layer. Every GardenItem found is dismantled.
            Collider[] hitColliders = Physics.OverlapBox(blocks[i].position, new Vector3(blocks[i].localScale.x / 2, blocks[i].localScale.y / 2, blocks[i].localScale.z / 2), blocks[i].rotation, LayerMask.GetMask("Build"));
            print(hitColliders.Length);
            for (int j = 0; j < hitColliders.Length; j++)
            {
                if (hitColliders[j] != null)
                {
                    GardenItem gi = hitColliders[j].GetComponent<GardenItem>();
                    print(gi);
                    if (gi != null)
                    {
                        print(gi.gameObject.name);
                        gi.DismantleStructure();
                    }
                }
            }
        }
    }


}
