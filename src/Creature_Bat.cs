/*
 * Flying creature moved by Rigidbody forces. In Idle it waits a random time, then picks a target
 * by one of two methods with equal chance: a point above the floor below the ceiling, or the first
 * surface hit in a random direction. Walk pushes toward the target and returns to Idle within 1
 * unit. Idle and Walk also check for the player within rangeToSeePlayer and switch to WalkToPlayer
 * on sight. The chase pushes upward when something blocks the way within 1 unit, and ends when a
 * ray toward the player within rangeToLosePlayer misses. ResetRB pauses the chase for 1 second.
 */
using UnityEngine;

public class Creature_Bat : MonoBehaviour
{
    public State state;

    public LayerMask groundMask;
    public LayerMask playerMask;
    public ItemInfo bugItemInfo;
    public GameObject captureParticles;

    public Vector3 posToGo;

    public float _timeToIdle;
    [MinMaxSlider(0.25f, 30f)]
    public Vector2 minMaxWaitToIdle;

    public float speed = 10;
    public float rangeToMove = 1;
    public float rangeToSeePlayer = 3;
    public float rangeToLosePlayer = 8;
    public Vector3 moreOffset = new Vector3(0, 0.5f, 0);
    public Interactable interactable;

    Rigidbody rb;
    float timeResetRB;
    Transform playerTrans;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The player's transform is cached once from PlayerGarden, so that instance must exist
        // when the bat starts.
        playerTrans = PlayerGarden.instance.transform;
        _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
    }

    void Update()
    {
        switch (state)
        {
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

    private void UpdateState_Idle()
    {
        _timeToIdle -= Time.deltaTime;
        if (_timeToIdle <= 0)
        {
            _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
            if (Random.value < 0.5f)
            {
                posToGo = GetRandomPos();
            }
            else
            {
                posToGo = GetRandomPos_SphereLinear();
            }

            state = State.Walk;
        }

        Module_CheckSeePlayer();
    }

    private void UpdateState_Walk()
    {
        if (Vector3.Distance(transform.position, posToGo) <= 1)
        {
            state = State.Idle;
        }

        Module_CheckSeePlayer();

        Vector3 dir = (posToGo - transform.position).normalized;
        // Force is scaled by frame time and uses the default force mode, so the bat builds up
        // speed rather than moving at a fixed rate.
        rb.AddForce((dir * speed) * Time.deltaTime);
    }

    private void UpdateState_WalkToPlayer()
    {
        timeResetRB -= Time.deltaTime;
        // The pause set by ResetRB only holds back the chase; Idle and Walk ignore timeResetRB.
        if (timeResetRB > 0) return;

        Vector3 dir = (playerTrans.position - transform.position).normalized;
        if (!Physics.Raycast(transform.position, dir, 1, groundMask))
        {
            rb.AddForce((dir * speed) * Time.deltaTime);           
        }
        else // Force up when find obstacle
        {
            rb.AddForce((Vector3.up * speed) * Time.deltaTime);
        }

        if (!Physics.Raycast(transform.position, dir, rangeToLosePlayer, playerMask))
        {
            state = State.Idle;
        }
    }

    void Module_CheckSeePlayer()
    {
        Vector3 dir = (playerTrans.position - transform.position).normalized;
        // Only Player-layer colliders are tested, so other geometry between the bat and the player
        // does not block detection.
        if (Physics.Raycast(transform.position, dir, rangeToSeePlayer, LayerMask.GetMask("Player")))
        {
            state = State.WalkToPlayer;
        }
    }

    /// <summary>
    /// Makes up to 20 tries. Each samples a direction in a cube, normalizes it, and takes the first
    /// groundMask surface within 10 units as the target, placed on the surface itself. With no hit,
    /// the current position is returned.
    /// </summary>
    Vector3 GetRandomPos_SphereLinear()
    {
        Vector3 res = transform.position;

        for (int i = 0; i < 20; i++)
        {
            RaycastHit hit;
            Vector3 randDir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;

            Ray ray = new Ray(this.transform.position, randDir);
            if (Physics.Raycast(ray, out hit, 10, groundMask))
            {
                Debug.Log("Hit object: " + hit.collider.gameObject.name);
                Debug.DrawLine(transform.position, hit.point, Color.green, 5.0f);
                res = hit.point;
                break;
            }
        }

        return res;
    }

    Vector3 GetRandomPos()
    {
        Vector3 res = transform.position;

        for (int i = 0; i < 20; i++)
        {
            RaycastHit hit;
            // Ceiling height above the bat relative to it, or zero when nothing is within 10 units.
            Physics.Raycast(transform.position, Vector3.up, out hit, 10, groundMask);
            float y = hit.collider != null ? hit.point.y - transform.position.y : 0;

            // y is added to the bat's position, so the ray starts at the ceiling or at the bat's height.
            Vector3 randPos = new Vector3(Random.Range(-rangeToMove, rangeToMove), y, Random.Range(-rangeToMove, rangeToMove));
            Debug.DrawRay(transform.position + randPos, Vector3.down * 10, Color.red, 10);
            if (Physics.Raycast(transform.position + randPos, Vector3.down, out hit, 10, groundMask))
            {
                // The second, shorter cast keeps a point only if floor lies within 3.5 units below
                // the start. Example: with the ceiling 2 above the bat and the floor 1 below, the
                // start is 3 above the floor, so the point is accepted. The target becomes floor
                // height plus 0.5 plus up to 0.5 more.
                if (Physics.Raycast(transform.position + randPos, Vector3.down, out hit, 3.5f, groundMask))
                {
                    Debug.DrawRay(transform.position + randPos, Vector3.down * 10, Color.green, 10);
                    res = hit.point + moreOffset + new Vector3(0, Random.Range(0, 0.5f), 0);
                    break;
                }
            }
        }

        return res;
    }

    public void ResetRB()
    {
        // The 1-second value stops the chase code from pushing while the body sleeps after being
        // disturbed.
        timeResetRB = 1;
        rb.Sleep();
    }

    public enum State
    {
        Idle,
        Walk,
        WalkToPlayer,
    }
}
