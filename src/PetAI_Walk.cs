/*
 * Makes a ground pet follow the player using three states. Idle waits until the player is beyond
 * rangeToFollow. FollowPlayer pushes the rigidbody toward the player only where ground is found
 * under checkGroundTrans. A player more than maxRangeToTP away triggers Teleporting, which glides
 * the pet to the ground under the player with gravity off and turns gravity back on when it
 * arrives.
 */
using UnityEngine;

public class PetAI_Walk : MonoBehaviour
{
    Animator anim;
    Rigidbody rb;
    public Transform checkGroundTrans;
    public State state;
    public float speed = 10;
    public float rangeToFollow = 2f;
    public float maxRangeToTP = 10f;

    public LayerMask groundMask;

    Transform playerTrans;
    Vector3 tpPos;

    private void Start()
    {
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        playerTrans = PlayerGarden.instance.transform;
    }
    private void Update()
    {
        switch (state)
        {
            case State.Idle:
                UpdateState_Idle();
                break;
            case State.FollowPlayer:
                UpdateState_FollowPlayer();
                break;
            case State.Teleporting:
                UpdateState_Teleporting();
                break;
        }
    }

    void UpdateState_Idle()
    {
        if (Vector3.Distance(playerTrans.position, transform.position) > rangeToFollow)
        {
            state = State.FollowPlayer;
        }
    }
    void UpdateState_FollowPlayer()
    {
        // Teleporting needs ground within 0.25 units under the player; otherwise the method
        // returns without moving and tries again next frame.
        if (Vector3.Distance(playerTrans.position, transform.position) > maxRangeToTP)
        {
            RaycastHit hit;
            if (Physics.Raycast(playerTrans.position, Vector3.down, out hit, 0.25f, groundMask))
            {
                tpPos = hit.point;
                rb.Sleep();
                rb.useGravity = false;
                state = State.Teleporting;
            }

            return;
        }

        // Switching to Idle doesn't stop this frame's movement below.
        if (Vector3.Distance(playerTrans.position, transform.position) < rangeToFollow)
        {
            state = State.Idle;
        }

        Vector3 dir = (playerTrans.position - transform.position).normalized;

        //Move towards player
        transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.z));

        // Force is applied only when checkGroundTrans finds ground. If it doesn't but the pet's
        // own position does, the body is put to sleep instead of being pushed.
        if (Physics.Raycast(checkGroundTrans.position, Vector3.down, 0.25f, groundMask))
        {
            rb.AddForce(dir * speed * Time.deltaTime);
        }
        else
        {
            if (Physics.Raycast(transform.position, Vector3.down, 0.25f, groundMask))
            {
                rb.Sleep();
            }
        }
    }

    void UpdateState_Teleporting()
    {
        // A lerp factor of 20 × deltaTime covers about a third of the gap per frame at 60 fps;
        // within 0.1 units, gravity is restored and the pet idles.
        transform.position = Vector3.Lerp(transform.position, tpPos, 20 * Time.deltaTime);

        if (Vector3.Distance(tpPos, transform.position) < 0.1f)
        {
            rb.useGravity = true;
            state = State.Idle;

        }
    }

    public enum State
    {
        Idle,
        FollowPlayer,
        Teleporting,
    }
}
