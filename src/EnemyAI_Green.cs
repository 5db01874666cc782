/*
 * Runs a hidden enemy that waits at a random ground tile in Stop until MoveTowardsPlayer shows it
 * and switches it to Move toward the player. The player staring at it while it is stopped makes it
 * Retreat to its spawn at four times speed; at the end of that path it jumps to a new tile and
 * hides again. Update drives Stop and Move, and FixedUpdate handles all movement along the Seeker
 * path. Alert distance and stare tolerance scale with the dungeon level.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class EnemyAI_Green : MonoBehaviour
{
    /// <summary>
    /// Stop freezes the animation and movement, Move chases, and Retreat returns to originalPlace.
    /// </summary>
    public enum State { Stop, Move, Retreat }

    public float speed = 100f;
    public float nextWaypointDistance = 1f;
    public Transform target;
    public Vector3 targetPos;
    public Transform modelTrans;
    public GameObject modelRender;
    public Transform lookAtTarget;
    public Animator anim;

    public LayerMask playerLayer;
    public PlaySoundFromArray playSoundFromArray;
    public AudioSource sfx_attakModeFootSteps;
    public AudioSource sfx_NearPlayer;

    Path path;
    int currentWaypoint = 0;
    bool reachedEndOfPath = false;

    PlayerLookEnemy playerLookEnemy;
    Seeker seeker;
    Rigidbody rb;

    public State state = State.Stop;

    /// <summary>
    /// Spawn tile that Retreat paths back to; it is re-rolled each time a retreat finishes.
    /// </summary>
    Vector3 originalPlace;

    float _cooldownAttack;
    /// <summary>
    /// Guards the near-player sound so it plays once per approach; Mode_Stop clears it on retreat.
    /// </summary>
    bool oneTimeCrack = false;


    float randomDistToAlert;
    float randomTimeToGoAway;


    void Start()
    {
        playerLookEnemy = GetComponent<PlayerLookEnemy>();
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody>();

        modelRender.SetActive(false);

        RandomDistToAlert();
        RandomTimeToGoAway();

        originalPlace = PickupOneRandomPos();
        transform.position = originalPlace;

        target = PlayerHealth.instance.transform;

        InvokeRepeating("RandomPos", 0f, 10f);
        InvokeRepeating("UpdatePath", 0f, 0.5f);
    }

    void RandomDistToAlert()
    {
        // Gets smaller with level: a roll of 7 at level 3 gives 4, and at level 6 gives 1, which
        // is clamped up to 2.
        randomDistToAlert = Random.Range(5f, 9f);
        randomDistToAlert -= DungeonGenerator.instance.currLevel;
        randomDistToAlert = Mathf.Clamp(randomDistToAlert, 2f, 9f);
    }

    void RandomTimeToGoAway()
    {
        // Grows with level: a roll of 0.2 at level 4 gives 0.4, capped at 0.5 seconds of stare.
        randomTimeToGoAway = Random.Range(0f, 0.5f);
        randomTimeToGoAway += 0.05f * DungeonGenerator.instance.currLevel;
        randomTimeToGoAway = Mathf.Clamp(randomTimeToGoAway, 0f, 0.5f);
    }

    void RandomPos()
    {
        // While chasing, the player position from the Move toggle is kept until the enemy comes
        // within 2 units of it.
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
            case State.Stop:
                Mode_Stop();
                break;
            case State.Move:
                Mode_Attack();
                break;
        }
    }

    void Mode_Stop()
    {
        // Retreats only if the model is visible and the player's view timer has reached the rolled
        // tolerance; the timer is then zeroed so the next stare starts fresh.
        if (playerLookEnemy.currSeeTimerView >= randomTimeToGoAway && modelRender.activeInHierarchy)
        {
            ToggleState(State.Retreat);
            playerLookEnemy.currSeeTimerView = 0f;
            oneTimeCrack = false;
        }
    }

    void Mode_Attack()
    {
        // Retreat is not handled here; Update only drives Stop and Move.
        if (!oneTimeCrack)
        {
            // Near-player sound plays once per approach; the threshold is rerolled for the next
            // one. While perk 12 is active the approach is silent; the attack check below still runs.
            if (!DungeonEvolver.instance.GetPerk_Bool(12) && Vector3.Distance(transform.position, target.position) <= randomDistToAlert)
            {
                oneTimeCrack = true;
                sfx_NearPlayer.Play();
                RandomDistToAlert();
            }
        }

        _cooldownAttack -= Time.deltaTime;
        if (_cooldownAttack <= 0)
        {
            RaycastHit hit;
            // The attack ray reaches only 0.5 units, so contact with playerLayer is needed.
            bool hasHit = Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out hit, 0.5f, playerLayer);

            if (hasHit)
            {
                // 999 s blocks any repeat attack after the jump scare.
                _cooldownAttack = 999f;

                RotateTowardsTarget((PlayerHealth.instance.transform.position - transform.position).normalized);
                anim.Play("Attack_1");
                rb.Sleep();
                PlayerInteract.instance.SetCameraZoom(1, 20);
                PlayerMental.instance.CantCloseEyes_Force(10);
                JumpScareManager.instance.PlayJumpScare("JumpScare_Her_Attack_2", "JumpScare_Her_Attack_1", "", 0f, 0f);
                CameraShake.instance.Add(.1f, .5f, 1f, CameraShakeTarget.Rotation, CameraShakeAmplitudeCurve.FadeInOut25);
            }
        }
    }

    private void FixedUpdate()
    {
        float actSpeed = 0;
        switch (state)
        {
            case State.Stop:
                return;
            case State.Move:
                actSpeed = speed;
                break;
            case State.Retreat:
                // Retreat moves at four times speed, for example 400 at the default 100.
                actSpeed = speed * 4;
                break;
        }

        if (path == null)
        {
            return;
        }

        if (currentWaypoint >= path.vectorPath.Count)
        {
            // Finishing a retreat relocates the enemy to a new tile, hides its model and resets
            // the view state before it stops.
            if (state == State.Retreat)
            {
                ToggleState(State.Stop);
                originalPlace = PickupOneRandomPos();
                transform.position = originalPlace;

                playerLookEnemy.ToggleStateView(false);
                modelRender.SetActive(false);
            }

            reachedEndOfPath = true;
            return;
        }
        else
        {
            reachedEndOfPath = false;
        }

        Vector3 dir = ((Vector3)path.vectorPath[currentWaypoint] - rb.position).normalized;
        Vector3 force = dir * actSpeed * Time.deltaTime;

        // LookRotation needs a non-zero vector; dir is zero when the body sits exactly on the
        // waypoint.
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

    public void ToggleState(State _newState)
    {
        state = _newState;
        switch (state)
        {
            case State.Stop:
                anim.speed = 0;
                break;
            case State.Move:
                anim.speed = 1;
                // Takes a snapshot of the player's position; it is not refreshed while moving.
                targetPos = target.position;
                break;
            case State.Retreat:
                anim.speed = 1;
                targetPos = originalPlace;
                break;
        }
    }

    public void MoveTowardsPlayer()
    {
        ToggleState(State.Move);
        modelRender.SetActive(true);
    }

    public void Stops()
    {
        ToggleState(State.Stop);
        rb.Sleep();
    }

    public void Hide()
    {
        ToggleState(State.Stop);
        rb.Sleep();
        gameObject.SetActive(false);
    }

    Vector3 PickupOneRandomPos()
    {
        List<RoomGenerator> rooms = DungeonGenerator.instance.roomsSpawned;
        Vector3 position = Vector3.zero;

        // With no rooms, the result is (0, 0.5, 0), which UpdatePath's zero check does not catch.
        if (rooms.Count >= 1)
        {
            for (int i = 0; i < rooms.Count; i++)
            {
                RoomGenerator temp = rooms[i];
                int randomIndex = Random.Range(i, rooms.Count);
                rooms[i] = rooms[randomIndex];
                rooms[randomIndex] = temp;
            }
            position = rooms[0].groundTilesList[Random.Range(0, rooms[0].groundTilesList.Count)].transform.position;
        }

        // Lifts the point half a unit above the tile.
        return position + new Vector3(0, 0.5f, 0);
    }

    void RotateTowardsTarget(Vector3 _dir)
    {
        Quaternion targetRotation = Quaternion.LookRotation(_dir);
        // Only yaw follows the direction; the model keeps its own pitch and roll.
        Quaternion finalRotation = Quaternion.Euler(modelTrans.rotation.eulerAngles.x, targetRotation.eulerAngles.y, modelTrans.rotation.eulerAngles.z);

        modelTrans.rotation = finalRotation;
    }

    public void DoFootstepSound()
    {
    }
}
