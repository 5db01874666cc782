using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.Universal;

/// <summary>
/// Cave area that spawns props, wall decorations and creatures over time and plays the staged
/// biome-change sequence.
/// </summary>
public class CavePlayer : MonoBehaviour
{
    public bool caveEnabled;
    public MineRoomInfo caveRoomInfo;
    public int caveBiome;

    [Space]
    public Transform blocksParent;
    public Transform propsParent;
    public Transform propsToDestroyParent;
    public Transform creaturesParent;

    public Transform buildsParent;


    public MineLadderExit mineLadderExit;

    BlockMine[] blocksInMine_Ground;

    WallDecoPoint[] wallDecorationPoints;

    float timeToSpawnResource;

    [Header("Biome References")]

    public GameObject unlockBiomeParticlesPrefab;

    public CaveMatChangeBiome[] caveMatChangeBiomes;

    [System.Serializable]
    public class particlesGroup
    {
        public ParticleSystem[] particlesList;
    }

    public particlesGroup[] caveParticles;

    public AudioSource sfx_Avalanche;
    public AudioSource sfx_DarkMood;

    public ParticleSystem vfx_avalancheDust;
    public ParticleSystem vfx_avalancheClouds;

    public float targetEffect;
    public float _targetEffect;

    private void Start()
    {
        // The first timed spawn comes five seconds after Start.
        timeToSpawnResource = 5;

        if (caveMatChangeBiomes.Length == 0)
        {
            caveMatChangeBiomes = GetComponentsInChildren<CaveMatChangeBiome>();
        }
    }

    private void Update()
    {
        if (!caveEnabled)
        {
            return;
        }

        if (!isTransitioning)
        {
            // Timed spawning pauses while propsParent holds more than 75 children.
            if (propsParent.childCount <= 75)
            {
                timeToSpawnResource -= Time.deltaTime;
                if (timeToSpawnResource < 0)
                {
                    // The integer overload of Random.Range gives 10 to 19 seconds. Each upgrade
                    // step removes 15%; for example, 16 with an upgrade value of 2 gives 16 -
                    // 16*0.15*2 = 11.2.
                    timeToSpawnResource = Random.Range(10, 20);
                    timeToSpawnResource -= timeToSpawnResource * 0.15f * UpgradesData.instance.GetUpgrade_Float(27);

                    // Random.Range(1, 1) returns 1, so this makes exactly one spawn attempt.
                    GenerateProps(1, 1);
                }
            }

        }

        if (CaveManager.instance.inCave)
        {
            // Avalanche effects and fog density are only updated while the smoothed value differs
            // from its target.
            if (targetEffect != _targetEffect)
            {
                _targetEffect = Mathf.Lerp(_targetEffect, targetEffect, Time.deltaTime * 10);


                _fogDensity = Mathf.Lerp(_fogDensity, fogDensity, Time.deltaTime * 1f);
                UpdateAvalancheEffects();
            }
        }
    }

    /// <summary>
    /// The spawn helpers index these two arrays, so this must finish before any prop, decoration or
    /// creature is generated.
    /// </summary>
    public IEnumerator SetupRoom()
    {
        yield return new WaitForSeconds(0.2f);
        blocksInMine_Ground = blocksParent.GetComponentsInChildren<BlockMine>();
        wallDecorationPoints = transform.GetComponentsInChildren<WallDecoPoint>();
    }

    #region PROPS - BASED ON THE MOST IDEAL PROP FOR THIS ROOM

    public void GenerateProp()
    {

        MineRoomInfo.Prop prop = GetPropInfo(caveRoomInfo.propToSpawn);
        PropConfig propConfig = prop.itemPrefab.GetComponent<PropConfig>();

        Vector3 position = GetPropPos(propConfig);

        // Vector3.zero means GetPropPos found no valid spot in 50 tries.
        if (position == Vector3.zero)
        {
            return;
        }
        // The probToSpawn roll happens only after a valid position is found.
        if (Random.value <= prop.probToSpawn)
        {
            GameObject g = Instantiate(prop.itemPrefab, position, Quaternion.Euler(0, Random.Range(0, 360), 0));
            g.transform.SetParent(propsParent);
        }
    }

