/*
 * Drives a pathfinding enemy that spawns on a random room tile, wanders slowly, and after a long
 * random cooldown charges the player once it has line of sight. Start places it and schedules
 * RandomPos and UpdatePath, OnPathComplete stores each path, FixedUpdate pushes the rigidbody
 * along the waypoints, and Update runs the per-state checks. A grab at close range opens a
 * dialogue and holds the player in place. TakeHug or DontTakeHug then releases the player,
 * restarts the cooldown and sends the enemy wandering again.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAI_Pink : MonoBehaviour
{
    /// <summary>
    /// Move wanders at a third of full speed, Attack chases at full speed, and Hugging and
    /// CameraShootFreeze do not move.
    /// </summary>
    public enum State { Move, Attack, Hugging, CameraShootFreeze }

    public Transform target;
    public Vector3 targetPos;
    public float speed = 100f;
    public float nextWaypointDistance = 1f;
    public Transform modelTrans;
    public GameObject modelRender;
    public Transform lookAtTarget;
    public Animator anim;
    public LayerMask hitLayers;
    public LayerMask playerLayer;
    public PlaySoundFromArray sfx_SawPlayer;
    public AudioSource sfx_HugPlayer;
    public AudioSource sfx_HugPlayer1;
    public AudioSource sfx_Captured;
    public PlaySoundFromArray playSoundFromArray;
    public AudioSource sfx_attakModeFootSteps;
    public DialogueInfo dialogueInfo;

    Path path;
    int currentWaypoint;
    bool reachedEndOfPath = false;
    Seeker seeker;
    Rigidbody rb;

    public State state;

    Vector3 originalPlace;
    /// <summary>
    /// Set to 3 on entering Attack from Move; it is the number of seconds the view may stay blocked
    /// before the chase ends.
    /// </summary>
    float timeToStopAttacking;
    float _timeToStopAttacking;
    /// <summary>
    /// Seconds before it may detect or grab the player; the starting value is a whole number from
    /// 180 to 299.
    /// </summary>
    float _cooldownAttack;
    float visionRangeToAttackPlayer;
    void Start()
    {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody>();

        // Attack mode chases this Transform's live position.
        target = PlayerHealth.instance.transform;
        modelRender.SetActive(false);

        visionRangeToAttackPlayer = 30 + 10 * DungeonEvolver.instance.GetPerk_Int(10);

        targetPos = PickupOneRandomPos();
        // Spawns on the first random tile, so that tile is also its first destination.
        transform.position = targetPos;
        _cooldownAttack = Random.Range(180, 300);

        // Unlike a delayed start, both repeating calls begin at once.
        InvokeRepeating("RandomPos", 0f, 10f);
        InvokeRepeating("UpdatePath", 0f, 0.5f);
    }

    void RandomPos()
    {
        if (Vector3.Distance(transform.position, targetPos) < 2f)
        {
            targetPos = PickupOneRandomPos();
        }
    }

    void UpdatePath()
    {
        if (targetPos == Vector3.zero)
        {
            return;
        }

        if (seeker.IsDone())
        {
            seeker.StartPath(rb.position, targetPos, OnPathComplete);
        }
    }

    void OnPathComplete(Path p)
    {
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
            case State.Move:
                {
                    Mode_Move();
                    break;
                }
            case State.Attack:
                {
                    Mode_Attack();
                    break;
                }
            case State.Hugging:
                {
                    Mode_Hugging();
                    break;
                }
            case State.CameraShootFreeze:
                {
                    break;
                }
        }
    }
    void Mode_Move()
    {
        _cooldownAttack -= Time.deltaTime;
        if (_cooldownAttack <= 0)
        {
            {
                // Once the cooldown has run out, the player must be the first hit on layer 9
                // within 50 units for the chase to start.
                if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, 50f, hitLayers))
                {
                    if (hit.collider.gameObject.layer == 9)
                    {
                        // The spotting sound plays only when the player is at least 10 units away.
                        if (Vector3.Distance(transform.position, PlayerHealth.instance.transform.position) >= 10f)
                        {
                            sfx_SawPlayer.DoSound();
                        }
                        ChangeToAttackMode();
                    }
                }
            }
        }
    }
    void Mode_Attack()
    {
        // Updated every frame, so the 0.5-second UpdatePath ticks keep re-routing toward the
        // player.
        targetPos = target.position;
        //Primeiro lugar da prioridade > Player
        if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit, 50f, hitLayers))
        {
            //Se tem algo a frente!
            if (hit.collider.gameObject.layer != 9)
            {
                // The countdown runs only while something else is hit first; any clear frame, or a
                // ray that hits nothing, resets it to the full 3 s.
                _timeToStopAttacking -= Time.deltaTime;
                if(_timeToStopAttacking <= 0f)
                {
                    ToggleState(State.Move);
                    rb.Sleep();
                    targetPos = PickupOneRandomPos();
                    UpdatePath();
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

        if (_cooldownAttack <= 0)
        {
            // The grab needs the cooldown at or below zero and the player within 1.5 units on
            // playerLayer; 9999 blocks another grab until TakeHug or DontTakeHug resets the
            // cooldown.
            if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out RaycastHit hit2, 1.5f, playerLayer))
            {
                _cooldownAttack = 9999f;
                modelRender.SetActive(true);

                RotateTowardsTarget((PlayerHealth.instance.transform.position - transform.position).normalized);

                // Turns the player's view to this enemy, opens the dialogue and marks the player
                // as busy until a hug choice is made.
                PlayerMovement.instance.SetTargetView(lookAtTarget);

                anim.Play("Grab_1");

                PlayerInteract.instance.SetCameraZoom(.5f, 10f);

                DialogueManager.instance.SetupDialogue(dialogueInfo);
                PlayerMovement.instance.inActivity = true;

                rb.Sleep();
                // In Hugging, FixedUpdate returns early, so the enemy stays where it grabbed.
                ToggleState(State.Hugging);

                sfx_HugPlayer.Play();
                sfx_HugPlayer1.Play();
                PlayerMental.instance.AddSoundIntensity(transform.position, 30);

            }
        }
    }
    void Mode_Hugging()
    {

    }

    private void FixedUpdate()
    {
        float _speedThisMode = 0;
        switch (state)
        {
            case State.Move:
                {
                    // For example, speed 100 pushes with 33 per second while wandering.
                    _speedThisMode = speed * 0.33f;
                    break;
                }
            case State.Attack:
                {
                    _speedThisMode = speed;
                    break;
                }
            case State.Hugging:
                {
                    _speedThisMode = 0f;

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

        if (currentWaypoint >= path.vectorPath.Count)
        {
            // It stays at the path's end until the next path replaces this one.
            reachedEndOfPath = true;
            return;
        }

        Vector3 dir = (path.vectorPath[currentWaypoint] - rb.position).normalized;
        // The force is scaled by frame time, so the speed field is a force per second.
        Vector3 force = dir * _speedThisMode * Time.deltaTime;

        if (dir != Vector3.zero)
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
    /// <summary>
    /// Only sets the animation speed; movement changes come from FixedUpdate reading state.
    /// </summary>
    public void ToggleState(State _newState)
    {
        state = _newState;
        switch (state)
        {
            case State.Move:
                {
                    //Vai andar o deserto
                    anim.SetFloat("RunMult", 1f);

                    break;
                }
            case State.Attack:
                {
                    anim.SetFloat("RunMult", 5f);
                    break;
                }
            case State.Hugging:
                {
                    anim.SetFloat("RunMult", 1f);
                    break;
                }
            case State.CameraShootFreeze:
                {
                    //Grab no ar
                    anim.SetFloat("RunMult", 0f);
                    break;
                }
        }
    }
    private Vector3 PickupOneRandomPos()
    {
        List<RoomGenerator> rooms = DungeonGenerator.instance.roomsSpawned;
        Vector3 pos = Vector3.zero;

        if (rooms.Count >= 1)
        {
            // Fisher–Yates shuffle in place on the dungeon's shared room list; afterwards rooms[0]
            // is a random room.
            for (int i = 0; i < rooms.Count; i++)
            {
                RoomGenerator temp = rooms[i];
                int randomIndex = Random.Range(i, rooms.Count);
                rooms[i] = rooms[randomIndex];
                rooms[randomIndex] = temp;
            }

            pos = rooms[0].groundTilesList[Random.Range(0, rooms[0].groundTilesList.Count)].transform.position;
        }

        // Lifts the point 0.5 above the tile; with no rooms the result is (0, 0.5, 0).
        pos += new Vector3(0, 0.5f, 0); ;

        return pos;
    }
    void RotateTowardsTarget(Vector3 _dir)
    {
        Quaternion lookRot = Quaternion.LookRotation(_dir);
        Quaternion rot = Quaternion.Euler(modelTrans.rotation.eulerAngles.x, lookRot.eulerAngles.y, modelTrans.rotation.eulerAngles.z);
        modelTrans.rotation = rot;
    }

    public void ChangeToAttackMode()
    {
        // Only a wandering enemy switches to Attack; in any state, the model still flashes.
        if (state == State.Move)
        {
            timeToStopAttacking = 3f;
            RotateTowardsTarget((PlayerHealth.instance.transform.position - transform.position).normalized);
            rb.Sleep();
            ToggleState(State.Attack);
        }
        modelRender.SetActive(true);
        // Cancelling the pending hide first means repeated calls keep the model visible for 0.25 s
        // after the last one.
        CancelInvoke("DisableSpriteGroup");
        Invoke("DisableSpriteGroup", 0.25f);
    }

    public void CapturedByCamera()
    {
        // A wandering enemy only faces the player and stops; any other state freezes for 2 s and
        // then switches to Attack.
        if (state == State.Move)
        {
            RotateTowardsTarget((PlayerHealth.instance.transform.position - transform.position).normalized);
            rb.Sleep();
        }
        else
        {
            ToggleState(State.CameraShootFreeze);
            Invoke("CameraFreezeResetToNormal", 2f);

            if(Random.value <= .05f)
            {
                AudioManager2.instance.PlaySound("sfx_Captured");
            }
        }
        modelRender.SetActive(true);
        // Unlike ChangeToAttackMode, earlier pending hides are not cancelled.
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
        // Attack steps shake the camera more as it gets closer, for example (10 − 4) × 0.05 = 0.3
        // at 4 units; Hugging and CameraShootFreeze make no step sound.
        if (state == State.Attack)
        {
            playSoundFromArray.DoSound();
            float _dist = Vector3.Distance(transform.position, PlayerHealth.instance.transform.position);

            if (_dist <= 10f)
            {
                CameraShake.instance.Add((10 - _dist) * .05f, .3f, .2f, CameraShakeTarget.Position, CameraShakeAmplitudeCurve.FadeInOut25);
                CameraShake.instance.Add((10 - _dist) * .05f, .3f, .2f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
            }
        }
        else if (state == State.Move)
        {
            //Perks
            if (DungeonEvolver.instance.GetPerk_Bool(14))
            {
                return;
            }

            playSoundFromArray.DoSound();
        }
    }

    public void TakeHug()
    {
        // Restarts the 180-to-299-second wait before the next detection or grab.
        _cooldownAttack = Random.Range(180, 300);
        rb.Sleep();
        PlayerMovement.instance.inActivity = false;
        Cursor.visible = false;
        // Hides and locks the cursor again and restores the camera zoom.
        Cursor.lockState = CursorLockMode.Locked;
        PlayerInteract.instance.SetCameraZoom(1f, 2f);

        modelRender.SetActive(false);

        ToggleState(State.Move);
        rb.Sleep();
        targetPos = PickupOneRandomPos();
        UpdatePath();

        anim.Play("Walk");

        sfx_HugPlayer.Stop();
    }
    public void DontTakeHug()
    {
        // Refusing costs 2 money; with less than 2 nothing happens and the grab continues.
        if (PlayerHealth.instance.money >= 2f)
        {
            PlayerMovement.instance.inActivity = false;
            _cooldownAttack = Random.Range(180, 300);
            PlayerHealth.instance.AddMoney(-2);
            DialogueManager.instance.DisableDialogue();
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
            PlayerInteract.instance.SetCameraZoom(1f, 2f);

            modelRender.SetActive(false);

            ToggleState(State.Move);
            rb.Sleep();
            targetPos = PickupOneRandomPos();
            UpdatePath();

            anim.Play("Walk");

            sfx_HugPlayer.Stop();
        }
    }
}
