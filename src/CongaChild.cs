using UnityEngine;

public class CongaChild : MonoBehaviour
{
    public float distanceFromTarget = 1.5f;

    public Transform targetFollow;

    public float speed;

    public Vector3 offset;

    Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {

        // Without a target, the object stays where it is.
        if (targetFollow != null)
        {
            // Moves only while at least distanceFromTarget away, so it stops short of the target's
            // offset point. Lerp by deltaTime * speed closes a fraction of the gap each frame.
            if (Vector3.Distance(targetFollow.position + offset, transform.position) >= distanceFromTarget)
            {
                transform.position = Vector3.Lerp(transform.position, targetFollow.position + offset, Time.deltaTime * speed);
            }
        }


    }
}