    /// <summary>
    /// Turns scores into probabilities that sum to 1; for example, scores 1 and 3 give 0.25 and
    /// 0.75. If every score is zero, every prob becomes NaN.
    /// </summary>
    void Setup(MineRoomInfo.Prop[] _propsList)
    {
        float totalScore = 0;

        for (int i = 0; i < _propsList.Length; i++)
        {
            totalScore += _propsList[i].score;
        }

        for (int i = 0; i < _propsList.Length; i++)
        {
            _propsList[i].prob = _propsList[i].score / totalScore;
        }
    }
    /// <summary>
    /// Roulette pick: subtract each prob from a random value and stop at the entry that takes it to
    /// zero or below. With probs 0.25 and 0.75 and a roll of 0.6, the second entry is picked.
    /// </summary>
    MineRoomInfo.Prop GetPropInfo(MineRoomInfo.Prop[] _propsList)
    {
        Setup(_propsList);

        int probIndex = 0;

        float rand = Random.Range(0f, 1f);

        while (rand > 0 && probIndex < _propsList.Length)
        {
            rand -= _propsList[probIndex].prob;
            probIndex++;
        }

        probIndex--;

        return _propsList[Mathf.Max(probIndex, 0)];
    }
    /// <summary>
    /// Samples up to 50 random points on ground blocks. Returns Vector3.zero when none passes.
    /// </summary>
    public Vector3 GetPropPos(PropConfig _propConfig)
    {
        Vector3 position = Vector3.zero;

        

        int count = 0;
        while (position == Vector3.zero)
        {

            Transform t = blocksInMine_Ground[Random.Range(0, blocksInMine_Ground.Length)].transform;

            float xExtents, zExtents;

            xExtents = t.transform.localScale.x / 2;
            zExtents = t.transform.localScale.z / 2;


            Vector3 point;

            // The offset is local to the block: x and z fall within half its localScale, and y
            // sits at localScale.y + 0.5. Scale (2,1,2) gives x and z in [-1,1] and y = 1.5.
            // Parent scale is not included.
            point = new Vector3(Random.Range(-xExtents, xExtents), t.transform.localScale.y + 0.5f, Random.Range(-zExtents, zExtents));

            point = t.rotation * point + t.position;

            Vector3 direction = Vector3.down;

            Debug.DrawRay(point, direction * 1, Color.red, 5f);

            RaycastHit hit;
            if (Physics.Raycast(point, direction, out hit, 1f, LayerMask.GetMask("Solid")))
            {

                if (hit.collider.gameObject.layer == 6)
                {
                    // Only a hit on the sampled block itself counts, not a hit on a neighbouring
                    // block.
                    if (hit.collider.gameObject == t.gameObject)
                    {
                        // Rejects spots crowded by other props and spots without ground beneath
                        // the prop.
                        if (!_propConfig.CheckIfNearProps(hit.point, Quaternion.identity) && _propConfig.CheckIfThereIsGround(hit.point))
                        {
                            position = hit.point;
                        }

                    }
                }

            }

            count++;

            if (count >= 50)
            {
                break;
            }

        }

        return position;


    }

    #endregion

    #region WALL DECORATION - BASED ON THE MOST IDEAL PROP FOR THIS ROOM

