/*
 * A rigidbody creature that wanders between random ground points and chases the player once seen.
 * Idle counts down a random wait and then picks a target, and Walk pushes toward it until it
 * arrives or the ground ends. Seeing the player from Idle or Walk switches to WalkToPlayer. That
 * state pushes toward the player until a longer ray toward them no longer hits playerMask. The
 * public ResetRB pauses Walk and WalkToPlayer for 0.3 seconds.
 */
using UnityEngine;
using RedRats;
using Drawing;

public class Creature_Zombie : MonoBehaviour
{

    public float speed = 10;
    public float rangeToSeePlayer = 3;
    /// <summary>
    /// Larger than rangeToSeePlayer: with the defaults the zombie starts chasing within 3 units but
    /// only gives up beyond 8.
    /// </summary>
    public float rangeToLosePlayer = 8;
    public float rangeToMove = 5;

    public enum State {
        Idle,
        Walk,
        WalkToPlayer
    };

    public State state;
    public LayerMask groundMask;
    /// <summary>
    /// Used only to lose the player; spotting uses the "Player" layer by name.
    /// </summary>
    public LayerMask playerMask;
    public Transform checkGroundTrans;

    public Vector3 posToGo;
    public float _timeToIdle;
    [MinMaxSlider(1, 30)]
    public Vector2 minMaxWaitToIdle;

    Rigidbody rb;
    float timeResetRB;
    Transform playerTrans;

    private void Start() {
        rb = GetComponent<Rigidbody>();
        playerTrans = PlayerGarden.instance.transform;
        _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
    }

    private void Update() {
        switch (state) {
            case State.Idle:
                UpdateState_Idle();
                break;

            case State.Walk:
                UpdateState_Walk();
                break;

            case State.WalkToPlayer:
                UpdateState_WalkToPlayer();
                break;
        }

    }

    void UpdateState_Idle() {
        _timeToIdle = _timeToIdle - Time.deltaTime;

        if (_timeToIdle <= 0) {
            _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
            posToGo = GetRandomPos();
            Vector3 dir = (posToGo - transform.position).normalized;

            state = State.Walk;
        }

        // Runs after the timer check, so spotting the player in the same frame overrides the
        // switch to Walk.
        Module_CheckSeePlayer();
    }

    void UpdateState_Walk() {
        timeResetRB -= Time.deltaTime;
        if (timeResetRB > 0) return;

        // Check if arrived
        if (Vector3.Distance(transform.position, posToGo) <= 0.5f) {
            // Unlike a loss of ground, arriving does not sleep the body, so the remaining velocity
            // carries on.
            state = State.Idle;
        }

        // Check ground
        if (!Physics.Raycast(checkGroundTrans.position, Vector3.down, 0.25f, groundMask)) {
            state = State.Idle;
            rb.Sleep();
            return;
        }

        // Module to walk
        Vector3 dir = (posToGo - transform.position).normalized;
        rb.AddForce(dir * speed * Time.deltaTime);
        Module_CheckSeePlayer();
    }

    void UpdateState_WalkToPlayer() {
        timeResetRB -= Time.deltaTime;
        if (timeResetRB > 0) return;
        Vector3 dir = (playerTrans.position - transform.position).normalized;
        // The chase has no ground check, unlike Walk.
        rb.AddForce(dir * speed * Time.deltaTime);

        // Cast from the pivot with no 0.25 lift; when it misses, Idle resumes with whatever
        // _timeToIdle was left.
        if (!Physics.Raycast(transform.position, dir, rangeToLosePlayer, playerMask)) {
            state = State.Idle;
        }
    }


    void Module_CheckSeePlayer() {
        Vector3 dir = (playerTrans.position - transform.position).normalized;

        if (Physics.Raycast(transform.position + new Vector3(0, 0.25f, 0), dir, rangeToSeePlayer, LayerMask.GetMask("Player"))) {
            state = State.WalkToPlayer;
        }

    }

    /// <summary>
    /// Same sampling as the slime: up to 20 downward casts within ±rangeToMove, keeping a hit
    /// within 0.25 units of the current height, else the current position.
    /// </summary>
    Vector3 GetRandomPos() {
        Vector3 pos = transform.position;

        for (int i = 0; i < 20; i++) {
            RaycastHit hit;
            Vector3 posToCheck = new Vector3(Random.Range(-rangeToMove, rangeToMove), 100, Random.Range(-rangeToMove, rangeToMove));
            Debug.DrawRay(transform.position + posToCheck, Vector3.down * 101, Color.red, 10);

            if (Physics.Raycast(transform.position + posToCheck, Vector3.down, out hit, 1000, groundMask)) {
                if (transform.position.y > hit.point.y - 0.25f && transform.position.y < hit.point.y + 0.25f) {
                    Debug.DrawRay(transform.position + posToCheck, Vector3.down * 101, Color.green, 10);
                    pos = hit.point;
                    break;
                }
            }
        }

        return pos;
    }

    /// <summary>
    /// Pauses movement states for 0.3 seconds and sleeps the body.
    /// </summary>
    public void ResetRB() {
        timeResetRB = 0.3f;
        rb.Sleep();
    }
}
