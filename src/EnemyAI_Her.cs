/*
 * Drives a pathfinding chaser that wanders between random room tiles and reacts to sounds, doors,
 * detector screams and camera shots. Start picks a first destination and schedules RandomPos and
 * UpdatePath. OnPathComplete stores each finished path, FixedUpdate pushes the rigidbody along its
 * waypoints with a force set by the current state, and Update runs that state's detection and
 * attack checks. Within this class, state changes only through ToggleState. Rage builds up through
 * AddRage, and each full 10 points raises rageLevel, which UpdateRageLevelAI turns into a speed
 * multiplier, a footstep interval and an animation speed.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAI_Her : MonoBehaviour
{
    /// <summary>
    /// Update and FixedUpdate both switch on this value; TakingSculpture and CameraShootFreeze do
    /// nothing per frame in Update.
    /// </summary>
    public enum State { Normal, Attack, BaitingLight, TakingSculpture, CameraShootFreeze }

    public Transform target;
    public Vector3 targetPos;
    /// <summary>
    /// In Normal, the push force is speed times speedRage; Attack uses attackMovSpeed with no rage
    /// multiplier.
    /// </summary>
    public float speed = 100f;
    public float speedRage = 1f;
    public float attackMovSpeed = 500f;
    /// <summary>
    /// When the body is closer than this to the current waypoint, FixedUpdate moves on to the next
    /// one.
    /// </summary>
    public float nextWaypointDistance = 3f;
    public Transform modelTrans;
    public GameObject modelRender;
    public Transform lookAtTarget;
    public Animator anim;

    Path path;
    /// <summary>
    /// Index into path.vectorPath, set back to 0 each time a new path is accepted.
    /// </summary>
    int currentWaypoint;
    bool reachedEndOfPath = false;
    Seeker seeker;
    Rigidbody rb;

    [Header("STATS")]
    public float rage;
    /// <summary>
    /// Starts at the dungeon level minus one, floored at 0, and AddRage caps it at 3 + currLevel;
    /// UpdateRageLevelAI only has settings for 0 to 5.
    /// </summary>
    public int rageLevel;
    [Header("DAMAGE PLAYER")]
    public int damage = 1;
    public float rangeAttack = 1f;
    public float cooldownAttack = .5f;
    /// <summary>
    /// Shared by Mode_Idle and Mode_Attack; setting it to 999 keeps the melee raycast from running
    /// again for 999 seconds.
    /// </summary>
    float _cooldownAttack;
    public LayerMask hitLayers;
    public LayerMask playerLayer;

    Enemy_HearSound hearSound;
    Enemy_Modifiers enemyModifiers;

    public float timerInitialSeek = 10f;
    /// <summary>
    /// Counts down in Mode_Idle; until it reaches zero, or a door has been opened, she does not
    /// watch the player.
    /// </summary>
    float _timerInitialSeek;
    float timeToLoseTarget;
    public float timeToFootstep = .5f;
    float _timeToFootstep;
    /// <summary>
    /// Starts at 0, so the first near-player ambience check runs as soon as watching begins.
    /// </summary>
    float timer_sfx_nearPlayer;

    [Header("LIGHT MODE")]
    public Light light_Bait;
    float _timerLightBaitCooldown;
    float _performance_LightBait;
    /// <summary>
    /// Counts down only in BaitingLight; at zero or below the state returns to Normal.
    /// </summary>
    float _timerLightBaitWaitToNormal;

    [Header("AUDIOS")]
    public PlaySoundFromArray playSoundFromArray;
    public AudioSource sfx_attakModeFootSteps;
    public PlaySoundFromArray PS_ScreamAttackMode;
    public AmbienceSound AS_Cry;

    public State state;
    // Start is called before the first frame update
    void Start()
    {
        hearSound = GetComponent<Enemy_HearSound>();
        enemyModifiers = GetComponent<Enemy_Modifiers>();
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody>();

        modelRender.SetActive(false);
        // For example, currLevel 1 gives rage 0 and currLevel 4 gives rage 3.
        rageLevel = DungeonGenerator.instance.currLevel - 1;

        if (rageLevel < 0)
        {
            rageLevel = 0;
        }
        // Applies that level's speed, footstep interval and animation speed before she first
        // moves.
        UpdateRageLevelAI();
        _timerInitialSeek = timerInitialSeek;

        // The first destination is set now, but both repeating calls wait timerInitialSeek
        // seconds, so no path is requested before then.
        targetPos = PickupOneRandomPos();
        InvokeRepeating("RandomPos", timerInitialSeek, 10f);
        InvokeRepeating("UpdatePath", timerInitialSeek, 0.5f);
    }

    void RandomPos()
    {
        // The destination is replaced only once she is within 2 units of it, so a long walk is not
        // cut short by the 10-second tick.
        if(Vector3.Distance(transform.position, targetPos) < 2f)
        {
            targetPos = PickupOneRandomPos();
        }
    }

    void UpdatePath()
    {
   
        // A zero vector means no destination, so no path search is started.
        if(targetPos == Vector3.zero)
        {
            return;
        }

        // Skips the request while a search is still running; the next 0.5-second tick tries again.
        if (seeker.IsDone())
        {
            seeker.StartPath(rb.position, targetPos, OnPathComplete);
        }
    }

    void OnPathComplete(Path p)
    {
        // A failed search keeps the previous path and waypoint index.
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }

    private void Update()
    {
        switch (state)
        {
            case State.Normal:
                {
                    Mode_Idle();
                    break;
                }
            case State.Attack:
                {
                    Mode_Attack();
                    break;
                }
            case State.BaitingLight:
                {
                    Mode_BaitingWithLight();
                    break;
                }
            case State.TakingSculpture:
                {
                    break;
                }
            case State.CameraShootFreeze:
                {
                    break;
                }
        }
    }

    void Mode_Attack()
    {
        _cooldownAttack -= Time.deltaTime;

        if (_cooldownAttack <= 0)
        {
            // The melee hit needs the cooldown at or below zero and the player within rangeAttack
            // along a ray masked to playerLayer.
            if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, rangeAttack, playerLayer))
            {
                _cooldownAttack = 999f;

                //Vai para Attack
                RotateTowardsTarget((PlayerHealth.instance.transform.position - transform.position).normalized);
                anim.Play("Attack_1");
                // Stops the body in place while the attack animation and jump scare play.
                rb.Sleep();

                PlayerInteract.instance.SetCameraZoom(1f, 20f);
                PlayerMental.instance.CantCloseEyes_Force(10f);
                JumpScareManager.instance.PlayJumpScare("JumpScare_Her_Attack_1", "JumpScare_Her_Attack_1", "", 0f, 0f);

                CameraShake.instance.Add(.1f, .5f, 1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
            }
        }
    }
    void Mode_Idle()
    {
        // The timer runs every frame, but a step sound plays only while moving at 0.5 units per
        // second or faster; at rage 2 that is one step every 0.85 s.
        _timeToFootstep -= Time.deltaTime;
        if (rb.velocity.magnitude >= .5f)
        {
            if (_timeToFootstep <= 0f)
            {
                _timeToFootstep = timeToFootstep;
                playSoundFromArray.DoSound();
            }
        }

        _timerInitialSeek -= Time.deltaTime;
        {
            //Fica de olho no jogador
            if (_timerInitialSeek <= 0f || DungeonGenerator.instance.currOpenedDoors >= 1)
            {
                //sons no ambient :?
                timer_sfx_nearPlayer -= Time.deltaTime;
                // Ambience plays only when a 25-unit ray on playerLayer reaches the player, then
                // re-arms for a whole number of seconds from 180 to 599, because the int overload
                // of Random.Range excludes the upper bound.
                if(timer_sfx_nearPlayer <= 0f)
                {
                    if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, 25f, playerLayer))
                    {
                        timer_sfx_nearPlayer = Random.Range(180, 600);
                        AmbientSoundsManager.instance.PlayAudio(1, 1f);
                    }
                }
                

                //Attack
                if (rageLevel >= 3)
                {
                    // From rage 3, if the first thing hit within 6 units on hitLayers is on layer
                    // 9, she switches to Attack.
                    if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, 6f, hitLayers))
                    {
                        if (hit.collider.gameObject.layer == 9)
                        {
                            ToggleState(State.Attack);
                        }
                    }
                }

                _cooldownAttack -= Time.deltaTime;

                if (_cooldownAttack <= 0)
                {
                    if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit2, rangeAttack, playerLayer))
                    {
                        // The 25-second wait applies to the "GOT YOU" branch; the full attack
                        // branch below overrides it with 999.
                        _cooldownAttack = 25f;

                        bool inspectName = false;
                        // At rage 4 or above, or when the player has 1 health left, only the
                        // captioned jump scare plays and she keeps wandering.
                        if (rageLevel >= 4 || PlayerHealth.instance.currHealth == 1)
                        {
                            inspectName = true;
                        }

                        if (inspectName)
                        {
                            JumpScareManager.instance.PlayJumpScare("JumpScare_Her_Attack_1", "JumpScare_Her_Attack_1", "GOT YOU", .5f, .5f);
                        }
                        else
                        {
                            //Vai para Attack
                            _cooldownAttack = 999f;
                            RotateTowardsTarget((PlayerHealth.instance.transform.position - transform.position).normalized);
                            anim.Play("Attack_1");
                            rb.Sleep();

                            PlayerInteract.instance.SetCameraZoom(1f, 20f);
                            PlayerMental.instance.CantCloseEyes_Force(10f);
                            JumpScareManager.instance.PlayJumpScare("JumpScare_Her_Attack_1", "JumpScare_Her_Attack_1", "", 0f, 0f);

                            CameraShake.instance.Add(.1f, .5f, 1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
                        }
                    }
                }
            }
        }
    }
    
    void Mode_BaitingWithLight()
    {
        _timerLightBaitWaitToNormal -= Time.deltaTime;

        if(_timerLightBaitWaitToNormal <= 0)
        {
            // The line-of-sight check below still runs in the same frame, so she can go straight
            // from here to Attack.
            ToggleState(State.Normal);
        }

        // While baiting, any clear view within 20 units whose first hit is on layer 9 triggers the
        // bait scream and the chase.
        if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, 20f, hitLayers))
        {
            if (hit.collider.gameObject.layer == 9)
            {
                AudioManager2.instance.PlaySound("JumpScare_LightBait");
                ToggleState(State.Attack);
            }
        }
    }

    private void FixedUpdate()
    {
        // Stays 0 for TakingSculpture, which follows the path with zero force; BaitingLight and
        // CameraShootFreeze return before any force, so drag alone slows the body.
        float _speedThisMode = 0;
        switch (state)
        {
            case State.Normal:
                {
                    _speedThisMode = speed * speedRage;
                    break;
                }
            case State.Attack:
                {
                    _speedThisMode = attackMovSpeed;
                    break;
                }
            case State.BaitingLight:
                {
                    return;
                }
            case State.CameraShootFreeze:
                {
                    _speedThisMode = 0f;
                    return;
                }
        }


        if (path == null)
            return;

        // Running out of waypoints puts her back in Normal, which ends an Attack once its path is
        // used up.
        if (currentWaypoint >= path.vectorPath.Count)
        {
            ToggleState(State.Normal);
            reachedEndOfPath = true;
            return;
        }
        else
        {
            reachedEndOfPath = false;
        }

        Vector3 dir = (path.vectorPath[currentWaypoint] - rb.position).normalized;
        // Scales by frame time; for example, speed 100 with speedRage 2 and a 0.02 s step pushes
        // with a force of 4.
        Vector3 force = dir * _speedThisMode * Time.deltaTime;

        // The direction is zero when she stands exactly on the waypoint, and LookRotation needs a
        // non-zero vector.
        if(dir != Vector3.zero)
        {
            RotateTowardsTarget(dir);
        }

        rb.AddForce(force);

        float distance = Vector3.Distance(rb.position, path.vectorPath[currentWaypoint]);
        if (distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }
    }

    private Vector3 PickupOneRandomPos()
    {
        List<RoomGenerator> rooms = DungeonGenerator.instance.roomsSpawned;
        Vector3 pos = Vector3.zero;

        if (rooms.Count >= 1)
        {
            // Fisher–Yates shuffle done in place on the dungeon's own roomsSpawned list, so any
            // other reader of that list sees the new order.
            for (int i = 0; i < rooms.Count; i++)
            {
                RoomGenerator temp = rooms[i];
                int randomIndex = Random.Range(i, rooms.Count);
                rooms[i] = rooms[randomIndex];
                rooms[randomIndex] = temp;
            }

            // After the shuffle, rooms[0] is a random room, and a random ground tile in it is
            // chosen.
            pos = rooms[0].groundTilesList[Random.Range(0, rooms[0].groundTilesList.Count)].transform.position;
        }

        // Lifts the point 0.5 above the tile; with no rooms the result is (0, 0.5, 0).
        pos += new Vector3(0, 0.5f, 0); ;

        return pos;
    }

    /// <summary>
    /// Reacts only when no Transform target is set, sending her to the heard sound's position.
    /// </summary>
    public void GoToSoundPos()
    {
        if(target == null)
        {
            // Draws the previous destination, since targetPos is replaced on the next line.
            Debug.DrawRay(targetPos, Vector2.up * 10f, Color.red, 15f);
            targetPos = hearSound.soundPos;
            // Asks for a path at once instead of waiting for the next 0.5-second tick, if the
            // seeker is idle.
            UpdatePath();

            //Chegando perto vai pra attack mode
            if (rageLevel >= 4)
            {
                ChangeToAttackMode();
            }
        }
    }
    /// <summary>
    /// Same as GoToSoundPos, but a door position triggers Attack from rage 3 instead of 4.
    /// </summary>
    public void GoToDoorPos(Vector3 _doorPos)
    {
        if (target == null)
        {
            targetPos = _doorPos;
            Debug.DrawRay(targetPos, Vector2.up * 10f, Color.green, 15f);

            UpdatePath();

            //Chegando perto vai pra attack mode
            if (rageLevel >= 3)
            {
                ChangeToAttackMode();
            }
        }
    }
    public void ScreamFromDetector()
    {
        // Five points is half a level, so two detector screams raise rageLevel by one.
        AddRage(5f);

        //Level 2 de rage
        if (rageLevel >= 2)
        {
            ChangeToAttackMode();
        }
    }
    void ChangeToAttackMode()
    {
        ToggleState(State.Attack);
        // Gives a 2% chance of the attack scream on each switch.
        if (Random.value >= 0.98f)
        {
            PS_ScreamAttackMode.DoSound();
        }
    }

    /// <summary>
    /// Sets state and then its physics and audio; BaitingLight only turns the light on and leaves
    /// drag as it was.
    /// </summary>
    public void ToggleState(State _newState)
    {
        state = _newState;
        switch (state)
        {
            case State.Normal:
                {
                    AS_Cry.ChangeAudioVolume(1f, 1f);

                    rb.drag = 1f;
                    rb.angularDrag = 1f;

                    light_Bait.enabled = false;
                    break;
                }
            case State.Attack:
                {
                    AS_Cry.ChangeAudioVolume(0f, 1f);

                    rb.drag = 2.5f;
                    rb.angularDrag = 2.5f;

                    light_Bait.enabled = false;

                    // RunMult stays at 4 until UpdateRageLevelAI sets it again, because Normal
                    // does not reset it.
                    anim.SetFloat("RunMult", 4f);
                    break;
                }
            case State.BaitingLight:
                {
                    light_Bait.enabled = true;

                    break;
                }
            case State.TakingSculpture:
                {
                    break;
                }
            case State.CameraShootFreeze:
                {
                    break;
                }
        }
    }

    public void AddRage(float _rage)
    {
        // Overflow is dropped: rage 8 plus 5 makes 13, which resets to 0 and adds one level, so
        // one call raises the level by at most one.
        rage += _rage;
        if (rage >= 10f)
        {
            rage = 0f;
            rageLevel++;
            // With currLevel 2, the level is capped at 5.
            rageLevel = Mathf.Clamp(rageLevel, 0, 3 + DungeonGenerator.instance.currLevel);
            UpdateRageLevelAI();
        }
    }

    void UpdateRageLevelAI()
    {
        // Any level above 5 leaves the previous settings in place.
        if (rageLevel == 0)
        {
            speedRage = 1;
            timeToFootstep = 1f;
            anim.SetFloat("RunMult", 1f);
        }
        else if (rageLevel == 1)
        {
            speedRage = 1.5f;
            timeToFootstep = 0.92f;
            anim.SetFloat("RunMult", 1.5f);
        }
        else if (rageLevel == 2)
        {
            speedRage = 2;
            timeToFootstep = 0.85f;
            anim.SetFloat("RunMult", 2f);
        }
        else if (rageLevel == 3)
        {
            speedRage = 2.5f;
            timeToFootstep = 0.77f;
            anim.SetFloat("RunMult", 2.5f);
        }
        else if (rageLevel == 4)
        {
            speedRage = 3;
            timeToFootstep = 0.7f;
            anim.SetFloat("RunMult", 3f);
        }
        else if (rageLevel == 5)
        {
            speedRage = 3;
            timeToFootstep = 0.7f;

            //No rage 5 ela grita forte...
            AS_Cry.ChangeAudioVolume(0f, 2f);

            // The cry is stopped after 0.5 s, and the "NOW I CAN SEE YOU" message follows 3 to 5 s
            // later.
            Invoke(nameof(DisableCry), .5f);
            Invoke(nameof(Delay_IcanSeeYou), Random.Range(3f, 5f));
            anim.SetFloat("RunMult", 3f);
        }
    }

    void Delay_IcanSeeYou()
    {
        ShowMonsterDialogue.instance.ShowMonsterText("NOW I CAN SEE YOU", Color.red, 1f, 2.5f);
        PlayerMental.instance.CantCloseEyes_Force(3f);
        AudioManager2.instance.PlaySound("JumpScare_Level5Scream");
    }

    void DisableCry()
    {
        AS_Cry.StopSound();
    }

    /// <summary>
    /// Shows the model briefly and adds 1 to 5 rage; the outcome depends on rageLevel and random
    /// rolls.
    /// </summary>
    public void CapturedByCamera()
    {
        if(rageLevel <= 4)
        {
            //Nas rage's baixo ela vai embora...
            if (Random.value <= 0.9f)
            {
                targetPos = PickupOneRandomPos();
                UpdatePath();
            }

            RotateTowardsTarget((PlayerHealth.instance.transform.position - transform.position).normalized);

            ToggleState(State.Normal);
            // The model is turned on at the end of this method, and these delayed calls hide it
            // and move her.
            Invoke("DisableSpriteGroup", 0.25f);

            Invoke("DelayTp", .25f);
        }
        else
        {
            //Level >= 5
            //apos muitos tiros em rage altas faz ela teleportar direto
            if (Random.value <= 0.1f)
            {
                targetPos = PickupOneRandomPos();
                UpdatePath();
                ToggleState(State.Normal);
                Invoke("DisableSpriteGroup", 0.25f);

                Invoke("DelayTp", .25f);
            }
            else
            {
                ToggleState(State.CameraShootFreeze);
                Invoke("CameraFreezeResetToNormal", 2f);

                Invoke("DisableSpriteGroup", 2f);
            }
        }

        if(Random.value <= .05f)
        {
            AudioManager2.instance.PlaySound("Player_CameraShot_Her");
        }

        // The float overload of Random.Range gives any value from 1 to 5.
        AddRage(Random.Range(1f, 5f));

        modelRender.SetActive(true);
    }
    void CameraFreezeResetToNormal()
    {
        ToggleState(State.Attack);
    }
    void DelayTp()
    {
        // Asks the dungeon generator for a random position using a distance argument of 35.
        transform.position = DungeonGenerator.instance.GetRandomPos_AwayPlayer(35f);
    }
    void DisableSpriteGroup()
    {
        modelRender.SetActive(false);
    }

    /// <summary>
    /// Changes only the model's yaw and keeps its current X and Z tilt.
    /// </summary>
    void RotateTowardsTarget(Vector3 _dir)
    {
        Quaternion lookRot = Quaternion.LookRotation(_dir);
        Quaternion rot = Quaternion.Euler(modelTrans.rotation.eulerAngles.x, lookRot.eulerAngles.y, modelTrans.rotation.eulerAngles.z);
        modelTrans.rotation = rot;
    }

    /// <summary>
    /// In Normal, step sounds are silenced when perk 13 is active; any other state plays attack
    /// steps with a camera shake.
    /// </summary>
    public void DoFootstepSound()
    {
        if (state == State.Normal)
        {
            //Perks
            if (DungeonEvolver.instance.GetPerk_Bool(13))
            {
                return;
            }

            playSoundFromArray.DoSound();
        }
        else
        {
            //Attack
            sfx_attakModeFootSteps.Play();
            float _dist = Vector3.Distance(transform.position, PlayerHealth.instance.transform.position);

            if (_dist <= 10f)
            {
                // The shake grows as she gets closer: at 4 units the strength is (10 − 4) × 0.05 =
                // 0.3, and beyond 10 units there is none.
                CameraShake.instance.Add((10 - _dist) * .05f, .3f, .2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                CameraShake.instance.Add((10 - _dist) * .05f, .3f, .2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
            }
        }
    }
}
