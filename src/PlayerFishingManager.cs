/*
 * Lets the player cast a bait object, simulates and draws the line to it, and runs a circular
 * reel-in minigame that pays out fish and treasure loot. Shoot spawns the bait on a spring joint,
 * consumes a held bait item and applies its bonuses. While a bait exists, FixedUpdate solves a
 * Verlet rope between a smoothed anchor and the bait, and Update draws it. Once
 * StartFishingMinigame has rolled a round from the biome and the rod stored by SetupFishingRod,
 * Update moves the bar, tension and catch progress each frame. A full fish bar calls CatchFish,
 * which also pays any treasure caught earlier in the round, and DestroyBait ends the round and
 * clears the bait state that Shoot and the minigame share.
 */
using MyPooler;
using TelviVel.FirstPersonController;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerFishingManager : MonoBehaviour
{
    /// <summary>
    /// Single shared instance, assigned in Awake; if several components exist, the last one to wake
    /// wins.
    /// </summary>
    public static PlayerFishingManager instance;

    /// <summary>
    /// Per-rod tiers, indexed by the integer passed to Setup_Pool and GetFisherRodInfo_Pool.
    /// </summary>
    public FishingRodPool[] fishingRodPools;

    public FishingRodBait fishingRodBaitPrefab;
    /// <summary>
    /// Rod data set by SetupFishingRod and cleared by ResetFishingRod; StartFishingMinigame and the
    /// loot methods read its stats, so it must be set before a round starts.
    /// </summary>
    public ItemInfo itemInfo;

    //rope
    public float force = 100f;
    /// <summary>
    /// Point masses of the line, filled with segmentLength entries in Start; index 0 is pinned to
    /// the anchor and the last entry to the bait.
    /// </summary>
    public List<RopeSegment> ropeSegments = new List<RopeSegment>();
    /// <summary>
    /// Rest length between neighbouring points; 35 points make 34 gaps, so the full line rests at
    /// 34 × 0.25 = 8.5 units.
    /// </summary>
    public float ropeSegLen = 0.25f;
    public int segmentLength = 35;
    public float lineWidth = 0.1f;
    public LineRenderer lineRenderer;

    /// <summary>
    /// Rod tip where the bait spawns; originalPos is a smoothed copy of its position, eased in
    /// Update and used as the rope's pinned start.
    /// </summary>
    public Transform originalTrans;
    private Vector3 originalPos;
    /// <summary>
    /// Looping sounds swapped in Update by the sign of speed and stopped by DestroyBait.
    /// </summary>
    public AudioSource sfx_fishingRodMoveFast;
    public AudioSource sfx_fishingRodMoveSlow;

    /// <summary>
    /// The field below is a cooldown in seconds, counted down in Update; Shoot only casts or reels
    /// in once it reaches zero.
    /// </summary>
    [Space]
    public float timeToRetractBait;
    /// <summary>
    /// The live bait object; non-null means a cast is out, which gates rope simulation, drawing and
    /// the reel-in branch of Shoot.
    /// </summary>
    public FishingRodBait fishingRodBait;

    //canvas fishing minigame
    [Header("Fishing")]
    public Transform fishingCanvasGroup;
    /// <summary>
    /// Pointer of the player's bar, rotated each frame to currBarProgress plus 90 degrees.
    /// </summary>
    public RectTransform currProgress;
    public UnityEngine.UI.Image currBarImage;
    public Gradient colorGradient;
    /// <summary>
    /// Per-round rate factor for tension, rolled in StartFishingMinigame.
    /// </summary>
    private float tensionMult = 1;
    public RectTransform circle;
    /// <summary>
    /// Marker orbit radius as a fraction of circle's width.
    /// </summary>
    public float circleRadius = 0.36f;
    [Space]
    private float currBarProgress;
    /// <summary>
    /// Line strain kept in [0, 1]; reaching 1 ends the round by destroying the bait.
    /// </summary>
    public float currTension;
    /// <summary>
    /// forcePull and acceleration are both overwritten from the rod's stats at the start of each
    /// round.
    /// </summary>
    public float forcePull = 35;
    public float acceleration = 1;

    /// <summary>
    /// Gives a per-frame step in degrees for fishPos, sampled over a ten-second cycle; picked at
    /// random from the biome each round.
    /// </summary>
    public AnimationCurve fishAnimationCurve;

    /// <summary>
    /// Catch bar gain per second while the bar covers each marker; set from the rod.
    /// </summary>
    private float catchSpeed_Fish = 1;
    private float catchSpeed_Treasure = 1;

    /// <summary>
    /// Signed bar velocity clamped to ±maxSpeed; it falls while the button is held and rises
    /// otherwise.
    /// </summary>
    private float speed;
    private float maxSpeed;

    /// <summary>
    /// Half the bar's arc in degrees; a marker counts as covered within this many degrees of the
    /// bar's angle.
    /// </summary>
    private float rangeBarSize;

    /// <summary>
    /// Inspector range for extra item draws; StartFishingMinigame overwrites both vectors from the
    /// rod.
    /// </summary>
    [MinMaxSlider(1, 10f)]
    public Vector2 fishingRod_minMaxItems_Fish;
    [MinMaxSlider(1, 10f)]
    public Vector2 fishingRod_minMaxItems_Treasure;

    /// <summary>
    /// baitInfo is the bait consumed by the current cast and is cleared by DestroyBait; _baitInfo
    /// keeps a copy, so the treasure coroutine, which runs after the bait is gone, can still apply
    /// the credits bonus.
    /// </summary>
    ItemInfo baitInfo;
    ItemInfo _baitInfo;

    /// <summary>
    /// Bait-based factor on tensionMult, reset to 1 each round.
    /// </summary>
    float extraTensionMult = 1;

    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Builds the rope points and hides the line and canvas until a cast. originalPos has not been
    /// assigned yet, so every point starts at the zero vector; the constraints drag them into place
    /// once a bait exists.
    /// </summary>
    private void Start()
    {
        Vector3 ropeEndPoint = startingPos();

        for (int i = 0; i < segmentLength; i++)
        {
            ropeSegments.Add(new RopeSegment(startingPos()));
            ropeEndPoint.y -= ropeSegLen;
        }

        lineRenderer.gameObject.SetActive(false);
        fishingCanvasGroup.gameObject.SetActive(false);
    }
    private void Update()
    {
        // The cooldown may dip slightly below zero, which Shoot treats the same as zero.
        if (timeToRetractBait > 0)
            timeToRetractBait -= Time.deltaTime;

        if (fishingRodBait != null)
        {
            // Eases the anchor toward the rod tip at rate 20 per second, so the rope start trails
            // quick motion instead of snapping.
            originalPos = Vector3.Lerp(originalPos, originalTrans.position, Time.deltaTime * 20);


            DrawRope();

            // A bait floating in water is dropped when the player moves sideways while it is 10 or
            // more units away.
            if (fishingRodBait.isInWater && FirstPersonController.instance.movement.x != 0)
            {
                if (Vector3.Distance(transform.position, fishingRodBait.transform.position) >= 10)
                    DestroyBait();
            }
        }

        // Everything below is the minigame and runs only while its canvas is shown.
        if (!fishingCanvasGroup.gameObject.activeSelf)
            return;

        // Holding the button drives the bar backward and drains 0.15 stamina per second. Holding
        // also sets timeToStartGame to 1, so acceleration is at full strength on release.
        if (CharacterInput.instance.GetKeyState_Pressed("Click"))
        {
            speed -= acceleration * Time.deltaTime;
            speed = Mathf.Clamp(speed, -maxSpeed, maxSpeed);

            currBarProgress += speed * forcePull * Time.deltaTime;

            currTension += Time.deltaTime * 0.05f * tensionMult;

            timeToStartGame = 1;

            PlayerGarden.instance.AddStat_Stamina(-Time.deltaTime * 0.15f);
        }
        else
        {
            // After release, forward acceleration scales with timeToStartGame, which is 0 at the
            // start of each round and grows to 1 over one second, giving a gentle start.
            timeToStartGame += Time.deltaTime;
            if (timeToStartGame > 1)
                timeToStartGame = 1;

            speed += acceleration * timeToStartGame * Time.deltaTime;
            speed = Mathf.Clamp(speed, -maxSpeed, maxSpeed);

            currBarProgress += speed * forcePull * Time.deltaTime;

            // Tension climbs every frame in both branches; only covering a marker below cancels
            // it. Example: tensionMult 0.9 gives 0.045 per second, so about 22 seconds uncovered
            // breaks the line.
            currTension += Time.deltaTime * 0.05f * tensionMult;
        }

        // Exactly one loop plays: the fast one while speed is negative, the slow one otherwise,
        // including at zero.
        if (speed < 0) //moving down
        {
            if (sfx_fishingRodMoveSlow.isPlaying)
                sfx_fishingRodMoveSlow.Stop();
            if (!sfx_fishingRodMoveFast.isPlaying)
                sfx_fishingRodMoveFast.Play();
        }
        else
        {
            if (!sfx_fishingRodMoveSlow.isPlaying)
                sfx_fishingRodMoveSlow.Play();
            if (sfx_fishingRodMoveFast.isPlaying)
                sfx_fishingRodMoveFast.Stop();
        }

        // currBarProgress is an unbounded angle in degrees; a fixed 90 degrees is added for the
        // pointer.
        float _angle2 = currBarProgress + 90;
        currProgress.rotation = Quaternion.Euler(currProgress.eulerAngles.x, currProgress.eulerAngles.y, _angle2);

        // Clamped after this frame's increase, so the gradient input stays in [0, 1]; covering
        // markers later in the frame can lower it again before the next clamp.
        currTension = Mathf.Clamp01(currTension);
        currBarImage.color = colorGradient.Evaluate(currTension / 1);

        if (currTension >= 1)
            DestroyBait();

        // Wraps the bar angle into [0, 360); C# % keeps the sign, so -30 stays -30 and then
        // becomes 330.
        float angleModulo = currBarProgress % 360;
        if (angleModulo < 0)
            angleModulo += 360;

        // Curve time advances 0.1 per second and wraps, so the fish pattern repeats every 10
        // seconds; the curve value is added per frame, not scaled by deltaTime.
        timeFishAnimation += Time.deltaTime * 0.1f;
        if (timeFishAnimation > 1) timeFishAnimation = 0;

        fishPos += fishAnimationCurve.Evaluate(timeFishAnimation);

        fishPos = Mathf.Repeat(fishPos, 360);

        //fish
        float lowerAngle = angleModulo - rangeBarSize;
        // The bar covers lowerAngle to upperAngle around angleModulo; either end may fall outside
        // [0, 360).
        float upperAngle = angleModulo + rangeBarSize;

        bool aimingAtFish = false;
        bool aimingAtTresure = false;

        if (fishTrans.gameObject.activeSelf)
        {
            // The bar straddles 360. Example: angleModulo 350 with rangeBarSize 20 gives 330 to
            // 370, so fishPos 340 (at least 330) and fishPos 5 (at most 370 wrapped to 10) both
            // count.
            if (upperAngle >= 360)
            {
                if (fishPos >= lowerAngle || fishPos <= Mathf.Repeat(upperAngle, 360) || (fishPos >= Mathf.Repeat(lowerAngle, 360) || fishPos <= upperAngle - 360))
                    aimingAtFish = true;
            }
            else
            {
                // A target counts when it lies inside [lowerAngle, upperAngle] inclusive, or, when
                // lowerAngle is below zero, at or above lowerAngle + 360.
                if ((fishPos >= lowerAngle && fishPos <= upperAngle) || fishPos >= lowerAngle + 360)
                    aimingAtFish = true;
            }

            if (aimingAtFish)
            {
                // Covering the fish cancels the per-frame tension rise, so tension holds steady;
                // covering fish and treasure together lowers it.
                currTension -= Time.deltaTime * 0.05f * tensionMult;

                // Progress toward the maxFishCatch rolled for this round; when uncovered it decays
                // 0.5 per second, floored at 0.
                currFishCatch += Time.deltaTime * catchSpeed_Fish;
                fishingRodBait.ToggleChatchingFish_On();

                // Reaching the target ends the round: loot is paid, then DestroyBait hides the
                // canvas.
                if (currFishCatch >= maxFishCatch)
                {
                    fishTrans.gameObject.SetActive(false);
                    AudioManager2.instance.PlaySound("Tool_FishingRod_CatchFish");

                    CatchFish();

                    DestroyBait();
                }
            }
            else
            {
                currFishCatch -= Time.deltaTime * 0.5f;
                if (currFishCatch < 0)
                    currFishCatch = 0;

                fishingRodBait.ToggleChatchingFish_Off();
            }
        }

        //tresure
        if (tresureTrans.gameObject.activeSelf)
        {
            // Same coverage test as for the fish, using tresurePos.
            if (upperAngle >= 360)
            {
                if (tresurePos >= lowerAngle || tresurePos <= Mathf.Repeat(upperAngle, 360) || (tresurePos >= Mathf.Repeat(lowerAngle, 360) || tresurePos <= upperAngle - 360))
                    aimingAtTresure = true;
            }
            else
            {
                if ((tresurePos >= lowerAngle && tresurePos <= upperAngle) || tresurePos >= lowerAngle + 360)
                    aimingAtTresure = true;
            }

            if (aimingAtTresure)
            {
                currTension -= Time.deltaTime * 0.05f * tensionMult;

                currTresureCatch += Time.deltaTime * catchSpeed_Treasure;
                // Treasure is only flagged here and paid out by CatchFish, so it is lost if the
                // line breaks first; hiding the marker stops this block from running again.
                if (currTresureCatch >= maxTresureCatch)
                {
                    tresureTrans.gameObject.SetActive(false);
                    AudioManager2.instance.PlaySound("Tool_FishingRod_CatchTresure");
                    ObjectPooler.Instance.GetFromPool("Particle_HitProp", fishingRodBait.transform.position, Quaternion.identity);

                    treasureCollected = true;
                }
            }
            else
            {
                currTresureCatch -= Time.deltaTime * 0.5f;
                if (currTresureCatch < 0)
                    currTresureCatch = 0;
            }
        }

        // Places the markers on a circle with radius = circle width × circleRadius. Example: 400 ×
        // 0.36 = 144, so fishPos 90 lands at (0, 144).
        float fishAngle_Rad = fishPos * Mathf.Deg2Rad;
        float radius = circle.rect.width * circleRadius;
        float x = Mathf.Cos(fishAngle_Rad) * radius;
        float y = Mathf.Sin(fishAngle_Rad) * radius;
        Vector2 fishAnchorPos = new Vector2(x, y);
        fishTrans.anchoredPosition = fishAnchorPos;

        float tresureAngle_Rad = tresurePos * Mathf.Deg2Rad;
        radius = circle.rect.width * circleRadius;
        x = Mathf.Cos(tresureAngle_Rad) * radius;
        y = Mathf.Sin(tresureAngle_Rad) * radius;
        fishAnchorPos = new Vector2(x, y);
        tresureTrans.anchoredPosition = fishAnchorPos;

        // Fill ratio of each catch bar.
        currBarFishImage.fillAmount = currFishCatch / maxFishCatch;
        currBartresureImage.fillAmount = currTresureCatch / maxTresureCatch;
    }

    /// <summary>
    /// Rope start point; returns the smoothed anchor.
    /// </summary>
    Vector3 startingPos() { return originalPos;}
    /// <summary>
    /// Rope physics runs at the fixed step, and only while a bait exists.
    /// </summary>
    void FixedUpdate()
    {
        if (fishingRodBait != null)
        {
            Simulate();
        }
    }
    /// <summary>
    /// Normalises each drop's score into a probability; scores 1 and 3 give 0.25 and 0.75. Writes
    /// prob on the shared objects on every call.
    /// </summary>
    void Setup(ItemDropGroup _pool)
    {
        float score = 0;
        for (int i = 0; i < _pool.itemPool.Length; i++)
        {
            score += _pool.itemPool[i].score;
        }

        for (int i = 0; i < _pool.itemPool.Length; i++)
        {
            _pool.itemPool[i].prob = _pool.itemPool[i].score / score;
        }
    }
    /// <summary>
    /// Weighted pick: subtracts each prob from a roll in [0, 1] until it reaches zero or below,
    /// then steps back to the entry that crossed. Example: probs 0.25 and 0.75 with roll 0.6 give
    /// 0.35, then -0.4, so index 1 is returned.
    /// </summary>
    ItemInfo GetItemInfo(ItemDropGroup _pool)
    {
        Setup(_pool);


        int i = 0;
        float rand = UnityEngine.Random.Range(0f, 1f);
        while (rand > 0)
        {
            rand -= _pool.itemPool[i].prob;
            i++;
        }

        i--;
        return _pool.itemPool[i].itemInfo;
    }
    /// <summary>
    /// Same normalisation as Setup, over a flat drop array.
    /// </summary>
    void Setup_Big(ItemDrop[] _pool)
    {
        float score = 0;
        for (int i = 0; i < _pool.Length; i++)
        {
            score += _pool[i].score;
        }

        for (int i = 0; i < _pool.Length; i++)
        {
            _pool[i].prob = _pool[i].score / score;
        }
    }
    /// <summary>
    /// Same weighted pick as GetItemInfo, over a flat array.
    /// </summary>
    ItemInfo GetItemInfo_Big(ItemDrop[] _pool)
    {
        Setup_Big(_pool);

        int i = 0;
        float rand = UnityEngine.Random.Range(0f, 1f);
        while (rand > 0)
        {
            rand -= _pool[i].prob;
            i++;
        }

        i--;
        return _pool[i].itemInfo;
    }
    /// <summary>
    /// Normalises group scores within the chosen rod tier's pools.
    /// </summary>
    void Setup_Pool(int _fishingRod)
    {
        float score = 0;
        for (int i = 0; i < fishingRodPools[_fishingRod].itemPools.Length; i++)
        {
            score += fishingRodPools[_fishingRod].itemPools[i].score;
        }

        for (int i = 0; i < fishingRodPools[_fishingRod].itemPools.Length; i++)
        {
            fishingRodPools[_fishingRod].itemPools[i].prob = fishingRodPools[_fishingRod].itemPools[i].score / score;
        }
    }
    /// <summary>
    /// Weighted pick of one group from the chosen rod tier, using the same subtract-and-step-back
    /// walk.
    /// </summary>
    ItemDropGroup GetFisherRodInfo_Pool(int _fishingRod)
    {
        Setup_Pool(_fishingRod);


        int i = 0;
        float rand = UnityEngine.Random.Range(0f, 1f);
        while (rand > 0)
        {
            rand -= fishingRodPools[_fishingRod].itemPools[i].prob;
            i++;
        }

        i--;
        return fishingRodPools[_fishingRod].itemPools[i];
    }

    /// <summary>
    /// Fish marker state; fishPos is an angle in degrees on the circle, and currFishCatch counts up
    /// to maxFishCatch.
    /// </summary>
    [Space]
    public RectTransform fishTrans;
    public UnityEngine.UI.Image currBarFishImage;
    private float timeFishAnimation;
    public float fishPos = 270;
    public float currFishCatch;
    public float maxFishCatch = 1;

    /// <summary>
    /// Treasure marker state, laid out like the fish fields.
    /// </summary>
    [Space]
    public RectTransform tresureTrans;
    public UnityEngine.UI.Image currBartresureImage;
    public float tresurePos = 180;
    public float currTresureCatch;
    public float maxTresureCatch = 1;

    /// <summary>
    /// extraTresureProb comes from bait ID 139; extraAddTresureProb grows by 0.04 each round rolled
    /// without treasure. DestroyBait resets both.
    /// </summary>
    float extraTresureProb, extraAddTresureProb;
    /// <summary>
    /// Rolls a new round and shows the canvas; fishingRodBait and itemInfo are both read, so both
    /// must be set.
    /// </summary>
    public void StartFishingMinigame()
    {
        AudioManager2.instance.PlaySound("Tool_FishingRod_StartMiniGame");
        ObjectPooler.Instance.GetFromPool("Particle_HitProp", fishingRodBait.transform.position, Quaternion.identity);


        treasureCollected = false;
        speed = 0;
        currTension = 0;
        extraTensionMult = 1;
        _baitInfo = baitInfo;
        if (_baitInfo != null)
        {
            // Bait IDs 193 and 60 slow tension growth to 0.6 and 0.8 of normal.
            if (_baitInfo.itemID == 193)
            {
                extraTensionMult = 0.6f;
            }
            else if (_baitInfo.itemID == 60)
            {
                extraTensionMult = 0.8f;
            }
        }

        // Example: a roll of 1.2 with bait 193 gives 0.72.
        tensionMult = UnityEngine.Random.Range(0.8f, 1.5f) * extraTensionMult;

        // Zero makes the first release accelerate gently; see Update.
        timeToStartGame = 0;

        // Integer overload: a whole degree in [20, 339], which the wrapping lines below leave
        // unchanged.
        fishPos = UnityEngine.Random.Range(20, 360 - 20);

        fishPos %= 360;
        if (fishPos < 0)
            fishPos += 360;

        fishPos = Mathf.Repeat(fishPos, 360);

        BiomeFishingInfo biomeFishingInfo;

        // Mine rooms supply their own fishing table; otherwise the current island's biome does.
        if (!MineManager.instance.inMine)
            biomeFishingInfo = IslandsManager.instance.currIsleParentGenerator.biomeInfo.biomeFishingInfo;
        else
            biomeFishingInfo = MineManager.instance.currRoomInWorld.mineRoomInfo.biomeFishingInfo;


        maxFishCatch = UnityEngine.Random.Range(biomeFishingInfo.minMaxFishing_MaxFishCatch.x, biomeFishingInfo.minMaxFishing_MaxFishCatch.y);
        fishTrans.gameObject.SetActive(true);

        fishAnimationCurve = biomeFishingInfo.fishAnimationCurves[UnityEngine.Random.Range(0, biomeFishingInfo.fishAnimationCurves.Length)];

        currFishCatch = 0;


        currTresureCatch = 0;

        // Base 15% treasure chance plus bonuses; for example, bait 139 alone makes it 0.30.
        if (Random.value < (0.15f + extraAddTresureProb + extraTresureProb))
        {
            // Treasure sits roughly opposite the fish, at 180 degrees plus an integer offset in
            // [-45, 44]. Example: fishPos 300 with offset 10 gives 490, which wraps to 130.
            tresurePos = fishPos + (180 + UnityEngine.Random.Range(-45, 45));
            tresurePos %= 360;
            if (tresurePos < 0)
                tresurePos += 360;

            tresurePos = Mathf.Repeat(tresurePos, 360);
            maxTresureCatch = UnityEngine.Random.Range(biomeFishingInfo.minMaxFishing_MaxTreasureCatch.x, biomeFishingInfo.minMaxFishing_MaxTreasureCatch.y);
            tresureTrans.gameObject.SetActive(true);
        }
        else
        {
            tresureTrans.gameObject.SetActive(false);
            extraAddTresureProb += 0.04f;
        }

        acceleration = itemInfo.fishingRod_acceleration;
        forcePull = itemInfo.fishingRod_forcePull;
        //maxSpeed
        maxSpeed = itemInfo.fishingRod_maxSpeed;

        //rangebar
        currBarImage.fillAmount = itemInfo.fishingRod_sizeBar;

        // Converts the fill fraction to half-arc degrees: sizeBar 0.2 fills 72 degrees, so
        // rangeBarSize is 36 and the image turns by -33.5 degrees.
        rangeBarSize = (360 * itemInfo.fishingRod_sizeBar) / 2;
        currBarImage.rectTransform.localRotation = Quaternion.Euler(0, 0, -rangeBarSize + 2.5f);

        //catchSpeed
        catchSpeed_Fish = itemInfo.fishingRod_catchSpeed_Fish;
        catchSpeed_Treasure = itemInfo.fishingRod_catchSpeed_Treasure;

        // Per-rod extra-draw ranges, read later by CatchFish and the treasure coroutine.
        fishingRod_minMaxItems_Fish = itemInfo.fishingRod_minMaxItems_Fish;
        fishingRod_minMaxItems_Treasure = itemInfo.fishingRod_minMaxItems_Treasure;

        // The canvas floats 1.5 units above the bait.
        fishingCanvasGroup.transform.position = fishingRodBait.transform.position + new Vector3(0, 1.5f, 0);

        fishingCanvasGroup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Release ramp factor in [0, 1]; see Update.
    /// </summary>
    float timeToStartGame;

    /// <summary>
    /// Pays the fish loot at the bait. It picks the day or night table (mines always use day),
    /// draws 1 plus a rounded roll of fishingRod_minMaxItems_Fish stacks, and credits each one.
    /// </summary>
    void CatchFish()
    {
        ObjectPooler.Instance.GetFromPool("Particle_HitProp", fishingRodBait.transform.position, Quaternion.identity);
        AudioManager2.instance.PlaySound("Tool_FishingRod_CatchFish");

        BiomeFishingInfo biomeFishingInfo;
        if (!MineManager.instance.inMine)
            biomeFishingInfo = IslandsManager.instance.currIsleParentGenerator.biomeInfo.biomeFishingInfo;
        else
            biomeFishingInfo = MineManager.instance.currRoomInWorld.mineRoomInfo.biomeFishingInfo;

        BiomeFishingInfo.ItemDrop[] itemDrops;
        if(DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Day || MineManager.instance.inMine)
            itemDrops = biomeFishingInfo.fishLootPool_Day;
        else
            itemDrops = biomeFishingInfo.fishLootPool_Night;

        bool doubleFish = false;
        // Upgrade 20 gives a 20% chance per catch to multiply every stack by GetUpgrade_Int(20).
        if (UpgradesData.instance.GetUpgrade_Bool(20))
        {
            doubleFish = Random.value < 0.2f;
        }

        

        // Example: range (1, 3) rounds to 1 to 3, giving 2 to 4 draws.
        int quantity = 1 + Mathf.RoundToInt(Random.Range(fishingRod_minMaxItems_Fish.x, fishingRod_minMaxItems_Fish.y));
        for (int i = 0; i < quantity; i++)
        {
            BiomeFishingInfo.ItemDrop itemDrop = biomeFishingInfo.GetItemFishLoot(itemDrops);
            ItemInfo[] itemInfos = itemDrop.itemsInfo;
            int bruh = Mathf.RoundToInt(Random.Range(itemDrop.minMaxQuantity.x, itemDrop.minMaxQuantity.y));

            if (doubleFish)
            {
                bruh *= UpgradesData.instance.GetUpgrade_Int(20);
            }

            int idx = UnityEngine.Random.Range(0, itemInfos.Length);
            ItemPrefab itemPrefab = ItemList.instance.SpawnItemPrefab(itemInfos[idx], fishingRodBait.transform.position + new Vector3(0, 0, 0), bruh).GetComponent<ItemPrefab>();
            itemPrefab.FirstContact(PlayerGarden.instance.transform);

            // Refreshes the copy that the treasure coroutine reads after baitInfo is cleared.
            _baitInfo = baitInfo;
            // Credits = item value × stack × rod efficiency × biome multiplier; bait ID 46 adds
            // 50%.
            float creditsBruh = itemInfos[idx].CalculateTotalCreditsValue() * bruh * itemInfo.efficiency * biomeFishingInfo.creditsWhenCatchMult;

            if (_baitInfo != null)
            {
                if (_baitInfo.itemID == 46)
                {
                    creditsBruh *= 1.5f;
                }
            }
            PlayerGarden.instance.AddCredits(Mathf.RoundToInt(creditsBruh));
            PlayerGarden.instance.spawnCreditsText(fishingRodBait.transform.position, new Vector3(0, 1, 0), (int)creditsBruh);
        }

        MusicManager.instance.AddVolume(10f);
        
        // A flagged treasure is paid out now, and the flag is cleared first so it pays only once.
        // The bait position is passed by value because DestroyBait removes the bait right after.
        if(treasureCollected)
        {
            treasureCollected = false;
            Invoke("CatchTresure", 0.5f);
            StartCoroutine(CatchTresure(fishingRodBait.transform.position));
        }
    }

    /// <summary>
    /// Waits 0.3 seconds, then draws treasure stacks like CatchFish, but from the treasure table
    /// and with the quantity kept fractional until spawning.
    /// </summary>
    IEnumerator CatchTresure(Vector3 _pos)
    {
        yield return new WaitForSeconds(0.3f);
        ObjectPooler.Instance.GetFromPool("Particle_HitProp", _pos, Quaternion.identity);
        AudioManager2.instance.PlaySound("Tool_FishingRod_OpenTresure");

        BiomeFishingInfo biomeFishingInfo;
        if (!MineManager.instance.inMine)
            biomeFishingInfo = IslandsManager.instance.currIsleParentGenerator.biomeInfo.biomeFishingInfo;
        else
            biomeFishingInfo = MineManager.instance.currRoomInWorld.mineRoomInfo.biomeFishingInfo;

        bool doubleFish = false;
        if (UpgradesData.instance.GetUpgrade_Bool(20))
        {
            doubleFish = Random.value < 0.2f;
        }
        int quantity = 1 + Mathf.RoundToInt(Random.Range(fishingRod_minMaxItems_Treasure.x, fishingRod_minMaxItems_Treasure.y));
        for (int i = 0; i < quantity; i++)
        {
            BiomeFishingInfo.ItemDrop itemDrop = biomeFishingInfo.GetItemFishLoot(biomeFishingInfo.fishLootPool_Tresure);
            ItemInfo[] itemInfos = itemDrop.itemsInfo;
            float bruh = UnityEngine.Random.Range(itemDrop.minMaxQuantity.x, itemDrop.minMaxQuantity.y);
            // Artifact 3 efficiency adds a proportion: 4 with efficiency 0.25 becomes 5.
            bruh += bruh * ArtifactsManager.instance.GetArtifactEfficiency(3);

            if (doubleFish)
            {
                bruh *= UpgradesData.instance.GetUpgrade_Int(20);
            }
            int idx = UnityEngine.Random.Range(0, itemInfos.Length);
            ItemPrefab itemPrefab = ItemList.instance.SpawnItemPrefab(itemInfos[idx], _pos, Mathf.RoundToInt(bruh)).GetComponent<ItemPrefab>();
            itemPrefab.FirstContact(PlayerGarden.instance.transform);

            // Credits use the unrounded quantity.
            float creditsBruh = itemInfos[idx].CalculateTotalCreditsValue() * bruh * itemInfo.efficiency * biomeFishingInfo.creditsWhenCatchMult;

            // _baitInfo still holds the cast's bait, even though DestroyBait has cleared baitInfo
            // by now.
            if (_baitInfo != null)
            {
                if (_baitInfo.itemID == 46)
                {
                    creditsBruh *= 1.5f;
                }
            }

            PlayerGarden.instance.AddCredits(Mathf.RoundToInt(creditsBruh));
            PlayerGarden.instance.spawnCreditsText(_pos, new Vector3(0, 2, 0), (int)creditsBruh);
        }
    }
    bool treasureCollected;

    /// <summary>
    /// Selects the rod and starts the cooldown at its timeToRightClick, so a cast cannot follow at
    /// once.
    /// </summary>
    public void SetupFishingRod(ItemInfo _itemInfo)
    {
        itemInfo = _itemInfo;
        timeToRetractBait = itemInfo.timeToRightClick;
    }

    /// <summary>
    /// Clears the rod and destroys any bait; does nothing when no rod is set.
    /// </summary>
    public void ResetFishingRod()
    {
        if (itemInfo == null)
            return;

        itemInfo = null;

        DestroyBait();
    }
    /// <summary>
    /// Ends a cast: hides the line and canvas, stops the loops, releases a hooked fish's caught
    /// flag, and resets the bait and treasure bonuses. Has no effect when no bait exists.
    /// </summary>
    public void DestroyBait()
    {
        if (fishingRodBait != null)
        {
            lineRenderer.gameObject.SetActive(false);
            AudioManager2.instance.PlaySound("Tool_FishingRod_Pickup");

            if (fishingRodBait.fishAI != null)
            {
                fishingRodBait.fishAI.caught = false;
            }
            Destroy(fishingRodBait.gameObject);
            sfx_fishingRodMoveFast.Stop();
            sfx_fishingRodMoveSlow.Stop();
            fishingCanvasGroup.gameObject.SetActive(false);

            baitInfo = null;

            extraAddTresureProb = 0;
            extraTresureProb = 0;
        }
    }

    //ROD
    public void Shoot()
    {
        // Casts when no bait is out and the cooldown has passed: it costs 3 stamina, hangs the
        // bait from this body on a spring joint and throws it forward with an impulse.
        if (fishingRodBait == null && timeToRetractBait <= 0)
        {
            PlayerGarden.instance.AddStat_Stamina(-3);
            fishingRodBait = Instantiate(fishingRodBaitPrefab, originalTrans.position, Quaternion.identity);
            fishingRodBait.GetComponent<SpringJoint>().connectedBody = GetComponent<Rigidbody>();
            fishingRodBait.rb.AddForce(transform.forward * force, ForceMode.Impulse);

            lineRenderer.gameObject.SetActive(true);
            AudioManager2.instance.PlaySound("Tool_FishingRod_Throw");

            // Restarts the cooldown, which also keeps the reel-in branch below from running in the
            // same call.
            timeToRetractBait = 0.5f;

            // Consumes one unit of the first held bait-type item in stock. IDs 188 and 228 shorten
            // the bait's wait by 20% and 50%, and ID 139 adds 0.15 treasure chance.
            for (int i = 0; i < ToolsManager.instance.extraItemsInHand.Count; i++)
            {
                if (ToolsManager.instance.extraItemsInHand[i].itemType == ItemInfo.ItemType.Bait)
                {
                    ItemInfo heldBait = ToolsManager.instance.extraItemsInHand[i];
                    if ((InventoryManager.instance.itemsInInv[heldBait.itemID]) >= 1)
                    {
                        baitInfo = heldBait;
                        InventoryManager.instance.RemoveItemFromInv(baitInfo, 1, false);

                        if (baitInfo.itemID == 188)
                        {
                            fishingRodBait.maxTimeToCatchFish -= fishingRodBait.maxTimeToCatchFish * 0.2f;
                        }

                        if (baitInfo.itemID == 139)
                        {
                            extraTresureProb = 0.15f;
                        }

                        if (baitInfo.itemID == 228)
                        {
                            fishingRodBait.maxTimeToCatchFish -= fishingRodBait.maxTimeToCatchFish * 0.5f;
                        }

                        fishingRodBait.sp.sprite = baitInfo.itemIcon;
                        break;
                    }
                }
            }
        }
        // Reels in without a round: a cast bait is removed once the cooldown has passed and the
        // minigame is not showing.
        if (fishingRodBait != null && timeToRetractBait <= 0 && !fishingCanvasGroup.gameObject.activeSelf)
        {
            lineRenderer.gameObject.SetActive(false);
            AudioManager2.instance.PlaySound("Tool_FishingRod_Pickup");
            Destroy(fishingRodBait.gameObject);
            timeToRetractBait = 0.5f;

            // As in DestroyBait, the bait went with the reeled-in hook, so the next cast starts
            // without its bonuses.
            baitInfo = null;
            extraTresureProb = 0;
        }
    }

    /// <summary>
    /// Verlet step: each free point keeps its last displacement as velocity and sinks by gravity ×
    /// fixedDeltaTime; point 0 is skipped because it is pinned.
    /// </summary>
    void Simulate()
    {
        //SIMULATION
        Vector3 forceGravity = new Vector3(0f, -1.5f, 0);

        for (int i = 1; i < segmentLength; i++)
        {
            // RopeSegment is a struct, so each point is copied out, changed and written back to
            // the list.
            RopeSegment firstSegment = ropeSegments[i];
            Vector3 velocity = firstSegment.posNow - firstSegment.posOld;
            firstSegment.posOld = firstSegment.posNow;
            firstSegment.posNow += velocity;
            firstSegment.posNow += forceGravity * Time.fixedDeltaTime;
            ropeSegments[i] = firstSegment;
        }

        //CONSTRAINTS
        for (int i = 0; i < 50; i++)
        {
            // 50 relaxation passes per step keep the line close to its rest length.
            ApplyConstraint();
        }
    }

    /// <summary>
    /// One relaxation pass re-pins both ends, then pulls or pushes each neighbour pair toward
    /// ropeSegLen. Pairs share the correction equally, except the first pair, where the pinned
    /// start stays put and the second point takes all of it.
    /// </summary>
    private void ApplyConstraint()
    {
        //Constrant to First Point 
        RopeSegment firstSegment = ropeSegments[0];
        firstSegment.posNow = startingPos();
        ropeSegments[0] = firstSegment;

        //Constrant to the bait (move the line)
        RopeSegment endSegment = ropeSegments[ropeSegments.Count - 1];
        endSegment.posNow = fishingRodBait.ropeHeadTrans.transform.position;
        ropeSegments[ropeSegments.Count - 1] = endSegment;


        for (int i = 0; i < segmentLength - 1; i++)
        {
            RopeSegment firstSeg = ropeSegments[i];
            RopeSegment secondSeg = ropeSegments[i + 1];

            // Example: points 0.35 apart give error 0.1, so an inner pair moves 0.05 each toward
            // one another.
            float distance = (firstSeg.posNow - secondSeg.posNow).magnitude;
            float error = Mathf.Abs(distance - ropeSegLen);
            Vector3 changeDir = Vector3.zero;

            if (distance > ropeSegLen)
            {
                changeDir = (firstSeg.posNow - secondSeg.posNow).normalized;
            }
            else if (distance < ropeSegLen)
            {
                changeDir = (secondSeg.posNow - firstSeg.posNow).normalized;
            }

            Vector3 changeAmount = changeDir * error;

            if (i != 0)
            {
                firstSeg.posNow -= changeAmount * 0.5f;
                ropeSegments[i] = firstSeg;
                secondSeg.posNow += changeAmount * 0.5f;
                ropeSegments[i + 1] = secondSeg;
            }
            else
            {
                secondSeg.posNow += changeAmount;
                ropeSegments[i + 1] = secondSeg;
            }
        }
    }

    /// <summary>
    /// Copies every point into the LineRenderer each frame.
    /// </summary>
    void DrawRope()
    {
        float lineWidth = this.lineWidth;
        lineRenderer.startWidth = lineWidth;
        lineRenderer.endWidth = lineWidth;

        Vector3[] ropePositions = new Vector3[segmentLength];
        for (int i = 0; i < segmentLength; i++)
        {
            ropePositions[i] = ropeSegments[i].posNow;
        }

        lineRenderer.positionCount = ropePositions.Length;
        lineRenderer.SetPositions(ropePositions);
    }

    /// <summary>
    /// Holds the position now and at the last step; both are equal at creation, so a new point has
    /// zero velocity.
    /// </summary>
    public struct RopeSegment
    {
        public Vector3 posNow;
        public Vector3 posOld;

        public RopeSegment(Vector3 pos)
        {
            posNow = pos;
            posOld = pos;
        }
    }

    #region Fishing Rod
    /// <summary>
    /// Weighted entry: prob is derived from score by the Setup methods and hidden from the
    /// inspector.
    /// </summary>
    [System.Serializable]
    public class ItemDrop
    {
        public ItemInfo itemInfo;
        [HideInInspector]
        public float prob;
        public float score = 1;
    }


    /// <summary>
    /// Named group of drops, itself weighted by score for the per-rod pick.
    /// </summary>
    [System.Serializable]
    public class ItemDropGroup
    {
        public ItemDrop[] itemPool;
        [HideInInspector]
        public float prob;
        public float score = 1;
        public string poolName = "Trash";
    }

    /// <summary>
    /// One rod tier's weighted groups plus a separate flat drop array.
    /// </summary>
    [System.Serializable]
    public class FishingRodPool
    {
        public string fishingRodTier;
        public ItemDropGroup[] itemPools;
        public ItemDrop[] fishBigPool;

    }
    #endregion
}
