/*
 * While any collider on playerMask is within radiusToRotate, the part eases toward facing the
 * player. Otherwise it spins at speedToRotAwayPlayer degrees per second on each axis.
 */
using UnityEngine;

public class MonolithRotatePart : MonoBehaviour
{
    public LayerMask playerMask;
    public float damping = 15f;
    public float radiusToRotate = 3;
    public Vector3 speedToRotAwayPlayer; 
    float speedTo;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Physics.OverlapSphere(transform.position, radiusToRotate, playerMask).Length >= 1)
        {
            Vector3 forward = PlayerGarden.instance.transform.position - transform.position;
            // Zeroing y limits the turn to yaw.
            forward.y = 0;
            Quaternion myLookRotation = Quaternion.LookRotation(forward);

            // Slerp by deltaTime × damping eases in. At damping 15 and 60 fps, each frame closes a
            // quarter of the remaining angle.
            transform.rotation = Quaternion.Slerp(transform.rotation, myLookRotation, Time.deltaTime * damping);
        }
        else
        {
            transform.Rotate(speedToRotAwayPlayer * Time.deltaTime);
        }
    }
}
