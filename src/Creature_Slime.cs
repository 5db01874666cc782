/*
 * A rigidbody creature with an Idle, Walk and Jump state machine, advanced once per frame from
 * Update. Idle counts down a random wait and then picks a nearby ground point. Walk pushes toward
 * that point and looks for the player. Spotting the player launches an impulse jump, after which
 * Jump waits to land. canCheckGround gates both spotting and landing: it is cleared at launch and
 * restored 0.5 seconds later by Invoke. The public ResetRB pauses Walk and Jump for 0.3 seconds,
 * and below swimOffset the body is buoyed up and eventually destroyed.
 */
using UnityEngine;
using RedRats;
using Drawing;

public class Creature_Slime : MonoBehaviour
{
    /// <summary>
    /// Scaled by Time.deltaTime before AddForce, so at 60 fps a speed of 10 gives about 0.17 units
    /// of force per frame.
    /// </summary>
    public float speed = 10;
    public int forceJump = 10;

    /// <summary>
    /// Added unscaled to the jump impulse: with forceJump 10 the impulse is the player direction
    /// times 10, plus this vector.
    /// </summary>
    public Vector3 verticalForce = new Vector3(0, 1, 0);

    public enum State {
        Idle,
        Walk,
        Jump
    };

    public float rangeToSeePlayer = 3;
    public float rangeToMove = 5;
    public State state;
    public LayerMask groundMask;
    public LayerMask playerMask;
    public Transform checkGroundTrans;

    public Vector3 posToGo;
    /// <summary>
    /// Seconds left in Idle, drawn from minMaxWaitToIdle; after a landing it is reset to 2 or 3,
    /// since the int overload of Random.Range excludes its maximum.
    /// </summary>
    public float _timeToIdle;
    [MinMaxSlider(1,30)]
    public Vector2 minMaxWaitToIdle;
    public float swimOffset = -0.75f;

    Rigidbody rb;
    /// <summary>
    /// Countdown set by ResetRB; while it is positive, Walk and Jump return early, but Idle still
    /// runs.
    /// </summary>
    float timeResetRB;
    Transform playerTrans;

    private void Start() {
        enemyHealth = GetComponent<EnemyHealth>();
        rb = GetComponent<Rigidbody>();
        playerTrans = PlayerGarden.instance.transform;
        _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
        // Must start true, or the slime could neither spot the player nor register a landing.
        canCheckGround = true;
    }

    private void Update() {
        switch (state) {
            case State.Idle:
                UpdateState_Idle();
                break;

            case State.Walk:
                UpdateState_Walk();
                break;

            case State.Jump:
                UpdateState_Jump();
                break;
        }

        // SWIMMING
        if (transform.position.y < swimOffset) {
            // Nothing resets this counter, so time spent in water adds up across separate dips,
            // and 60 seconds in total destroys the slime.
            timeOfSwimming += Time.deltaTime;
            if(timeOfSwimming >= 60) {
                Destroy(gameObject);
            }
            // Acceleration mode makes the upward push independent of the body's mass.
            rb.AddForce(Vector3.up * 10, ForceMode.Acceleration);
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
    }

    void UpdateState_Walk() {
        timeResetRB -= Time.deltaTime;
        if (timeResetRB > 0) return;

        // Check if arrived
        if (Vector3.Distance(transform.position, posToGo) <= 0.5f) {
            state = State.Idle;
            rb.Sleep();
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
        // The player is only looked for while walking, so an idle slime never starts a jump.
        Module_CheckSeePlayer();

    }

    float timeOfSwimming;

    void UpdateState_Jump() {
        timeResetRB -= Time.deltaTime;
        if (timeResetRB > 0) return;

        // Landing is only tested once canCheckGround is back, so the ground ray cannot end the
        // jump at takeoff.
        if (canCheckGround) {
            if (Physics.Raycast(transform.position, Vector3.down, 0.1f, groundMask)) {
                rb.Sleep();
                _timeToIdle = Random.Range(2, 4);
                MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, transform.rotation);
                state = State.Idle;
                enemyHealth.DoShake();
            }
        }

    }
    public bool canCheckGround;
    EnemyHealth enemyHealth;

    void Module_CheckSeePlayer() {
        Vector3 dir = (playerTrans.position - transform.position).normalized;

        if (canCheckGround) {
            // A ray that only considers the "Player" layer, so colliders on other layers never
            // block it.
            if (Physics.Raycast(transform.position + new Vector3(0, 0.25f, 0), dir, rangeToSeePlayer, LayerMask.GetMask("Player"))) {
                canCheckGround = false;
                state = State.Jump;
                rb.Sleep();
                rb.AddForce(dir * forceJump + verticalForce, ForceMode.Impulse);
                // Invoke finds the method by its name, so this string must match CanCheckGround.
                Invoke("CanCheckGround", 0.5f);
            }
        }

    }
    void CanCheckGround() {
        canCheckGround = true;
    }

    /// <summary>
    /// Makes up to 20 tries at x and z within ±rangeToMove, each casting down from 100 units above.
    /// A hit is accepted only if it lies within 0.25 units of the slime's own height: at y 0, a hit
    /// at 0.1 passes and one at 0.3 fails. If every try fails, the current position is returned.
    /// Red debug rays mark each try and green ones the accepted try.
    /// </summary>
    Vector3 GetRandomPos() {
        Vector3 pos = transform.position;


        for (int i = 0; i < 20; i++) {
            RaycastHit hit;
            Vector3 posToCheck = new Vector3(Random.Range(-rangeToMove, rangeToMove), 100, Random.Range(-rangeToMove, rangeToMove));
            Debug.DrawRay(transform.position + posToCheck, Vector3.down * 101, Color.red, 10);

            if(Physics.Raycast(transform.position + posToCheck, Vector3.down, out hit, 1000, groundMask)) {
                if (transform.position.y > hit.point.y - 0.25f && transform.position.y < hit.point.y + 0.25f) {
                    Debug.DrawRay(transform.position + posToCheck, Vector3.down * 101, Color.green, 10);
                    pos = hit.point;
                    break;
                }
            }
        }

        return pos;
    }

    public void ResetRB() {
        timeResetRB = 0.3f;
        rb.Sleep();
    }
}
