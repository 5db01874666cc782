/*
 * Runs a clown enemy that wanders between random ground tiles along A* Seeker paths and, once it
 * has seen the player, moves toward them to start a dialogue activity. Start schedules RandomPos
 * every 10 s and UpdatePath every 0.5 s. Those calls keep path filled through OnPathComplete, and
 * FixedUpdate pushes the rigidbody along it. Update casts rays at the player to set targetPos and
 * to begin the activity within 2 units. TakeBalloon or DontTakeBalloon ends the activity and sets
 * a 180–299 s cooldown before detection resumes.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class EnemyAI_Clown : MonoBehaviour
{
    /// <summary>
    /// Multiplied by the step time in FixedUpdate, so at 100 with a 0.02 s step each push has
    /// magnitude 2.
    /// </summary>
    public float speed = 100f;
    /// <summary>
    /// Once the body is closer than this to the current waypoint, the next waypoint becomes the
    /// goal.
    /// </summary>
    public float nextWaypointDistance = 3f;
    public Transform target;
    public Vector3 targetPos;

    Path path;
    int currentWaypoint = 0;
    bool reachedEndOfPath = false;

    Seeker seeker;
    Rigidbody rb;

    [Header("REFERENCES")]
    public DialogueInfo dialogueInfo;
    public Transform lookAtTarget;
    public LayerMask hitLayer;
    public AudioSource sfx_Horn;
    public AudioSource sfx_Horn2;
    public AudioSource sfx_Confetti;
    public AudioSource sfx_InActivity;

    public GameObject confettiPrefab;
    Enemy_Modifiers enemyModifiers;

    float _timerToDoIdleSound;
    float timeToLoseTarget;
    float timerToAttack;

    /// <summary>
    /// Set on the first sighting and not cleared in this class; until it is true, FixedUpdate never
    /// moves the clown and the idle horn never plays.
    /// </summary>
    [HideInInspector] public bool firstTimeSeePlayer;
    bool doingActivity;

    void Start()
    {
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody>();

        // Random spawn toss: x and z each in [-1, 1], y fixed at 1, scaled by 15.5 as an impulse.
        rb.AddForce(new Vector3(Random.Range(-1f, 1f), 1f, Random.Range(-1, 1f)) * 15.5f, ForceMode.Impulse);

        targetPos = PickupOneRandomPos();

        InvokeRepeating("RandomPos", 0f, 10f);
        InvokeRepeating("UpdatePath", 0f, 0.5f);
    }

    void RandomPos()
    {
        // Only re-rolls after arriving within 2 units, so a destination copied from the player's
        // position is kept until it is reached.
        if (Vector3.Distance(transform.position, targetPos) < 2f)
        {
            targetPos = PickupOneRandomPos();
        }
    }

    void UpdatePath()
    {
        // A zero targetPos means no destination yet, so no path is requested.
        if (targetPos == Vector3.zero)
        {
            return;
        }
        // Only one path request is allowed in flight; ticks arriving while the seeker is busy are
        // skipped.
        if (seeker.IsDone())
        {
            seeker.StartPath(rb.position, targetPos, OnPathComplete);
        }
    }

    void OnPathComplete(Path p)
    {
        // Failed searches leave the previous path and waypoint index in place.
        if (!p.error)
        {
            path = p;
            currentWaypoint = 0;
        }
    }

    private void Update()
    {
        // Mores Sounds When first time see player
        if (firstTimeSeePlayer)
        {
            _timerToDoIdleSound -= Time.deltaTime;
            if (_timerToDoIdleSound <= 0)
            {
                // The int overload returns a whole number from 60 to 119 seconds.
                _timerToDoIdleSound = Random.Range(60, 120);
                sfx_Horn.Play();
            }
        }

        // timerToAttack starts at 0, so detection begins on the first frame; the balloon choices
        // push it to 180–299 s.
        timerToAttack -= Time.deltaTime;
        if (timerToAttack <= 0 && !doingActivity)
        {
            // Look for Player
            RaycastHit hit;
            // Casts up to 30 units toward the player, and only the first collider on hitLayer
            // counts.
            if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, out hit, 30f, hitLayer))
            {
                // Sees the Player
                if (hit.collider.gameObject.layer == 9)
                {
                    firstTimeSeePlayer = true;
                    _timerToDoIdleSound = Random.Range(60, 120);

                    // Play a sound when started to see the player
                    if (target == null && Vector3.Distance(transform.position, PlayerHealth.instance.transform.position) >= 10f)
                    {
                        print(Vector3.Distance(transform.position, PlayerHealth.instance.transform.position));
                        sfx_Horn.Play();
                    }
                    timeToLoseTarget = 3f;

                    target = PlayerHealth.instance.transform;
                    // The chase destination becomes the player's position at each sighting, and
                    // UpdatePath paths to it.
                    targetPos = target.position;
                }
                // Lost the Player
                else
                {
                    // Counts down only on frames when the ray hits something else; after about 3 s
                    // of such frames, target is cleared so the next distant sighting honks again.
                    timeToLoseTarget -= Time.deltaTime;
                    
                    if (timeToLoseTarget <= 0)
                    {
                        target = null;
                    }
                }
            }

            // Player close enough to start the activity
            if (Physics.Raycast(transform.position, (PlayerHealth.instance.transform.position - transform.position).normalized, 2f, hitLayer) && hit.collider.gameObject.layer == 9)
            {
                doingActivity = true;
                DialogueManager.instance.SetupDialogue(dialogueInfo);
                PlayerMovement.instance.inActivity = true;
                // Both bounds are 999, so this yields 999 s, and detection stays off until a
                // balloon choice resets the timer.
                timerToAttack = Random.Range(999, 999);
                _timerToDoIdleSound = Random.Range(60, 120);
                sfx_Horn2.Play();
                // Sleeping the body halts its motion while FixedUpdate is skipped for the
                // activity.
                rb.Sleep();
                sfx_InActivity.Play();
                PlayerMovement.instance.SetTargetView(lookAtTarget);
            }
        }
    }

    private void FixedUpdate()
    {
        if (doingActivity)
        {
            return;
        }
        if (!firstTimeSeePlayer)
        {
            return;
        }
        if (path == null)
        {
            return;
        }

        // Past the last waypoint, pushing stops until OnPathComplete supplies a new path.
        if (currentWaypoint >= path.vectorPath.Count)
        {
            reachedEndOfPath = true;
            return;
        }
        else
        {
            reachedEndOfPath = false;
        }

        Vector3 dir = ((Vector3)path.vectorPath[currentWaypoint] - rb.position).normalized;
        Vector3 force = dir * speed * Time.deltaTime;

        rb.AddForce(force);

        float distance = Vector3.Distance(rb.position, path.vectorPath[currentWaypoint]);

        if (distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }
    }

    Vector3 PickupOneRandomPos()
    {
        // Shuffles the generator's shared list in place, so other readers see the new order; at
        // least one room with one tile is required.
        List<RoomGenerator> rooms = DungeonGenerator.instance.roomsSpawned;

        for (int i = 0; i < rooms.Count; i++)
        {
            RoomGenerator temp = rooms[i];
            // Fisher–Yates step: slot i swaps with a random index in [i, Count).
            int randomIndex = Random.Range(i, rooms.Count);
            rooms[i] = rooms[randomIndex];
            rooms[randomIndex] = temp;
        }

        // Only the first room after the shuffle is used, giving one uniformly chosen room.
        return rooms[0].groundTilesList[Random.Range(0, rooms[0].groundTilesList.Count)].transform.position;
    }

    public void TakeBalloon()
    {
        // Ends the activity, spawning confetti at the player and releasing movement, view and the
        // locked cursor.
        Instantiate(confettiPrefab, PlayerHealth.instance.transform.position, Quaternion.identity);
        timerToAttack = Random.Range(180, 300);
        sfx_Confetti.Play();
        rb.Sleep();
        PlayerMovement.instance.inActivity = false;
        doingActivity = false;
        target = null;
        sfx_InActivity.Stop();
        PlayerMovement.instance.SetTargetView(null);
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void DontTakeBalloon()
    {
        // With less than 2 money nothing happens and the activity continues; otherwise it ends at
        // a cost of 2.
        if (PlayerHealth.instance.money >= 2)
        {
            target = null;
            doingActivity = false;
            PlayerMovement.instance.inActivity = false;

            _timerToDoIdleSound = Random.Range(60, 120);
            timerToAttack = Random.Range(180, 300);

            sfx_Horn.Play();
            sfx_InActivity.Stop();
            PlayerMovement.instance.SetTargetView(null);
            PlayerHealth.instance.AddMoney(-2);
            DialogueManager.instance.DisableDialogue();
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
}
