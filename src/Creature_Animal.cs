/*
 * Ground creature that alternates between idling for a random time from minMaxWaitToIdle and
 * walking in a straight line to a random nearby point. Walking moves the transform directly. It
 * returns to Idle on arrival, when the probe under checkGroundTrans finds no ground, or when a
 * short ray ahead hits groundMask. Below swimOffset it is pushed upward each frame and destroyed
 * after 60 s of swimming. That swim counter resets whenever a new walk starts.
 */
using UnityEngine;

public class Creature_Animal : MonoBehaviour
{
    public State state;

    public LayerMask groundMask;
    public Transform checkGroundTrans;
    public Vector3 posToGo;

    public float _timeToIdle;
    [MinMaxSlider(0.5f, 30f)]
    public Vector2 minMaxWaitToIdle;

    public float speed = 10;
    public float rangeToMove = 5;
    public float swimOffset = -0.75f;

    Rigidbody rb;
    public float timeOfSwimming = 0f;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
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
        }

        if (transform.position.y < swimOffset) // SWIM
        {
            timeOfSwimming += Time.deltaTime;
            if (timeOfSwimming >= 60)
            {
                Destroy(gameObject);
            }

            // The upward push is an acceleration of 1000 per second, scaled by frame time.
            rb.AddForce((Vector3.up * 1000) * Time.deltaTime, ForceMode.Acceleration);
        }
    }

    private void UpdateState_Idle()
    {
        _timeToIdle -= Time.deltaTime;
        if (_timeToIdle <= 0)
        {
            _timeToIdle = Random.Range(minMaxWaitToIdle.x, minMaxWaitToIdle.y);
            Vector3 startPos = transform.position;
            posToGo = GetRandomPos();

            // GetRandomPos returns the current position when every try fails; the animal then
            // stays idle and waits another random interval.
            if (startPos != posToGo)
            {
                Vector3 dir = (posToGo - transform.position).normalized;
                transform.rotation = Quaternion.LookRotation(dir);
                state = State.Walk;
                timeOfSwimming = 0f;
            }

        }
    }

    private void UpdateState_Walk()
    {
        // Arrival does not return, so the move below still runs for this frame.
        if (Vector3.Distance(transform.position, posToGo) <= 0.25f)
        {
            state = State.Idle;
        }

        Vector3 dir = (posToGo - transform.position).normalized;
        bool checkGround = Physics.Raycast(checkGroundTrans.position, Vector3.down, 0.25f, groundMask);
        bool checkObstacle = Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), dir, 0.25f, groundMask);
        if (!checkGround || checkObstacle)
        {
            state = State.Idle;
            return;
        }
        transform.position = transform.position + (dir * speed * Time.deltaTime);
    }

    /// <summary>
    /// Makes up to 3 tries at a random x/z offset within rangeToMove, casting down from 3 units
    /// above for up to 3.5 units. A hit is kept only if its height is within 0.25 of the animal's,
    /// and only if a ray from 0.1 above the animal to 0.1 above the hit is clear. Example: with the
    /// animal at y 0, a hit at y 0.2 is accepted and one at y 0.3 is rejected.
    /// </summary>
    Vector3 GetRandomPos()
    {
        Vector3 res = transform.position;

        for (int i = 0; i < 3; i++)
        {
            RaycastHit hit;
            Vector3 randPos = new Vector3(Random.Range(-rangeToMove, rangeToMove), 3, Random.Range(-rangeToMove, rangeToMove));
            Debug.DrawRay(transform.position + randPos, Vector3.down * 3.5f, Color.red, 10);
            if (Physics.Raycast(transform.position + randPos, Vector3.down, out hit, 3.5f, groundMask))
            {
                if (transform.position.y > hit.point.y - 0.25f && transform.position.y < hit.point.y + 0.25f)
                {
                    Debug.DrawRay(transform.position + randPos, Vector3.down * 3.5f, Color.green, 10);
                    if (!Physics.Raycast(transform.position + new Vector3(0, 0.1f, 0), (hit.point + new Vector3(0, 0.1f, 0) - (transform.position + new Vector3(0, 0.1f, 0))).normalized, hit.distance - 0.1f, groundMask))
                    {
                        res = hit.point;
                        break;
                    }
                }
            }

        }

        return res;
    }

    /// <summary>
    /// Shortens idle waits to 0.5–1 s and zeroes the timer, so the next Idle update picks a new
    /// target at once. The state is left unchanged, so a walking animal is simply redirected to the
    /// new posToGo.
    /// </summary>
    public void SetCrazyMode()
    {
        minMaxWaitToIdle = new Vector2(0.5f, 1);
        _timeToIdle = 0;
        posToGo = GetRandomPos();
    }

    public void ResetRB()
    {
        rb.Sleep();
    }

    public enum State
    {
        Idle,
        Walk,

    }
}
