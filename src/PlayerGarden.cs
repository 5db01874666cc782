/*
 * Tracks the player's credits, stamina, energy, bonus energy, food and health bars, and runs
 * teleport moves, camera overlay effects and timed artifact or upgrade perks. Awake publishes the
 * component as the static instance and caches the two movement controllers, which teleporting
 * turns off and back on. Update runs timers for perk payouts, coin pickup, ring spawning and
 * low-stamina flashes, eases the camera effect transforms toward targets set by the DoCamEffect
 * methods, and moves the player once StartTeleport has set the teleporting flag. Credit gains pass
 * through upgrade, status and artifact multipliers in AddCredits, then raise onPickupCreditsEvent,
 * to which AddChecks_FromLoad attaches the achievement checks not yet met.
 */
using TelviVel.FirstPersonController;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PostProcess;
using TMPro;
using MyPooler;
using PolyLabs;
using UnityEngine.Events;

public class PlayerGarden : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake; the orb coroutine reaches SpawnCreditOrbPrefab through it.
    /// </summary>
    public static PlayerGarden instance;

    [Header("STATS")]
    public int countFPS = 30;
    public float duration = 0.75f;

    public AudioSource sfx_WaterSea;

    public ParticleSystem fastFallParticles;
    public ParticleSystem runParticles;
    public BlinkEffect blinkEffect;
    public UnityEngine.Audio.AudioMixerGroup sfx_audioMixer;
    public UnityEngine.Audio.AudioMixer audioMixer;
    public float blinkPercentage;
    public float magnit;

    [Header("STATS")]
    public float statMaxHealth = 100;
    public float statCurrHealth = 100;

    public float statMaxFood = 100;
    public float statCurrFood = 100;

    public float statBonusEnergy = 25;
    /// <summary>
    /// Divides both the energy and stamina bar values, caps statMaxStamina, and half of it caps
    /// statBonusMaxEnergy.
    /// </summary>
    public float statTotalEnergy = 100;
    /// <summary>
    /// The current stamina ceiling, kept between 10 and statTotalEnergy by AddStat_Energy and
    /// slowly drained by Update.
    /// </summary>
    public float statMaxStamina = 100;
    /// <summary>
    /// Can drop below zero: AddStat_Stamina allows down to -1 and AddStat_Energy allows down to
    /// -25. A negative value turns on the healthy state.
    /// </summary>
    public float statCurrStamina = 100;
    [Header("CameraEffects")]
    public Transform camEffects_TP;
    public Transform camEffects_Blind;

    public int currLevel = 0;
    public int currLevelBar = 0;
    public int maxLevelBar = 0;

    public AnimationCurve levelXPCurve;

    public TextMeshProUGUI cellsText;
    public GameObject creditsGroupGO;
    /// <summary>
    /// Update eases camEffects_TP toward this target. (0,2,0) is the rest position that FinishTp
    /// and the fade-out restore.
    /// </summary>
    public Vector3 tpEffectPos = new Vector3(0, 2f, 0);
    public Vector3 blindEffectPos = new Vector3(0, 2f, 0);
    private float tpEffectSpeed = 1f;
    private float blindEffectSpeed = 1f;
    public TextMeshProUGUI cellsTextMask;

    public ProgressBarPro cellsBar;
    public Animator cellsAnim;
    Coroutine countingCoroutine;
    public CrystalShard crystalShard;

    public int credits;
    public ParticleSystem creditsParticles;

    public ProgressBarPro barHealth;

    public ProgressBarPro barFood;
    public GameObject sleepBarGO;
    public GameObject hungerBarGO;

    public ProgressBarPro barOfEnergy;
    public ProgressBarPro barOfStamina;
    public RectTransform staminaBG;
    public RectTransform staminaIconBG;

    public ProgressBarPro barEnergy;
    public ProgressBarPro barBonusEnergy;
    public RectTransform barBGGO;
    public RectTransform barGO;


    /// <summary>
    /// Ceiling for statBonusEnergy, set within 0..statTotalEnergy/2 by AddStat_BonusEnergy. It also
    /// sets the bonus bar width at two units per point.
    /// </summary>
    public float statBonusMaxEnergy;

    [Header("TP")]
    public Vector3 tpPos = new Vector3 (0, 0, 0);
    public GameObject tpPrefab;
    [HideInInspector]
    public GameObject _tpGO;
    float timeToPlaceTP;
    public UnityEngine.UI.Image timeToPlaceBar;
    public GameObject tpIconGO;
    public GameObject placeToParticles;

    /// <summary>
    /// Set by PlaceTP. SpawnTeleportOrbFromLoad recreates the orb only when this is true.
    /// </summary>
    bool placedTP;
    bool isMovingPlayer;
    [HideInInspector]
    public bool playerState_IsMovingBySpell;

    bool doDeath;
    float targetEye;
    [HideInInspector]
    public FirstPersonController controller;
    [HideInInspector]
    public CharacterController characterController;
    [HideInInspector]
    public Balloon crystalSpawned;
    float filter;
    /// <summary>
    /// Starts at -1 from Awake. While it equals 5, Update skips the energy drain.
    /// </summary>
    public int inMenu;
    // inMenu values with a name; no caller sets 21 yet.
    public static class GameState
    {
        public const int Diving = 21;
    }
    public Vector3 initialSpawn;
    /// <summary>
    /// Seconds left before the next Wallet payout. It is reset to 5 after each payout.
    /// </summary>
    public float artifact_TimeToAddCredit;

    [HideInInspector]
    public bool teleporting;
    public GameObject tpStartParticlesGO;
    public GameObject[] curstomTPStartParticlesGO;
    public CanvasDamage canvasDamage;

    /// <summary>
    /// Spawned rings, oldest first. Both spawn methods keep at most five by destroying index 0.
    /// </summary>
    public List<GameObject> skillRings = new List<GameObject>();
    public GameObject skillRingGO;

    /// <summary>
    /// Set to 0.5 and 1.75 while stamina is negative, and back to 1 otherwise. This class does not
    /// read them.
    /// </summary>
    public float healthyStateDecreaseMult = 1f;
    public float healthyStateIncreaseMult = 1f;

    public GameObject healthyStateBG;

    /// <summary>
    /// Runs before Start, so instance and the cached controllers exist when Start and Update use
    /// them. inMenu starts at -1, not 5, so energy drains from the first frame.
    /// </summary>
    private void Awake()
    {
        instance = this;
        characterController = GetComponent<CharacterController>();
        controller = GetComponent<FirstPersonController>();
        inMenu = -1;
    }
    
    private void Start()
    {
        // Writes 22000 to the WaterFilter_All mixer parameter. No other line here changes filter.
        filter = 22000;

        tpPos = new Vector3(0, 0, 0);
        tpIconGO.SetActive(false);

        currLevelBar = 0;
        // The XP needed for the next level is read from levelXPCurve at currLevel and rounded,
        // e.g. a curve value of 149.6 gives 150. The bar restarts at 0.
        maxLevelBar = Mathf.RoundToInt(levelXPCurve.Evaluate(currLevel));
        audioMixer.SetFloat("WaterFilter_All", filter);
    }

    /// <summary>
    /// Checks all three credit thresholds once against the loaded total, so a threshold already
    /// reached unlocks without waiting for a pickup.
    /// </summary>
    public void UpdateStats_FromLoad()
    {
        ACH_CheckCredits_10000();
        ACH_CheckCredits_100000();
        ACH_CheckCredits_1000000();
    }

    /// <summary>
    /// Registers only the threshold checks the loaded total has not reached; each then runs after
    /// every AddCredits. UnityEvent accepts duplicate listeners, so a second call would register
    /// the checks again.
    /// </summary>
    public void AddChecks_FromLoad()
    {
        if (credits < 10000)
        {
            onPickupCreditsEvent.AddListener(ACH_CheckCredits_10000);
        }

        if (credits < 100000)
        {
            onPickupCreditsEvent.AddListener(ACH_CheckCredits_100000);
        }

        if (credits < 1000000)
        {
            onPickupCreditsEvent.AddListener(ACH_CheckCredits_1000000);
        }
    }

    /// <summary>
    /// Each of the three checks unlocks its achievement only when credits has reached its
    /// threshold; below it the call does nothing.
    /// </summary>
    private void ACH_CheckCredits_10000()
    {
        if (credits >= 10000)
        {
            SteamIntegration.instance.UnlockAchievement("Tens unlocked", 27);
        }
    }

    private void ACH_CheckCredits_100000()
    {
        if (credits >= 100000)
        {
            SteamIntegration.instance.UnlockAchievement("Wealth in round numbers", 28);
        }
    }

    private void ACH_CheckCredits_1000000()
    {
        if (credits >= 1000000)
        {
            SteamIntegration.instance.UnlockAchievement("Virtual millionaire", 29);
        }
    }


    void Update()
    {
        // While F2 is held, both controllers stay off. The press frame moves the player one unit
        // along the camera's forward direction flattened to the horizontal plane, and releasing
        // the key turns movement back on.
        if (Input.GetKeyDown(KeyCode.F2))
        {
            controller.enabled = false;
            characterController.enabled = false;
            Vector3 targetPos = controller.cameraController.GetCamera().transform.forward;
            controller.Teleport(transform.position + new Vector3(targetPos.x, 0, targetPos.z) * 1f);
        }

        if (Input.GetKeyUp(KeyCode.F2))
        {
            controller.enabled = true;
            characterController.enabled = true;
        }

        // A tier of 0 or more means the artifact is owned. Every 5 s the Wallet pays its
        // efficiency, truncated to int, through AddCredits, so the credit multipliers apply to it
        // too.
        if (ArtifactsManager.instance.GetArtifactTier((int)ArtifactsManager.ArtifactType.Wallet) >= 0)
        {
            artifact_TimeToAddCredit -= Time.deltaTime;
            if (artifact_TimeToAddCredit <= 0f)
            {
                artifact_TimeToAddCredit = 5f;
                AddCredits((int)ArtifactsManager.instance.GetArtifactEfficiency((int)ArtifactsManager.ArtifactType.Wallet));
            }
        }

        // The timer starts at 0, so the first Ukelele charge fires on the first frame the artifact
        // is owned, then every 60 s.
        if (ArtifactsManager.instance.GetArtifactTier((int)ArtifactsManager.ArtifactType.Ukelele) >= 0)
        {
            timeToChargeByUkelele -= Time.deltaTime;
            if (timeToChargeByUkelele <= 0f)
            {
                timeToChargeByUkelele = 60f;
                PlayerWeaponManager.instance.Shoot_ChargeNearbyBuilds_Ukelele();
            }
        }

        // Same 60 s cadence as the Ukelele. The first ring spawns on the first frame the upgrade
        // is active.
        if (UpgradesData.instance.GetUpgrade_Bool((int)UpgradesData.UpgradeType.PlayerCanSpawnRings))
        {

            timeToSpawnRings -= Time.deltaTime;
            if (timeToSpawnRings <= 0f)
            {
                timeToSpawnRings = 60f;
                SpawnRing();
            }

        }

        // The pickup scan runs at random intervals of up to 0.25 s rather than every frame. The
        // radius is 1, plus the truncated Trident efficiency, plus Magnets: efficiency 2.7 and
        // Magnets 1 give 1 + 2 + 1 = 4. Every collider on the Coin layer must carry ItemPrefab.
        timeGetNearItems -= Time.deltaTime;
        if (timeGetNearItems < 0f)
        {
            timeGetNearItems = UnityEngine.Random.Range(0f, 0.25f);
            int radius = 1;
            radius += (int)ArtifactsManager.instance.GetArtifactEfficiency((int)ArtifactsManager.ArtifactType.Trident);
            radius += StatusManager.instance.GetEffectState_Int((int)StatusManager.StatusType.Magnets);
            Collider[] positionedObjects = Physics.OverlapSphere(transform.position, radius, LayerMask.GetMask("Coin"));
            foreach (var item in positionedObjects)
            {
                item.GetComponent<ItemPrefab>().PickupItemFromPlayer(transform);
            }
        }

        // A lerp by deltaTime × speed closes a fixed share of the remaining gap each frame, so the
        // effect eases out. At speed 2 and 60 fps that is about 3% per frame. Vector3's != is
        // approximate, so the updates stop once the transform is close enough.
        if (camEffects_TP.transform.localPosition != tpEffectPos)
        {
            camEffects_TP.transform.localPosition = Vector3.Lerp(camEffects_TP.transform.localPosition, tpEffectPos, Time.deltaTime * tpEffectSpeed);
        }

        if (camEffects_Blind.transform.localPosition != blindEffectPos)
        {
            camEffects_Blind.transform.localPosition = Vector3.Lerp(camEffects_Blind.transform.localPosition, blindEffectPos, Time.deltaTime * blindEffectSpeed);
        }

        // Fast-fall particles play only while the player is airborne with vertical movement below
        // -15.
        if (controller.movement.y < -15f && !characterController.isGrounded)
        {
            fastFallParticles.Play();
        }
        else
        {
            fastFallParticles.Stop();
        }

        // Energy drains at 0.05 per second, bonus first. While any bonus remains, the negative
        // amount goes to RemoveStat_BonusEnergy, which adds it. Only at zero bonus does
        // statMaxStamina shrink, and one point then lasts 20 s.
        if (inMenu != 5)
        {
            if (statBonusEnergy <= 0)
            {
                AddStat_Energy(-Time.deltaTime * 0.05f);
            }
            else
            {
                RemoveStat_BonusEnergy(-Time.deltaTime * 0.05f);
            }
        }

        // A lerp at 10 × deltaTime covers about 15% of the remaining distance per frame at 60 fps
        // and only approaches tpPos. FinishTp ends the move once the player is within 0.75 units.
        if (teleporting)
        {
            transform.position = Vector3.Lerp(transform.position, tpPos, Time.deltaTime * 10f);
            if (Vector3.Distance(transform.position, tpPos) < 0.75f)
            {
                FinishTp();
            }
        }

        // The unbraced outer if guards the whole block, so flashes happen only when save_chillMode
        // is -1. Time spent at or below 10 stamina accumulates. Every 12 s a level-1 flash plays
        // for stamina between 2 and 10, and a level-2 flash below 2.
        if (PauseUI.instance.save_chillMode == -1)
            if (statCurrStamina <= 10f)
            {
                timeDoFlash += Time.deltaTime;
                if (timeDoFlash >= 12f)
                {
                    timeDoFlash = 0f;
                    if (statCurrStamina <= 10f && statCurrStamina >= 2f)
                    {
                        DeathManager.instance.DoFlash(1);
                    }
                    else if (statCurrStamina < 2f)
                    {
                        DeathManager.instance.DoFlash(2);
                    }
                }
            }
    }

    /// <summary>
    /// Invoke finds SpawnRingNear by its name string, so renaming the method means updating this
    /// string.
    /// </summary>
    public void SpawnRingWithDelay()
    {
        Invoke("SpawnRingNear", 0.65f);
    }

    /// <summary>
    /// Places a ring 10 to 14 units away; the int Random.Range excludes 15. Rotating forward about
    /// Y keeps y at the player's height, and the clamp lowers it to randomHeight when that is
    /// lower: a player at 20 gets 17 with randomHeight 17, and stays at 20 with 23. Heights under
    /// 10 rise to 10.
    /// </summary>
    public void SpawnRingNear()
    {
        // At five rings the oldest is destroyed before the free-space test, so a blocked spot
        // still removes a ring.
        if (skillRings.Count >= 5)
        {
            GameObject obj = skillRings[0];
            skillRings.Remove(obj);
            Destroy(obj);
        }

        float randomSpawn = UnityEngine.Random.Range(10, 15);
        float randomRotationY = UnityEngine.Random.Range(0, 360f);
        Vector3 randomPosition = transform.position + Quaternion.Euler(0f, randomRotationY, 0f) * Vector3.forward * randomSpawn;
        float randomHeight = UnityEngine.Random.Range(transform.position.y - 5f, transform.position.y + 5f);
        randomPosition.y = Mathf.Clamp(randomPosition.y, 10f, randomHeight);
        // A ring spawns only if no Solid or Floor collider lies within 2 units; otherwise the call
        // adds nothing.
        if (Physics.OverlapSphere(randomPosition, 2f, LayerMask.GetMask("Solid", "Floor")).Length == 0)
        {
            GameObject obj = Instantiate(skillRingGO, randomPosition, Quaternion.identity);
            skillRings.Add(obj);
        }
    }

    /// <summary>
    /// Works like SpawnRingNear but 15 to 24 units out. Here randomHeight is never below the
    /// player's height, so y stays at the player's height, raised to 10 when lower.
    /// </summary>
    public void SpawnRing()
    {
        if (skillRings.Count >= 5)
        {
            GameObject obj = skillRings[0];
            skillRings.Remove(obj);
            Destroy(obj);
        }

        float randomSpawn = UnityEngine.Random.Range(15, 25);
        float randomRotationY = UnityEngine.Random.Range(0, 360f);
        Vector3 randomPosition = transform.position + Quaternion.Euler(0f, randomRotationY, 0f) * Vector3.forward * randomSpawn;
        float randomHeight = UnityEngine.Random.Range(transform.position.y, transform.position.y + 30f);
        randomPosition.y = Mathf.Clamp(randomPosition.y, 10f, randomHeight);
        if (Physics.OverlapSphere(randomPosition, 2f, LayerMask.GetMask("Solid", "Floor")).Length == 0)
        {
            GameObject obj = Instantiate(skillRingGO, randomPosition, Quaternion.identity);
            skillRings.Add(obj);
        }
    }

    /// <summary>
    /// A two-stage teleport. Movement and momentum are cleared and the camera effect starts now;
    /// StartTeleport sets teleporting 0.5 s later, and then Update begins moving. The refusal check
    /// reads only that flag, which is still false during the 0.5 s wind-up.
    /// </summary>
    public void DoTeleportMove(Vector3 targetPos, bool _spawnTpParticles = true)
    {
        if (teleporting == true)
        {
            AudioManager2.instance.PlaySound("Cancel");
            return;
        }
        AudioManager2.instance.PlaySound("StartTP");

        tpPos = targetPos;
        // Both controllers are off, so only Update's direct position writes move the player until
        // FinishTp turns them back on.
        characterController.enabled = false;
        controller.enabled = false;
        controller.SetMomentum(Vector3.zero);
        controller.movement = Vector3.zero;
        DoCamEffect_TP(Vector3.zero, 2f);
        CameraShake.instance.Add(0.2f, 0.4f, 0.5f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        if (_spawnTpParticles)
        {
            GameObject p = Instantiate(tpStartParticlesGO, transform.position, tpStartParticlesGO.transform.rotation);
            p.transform.SetParent(transform);
        }
        Invoke("StartTeleport", 0.5f);
    }

    /// <summary>
    /// Makes the same state changes as DoTeleportMove, but the sound and particles depend on the
    /// text in the current teleport input field.
    /// </summary>
    public void DoTeleportMoveTeleporter(Vector3 targetPos)
    {
        if (teleporting == true)
        {
            AudioManager2.instance.PlaySound("Cancel");
            return;
        }

        // If the field matches one of the four listed strings, a custom sound plays and the first
        // custom particle prefab appears 0.3 units ahead and 1.5 up. The camera effect and shake
        // are skipped.
        if (TeleportPlatformManager.instance.currTeleportInputField.text == "nekro"
            || TeleportPlatformManager.instance.currTeleportInputField.text == "Nekro"
            || TeleportPlatformManager.instance.currTeleportInputField.text == "knekro"
            || TeleportPlatformManager.instance.currTeleportInputField.text == "Knekro")
        {
            AudioManager2.instance.PlaySound("Build_Teleporter_Nekrin");
            Instantiate(curstomTPStartParticlesGO[0], transform.position + InteractManager.instance.transform.forward * 0.3f + new Vector3(0f, 1.5f, 0f), curstomTPStartParticlesGO[0].transform.rotation).transform.SetParent(transform);
        }
        else
        {
            AudioManager2.instance.PlaySound("StartTP");
            Instantiate(tpStartParticlesGO, transform.position, tpStartParticlesGO.transform.rotation).transform.SetParent(transform);
            DoCamEffect_TP(Vector3.zero, 2f);
            CameraShake.instance.Add(0.2f, 0.4f, 0.5f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
        }
        tpPos = targetPos;
        characterController.enabled = false;
        controller.enabled = false;
        controller.SetMomentum(Vector3.zero);
        controller.movement = Vector3.zero;
        Invoke("StartTeleport", 0.5f);
    }

    /// <summary>
    /// Invoked by name from both teleport methods. Update acts on the flag from the next frame.
    /// </summary>
    void StartTeleport()
    {
        teleporting = true;
        AudioManager2.instance.PlaySound("DoTP");
    }

    /// <summary>
    /// Clears the flag, turns both controllers back on and eases the overlay back to rest at speed
    /// 1.5.
    /// </summary>
    public void FinishTp()
    {
        AudioManager2.instance.PlaySound("FinishTP");

        teleporting = false;
        characterController.enabled = true;
        controller.enabled = true;
        DoCamEffect_TP(new Vector3(0, 2f, 0), 1.5f);
        CameraShake.instance.Add(0.2f, 0.2f, 1f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);

    }

    public void GoToBiome(Vector3 _tpPos)
    {
        DoTeleportMove(_tpPos);
    }

    /// <summary>
    /// Stores the current position as tpPos and keeps a single orb by destroying the previous one.
    /// The new orb sits 0.5 units above. Any later DoTeleportMove overwrites tpPos.
    /// </summary>
    public void PlaceTP(bool _doSound)
    {
        placedTP = true;
        tpPos = transform.position;
        if (_tpGO != null)
        {
            Destroy(_tpGO);
        }
        _tpGO = Instantiate(tpPrefab, transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
        Instantiate(placeToParticles, transform.position, Quaternion.identity);
        if (_doSound)
        {
            AudioManager2.instance.PlaySound("PlaceTP");
        }
    }

    public void ChangeEye(float _target)
    {
    }

    public void GetDrown()
    {
    }
    IEnumerator _GetDrown()
    {
        yield return new WaitForSeconds(1f);
    }

    public void SetCellsFromLoad()
    {
    }

    void UpdateText(int _newValue)
    {
    }

    /// <summary>
    /// Sets only the target and speed; Update does the movement, so a later call replaces an effect
    /// that has not finished.
    /// </summary>
    public void DoCamEffect_TP(Vector3 pos, float _speed)
    {
        tpEffectPos = pos;
        tpEffectSpeed = _speed;
    }

    /// <summary>
    /// Moves toward pos now, then returns to rest at _fadeOutSpeed after _timeForFade seconds. A
    /// second call in that window starts another coroutine, and each coroutine resets the target
    /// when it wakes.
    /// </summary>
    public void DoCamEffect_TP_FadeOut(Vector3 pos, float _speed, float _timeForFade, float _fadeOutSpeed)
    {
        tpEffectPos = pos;
        tpEffectSpeed = _speed;
        StartCoroutine(DoCamEffect_FadeOut(_timeForFade, _fadeOutSpeed));
    }

    IEnumerator DoCamEffect_FadeOut(float _timeForFade, float _fadeOutSpeed)
    {
        yield return new WaitForSeconds(_timeForFade);
        tpEffectPos = new Vector3(0, 2f, 0);
        tpEffectSpeed = _fadeOutSpeed;
    }

    public void DoCamEffect_Blind(Vector3 pos, float _speed)
    {
        blindEffectPos = pos;
        blindEffectSpeed = _speed;
    }

    /// <summary>
    /// Does the same as the TP fade-out, for the blind overlay.
    /// </summary>
    public void DoCamEffect_Blind_FadeOut(Vector3 pos, float _speed, float _timeForFade, float _fadeOutSpeed)
    {
        blindEffectPos = pos;
        blindEffectSpeed = _speed;
        StartCoroutine(DoCamEffect_FadeOut_Blind(_timeForFade, _fadeOutSpeed));
    }

    IEnumerator DoCamEffect_FadeOut_Blind(float _timeForFade, float _fadeOutSpeed)
    {
        yield return new WaitForSeconds(_timeForFade);
        blindEffectPos = new Vector3(0, 2f, 0);
        blindEffectSpeed = _fadeOutSpeed;
    }

    /// <summary>
    /// Recreates the orb at the player's position, not 0.5 units above as PlaceTP does. Nothing
    /// spawns unless placedTP is already true.
    /// </summary>
    public void SpawnTeleportOrbFromLoad()
    {
        if (placedTP)
        {
            _tpGO = Instantiate(tpPrefab, transform.position, Quaternion.identity);
            Instantiate(placeToParticles, transform.position, Quaternion.identity);
        }
    }

    void UpdateCellsText(int value)
    {
    }

    /// <summary>
    /// If the Piggybank is owned, adds its efficiency as a percent of value, then rounds: 50 with
    /// efficiency 20 gives 60. Otherwise value comes back unchanged.
    /// </summary>
    public int GetTotalCells(int value)
    {
        float total = value;
        return Mathf.RoundToInt(ArtifactsManager.instance.GetArtifactTier((int)ArtifactsManager.ArtifactType.Piggybank) >= 0 ?
            total + (total * ArtifactsManager.instance.GetArtifactEfficiency((int)ArtifactsManager.ArtifactType.Piggybank) / 100f) : value);
    }

    /// <summary>
    /// Shards fly toward crystalSpawned. With no balloon, or a quantity of 0 or less, nothing
    /// spawns.
    /// </summary>
    public void SpawnCrystalShard(int quantity, Vector3 pos)
    {
        if (crystalSpawned == null)
        {
            return;
        }

        for (int i = 0; i < quantity; i++)
        {
            CrystalShard go = Instantiate(crystalShard, pos, Quaternion.identity);
            go.target = crystalSpawned.transform;
        }
    }

    /// <summary>
    /// Raised after each AddCredits that changes the total, with credits already updated.
    /// </summary>
    public UnityEvent onPickupCreditsEvent;

    /// <summary>
    /// Applies the bonuses in order, truncating each step: CreditGain adds 10% per level, CashCash
    /// adds its fraction, then Clover doubles with probability equal to its efficiency. For 100
    /// credits, level 3 gives 130, CashCash 0.5 gives 195, and a Clover hit gives 390.
    /// </summary>
    public void AddCredits(int _quantity)
    {
        // Credits pinned at int.MaxValue are frozen; this method and RemoveCredits both return
        // early.
        if (credits >= int.MaxValue)
        {
            return;
        }

        _quantity += (int)(_quantity * 0.1f * UpgradesData.instance.GetUpgrade_Int((int)UpgradesData.UpgradeType.CreditGain));
        _quantity += (int)(_quantity * StatusManager.instance.GetEffectState_Float((int)StatusManager.StatusType.CashCash));
        if (UnityEngine.Random.value < ArtifactsManager.instance.GetArtifactEfficiency((int)ArtifactsManager.ArtifactType.Clover))
        {
            _quantity *= 2;
        }

        // The single-pickup achievement checks the amount after all multipliers.
        if (_quantity >= 5000)
        {
            SteamIntegration.instance.UnlockAchievement("The big blow", 26);
        }

        credits += _quantity;
        onPickupCreditsEvent.Invoke();

        // Integer addition is unchecked here, so a sum past int.MaxValue wraps to a large negative
        // number. A total of -10,000,000 or lower is treated as that wrap: credits are pinned at
        // int.MaxValue, the credits display is hidden and an achievement unlocks.
        if (credits <= -10000000)
        {
            credits = int.MaxValue;
            creditsGroupGO.SetActive(false);
            SteamIntegration.instance.UnlockAchievement("2147483647", 0);
        }

        UpdateCreditsText();
        cellsAnim.Play("CellCounter_Pop", -1, 0);
        creditsParticles.Play();
    }

    /// <summary>
    /// Subtracts the amount as given, with no multipliers and no lower bound, and does not raise
    /// onPickupCreditsEvent.
    /// </summary>
    public void RemoveCredits(int _quantity)
    {
        if (credits >= int.MaxValue)
        {
            return;
        }
        credits -= _quantity;
        UpdateCreditsText();
        cellsAnim.Play("CellCounter_Pop", -1, 0);
    }

    public void UpdateCreditsText()
    {
        cellsText.text = ShortScale.ParseInt(credits, 3, 10000, true);
    }

    [Header("STATS")]
    float timeGetNearItems;
    float timeToChargeByUkelele;
    float timeToSpawnRings;

    /// <summary>
    /// Food can fall to -25 but not rise above statMaxFood. A negative value gives the bar a
    /// negative fraction.
    /// </summary>
    public void AddStat_Food(float _food)
    {
        statCurrFood = Mathf.Clamp(statCurrFood + _food, -25, statMaxFood);
        barFood.SetValue(statCurrFood / statMaxFood);
    }

    /// <summary>
    /// Ignored when chill mode is 1. Negative stamina is reset to 0 before adding, then clamped to
    /// -1..statMaxStamina, so any drain past zero leaves exactly -1: 3 minus 5 gives -1.
    /// </summary>
    public void AddStat_Stamina(float _stamina)
    {
        if (PauseUI.instance.save_chillMode == 1)
        {
            return;
        }

        if (statCurrStamina < 0f)
        {
            statCurrStamina = 0f;
        }

        statCurrStamina = Mathf.Clamp(statCurrStamina + _stamina, -1f, statMaxStamina);
        // Divides by statTotalEnergy rather than statMaxStamina, so the fill shares the energy
        // bar's scale.
        barOfStamina.SetValue(statCurrStamina / statTotalEnergy);

        // Below zero, the healthy state turns on once: the multipliers switch, the background
        // shows, a level-1 flash plays and the flash timer restarts. Any result of 0 or more turns
        // the state off.
        if (statCurrStamina < 0f)
        {
            if (!healthyStateBG.activeSelf)
            {
                healthyStateDecreaseMult = 0.5f;
                healthyStateIncreaseMult = 1.75f;
                healthyStateBG.SetActive(true);
                DeathManager.instance.DoFlash(1);
                timeDoFlash = 0f;
            }
            return;
        }

        healthyStateDecreaseMult = 1f;
        healthyStateIncreaseMult = 1f;
        healthyStateBG.SetActive(false);
    }

    /// <summary>
    /// Seconds stamina has stayed at or below 10 since the last flash. It is zeroed when the
    /// healthy state turns on.
    /// </summary>
    public float timeDoFlash;

    /// <summary>
    /// Energy is the stamina ceiling. statMaxStamina moves by _energy within 10..statTotalEnergy,
    /// current stamina is re-clamped beneath it (down to -25), and the background and icon are
    /// resized to match.
    /// </summary>
    public void AddStat_Energy(float _energy)
    {
        if (PauseUI.instance.save_chillMode == 1)
        {
            return;
        }

        statMaxStamina = Mathf.Clamp(statMaxStamina + _energy, 10, statTotalEnergy);
        barOfEnergy.SetValue(statMaxStamina / statTotalEnergy);

        statCurrStamina = Mathf.Clamp(statCurrStamina, -25f, statMaxStamina);
        barOfStamina.SetValue(statCurrStamina / statTotalEnergy);

        // The background width is the ceiling's share of the bar width, centred from the bar's
        // left edge. With width 200, ceiling 50 and total 100, the width is 100, x is 50 - 100 =
        // -50, and the icon x is -100 + 100 + 20 = 20.
        float scaleBarOfStamina = statMaxStamina * barOfStamina.GetComponent<RectTransform>().sizeDelta.x / statTotalEnergy;
        staminaBG.localPosition = new Vector2((scaleBarOfStamina / 2f) - barOfStamina.GetComponent<RectTransform>().sizeDelta.x / 2f, 0f);
        staminaBG.sizeDelta = new Vector2(scaleBarOfStamina, 17.5f);
        float startPosX = -(barOfStamina.GetComponent<RectTransform>().sizeDelta.x / 2f);
        staminaIconBG.localPosition = new Vector2(startPosX + scaleBarOfStamina + 20f, 2f);

    }

    /// <summary>
    /// Raises the bonus ceiling within 0 to half of statTotalEnergy and refills the bonus to it; a
    /// total of 100 caps it at 50. The bar sits to the right of the energy bar, offset by
    /// statTotalEnergy, two units wide per point.
    /// </summary>
    public void AddStat_BonusEnergy(float _bonusEnergy)
    {
        if (PauseUI.instance.save_chillMode == 1)
        {
            return;
        }

        statBonusMaxEnergy = Mathf.Clamp(statBonusMaxEnergy + _bonusEnergy, 0, statTotalEnergy / 2f);

        statBonusEnergy = statBonusMaxEnergy;
        barBonusEnergy.gameObject.SetActive(true);
        barBonusEnergy.SetValue(statBonusEnergy / statBonusMaxEnergy);
        barBonusEnergy.GetComponent<RectTransform>().anchoredPosition = new Vector2(barOfEnergy.GetComponent<RectTransform>().anchoredPosition.x + statTotalEnergy, barOfEnergy.GetComponent<RectTransform>().anchoredPosition.y);
        barBonusEnergy.GetComponent<RectTransform>().sizeDelta = new Vector2(statBonusMaxEnergy * 2f, 20f);
    }

    /// <summary>
    /// Adds its argument, so Update passes a negative amount to drain. Once the bonus reaches 0 the
    /// bar hides, and Update then drains statMaxStamina instead.
    /// </summary>
    public void RemoveStat_BonusEnergy(float _bonusEnergy)
    {
        if (PauseUI.instance.save_chillMode == 1)
        {
            return;
        }

        statBonusEnergy = Mathf.Clamp(statBonusEnergy + _bonusEnergy, 0, statBonusMaxEnergy);
        barBonusEnergy.SetValue(statBonusEnergy / statBonusMaxEnergy);
        if (statBonusEnergy <= 0)
        {
            barBonusEnergy.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Health stays within 0..statMaxHealth. Nothing in this class reacts when it reaches 0.
    /// </summary>
    public void AddStat_Health(float _health)
    {
        statCurrHealth = Mathf.Clamp(statCurrHealth + _health, 0, statMaxHealth);
        barHealth.SetValue(statCurrHealth / statMaxHealth);
    }

    /// <summary>
    /// Sets stamina and its ceiling to 50 and clears the bonus energy. This method redraws no bars.
    /// </summary>
    public void ResetStaminaFromDeath()
    {
        statMaxStamina = 50;
        statCurrStamina = 50;
        statBonusMaxEnergy = 0;
        statBonusEnergy = 0;

        doDeath = true;
        targetEye = 0f;
    }

    /// <summary>
    /// Spawns quantityOrbs pooled orbs at _pos, one every _delay seconds, each worth
    /// _quantityCreditsPerOrb. The defaults give 5 orbs over 0.5 s.
    /// </summary>
    public void SpawnCreditOrbs(Vector3 _pos, int _quantityCreditsPerOrb, int quantityOrbs = 5, float _delay = 0.1f)
    {
        StartCoroutine(SpawnCreditOrbsDelay(_pos, _quantityCreditsPerOrb, quantityOrbs, _delay));
    }

    IEnumerator SpawnCreditOrbsDelay(Vector3 _pos, int _quantityCreditsPerOrb, int quantityOrbs, float _delay)
    {
        int count = 0;
        while (count < quantityOrbs)
        {
            AudioManager2.instance.PlaySound("Prop_BundleOrbSpawn");
            instance.SpawnCreditOrbPrefab(_pos, _quantityCreditsPerOrb);
            yield return new WaitForSeconds(_delay);
            count++;
        }
        // Each burst restarts a 2 s timer. CancelInvoke means overlapping bursts push the pitch
        // reset back instead of queuing several resets.
        CancelInvoke("ResetPointSoundPitch");
        Invoke("ResetPointSoundPitch", 2f);
    }

    void ResetPointSoundPitch()
    {
        AudioManager2.instance.ResetSound_Pitch("AddPoint");
    }

    /// <summary>
    /// Takes an orb from the pool named creditOrbPrefab, which must carry CreditOrb, and passes it
    /// this transform and _quantity.
    /// </summary>
    public GameObject SpawnCreditOrbPrefab(Vector3 _pos, int _quantity = 1)
    {
        GameObject go = ObjectPooler.Instance.GetFromPool("creditOrbPrefab", _pos, Quaternion.identity);

        CreditOrb orbScript = go.GetComponent<CreditOrb>();
        orbScript.SetupOrb(transform, _quantity);
        return go;
    }

    /// <summary>
    /// Shows a floating number at _pos + _offset unless the save setting save_creditsNumber is -1.
    /// </summary>
    public void spawnCreditsText(Vector3 _pos, Vector3 _offset, int _credits)
    {
        if (PauseUI.instance.save_creditsNumber == -1)
        {
            return;
        }
        CanvasDamage t = Instantiate(canvasDamage, _pos + _offset, Quaternion.identity);
        t.UpdateDamageText(_credits);
    }

    /// <summary>
    /// True while a spell moves the player or a teleport is travelling. The 0.5 s wind-up before
    /// StartTeleport counts as not teleporting.
    /// </summary>
    public bool IsPlayerTeleportingOrMoving()
    {
        if (playerState_IsMovingBySpell)
        {
            return true;
        }

        if (teleporting)
        {
            return true;
        }

        return false;
    }

    public Transform effectRadiusTrans;
    /// <summary>
    /// The target scale is a diameter of 2 × _range. If the scale differs, it snaps to zero and
    /// tweens up over 0.5 s after cancelling earlier tweens. A call during a running tween sees a
    /// different scale and restarts from zero.
    /// </summary>
    public void ToggleEffectRadius_On(float _range)
    {
        Vector3 scaleTarget = new Vector3(_range, _range, _range) * 2;
        if (effectRadiusTrans.localScale != scaleTarget)
        {
            effectRadiusTrans.transform.localScale = Vector3.zero;
            LeanTween.cancel(effectRadiusTrans.gameObject);
            LeanTween.scale(effectRadiusTrans.gameObject, scaleTarget, 0.5f).setEase(LeanTweenType.easeInOutExpo);
            AudioManager2.instance.PlaySound("Item_ToggleBuildRadius_On");
        }
    }

    /// <summary>
    /// Shrinks the indicator to zero over 0.5 s unless it is already zero. Cancelling first stops a
    /// running grow tween from competing with the shrink.
    /// </summary>
    public void ToggleEffectRadius_Off()
    {
        if (effectRadiusTrans.localScale != Vector3.zero)
        {
            LeanTween.cancel(effectRadiusTrans.gameObject);
            LeanTween.scale(effectRadiusTrans.gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutExpo);
            AudioManager2.instance.PlaySound("Item_ToggleBuildRadius_Off");
        }
    }

    /// <summary>
    /// Hiding the bars also sets stamina and its ceiling to 100 and clears the healthy state.
    /// </summary>
    public void ToggleHungerSleepBarsState(bool _state)
    {
        sleepBarGO.SetActive(_state);
        hungerBarGO.SetActive(_state);

        if (_state == false)
        {
            statMaxStamina = 100f;
            statCurrStamina = 100f;
            healthyStateDecreaseMult = 1f;
            healthyStateIncreaseMult = 1f;
            healthyStateBG.SetActive(false);
        }
    }
}