    public void GenerateWallsDecoration()
    {
        MineRoomInfo.Prop _prop = GetPropInfo(caveRoomInfo.wallsDecorationToSpawn);
        PropConfig propConfig = _prop.itemPrefab.GetComponent<PropConfig>();

        GetPropPos_Walls(propConfig, _prop);
    }
    /// <summary>
    /// Casts a random unit direction up to 10 units from a random decoration point.
    /// </summary>
    public Vector3 GetPropPos_Walls(PropConfig _propConfig, MineRoomInfo.Prop prop)
    {
        Vector3 position = Vector3.zero;

        int count = 0;
        while (position == Vector3.zero)
        {
            Transform t = wallDecorationPoints[Random.Range(0, wallDecorationPoints.Length)].transform;
            Vector3 ramdomDirection = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
            RaycastHit hit;

            if (Physics.Raycast(new Ray(t.position, ramdomDirection), out hit, 10, LayerMask.GetMask("Solid")))
            {
                Debug.DrawLine(t.position, hit.point, Color.green, 5f);
                // Aligns the prefab's up axis with the surface normal.
                Quaternion rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                // A zero rotation means the normal points straight up, so floor hits are skipped
                // and retried.
                if (rotation.eulerAngles != Vector3.zero)
                {
                    position = hit.point;

                    if (Random.value <= prop.probToSpawn)
                    {
                        Debug.DrawRay(position, hit.normal, Color.cyan, 5f);
                        GameObject g = Instantiate(prop.itemPrefab, position, rotation);
                        g.transform.SetParent(propsParent);
                    }
                    // Exits after the first non-floor hit whether or not the spawn roll passed, so
                    // each call places at most one decoration.
                    break;
                }
            }

            count++;

            if (count >= 50)
            {
                break;
            }

        }

        return position;


    }
    #endregion

    [HideInInspector]
    public bool isTransitioning;


    private int maybeItBugs;

    /// <summary>
    /// _caveBiome must be a valid index into caveParticles and into every biomeListMat.
    /// isTransitioning stops timed spawning until the coroutine clears it.
    /// </summary>
    public void SetBiome(int _caveBiome)
    {
        caveBiome = _caveBiome;

        // The coroutine is started by name, so the string must match the method name.
        StartCoroutine(nameof(SetBiomeEffect));

        CameraShake.instance.Add(0.3f, 0.2f, 1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        CameraShake.instance.Add(0.1f, 0.1f, 0.3f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);

        targetEffect = 1;

        Instantiate(unlockBiomeParticlesPrefab, PlayerGarden.instance.transform.position, Quaternion.identity);



        fogColor = caveRoomInfo.fogColor;
        // Fog restarts at density 1 and Update eases it toward the room's fogDensity.
        _fogDensity = 1;

        fogDensity = caveRoomInfo.fogDensity;


        isTransitioning = true;
    }

    /// <summary>
    /// Sequence: wait 0.5s, swap wall materials over about 2s, remove creatures over about 2s,
    /// remove props over about 3s, switch particles, repopulate, then unlock spawning 1s later.
    /// </summary>
    private IEnumerator SetBiomeEffect()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < caveMatChangeBiomes.Length; i++)
        {
            AudioManager2.instance.PlaySound_Local("Cave_ChangeWallMat", caveMatChangeBiomes[i].transform.position, 1f, 8);
            caveMatChangeBiomes[i].SetMat(caveBiome);
            // The steps are spread over 2s in total; with 8 walls, each step waits 0.25s.
            yield return new WaitForSeconds(2f / caveMatChangeBiomes.Length);
        }

        CameraShake.instance.Add(0.3f, 0.2f, 1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);

        // The count is taken before any Destroy call. With no creatures the loop body never runs,
        // so 2f / quantity is never used.
        int quantity = creaturesParent.childCount;

        for (int i = creaturesParent.childCount - 1; i >= 0; i--)
        {
            AudioManager2.instance.PlaySound_Local("Cave_DestroyCreature", creaturesParent.GetChild(i).transform.position, 1f, 8);
            MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", creaturesParent.GetChild(i).transform.position, Quaternion.identity);
            Destroy(creaturesParent.GetChild(i).gameObject);
            yield return new WaitForSeconds(2f / quantity);
            maybeItBugs++;

            // Hard stop once the counter reaches quantity + 20.
            if (maybeItBugs >= (quantity + 20))
            {
                break;
            }
        }

        CameraShake.instance.Add(0.3f, 0.2f, 1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);



        print(propsParent.childCount);
        // Props are moved out first so the destroy loop works on a fixed set. Props spawned later
        // under propsParent are not touched.
        foreach (PropConfig _prop in propsParent.GetComponentsInChildren<PropConfig>())
        {
            _prop.transform.SetParent(propsToDestroyParent);
        }




