/*
 * Controls an enemy that stays hidden and wanders between random dungeon floor tiles on A* paths,
 * and that turns on the player when ChangeToAttackMode is called. That call raises rage, which
 * scales move speed and animation speed and lengthens the hunt. In Attack, the destination follows
 * the player every frame, so the half-second path requests chase them. A call during Attack
 * freezes the enemy for 2 seconds instead, and every call shows the model for 0.25 seconds. Attack
 * ends once the view of the player has been blocked for timeToStopAttacking seconds, and contact
 * within 0.5 triggers a single jump scare.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class EnemyAI_Yellow : MonoBehaviour
{
    public float speed = 100f;
    public float nextWaypointDistance = 1f;
    public Transform target;
    public Vector3 targetPos;

    Path path; int currentWaypoint;
    bool reachedEndOfPath;

    public Transform modelTrans;
    public GameObject modelRender;
    public Transform lookAtTarget;
    public Animator anim;

    PlayerLookEnemy playerLookEnemy;
    Seeker seeker;
    Rigidbody rb;

    public LayerMask hitLayers;
    public LayerMask playerLayer;

    /// <summary>
    /// Rises by one on each switch from Move to Attack and never drops; Attack speed is speed times
    /// rage.
    /// </summary>
    public int rage;

    public enum State { Move, Attack, CameraShootFreeze };
    public State state = State.Move;

    Vector3 originalPlace;

    public AudioSource sfx_CapturedWithCam;
    public PlaySoundFromArray playSoundFromArray;

    void Start()
    {
        playerLookEnemy = GetComponent<PlayerLookEnemy>();
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody>();
        target = PlayerHealth.instance.transform;

        modelRender.SetActive(false);
        // Starting give-up delay, taken from perk 9; ChangeToAttackMode later replaces it with 3
        // plus rage.
        timeToStopAttacking = 3 + DungeonEvolver.instance.GetPerk_Int(9);

        targetPos = PickupOneRandomPos();
        // Spawns right on its first destination, so the first paths start from there.
        transform.position = targetPos;

        InvokeRepeating("RandomPos", 0f, 10f);
        InvokeRepeating("UpdatePath", 0f, .5f);
    }

    void RandomPos()
    {
        // In Attack, Mode_Attack overwrites any new pick with the player's position on the next
        // frame.
        if (Vector3.Distance(transform.position, targetPos) >= 2f)
            return;

        targetPos = PickupOneRandomPos();
    }
    void UpdatePath()
    {
        // PickupOneRandomPos adds 0.5 to y, so even with no rooms it returns (0, 0.5, 0), and this
        // guard does not skip.
        if (targetPos == Vector3.zero) return;
        if(seeker.IsDone()) seeker.StartPath(rb.position, targetPos, OnPathComplete);
    }
    void OnPathComplete(Path p)
    {
        if (!p.error) { path = p; currentWaypoint = 0; }
    }

    void Update()
    {
        switch (state)
        {
            // Move has no per-frame logic, since movement for every state is in FixedUpdate;
            // CameraShootFreeze matches no case and does nothing here.
            case State.Move:
                Mode_Move();
            break;

            case State.Attack:
                Mode_Attack();
            break;
        }
        
    }

    void Mode_Move()
    {

    }

    float timeToStopAttacking, _timeToStopAttacking;

    void Mode_Attack()
    {
        targetPos = target.transform.position;

        AmbientSoundsManager.instance.ChangeAudio(2, 0.7f, 1.5f);

        if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, 15f, hitLayers)) //Raycast para ver se esta 'FrenteAFrente' o Player e o Enemy
        {
            // Only an obstacle hit first counts as lost sight; a clear ray to the player, or no
            // hit within 15, refills the countdown. At rage 2, for example, the view must stay
            // blocked for 5 seconds.
            if (hit.collider.gameObject.layer != 9)
            {
                _timeToStopAttacking -= Time.deltaTime; //CountTimer to watcher forget the player
                if (_timeToStopAttacking <= 0)
                {
                    ToggleState(State.Move);
                    rb.Sleep();
                    targetPos = PickupOneRandomPos();
                    UpdatePath();

                    AmbientSoundsManager.instance.ChangeAudio(2, 0, 1f);
                }
            }
            else
            {
                _timeToStopAttacking = timeToStopAttacking;
            }
        }
        else
        {
            _timeToStopAttacking = timeToStopAttacking;
        }

        _cooldownAttack -= Time.deltaTime;
        // _cooldownAttack starts at 0, so the first contact attacks at once; setting it to 999
        // then blocks another attack for 999 seconds.
        if (_cooldownAttack <= 0)
        {
            // The ray is only 0.5 long, so this fires only at near-touching range.
            if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit2, 0.5f, playerLayer)) //Raycast para ver se esta 'FrenteAFrente' o Player e o Enemy
            {
                _cooldownAttack = 999;
                RotateTowardsTarget((PlayerHealth.instance.transform.position - transform.position).normalized);

                anim.Play("Attack_1");
                rb.Sleep();

                PlayerInteract.instance.SetCameraZoom(1, 20);
                PlayerMental.instance.CantCloseEyes_Force(10);
                JumpScareManager.instance.PlayJumpScare("JumpScare_Her_Attack_1", "JumpScare_Her_Attack_1", "", 0, 0);
                CameraShake.instance.Add(0.1f, 0.5f, 1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);

                AmbientSoundsManager.instance.ChangeAudio(2, 0, 2f);
            }
        }
    } //Caso veja o player


    void FixedUpdate()
    {
        float speedMove = 0;
        switch (state)
        {
            case State.Move:
                speedMove = speed;
                break;
            case State.Attack:
                // rage is at least 1 here because ChangeToAttackMode raises it before switching;
                // speed 100, rage 3 and a 0.02 fixed step give a force of 6 per tick.
                speedMove = speed * rage;
                break;
            case State.CameraShootFreeze:
                speedMove = 0;
                // Returning skips path following, so no force or rotation is applied while frozen.
                return;
        }


        if (path == null) return; //CASO NÃO TENHA PATH

        if (currentWaypoint >= path.vectorPath.Count)
        {
            reachedEndOfPath = true;
            return;
        }

        Vector3 _dir = (path.vectorPath[currentWaypoint] - rb.position).normalized;
        Vector3 _speed = _dir * speedMove * Time.deltaTime;

        // LookRotation needs a non-zero direction, which is zero when the body sits exactly on the
        // waypoint.
        if (_dir != Vector3.zero)
            RotateTowardsTarget(_dir);

        rb.AddForce(_speed);

        float distance = Vector3.Distance(rb.position, path.vectorPath[currentWaypoint]);
        if (distance < nextWaypointDistance) currentWaypoint++; //UPDATE WAYPOINT/POINTTARGET
    }

    public void ToggleState(State _newState)
    {
        state = _newState;

        // Only Move resets RunMult; the Attack value is set from rage in ChangeToAttackMode.
        switch (state)
        {
            case State.Move:
                anim.SetFloat("RunMult", 1.5f);
                break;
        }
    }

    Vector3 PickupOneRandomPos()
    {
        List<RoomGenerator> _spawnedRooms = DungeonGenerator.instance.roomsSpawned;
        Vector3 _vector = new Vector3 (0,0,0);

        if (_spawnedRooms.Count >= 1)
        {
            // Shuffles the generator's room list in place, as the rat does; the room that lands
            // first needs at least one ground tile.
            for (int i = 0; i < _spawnedRooms.Count; i++)
            {
                RoomGenerator obj1 = _spawnedRooms[i];
                int rnd = Random.Range(i, _spawnedRooms.Count);
                _spawnedRooms[i] = _spawnedRooms[rnd];
                _spawnedRooms[rnd] = obj1;
            }

            _vector = _spawnedRooms[0].groundTilesList[Random.Range(0, _spawnedRooms[0].groundTilesList.Count)].transform.position;
        }

        // With no rooms, the zero vector is returned, lifted by 0.5 like any tile position.
        return _vector + new Vector3(0, 0.5f, 0);
    }

    void RotateTowardsTarget(Vector3 _dir)
    {
        Quaternion _lookRot = Quaternion.LookRotation(_dir);

        // Keeps the model's current pitch and roll and replaces only its yaw.
        Quaternion _modelRot = Quaternion.Euler(modelTrans.rotation.eulerAngles.x, _lookRot.eulerAngles.y, modelTrans.rotation.eulerAngles.z);
        modelTrans.rotation = _modelRot;
    }

    public void ChangeToAttackMode()
    {
        // Calls while frozen match neither branch and only show the model briefly.
        if (state == State.Move)
        {
            rage++;
            // Overrides the perk-based start value; the first call gives rage 1 and a 4-second
            // give-up delay.
            timeToStopAttacking = 3 + rage;
            anim.SetFloat("RunMult", rage);

            ShowMonsterDialogue.instance.ShowMonsterText("HIDE", Color.red, 1, 1.5f);
            PlayerMental.instance.CantCloseEyes_Force(3);
            AudioManager2.instance.PlaySound("JumpScare_Level5Scream");

            RotateTowardsTarget((PlayerHealth.instance.transform.position - transform.position).normalized);
            rb.Sleep();

            ToggleState(State.Attack);

            sfx_CapturedWithCam.Play();

        }
        else if (state == State.Attack)
        {
            ToggleState(State.CameraShootFreeze);
            // Returns to Attack after 2 seconds, whatever happens in the meantime.
            Invoke("CameraFreezeResetToNormal", 2f);

            // Random.value lies in [0, 1], so this is about a 5% chance.
            if(Random.value <= 0.05f)
                AudioManager2.instance.PlaySound("sfx_Captured");
        }

        modelRender.SetActive(true);
        // Cancelling first makes repeated calls restart the 0.25-second window instead of hiding
        // the model early.
        CancelInvoke("DisableSpriteGroup");
        Invoke("DisableSpriteGroup", 0.25f);
    }

    void CameraFreezeResetToNormal()
    {
        ToggleState(State.Attack);
    }

    void DisableSpriteGroup()
    {
        modelRender.SetActive(false);
    }

    public void DoFootstepSound()
    {
        if (state == State.Move)
        {
            // In Move, perk 15 silences footsteps entirely.
            if (DungeonEvolver.instance.GetPerk_Bool(15)) //Stealth
                return;

            playSoundFromArray.DoSound();
        }
        else
        {
            // Attack and CameraShootFreeze both use these footsteps; the shake shrinks linearly
            // from 0.5 at distance 0 to 0 at 10, for example 0.3 at distance 4.
            sfx_attakModeFootSteps.Play();

            float _distance = Vector3.Distance(transform.position, PlayerHealth.instance.transform.position);

            if(_distance <= 10)
            {
                CameraShake.instance.Add((10 - _distance) * 0.05f, 0.3f, 0.2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                CameraShake.instance.Add((10 - _distance) * 0.05f, 0.3f, 0.2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
            }
        }
    }

    /// <summary>
    /// Seconds until contact can trigger an attack; only Mode_Attack counts it down.
    /// </summary>
    float _cooldownAttack;
    public AudioSource sfx_attakModeFootSteps;
}
