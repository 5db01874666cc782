/*
 * Pops out with a random impulse and tilt when spawned. Setup sets its book material. When a
 * PlayerGarden touches its trigger, it spawns a hit particle from the pool, plays two pickup
 * sounds and destroys itself. MoveToPlayer switches it into a gravity-free, high-drag, spinning
 * state with its box collider off.
 */
using UnityEngine;
using TMPro;

public class BundleBook : MonoBehaviour
{
    public Renderer bookRenderer;
    public float speed;
    bool moveToPlayer;
    Rigidbody rb;
    public BoxCollider coll;
    public rotateCube rotateCube;
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The upward component is 0.25 to 1 and the horizontal ones -1 to 1, all scaled by 1.5.
        rb.AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(0.25f, 1f), Random.Range(-1f, 1f)) * 1.5f, ForceMode.Impulse);
        transform.Rotate(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)), Random.Range(0, 360));
    }

    void MoveToPlayer()
    {
        moveToPlayer = true;
        rb.useGravity = false;
        rb.drag = 3;
        rb.angularDrag = 3;
        coll.enabled = false;
        // Turning the box collider off disables its physical collision while the rotate script is
        // switched on.
        rotateCube.enabled = true;
    }
    public void Setup(Material _material)
    {
        bookRenderer.material = _material;
    }
    private void OnTriggerEnter(Collider other)
    {
        // Any collider carrying a PlayerGarden component triggers the pickup.
        if(other.GetComponent<PlayerGarden>()!=null)
        {
            MyPooler.ObjectPooler.Instance.GetFromPool("Particle_HitProp", transform.position, Quaternion.identity);
            AudioManager2.instance.PlaySound("Prop_BundleBookPickup1");
            AudioManager2.instance.PlaySound("Prop_BundleBookPickup2");
            Destroy(gameObject);
        }    
    }
}
