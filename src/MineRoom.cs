/*
 * Fills a mine room with content after a short delay. It gathers ground blocks, wall decoration
 * points and ladder exit points from its children. It then places an exit ladder, a floor sign,
 * weighted-random props, ground decoration and wall decoration, and finally teleports the player
 * to the exit ladder. Ground placement samples random points on ground blocks and casts short rays
 * down onto the "Solid" layer, giving up after 50 tries and using Vector3.zero to mean failure.
 * Each resource found gets a MinePreLadder wired to its hit and destroy events, and one random
 * resource is flagged to carry the ladder. Each frame a camera shake is queued whose strength
 * UpdateAvalancheEffects takes from MineManager's avalanche curves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;

public class MineRoom : MonoBehaviour
{
    /// <summary>
    /// When set, Start runs the room setup itself; otherwise nothing in this class starts
    /// SetupRoom.
    /// </summary>
    public bool TEST_GENERATERESOURCES;

    public MineRoomInfo mineRoomInfo;

    [Header("REFERENCES")]
    public Transform blocksParent;
    public Transform objectsParent;
    public Transform enemiesParent;
    public Transform decorationParent;
    public MineLadder mineLadder;
    public GameObject ladderSpawnParticles;

    /// <summary>
    /// Prefab of the exit ladder; the spawned copy is kept in _mineLadderExit, which TeleportPlayer
    /// reads for the player's spawn point.
    /// </summary>
    public MineLadderExit mineLadderExit;
    MineLadderExit _mineLadderExit;

    public MineSignFloor signFloor;

    [Header("EFFECTS")]
    public AudioSource sfx_Avalanche;
    public AudioSource sfx_DarkMood;
    public ParticleSystem vfx_avalancheDust;
    public ParticleSystem vfx_avalancheClouds;

    /// <summary>
    /// These arrays are filled by SetupRoom, and the placement methods index into them, so
    /// placement only works after that scan.
    /// </summary>
    BlockMine[] blocksInMine_Ground;
    TakeOutResource[] resourcesList;
    WallDecoPoint[] wallDecorationPoints;
    LadderExitPoint[] ladderExitPoints;
    /// <summary>
    /// Starts as the number of resources found in SetupRoom. DecreaseRocksRemaining lowers it and
    /// never lets it go below 0.
    /// </summary>
    int rocksRemaining;
    bool noEnemiesRemain;
    /// <summary>
    /// Set by the first successful SpawnLadderAtPos, so a room gets at most one ladder.
    /// </summary>
    private bool exitSpawned;

    /// <summary>
    /// Starts at 0, so the first Update queues a shake at once.
    /// </summary>
    float timeToShakeAvalanche;
    public float shakeAplitude;
    public float shakeFrequency;

    void Start()
    {
        if (TEST_GENERATERESOURCES)
        {
            StartCoroutine("SetupRoom", 0.2f);
        }
    }

    void Update()
    {
        timeToShakeAvalanche -= Time.deltaTime;
        if (timeToShakeAvalanche < 0)
        {
            // The same random 0.4–0.75 s is used both as the wait and as the shake's duration, so
            // shakes follow one another back to back.
            timeToShakeAvalanche = Random.Range(0.4f, 0.75f);
            CameraShake.instance.Add(shakeAplitude, shakeFrequency, timeToShakeAvalanche, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        }
    }

    public IEnumerator SetupRoom()
    {
        yield return new WaitForSeconds(0.2f);
        MineManager.instance.ToggleCaveFog(true);

        // Only BlockMine children of blocksParent count as ground for placement.
        blocksInMine_Ground = blocksParent.GetComponentsInChildren<BlockMine>();

        wallDecorationPoints = transform.GetComponentsInChildren<WallDecoPoint>();
        ladderExitPoints = transform.GetComponentsInChildren<LadderExitPoint>();

        // Picks a random exit point and casts up to 100 units straight up on the Solid layer; the
        // exit ladder is placed where that ray hits.
        int randomIndex = Random.Range(0, ladderExitPoints.Length);
        Transform pos_Ladder_Exit = ladderExitPoints[randomIndex].transform;
        RaycastHit hit;
        Physics.Raycast(pos_Ladder_Exit.position, Vector3.up, out hit, 100, LayerMask.GetMask("Solid"));

        _mineLadderExit = Instantiate(mineLadderExit, hit.point, Quaternion.identity);
        _mineLadderExit.transform.SetParent(decorationParent);

        //Generar cartel de piso
        MineSignFloor _signFloor = Instantiate(signFloor, Vector3.zero, Quaternion.Euler(0, Random.Range(0, 360), 0));
        PropConfig propConfig_SignFloor = _signFloor.GetComponent<PropConfig>();
        _signFloor.transform.position = GetPropPos(propConfig_SignFloor);
        _signFloor.transform.SetParent(decorationParent);
        // The sign shows the floor number one higher than MineManager's currFloor.
        _signFloor.Setup_Floor(MineManager.instance.currFloor);

        // The float roll between min and max is rounded to a count; for example, a range of (3, 7)
        // with a roll of 5.6 gives 6 attempts. Each attempt spawns at most one prop and may spawn
        // none.
        int randomObjects = Mathf.RoundToInt(Random.Range(mineRoomInfo.minMaxObjects.x, mineRoomInfo.minMaxObjects.y));
        for (int i = 0; i < randomObjects; i++)
        {
            GenerateProp();
        }

        // Scans all TakeOutResource components under objectsParent, including the props just
        // spawned, so the rock count reflects what was actually placed.
        resourcesList = objectsParent.GetComponentsInChildren<TakeOutResource>();
        if (resourcesList.Length >= 1)
        {
            rocksRemaining = resourcesList.Length;
            for (int i = 0; i < resourcesList.Length; i++)
            {
                // Each resource gets its own MinePreLadder. Destroying the resource calls
                // TryGenerateLadder, and every hit calls AddAvalanche.
                MinePreLadder minePreLadder = resourcesList[i].gameObject.AddComponent<MinePreLadder>();
                resourcesList[i].onDestroyEvent.AddListener(minePreLadder.TryGenerateLadder);
                resourcesList[i].onHitEvent.AddListener(minePreLadder.AddAvalanche);

                minePreLadder.SetupInfo(this);
            }
            // Exactly one of the resources is marked as holding the ladder.
            resourcesList[Random.Range(0, resourcesList.Length)].gameObject.GetComponent<MinePreLadder>().hasLadder = true;
        }

        int random_Decoration = Mathf.RoundToInt(Random.Range(mineRoomInfo.minMaxDecoration.x, mineRoomInfo.minMaxDecoration.y));
        for (int i = 0; i < random_Decoration; i++)
        {
            GenerateDecoration();
        }

        int random_WallsDecoration = Mathf.RoundToInt(Random.Range(mineRoomInfo.minMaxWallsDecoration.x, mineRoomInfo.minMaxWallsDecoration.y));
        for (int i = 0; i < random_WallsDecoration; i++)
        {
            GenerateWallsDecoration();
        }

        // Invoked by method name, so renaming TeleportPlayer silently stops the teleport.
        Invoke("TeleportPlayer", 0.1f);
    }

    void TeleportPlayer()
    {
        TelviVel.FirstPersonController.FirstPersonController.instance.Teleport(_mineLadderExit.playerToSpawnPos);
    }

    /// <summary>
    /// Picks a prop by weight, finds a free ground spot, then rolls probToSpawn. A failed spot
    /// search or a failed roll spawns nothing, and the weight pick still happened.
    /// </summary>
    public void GenerateProp()
    {
        MineRoomInfo.Prop prop = GetPropInfo(mineRoomInfo.propToSpawn);

        PropConfig propConfig = prop.itemPrefab.GetComponent<PropConfig>();
        Vector3 pos = GetPropPos(propConfig);
        // Vector3.zero is the failure value, so a real hit exactly at the world origin is also
        // treated as no spot.
        if (pos == Vector3.zero)
        {
            return;
        }

        if (Random.value <= prop.probToSpawn)
        {
            GameObject _prop = Instantiate(prop.itemPrefab, pos, Quaternion.Euler(0, Random.Range(0, 360), 0));
            _prop.transform.SetParent(objectsParent);
        }
    }

    public void GenerateEnemy()
    {
    }

    /// <summary>
    /// Works like GenerateProp but uses the decoration list and parents the result under
    /// decorationParent.
    /// </summary>
    public void GenerateDecoration()
    {
        MineRoomInfo.Prop prop = GetPropInfo(mineRoomInfo.decorationToSpawn);

        PropConfig propConfig = prop.itemPrefab.GetComponent<PropConfig>();
        Vector3 pos = GetPropPos(propConfig);
        if (pos == Vector3.zero)
        {
            return;
        }

        if (Random.value <= prop.probToSpawn)
        {
            GameObject _prop = Instantiate(prop.itemPrefab, pos, Quaternion.Euler(0, Random.Range(0, 360), 0));
            _prop.transform.SetParent(decorationParent);
        }
    }

    public void GenerateWallsDecoration()
    {
        MineRoomInfo.Prop prop = GetPropInfo(mineRoomInfo.wallsDecorationToSpawn);

        PropConfig propConfig = prop.itemPrefab.GetComponent<PropConfig>();
        // GetPropPos_Walls does the spawning itself, so the returned position is not used here.
        Vector3 pos = GetPropPos_Walls(propConfig, prop);
    }

    /// <summary>
    /// Samples like GetPropPos but without the PropConfig checks. It returns the first accepted
    /// hit, or Vector3.zero after 50 failed attempts.
    /// </summary>
    public Vector3 GetFreePos()
    {
        Vector3 returnPos = Vector3.zero;
        int attempts = 0;
        while (returnPos == Vector3.zero)
        {
            Transform _block = blocksInMine_Ground[Random.Range(0, blocksInMine_Ground.Length)].transform;
            // Samples within half the block's local scale on X and Z, at scale.y + 0.5 above its
            // pivot, rotated into the block's orientation. For example, a block of scale (4, 1, 6)
            // gives X in [-2, 2], Z in [-3, 3] and a start height of 1.5.
            float randomX = _block.transform.localScale.x / 2;
            float randomZ = _block.transform.localScale.z / 2;
            Vector3 _pos = new Vector3(Random.Range(-randomX, randomX), _block.transform.localScale.y + 0.5f, Random.Range(-randomZ, randomZ));
            _pos = (_block.transform.rotation * _pos) + _block.transform.position;

            Vector3 direction = Vector3.down;

            Debug.DrawRay(_pos, direction * 1f, Color.red, 5);
            RaycastHit hit;
            // The ray is only 1 unit long, so the sample must start just above the block's surface
            // to hit it.
            bool _raycast = Physics.Raycast(_pos, direction, out hit, 1, LayerMask.GetMask("Solid"));
            // A hit counts only if it is on layer 6 and is the sampled block itself, so a
            // neighbouring block or an object above it rejects the sample.
            if (_raycast && hit.collider.gameObject.layer == 6
                && hit.collider.gameObject == _block.gameObject)
            {
                Debug.DrawRay(_pos, direction * 1f, Color.green, 10);
                returnPos = hit.point;
                return returnPos;
            }

            attempts++;
            if (attempts >= 50)
            {
                break;
            }
        }
        return returnPos;
    }

    /// <summary>
    /// Same sampling as GetFreePos. A hit is also rejected if the prop's PropConfig reports props
    /// nearby or no ground under the point; after 50 rejections it returns Vector3.zero.
    /// </summary>
    public Vector3 GetPropPos(PropConfig _propConfig)
    {
        Vector3 returnPos = Vector3.zero;
        int attempts = 0;
        while (returnPos == Vector3.zero)
        {
            Transform _block = blocksInMine_Ground[Random.Range(0, blocksInMine_Ground.Length)].transform;
            float randomX = _block.transform.localScale.x / 2;
            float randomZ = _block.transform.localScale.z / 2;
            Vector3 _pos = new Vector3(Random.Range(-randomX, randomX), _block.transform.localScale.y + 0.5f, Random.Range(-randomZ, randomZ));
            _pos = (_block.transform.rotation * _pos) + _block.transform.position;

            Vector3 direction = Vector3.down;

            Debug.DrawRay(_pos, direction * 1f, Color.red, 5);
            RaycastHit hit;
            bool _raycast = Physics.Raycast(_pos, direction, out hit, 1, LayerMask.GetMask("Solid"));
            if (_raycast && hit.collider.gameObject.layer == 6
                && hit.collider.gameObject == _block.gameObject
                && !_propConfig.CheckIfNearProps(hit.point, Quaternion.identity)
                && _propConfig.CheckIfThereIsGround(hit.point))
            {
                returnPos = hit.point;
                return returnPos;
            }

            attempts++;
            if (attempts >= 50)
            {
                break;
            }
        }
        return returnPos;
    }

    public Vector3 GetPropPos_Walls(PropConfig _propConfig, MineRoomInfo.Prop prop)
    {
        Vector3 returnPos = Vector3.zero;
        int attempts = 0;

        while (returnPos == Vector3.zero)
        {
            // Casts up to 10 units in a random normalized direction from a random wall decoration
            // point.
            Transform _decoPoint = wallDecorationPoints[Random.Range(0, wallDecorationPoints.Length)].transform;
            Vector3 randomDirection = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            Vector3 direction = randomDirection.normalized;

            RaycastHit hit;
            bool _raycast = Physics.Raycast(new Ray(_decoPoint.position, direction), out hit, 10, LayerMask.GetMask("Solid"));
            if (_raycast)
            {
                Debug.DrawLine(_decoPoint.position, hit.point, Color.green, 5);

                // This rotation turns world up onto the surface normal. It is the identity, with
                // zero Euler angles, only for an upward-facing normal, so floor hits are skipped
                // and only walls and ceilings qualify.
                Quaternion normalRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);

                if (normalRotation.eulerAngles != new Vector3(0, 0, 0))
                {
                    // Once any non-floor hit is found, returnPos is no longer zero and the loop
                    // ends after this pass. A failed probToSpawn roll therefore means no wall prop
                    // rather than another try.
                    returnPos = hit.point;
                    if (Random.value <= prop.probToSpawn)
                    {
                        Debug.DrawRay(returnPos, hit.normal, Color.cyan, 5);
                        // The prop is rotated so its up axis lies along the surface normal.
                        GameObject _prop = Instantiate(prop.itemPrefab, returnPos, normalRotation);
                        _prop.transform.SetParent(decorationParent);
                        break;
                    }
                }
            }

            attempts++;
            if (attempts >= 50)
            {
                break;
            }
        }
        return returnPos;
    }

    /// <summary>
    /// Turns scores into probabilities that sum to 1; for example, scores 1, 1, 2 become 0.25,
    /// 0.25, 0.5. It writes prob into the shared Prop entries of the MineRoomInfo asset.
    /// </summary>
    void Setup(MineRoomInfo.Prop[] _propsList)
    {
        float sumScore = 0;
        for (int i = 0; i < _propsList.Length; i++)
        {
            sumScore += _propsList[i].score;
        }

        for (int i = 0; i < _propsList.Length; i++)
        {
            _propsList[i].prob = _propsList[i].score / sumScore;
        }
    }

    /// <summary>
    /// Weighted pick: subtracts each probability from a random value until it drops to 0 or below.
    /// For example, 0.6 against 0.25, 0.25, 0.5 ends on index 2. A roll of exactly 0 picks index
    /// 0.
    /// </summary>
    MineRoomInfo.Prop GetPropInfo(MineRoomInfo.Prop[] _propsList)
    {
        Setup(_propsList);
        int index = 0;
        // The roll can equal 1. If rounding leaves the summed probabilities just under 1, the loop
        // stops at the list's end and the step back returns the last entry.
        float randomProbability = Random.Range(0f, 1f);
        while (randomProbability > 0 && index < _propsList.Length)
        {
            randomProbability -= _propsList[index].prob;
            index++;
        }
        index--;
        return _propsList[Mathf.Max(index, 0)];
    }

    public void DecreaseRocksRemaining()
    {
        rocksRemaining--;
        if (rocksRemaining < 0)
        {
            rocksRemaining = 0;
        }
    }

    /// <summary>
    /// Returns without spawning if a ladder already exists or the current floor is the last index
    /// of MineManager's room list.
    /// </summary>
    public void SpawnLadderAtPos(Vector3 _pos)
    {
        if (exitSpawned)
            return;
        if (MineManager.instance.currFloor >= MineManager.instance.listOfRooms.Length - 1)
            return;
        exitSpawned = true;
        AudioManager2.instance.PlaySound("Mine_AppearLadder1");
        AudioManager2.instance.PlaySound("Mine_AppearLadder2");
        Instantiate(ladderSpawnParticles, _pos, ladderSpawnParticles.transform.rotation);
        MineLadder _ladder = Instantiate(mineLadder, _pos, Quaternion.identity);
        _ladder.transform.SetParent(decorationParent);
    }

    /// <summary>
    /// Chance in percent is (0.02 + 1/rocksRemaining + 0.04 if no enemies remain) × 100, compared
    /// against a whole number from 0 to 99. For example, 10 rocks give 12, so rolls 0–11 pass, a
    /// 12% chance. One rock gives 102, which always passes. Zero rocks give float infinity, which
    /// also always passes.
    /// </summary>
    public bool CheckProbToSpawnLadder()
    {
        //2%
        float baseProb = 0.02f;

        float rocksRemainingProb = (1f / rocksRemaining);

        //Ya no hay enemigos
        float noEnemiesRemainingProb = 0;
        if (noEnemiesRemain)
        {
            noEnemiesRemainingProb = 0.04f;
        }


        float totalProbability = (baseProb + rocksRemainingProb + noEnemiesRemainingProb) * 100;

        int randomValue = Random.Range(0, 100);
        bool _spawn = randomValue < totalProbability;
        return _spawn;
    }

    /// <summary>
    /// Uses the same formula as CheckProbToSpawnLadder, but in double precision and with the
    /// passed-in rocksRemaining and noEnemiesRemain instead of the fields. An integer 0 for
    /// rocksRemaining still divides to infinity.
    /// </summary>
    public bool SpawnLadder(int rocksRemaining, int dailyLuck, bool hasSpecialCharm, int foodLuckBuff, bool noEnemiesRemain)
    {
        //2%
        double baseProb = 0.02;

        double rocksRemainingProb = (1d / rocksRemaining);

        //Ya no hay enemigos
        double noEnemiesRemainingProb = 0;
        if (noEnemiesRemain)
        {
            noEnemiesRemainingProb = 0.04;
        }


        double totalProbability = (baseProb + rocksRemainingProb + noEnemiesRemainingProb) * 100;

        int randomValue = Random.Range(0, 100);
        bool _spawn = randomValue < totalProbability;

        return _spawn;
    }

    /// <summary>
    /// Maps MineManager's avalancheProgress through its curves to both audio volumes, the shake
    /// settings, the dust emission rate and the cloud colour. The shake settings take effect on the
    /// next shake Update queues.
    /// </summary>
    public void UpdateAvalancheEffects()
    {
        float progress = MineManager.instance.avalancheProgress;

        sfx_Avalanche.volume = MineManager.instance.sfx_AvalancheCurve.Evaluate(progress);
        sfx_DarkMood.volume = MineManager.instance.sfx_DarkMoodCurve.Evaluate(progress);

        shakeAplitude = MineManager.instance.vfx_ShakeAplitude.Evaluate(progress);
        shakeFrequency = MineManager.instance.vfx_ShakeFrequency.Evaluate(progress);

        // The particle module structs forward writes to the particle system, so assigning through
        // these copies changes the live effect.
        ParticleSystem.EmissionModule emission = vfx_avalancheDust.emission;
        emission.rateOverTime = MineManager.instance.vfx_Dust.Evaluate(progress);

        ParticleSystem.MainModule main = vfx_avalancheClouds.main;
        main.startColor = MineManager.instance.vfx_CloudsColor.Evaluate(progress);
    }
}
