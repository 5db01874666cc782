using UnityEngine;

public class SimpleProjectileSphere : MonoBehaviour
{
    public float force;
    private Rigidbody rb;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Applied only once, as a single push at launch.
        rb.AddForce(transform.forward * force);
        // Removed after 2.5 seconds whether or not it hits anything.
        Destroy(gameObject, 2.5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