        int count = propsToDestroyParent.childCount;

        // Walking from the last index keeps the remaining indexes valid while destroyed children
        // leave the hierarchy between yields. For example, 30 props take 0.1s each, about 3s in
        // total.
        for (int i = propsToDestroyParent.childCount - 1; i >= 0; i--)
        {
            print(i);
            GameObject g = propsToDestroyParent.GetChild(i).gameObject;
            AudioManager2.instance.PlaySound_Local("Cave_DestroyProp", propsToDestroyParent.GetChild(i).transform.position, 1f, 8);
            MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", propsToDestroyParent.GetChild(i).transform.position, Quaternion.identity);
            Destroy(g);
            yield return new WaitForSeconds(3f / count);
        }


        CameraShake.instance.Add(0.3f, 0.2f, 1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);

        // Every group is stopped first, so only the new biome's particles keep playing.
        for (int i = 0; i < caveParticles.Length; i++)
        {
            for (int particle = 0; particle < caveParticles[i].particlesList.Length; particle++)
            {
                if (caveParticles[i].particlesList[particle].isPlaying)
                {
                    caveParticles[i].particlesList[particle].Stop();
                }
            }
        }

        CameraShake.instance.Add(0.3f, 0.2f, 1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);

        for (int particle = 0; particle < caveParticles[caveBiome].particlesList.Length; particle++)
        {
            if (!caveParticles[caveBiome].particlesList[particle].isPlaying)
            {
                caveParticles[caveBiome].particlesList[particle].Play();
            }
        }


        



        // Letting Update ease the avalanche audio and VFX back down.
        targetEffect = 0;

        GenerateProps(15, 20);

        AudioManager2.instance.PlaySound("Cave_SetBiomeComplete");


