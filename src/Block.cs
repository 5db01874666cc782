/*
 * Manages one island block. On Start it narrows its prop list to plants and spawns a grass child.
 * Later it can take on a template block's settings or turn 45 degrees, clearing props and builds
 * found in a box above it. Props, plants, creatures and soil items are all picked the same
 * weighted way: each entry's score is divided by the list total to give prob, then a uniform roll
 * walks the list. Spawn points come from random downward raycasts whose first hit must be this
 * block's own collider on layer 6. Vector3.zero is the "no point found" value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MyPooler;
using TMPro;
using I2.Loc;
using EasyBuildSystem.Features.Runtime.Buildings.Part;
using EasyBuildSystem.Features.Runtime.Buildings.Manager;
using EasyBuildSystem.Features.Runtime.Bases;

public class Block : MonoBehaviour
{
    /// <summary>
    /// Index into ArchipelagoManager.instance.blocksList; ChangeBlockMaterial overwrites it with
    /// the index of the template it copies.
    /// </summary>
    public int blockIndex;

    [Space]
    public Material mat;
    /// <summary>
    /// When this block serves as a template, ChangeBlockMaterial on another block copies this into
    /// slot 0 of that block's renderer materials.
    /// </summary>
    public Material grassMaterial;
    public GameObject grassPrefab;
    /// <summary>
    /// Cached in Start, so ChangeBlockMaterial must not run before Start.
    /// </summary>
    Renderer meshRenderer;

    public bool oneTime;
    public IsleGenerator IsleGeneratorParent;

    public CrystalShard crystalShard;

    public Transform objectsParent;

    [Space]
    public Prop[] propToSpawn;
    /// <summary>
    /// Rebuilt from propToSpawn by SetProps_Plants in Start and after each material change, so
    /// values set in the inspector are replaced.
    /// </summary>
    public Prop[] propToSpawn_Plants;

    public Creature[] creatureToSpawn;
    public Creature[] creatureToSpawnNight;
    public SoilMaterial[] soilMaterials;

    /// <summary>
    /// The grass child made by SpawnGrass, or null when spawnGrass was false; a material change
    /// destroys it and makes a new one.
    /// </summary>
    GameObject grass;

    public bool spawnGrass = true;

    public ParticleSystem particlesChangeBlockMat;

    /// <summary>
    /// True from ChangeBlockRotation until RotateBlock ends, about one second later (0.45 + 0.05 +
    /// 0.5 s of waits).
    /// </summary>
    [HideInInspector] public bool rotatingBlock;

    void Start()
    {
        meshRenderer = GetComponent<Renderer>();

        // Must run before any GeneratePlant call, which draws only from propToSpawn_Plants.
        SetProps_Plants();

        SpawnGrass();
    }

    void SpawnGrass()
    {
        if (spawnGrass)
        {
            // Spawned with the prefab's own rotation, then reparented so the local values below
            // are measured in block space.
            grass = Instantiate(grassPrefab, transform.position, grassPrefab.transform.rotation);
            grass.transform.SetParent(transform);
            // The grass inherits the block's scale, so the z factor is divided by the block's y
            // scale: y scale 6 gives 0.6, and y scale 3 gives 1.2.
            grass.transform.localScale = new Vector3(1, 1, 0.6f * (6 / transform.localScale.y));
            // The extra 0.0001 lifts the grass a hair above local height 1.
            grass.transform.localPosition = new Vector3(0, 1.0001f, 0);
            grass.transform.localEulerAngles = new Vector3(90, 90, 90);
        }
    }

    /// <summary>
    /// Keeps each Prop whose propTypes contains "Plant". The break stops a Prop from being added
    /// twice when the tag appears more than once. An empty propToSpawn gives an empty array.
    /// </summary>
    void SetProps_Plants()
    {
        List<Prop> selectedProps = new List<Prop>();

        for (int i = 0; i < propToSpawn.Length; i++)
        {
            for (int j = 0; j < propToSpawn[i].propTypes.Length; j++)
            {
                if (propToSpawn[i].propTypes[j] == "Plant")
                {
                    selectedProps.Add(propToSpawn[i]);
                    break;
                }
            }
        }

        propToSpawn_Plants = selectedProps.ToArray();
    }

    #region Change Block Material

    /// <summary>
    /// The three coroutines run together, not one after another. StartCoroutine finds them by
    /// method name, so renaming those methods means changing these strings.
    /// </summary>
    public void ChangeBlockRotation()
    {
        rotatingBlock = true;

        StartCoroutine("DestroyPropsFromBlock");
        StartCoroutine("DestroyBuildsFromBlock");

        StartCoroutine("RotateBlock");
    }

    public void ChangeBlockMaterial(int _index)
    {
        blockIndex = _index;

        // The template's arrays are assigned by reference, so this block and the template share
        // the same Prop, Creature and SoilMaterial objects, and prob values written by later picks
        // land on both.
        Block blockInfo = ArchipelagoManager.instance.blocksList[blockIndex];

        // Renderer.materials returns a copy of the array, so the edited array must be assigned
        // back for slot 0 to change.
        Material[] materialArray = meshRenderer.materials;
        materialArray[0] = blockInfo.mat;
        meshRenderer.materials = materialArray;

        // The particle burst sits half the block height above its position, and its shape scale is
        // set to the block's local scale so it covers the block.
        ParticleSystem.ShapeModule particleShape = Instantiate(particlesChangeBlockMat, transform.position + new Vector3(0, transform.localScale.y / 2, 0), particlesChangeBlockMat.transform.rotation).shape;
        particleShape.scale = transform.localScale;

        // The camera shakes only when the player garden is within 10 units of the block.
        if (Vector3.Distance(PlayerGarden.instance.transform.position, transform.position) < 10)
        {
            CameraShake.instance.Add(.25f, 3f, .75f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut75);
        }

        spawnGrass = blockInfo.spawnGrass;
        propToSpawn = blockInfo.propToSpawn;
        // Plants are refiltered right after propToSpawn is replaced, so GeneratePlant draws from
        // the new template's list.
        SetProps_Plants();
        creatureToSpawn = blockInfo.creatureToSpawn;
        creatureToSpawnNight = blockInfo.creatureToSpawnNight;
        soilMaterials = blockInfo.soilMaterials;

        // The old grass is removed before SpawnGrass runs, so the block never keeps two. If the
        // template has spawnGrass false, the block ends with no grass.
        if (grass != null) Destroy(grass);
        SpawnGrass();

        StartCoroutine("DestroyPropsFromBlock");
        // Unlike a rotation, this removes only builds flagged destroyWhenBlockChangedMaterial.
        StartCoroutine("DestroyBuildsFromBlockIfChangeMat");
    }

    IEnumerator RotateBlock()
    {
        // The sound plays at 0.45 s and the turn starts at 0.5 s, while the clearing coroutines
        // started at the same moment are already running.
        yield return new WaitForSeconds(.45f);
        AudioManager2.instance.PlaySound("Item_ChangeIslandBlockRotation");
        yield return new WaitForSeconds(.05f);

        // Any running tween is cancelled first, so a new turn starts from the current angles; the
        // target adds 45 degrees of yaw over 0.5 s.
        LeanTween.cancel(gameObject);
        LeanTween.rotate(gameObject, transform.eulerAngles + new Vector3(0, 45, 0), 0.5f).setEase(LeanTweenType.easeInOutExpo);
        ParticleSystem.ShapeModule particleShape = Instantiate(particlesChangeBlockMat, transform.position + new Vector3(0, transform.localScale.y / 2, 0), particlesChangeBlockMat.transform.rotation).shape;
        particleShape.scale = transform.localScale;

        if (Vector3.Distance(PlayerGarden.instance.transform.position, transform.position) < 10)
        {
            CameraShake.instance.Add(.25f, 3f, .75f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut75);
        }

        // Waits for the 0.5 s tween to end before clearing rotatingBlock.
        yield return new WaitForSeconds(.5f);

        rotatingBlock = false;
    }

    /// <summary>
    /// Finds building parts in a box the size of the block's scale, centred half the block height
    /// plus 0.2 above its position, and removes only those whose item info asks to be destroyed on
    /// a material change. The pause is 0.5 s divided by the number found, not the number removed:
    /// with 4 found and 1 flagged, the routine waits only 0.125 s.
    /// </summary>
    IEnumerator DestroyBuildsFromBlockIfChangeMat()
    {
        List<BuildingPart> gardenItems = new List<BuildingPart>();
        foreach (var _col in Physics.OverlapBox(transform.position + new Vector3(0, transform.localScale.y / 2 + .2f, 0), transform.localScale / 2, transform.rotation, LayerMask.GetMask("Build", "BuildPart")))
        {
            BuildingPart _temp = _col.GetComponent<BuildingPart>();
            if (_temp != null)
            {
                gardenItems.Add(_temp);
            }
        }

        int _count = gardenItems.Count;
        // Walks backwards and skips entries that have become null, since parts found at the start
        // can be destroyed during the waits.
        for (int i = _count - 1; i >= 0; i--)
        {
            if (gardenItems[i] != null)
            {
                if (gardenItems[i].GetGeneralSettings.gardenItemInfo.destroyWhenBlockChangedMaterial)
                {
                    BuildingManager.Instance.DestroyBuildingPart(gardenItems[i]);
                    AudioManager2.instance.PlaySound_Local("Cave_DestroyProp", gardenItems[i].transform.position, 1, 8);
                    float _waitFor = .5f / _count;
                    yield return new WaitForSeconds(_waitFor);
                }
            }
        }
    }

    /// <summary>
    /// Destroys every TakeOutResource on the Interact layer inside the same box, with a sound and a
    /// pooled hit particle at each. Pauses of 0.5 s divided by the count spread the removals over
    /// about half a second: 5 props wait 0.1 s each.
    /// </summary>
    IEnumerator DestroyPropsFromBlock()
    {
        List<TakeOutResource> takeOutResources = new List<TakeOutResource>();
        foreach (var _col in Physics.OverlapBox(transform.position + new Vector3(0, transform.localScale.y / 2 + .2f, 0), transform.localScale / 2, transform.rotation, LayerMask.GetMask("Interact")))
        {
            TakeOutResource _temp = _col.GetComponent<TakeOutResource>();
            if (_temp != null)
            {
                takeOutResources.Add(_temp);
            }
        }

        int _count = takeOutResources.Count;
        for (int i = _count - 1; i >= 0; i--)
        {
            if (takeOutResources[i] != null)
            {
                GameObject _destroyTarget = takeOutResources[i].gameObject;

                AudioManager2.instance.PlaySound_Local("Cave_DestroyProp", takeOutResources[i].transform.position, 1, 8);
                ObjectPooler.Instance.GetFromPool("Particle_HitProp", takeOutResources[i].transform.position, Quaternion.identity);
                Destroy(_destroyTarget);
                float _waitFor = .5f / _count;
                yield return new WaitForSeconds(_waitFor);
            }
        }
    }

    /// <summary>
    /// Same box query as DestroyBuildsFromBlockIfChangeMat, but removes every building part found,
    /// through BuildingManager, pausing 0.5 s divided by the count.
    /// </summary>
    IEnumerator DestroyBuildsFromBlock()
    {
        List<BuildingPart> gardenItems = new List<BuildingPart>();
        foreach (var _col in Physics.OverlapBox(transform.position + new Vector3(0, transform.localScale.y / 2 + .2f, 0), transform.localScale / 2, transform.rotation, LayerMask.GetMask("Build", "BuildPart")))
        {
            BuildingPart _temp = _col.GetComponent<BuildingPart>();
            if (_temp != null)
            {                
                gardenItems.Add(_temp);
            }
        }

        int _count = gardenItems.Count;
        for (int i = _count - 1; i >= 0; i--)
        {
            if (gardenItems[i] != null)
            {
                BuildingManager.Instance.DestroyBuildingPart(gardenItems[i]);
                AudioManager2.instance.PlaySound_Local("Cave_DestroyProp", gardenItems[i].transform.position, 1, 8);
                float _waitFor = .5f / _count;
                yield return new WaitForSeconds(_waitFor);
            }
        }
    }

    void ChangeMat()
    {
    }
    #endregion

    #region PropArea
    /// <summary>
    /// Sets each Prop's prob to its score divided by the total score, so the probs sum to 1: scores
    /// 1 and 3 give 0.25 and 0.75. It writes into the shared Prop objects on every call.
    /// </summary>
    void Setup()
    {
        float _scoreMax = 0;

        for (int i = 0; i < propToSpawn.Length; i++)
        {
            _scoreMax += propToSpawn[i].score;
        }

        for (int i = 0; i < propToSpawn.Length; i++)
        {
            propToSpawn[i].prob = propToSpawn[i].score / _scoreMax;
        }
    }

    /// <summary>
    /// Weighted pick: each prob is subtracted in turn from a roll in [0,1] until the roll is no
    /// longer positive, and the last entry subtracted is returned. With probs 0.25 and 0.75, a roll
    /// of 0.6 drops to 0.35 and then to -0.4, so _amount reaches 2 and the decrement returns index
    /// 1.
    /// </summary>
    Prop GetPropInfo()
    {
        Setup();

        int _amount = 0;
        float _probability = Random.Range(0f, 1f);

        while (_probability > 0)
        {
            _probability -= propToSpawn[_amount].prob;
            _amount++;
        }

        _amount--;

        return propToSpawn[_amount];
    }

    /// <summary>
    /// Same normalisation as Setup, over the plant subset.
    /// </summary>
    void SetupPlant()
    {
        float _scoreMax = 0;

        for (int i = 0; i < propToSpawn_Plants.Length; i++)
        {
            _scoreMax += propToSpawn_Plants[i].score;
        }

        for (int i = 0; i < propToSpawn_Plants.Length; i++)
        {
            propToSpawn_Plants[i].prob = propToSpawn_Plants[i].score / _scoreMax;
        }
    }

    /// <summary>
    /// Same weighted pick as GetPropInfo, drawn from propToSpawn_Plants.
    /// </summary>
    Prop GetPropInfo_Plant()
    {
        SetupPlant();

        int _amount = 0;
        float _probability = Random.Range(0f, 1f);

        while (_probability > 0)
        {
            _probability -= propToSpawn_Plants[_amount].prob;
            _amount++;
        }

        _amount--;

        return propToSpawn_Plants[_amount];
    }

    /// <summary>
    /// Normalises the given list in place, so whichever day or night array is passed in is the one
    /// changed.
    /// </summary>
    void SetupCreature(Creature[] _creaturesList)
    {
        float _scoreMax = 0;

        for (int i = 0; i < _creaturesList.Length; i++)
        {
            _scoreMax += _creaturesList[i].score;
        }

        for (int i = 0; i < _creaturesList.Length; i++)
        {
            _creaturesList[i].prob = _creaturesList[i].score / _scoreMax;
        }
    }

    /// <summary>
    /// Weighted pick over the given creature list, as in GetPropInfo.
    /// </summary>
    Creature GetPropInfoCreature(Creature[] _creaturesList)
    {
        SetupCreature(_creaturesList);

        int _amount = 0;
        float _probability = Random.Range(0f, 1f);

        while (_probability > 0)
        {
            _probability -= _creaturesList[_amount].prob;
            _amount++;
        }

        _amount--;

        return _creaturesList[_amount];
    }
    
    /// <summary>
    /// Overwrites each soil material's serialized prob from its score, so a prob typed in the
    /// inspector has no effect on the pick.
    /// </summary>
    void SetupSoilMaterial()
    {
        float _scoreMax = 0;

        for (int i = 0; i < soilMaterials.Length; i++)
        {
            _scoreMax += soilMaterials[i].score;
        }

        for (int i = 0; i < soilMaterials.Length; i++)
        {
            soilMaterials[i].prob = soilMaterials[i].score / _scoreMax;
        }
    }

    /// <summary>
    /// Weighted pick of a soil material by score, returning its item rather than the entry.
    /// </summary>
    public ItemInfo GetSoilMaterialItem()
    {
        SetupSoilMaterial();

        int _amount = 0;
        float _probability = Random.Range(0f, 1f);

        while (_probability > 0)
        {
            _probability -= soilMaterials[_amount].prob;
            _amount++;
        }

        _amount--;

        return soilMaterials[_amount].itemInfo;
    }

    /// <summary>
    /// Picks a Prop by weight and one of its prefabs uniformly, then searches for a spot, and only
    /// after that rolls probToSpawn. Returns true only when an item is actually placed; a failed
    /// roll still costs the position search.
    /// </summary>
    public bool GenerateProp()
    {
        Prop _prop = GetPropInfo();

        TakeOutResource itemPrefab = _prop.itemPrefabs[Random.Range(0, _prop.itemPrefabs.Length)];

        PropConfig propConfig = itemPrefab.GetComponent<PropConfig>();
        // Written on the prefab's own PropConfig, which GetPropPos then queries for its collider
        // height and its neighbour and ground checks.
        propConfig.isleGeneratorParent = IsleGeneratorParent;

        Vector3 _pos = GetPropPos(propConfig);

        if (_pos == Vector3.zero)
        {
            return false;
        }

        // A second, independent roll: with probToSpawn 0.5, the chosen prop appears on about half
        // the attempts that found a spot.
        if (Random.value <= _prop.probToSpawn)
        {
            TakeOutResource _itemPlaced = Instantiate(itemPrefab, _pos, transform.rotation);
            _itemPlaced.transform.SetParent(IsleGeneratorParent.isleParentGenerator.propsInIslandParent);
            _itemPlaced.Effects();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same flow as GenerateProp, drawing from the plant subset.
    /// </summary>
    public bool GeneratePlant()
    {
        Prop _prop = GetPropInfo_Plant();

        TakeOutResource itemPrefab = _prop.itemPrefabs[Random.Range(0, _prop.itemPrefabs.Length)];
        PropConfig propConfig = itemPrefab.GetComponent<PropConfig>();
        propConfig.isleGeneratorParent = IsleGeneratorParent;

        Vector3 _pos = GetPropPos(propConfig);

        if (_pos == Vector3.zero)
        {
            return false;
        }

        if (Random.value <= _prop.probToSpawn)
        {
            TakeOutResource _itemPlaced = Instantiate(itemPrefab, _pos, transform.rotation);
            _itemPlaced.transform.SetParent(IsleGeneratorParent.isleParentGenerator.propsInIslandParent);
            _itemPlaced.Effects();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Places a given prop at a point the caller chooses, with no weighted pick and no spawn roll.
    /// It does nothing when the point is near another prop or has no ground.
    /// </summary>
    public void GenerateCustomPropAtPos(PropConfig _resource, Vector3 _pos)
    {
        _resource.isleGeneratorParent = IsleGeneratorParent;

        if (!CheckIfFreeSpace(_resource, _pos)) return;

        PropConfig _temp = Instantiate(_resource, _pos, transform.rotation);
        _temp.transform.SetParent(IsleGeneratorParent.isleParentGenerator.propsInIslandParent);
    }

    /// <summary>
    /// Uses the night list while DayNightCycle reports night, and the day list otherwise. Returns
    /// without spawning when that list is empty, no spot is found in 50 rays, or the probToSpawn
    /// roll fails. Creatures are parented under creaturesInIsland, whose child count
    /// GenerateCreature_AtPos checks.
    /// </summary>
    public void GenerateCreature()
    {
        Creature[] _creaturesList = creatureToSpawn;
        if(DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Night)
        {
            _creaturesList = creatureToSpawnNight;
        }

        if(_creaturesList.Length == 0)
        {
            return;
        }

        Creature _creature = GetPropInfoCreature(_creaturesList);

        // Written on the prefab's EnemyHealth, not on the spawned copy.
        _creature.itemPrefab.GetComponent<EnemyHealth>().isleGeneratorParent = IsleGeneratorParent;

        Vector3 _pos = GetCreaturePos();

        if(_pos == Vector3.zero)
        {
            return;
        }

        if (Random.value <= _creature.probToSpawn)
        {
            GameObject _temp = Instantiate(_creature.itemPrefab, _pos, transform.rotation);
            _temp.transform.SetParent(IsleGeneratorParent.isleParentGenerator.creaturesInIsland);
        }
    }

    /// <summary>
    /// Spawns at a point the caller chooses and plays a fail sound on each refusal. Unlike
    /// GenerateCreature, it applies a creature cap and does no position search.
    /// </summary>
    public void GenerateCreature_AtPos(Vector3 _pos)
    {
        // The test is strictly greater-than, so spawning still goes ahead at the cap: with
        // save_maxCreatures 20, 20 existing children pass and 21 are refused.
        if (IsleGeneratorParent.isleParentGenerator.creaturesInIsland.childCount > PauseUI.instance.save_maxCreatures)
        {
            string _blockedInIsland = LocalizationManager.GetTranslation_TermIfNull("Actions/Maximum allowed creatures in island", "Maximum allowed creatures in island");
            InventoryManager.instance.AddChatlog(_blockedInIsland + ": <color=yellow>" + PauseUI.instance.save_maxCreatures.ToString() + "</color>", Color.red);
            AudioManager2.instance.PlaySound("Projectile_Break_Fail");
            return;
        }

        Creature[] _creaturesList = creatureToSpawn;
        if (DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Night)
        {
            _creaturesList = creatureToSpawnNight;
        }

        if (_creaturesList.Length == 0)
        {
            AudioManager2.instance.PlaySound("Projectile_Break_Fail");
            return;
        }

        Creature _creature = GetPropInfoCreature(_creaturesList);

        _creature.itemPrefab.GetComponent<EnemyHealth>().isleGeneratorParent = IsleGeneratorParent;

        if (Random.value <= _creature.probToSpawn)
        {
            GameObject _temp = Instantiate(_creature.itemPrefab, _pos, transform.rotation);
            _temp.transform.SetParent(IsleGeneratorParent.isleParentGenerator.creaturesInIsland);
        }
        else
        {
            AudioManager2.instance.PlaySound("Projectile_Break_Fail");
        }
    }

    /// <summary>
    /// Tries up to 50 random points over the block's footprint, half its x and z scale either side
    /// of its position along world axes. A point is kept only if the ray's first hit is this block
    /// on layer 6, no prop is near it, and there is ground; otherwise Vector3.zero is returned.
    /// </summary>
    public Vector3 GetPropPos(PropConfig _propConfig)
    {
        Vector3 _pos = Vector3.zero;

        float scaleX = (transform.localScale.x / 2f);
        float scaleZ = (transform.localScale.z / 2f);

        int _count = 0;

        while (_pos == Vector3.zero)
        {
            //GET HEIGHT OFFSET FROM PROP
            float _heightOffset = _propConfig.GetComponent<BoxCollider>().size.y;

            // The ray runs from y + scale.y + h down a length of h + 0.1, so it stops 0.1 below y
            // + scale.y: with scale.y 6 and collider height 2, it casts from y + 8 to y + 5.9.
            // Anything else hit first in that span rejects the point.
            Vector3 _triggerPos = new Vector3(Random.Range(-scaleX, scaleX), transform.localScale.y + _heightOffset, Random.Range(-scaleZ, scaleZ));
            RaycastHit hit;
            if (Physics.Raycast(transform.position + _triggerPos, Vector3.down, out hit, _heightOffset + .1f, LayerMask.GetMask("Solid", "Floor", "Build")))
            {
                if (hit.collider.gameObject.layer == 6)
                {
                    // Layer 6 alone would also accept a neighbouring block; this keeps the point
                    // on this block.
                    if (hit.collider.gameObject == gameObject)
                    {
                        if (!_propConfig.CheckIfNearProps(hit.point, Quaternion.identity))
                        {
                            // Debug lines kept for 5 seconds: yellow marks a spot clear of props,
                            // and green one that also has ground.
                            Debug.DrawRay(transform.position + _triggerPos, Vector3.down * _heightOffset, Color.yellow, 5);
                            if (_propConfig.CheckIfThereIsGround(hit.point))
                            {
                                Debug.DrawRay(transform.position + _triggerPos, Vector3.down * _heightOffset, Color.green, 5);
                                _pos = hit.point;
                            }
                        }
                    }
                }
            }

            _count++;
            if (_count >= 50)
            {
                break;
            }
        }

        return _pos;
    }

    /// <summary>
    /// True only when no prop is near the point and PropConfig finds ground under it.
    /// </summary>
    bool CheckIfFreeSpace(PropConfig _propConfig, Vector3 _pos)
    {
        bool _free = false;
        if (!_propConfig.CheckIfNearProps(_pos, Quaternion.identity))
        {
            if(_propConfig.CheckIfThereIsGround(_pos))
            {
                _free = true;
            }
        }

        return _free;
    }

    /// <summary>
    /// Like GetPropPos but without prop or ground checks. Rays start 100 above the block and run
    /// 1000 down, so any point whose first hit is this block counts, within 50 tries.
    /// </summary>
    Vector3 GetCreaturePos()
    {
        Vector3 _pos = Vector3.zero;
        float scaleX = (transform.localScale.x / 2f);
        float scaleZ = (transform.localScale.z / 2f);

        int _count = 0;

        while (_pos == Vector3.zero)
        {
            Vector3 _triggerPos = new Vector3(Random.Range(-scaleX, scaleX), 100, Random.Range(-scaleZ, scaleZ));
            RaycastHit hit;
            if (Physics.Raycast(transform.position + _triggerPos, Vector3.down, out hit, 1000, LayerMask.GetMask("Solid", "Floor", "Build")))
            {
                if (hit.collider.gameObject.layer == 6)
                {
                    if (hit.collider.gameObject == gameObject)
                    {
                        _pos = hit.point;
                    }
                }
            }

            _count++;
            if (_count >= 50)
            {
                break;
            }
        }

        return _pos;
    }

    /// <summary>
    /// Samples only the central half of the footprint (a quarter of the scale either side), tests
    /// only the Solid layer, and allows up to 500 tries. A hit is kept when a 0.3-radius sphere 0.5
    /// above it touches nothing Solid. The sphere's lowest point is 0.2 above the hit, so the
    /// block's own surface does not reject it.
    /// </summary>
    public Vector3 GetPlayerPos()
    {
        Vector3 _pos = Vector3.zero;

        RaycastHit hit;

        float scaleX = (transform.localScale.x / 4f);
        float scaleZ = (transform.localScale.z / 4f);

        int _count = 0;

        while (_pos == Vector3.zero)
        {
            Vector3 _triggerPos = new Vector3(Random.Range(-scaleX, scaleX), 100, Random.Range(-scaleZ, scaleZ));
            if (Physics.Raycast(transform.position + _triggerPos, Vector3.down, out hit, 130, LayerMask.GetMask("Solid")))
            {
                if(hit.collider.gameObject.layer == 6)
                {
                    if (hit.collider.gameObject == gameObject)
                    {
                        if(Physics.OverlapSphere(hit.point + new Vector3(0, .5f, 0), .3f, LayerMask.GetMask("Solid")).Length == 0)
                        {
                            _pos = hit.point;
                        }
                    }
                }
            }

            _count++;
            if (_count >= 500)
            {
                break;
            }
        }
        
        return _pos;
    }
    #endregion

    #region Archipelago
    /// <summary>
    /// True when the given resource is one of the prefabs in any Prop of propToSpawn, compared by
    /// reference; false for an empty list.
    /// </summary>
    public bool CanPropSpawnInBlock(TakeOutResource _takeOutResource)
    {
        bool _canBeSpawned = false;

        for (int i = 0; i < propToSpawn.Length; i++)
        {
            for (int j = 0; j < propToSpawn[i].itemPrefabs.Length; j++)
            {
                if (propToSpawn[i].itemPrefabs[j] == _takeOutResource)
                {
                    _canBeSpawned = true;
                }
            }
        }

        return _canBeSpawned;
    }
    #endregion

    #region Structs
    /// <summary>
    /// A weighted spawn entry: score sets its share of the pick, prob holds the computed share, and
    /// probToSpawn is a second roll made after a spot is found.
    /// </summary>
    [System.Serializable]
    public class Prop
    {
        /// <summary>
        /// An entry whose tags include "Plant" is copied into propToSpawn_Plants.
        /// </summary>
        public string[] propTypes;
        public TakeOutResource[] itemPrefabs;
        [HideInInspector] public float prob;
        public float score = 1f;
        [Range(0, 1)] public float probToSpawn = 1f;
    }

    /// <summary>
    /// Spawn entry for a creature prefab, weighted and rolled the same way as Prop.
    /// </summary>
    [System.Serializable]
    public class Creature
    {
        public GameObject itemPrefab;
        [HideInInspector] public float prob;
        public float score = 1f;
        [Range(0, 1)] public float probToSpawn = 1f;
    }

    /// <summary>
    /// Weighted item entry for GetSoilMaterialItem; prob is recomputed from score on every pick.
    /// </summary>
    [System.Serializable]
    public class SoilMaterial
    {
        public ItemInfo itemInfo;
        public float prob;
        public float score = 1f;
    }
    #endregion
}
