/*
 * Pushes the rigidbody toward a point 1.5 units above the PlayerGarden origin whenever a ray
 * within seeDistance first hits a layer-8 collider; ResetRB halts the body and pauses this for 0.3
 * s.
 */
using UnityEngine;

public class EnemyAI_Follow : MonoBehaviour
{
    Rigidbody rb;
    public float speed = 10f;
    public float seeDistance = 3f;

    public LayerMask whatToHit;
    public LayerMask playerMask;

    float timeResetRB;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // Runs down every frame; chasing resumes once it reaches 0.
        timeResetRB -= Time.deltaTime;

        if (timeResetRB <= 0)
        {
            Vector3 dir = (PlayerGarden.instance.transform.position + new Vector3(0, 1.5f, 0) - transform.position).normalized;
            RaycastHit hit;
            bool hasHit = Physics.Raycast(transform.position, dir, out hit, seeDistance, whatToHit);

            if (hasHit)
            {
                if (hit.collider.gameObject.layer == 8)
                {
                    // The impulse is scaled by frame time each frame: at speed 10 and 0.016 s it
                    // is 0.16.
                    rb.AddForce((PlayerGarden.instance.transform.position + new Vector3(0, 1.5f, 0) - transform.position).normalized * speed * Time.deltaTime, ForceMode.Impulse);
                }
            }
        }
    }

    public void ResetRB()
    {
        timeResetRB = 0.3f;
        rb.Sleep();
    }
}