        yield return new WaitForSeconds(1);
        isTransitioning = false;
    }
    /// <summary>
    /// The loop bound calls Random.Range again on every iteration, so the number of attempts is not
    /// fixed up front. Each attempt may place nothing.
    /// </summary>
    public void GenerateProps(int min, int max)
    {
        for (int i = 0; i < Random.Range(min, max); i++)
        {
            // Odds per attempt: 5% creature, 38% wall decoration (0.95 * 0.4), 57% floor prop.
            if (Random.value < 0.95f)
            {
                if (Random.value < 0.4f)
                {
                    GenerateWallsDecoration();
                }
                else
                {
                    GenerateProp();
                }
            }
            else
            {
                GenerateCreature();
            }

        }
    }

    public void GenerateCreature()
    {

        // No more than three creatures are kept under creaturesParent.
        if (creaturesParent.childCount >= 3)
        {
            return;
        }

        // Returning here keeps the roulette pick from indexing an empty array.
        if (caveRoomInfo.creaturesToSpawn.Length == 0)
        {
            return;
        }

        MineRoomInfo.CreatureToSpawn prop = GetCreatureInfo(caveRoomInfo.creaturesToSpawn);

        Vector3 position = GetFreePos();

        if (position == Vector3.zero)
        {
            return;
        }

        GameObject g = Instantiate(prop.enemyPrefab, position, Quaternion.Euler(0, Random.Range(0, 360), 0));
        g.transform.SetParent(creaturesParent);
    }

    void Setup(MineRoomInfo.CreatureToSpawn[] _creaturesList)
    {
        float totalScore = 0;

        for (int i = 0; i < _creaturesList.Length; i++)
        {
            totalScore += _creaturesList[i].score;
        }

        for (int i = 0; i < _creaturesList.Length; i++)
        {
            _creaturesList[i].prob = _creaturesList[i].score / totalScore;
        }
    }
    MineRoomInfo.CreatureToSpawn GetCreatureInfo(MineRoomInfo.CreatureToSpawn[] _creaturesList)
    {
        Setup(_creaturesList);

        int probIndex = 0;

        float rand = Random.Range(0f, 1f);

        while (rand > 0 && probIndex < _creaturesList.Length)
        {
            rand -= _creaturesList[probIndex].prob;
            probIndex++;
        }

        probIndex--;

        return _creaturesList[Mathf.Max(probIndex, 0)];
    }
    /// <summary>
    /// Same ground sampling as GetPropPos, but without the prop spacing or ground checks.
    /// </summary>
    public Vector3 GetFreePos()
    {
        Vector3 position = Vector3.zero;


        int count = 0;
        while (position == Vector3.zero)
        {

            Transform t = blocksInMine_Ground[Random.Range(0, blocksInMine_Ground.Length)].transform;

            float xExtents, zExtents;

            xExtents = t.transform.localScale.x / 2;
            zExtents = t.transform.localScale.z / 2;


            Vector3 point;

            point = new Vector3(Random.Range(-xExtents, xExtents), t.transform.localScale.y + 0.5f, Random.Range(-zExtents, zExtents));

            point = t.rotation * point + t.position;

            Vector3 direction = Vector3.down;

            Debug.DrawRay(point, direction * 1, Color.red, 5f);

            RaycastHit hit;
            if (Physics.Raycast(point, direction, out hit, 1f, LayerMask.GetMask("Solid")))
            {

                if (hit.collider.gameObject.layer == 6)
                {
                    if (hit.collider.gameObject == t.gameObject)
                    {
                        Debug.DrawRay(point, direction * 1, Color.green, 10f);
                        position = hit.point;
                    }
                }

            }

            count++;

            if (count >= 50)
            {
                break;
            }

        }

        return position;


    }

    /// <summary>
    /// Rebuilds the arrays from the current hierarchy and applies caveBiome's materials and
    /// particles at once, with no sound, shake, clearing or respawn.
    /// </summary>
    public void UpdateBiome()
    {
        caveMatChangeBiomes = GetComponentsInChildren<CaveMatChangeBiome>();
        blocksInMine_Ground = blocksParent.GetComponentsInChildren<BlockMine>();
        wallDecorationPoints = transform.GetComponentsInChildren<WallDecoPoint>();

        for (int i = 0; i < caveMatChangeBiomes.Length; i++)
        {
            caveMatChangeBiomes[i].SetMat(caveBiome);
        }

        for (int i = 0; i < caveParticles.Length; i++)
        {
            for (int particle = 0; particle < caveParticles[i].particlesList.Length; particle++)
            {
                if (caveParticles[i].particlesList[particle].isPlaying)
                {
                    caveParticles[i].particlesList[particle].Stop();
                }
            }
        }

        for (int particle = 0; particle < caveParticles[caveBiome].particlesList.Length; particle++)
        {
            if (!caveParticles[caveBiome].particlesList[particle].isPlaying)
            {
                caveParticles[caveBiome].particlesList[particle].Play();
            }
        }
    }

    public AnimationCurve sfx_AvalancheCurve;
    public AnimationCurve sfx_DarkMoodCurve;

    public AnimationCurve vfx_Dust;
    public Gradient vfx_CloudsColor;

    Color fogColor;
    float fogDensity;

    float _fogDensity;

    /// <summary>
    /// Maps _targetEffect through the curves. The emission and main module handles write straight
    /// through to their particle systems.
    /// </summary>
    public void UpdateAvalancheEffects()
    {
        float t = _targetEffect;

        sfx_Avalanche.volume = sfx_AvalancheCurve.Evaluate(t);
        sfx_DarkMood.volume = sfx_DarkMoodCurve.Evaluate(t);

        float vfx_dustQuantity = vfx_Dust.Evaluate(t);
        var defaultParameters = vfx_avalancheDust.emission;
        defaultParameters.rateOverTime = vfx_dustQuantity;

        var vfx_cloudsColor = vfx_avalancheClouds.main;
        vfx_cloudsColor.startColor = vfx_CloudsColor.Evaluate(t);

        // RenderSettings fog is global to the scene, not limited to this cave.
        RenderSettings.fogColor = fogColor;
        RenderSettings.fogDensity = _fogDensity;
    }
}
