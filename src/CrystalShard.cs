/*
 * Shard that the player collects in two touches. The first trigger contact launches it upward,
 * turns off gravity, sets its trigger radius to 0.3 and marks it as following; after delayToGo
 * seconds, Update pulls it toward the player. The second contact spawns smoke, gives one credit,
 * raises the music volume and destroys the shard.
 */
using UnityEngine;

public class CrystalShard : MonoBehaviour
{
    public Transform target;
    public float speed = 800f;
    public float initialForce = 300f;
    public float delayToGo = 0.5f;
    bool canGoToTarget = false;
    public GameObject smokeParticles;
    Rigidbody rb;

    public SphereCollider sphereCollider;
    bool followPlayer;



    private void Start()
    {

        // target is fixed at Start to the transform of the PlayerGarden singleton.
        target = PlayerGarden.instance.transform;

        rb = GetComponent<Rigidbody>();
     }

    void EnableCanGoToTarget()
    {
        canGoToTarget = true;
    }
    private void OnTriggerEnter(Collider other)
    {
        PlayerGarden PGscript = other.GetComponent<PlayerGarden>();

        if (PGscript != null)
        {
            if (!followPlayer)
            {
                Invoke("EnableCanGoToTarget", delayToGo);
                rb.useGravity = false;

                rb.AddForce(new Vector3(Random.Range(-1f, 1f), 1, Random.Range(-1f, 1f)) * initialForce, ForceMode.Impulse);
                followPlayer = true;
                // After this, the collecting contact happens only when the player is within the
                // 0.3 trigger radius.
                sphereCollider.radius = 0.3f;

            }
            else
            {
                Instantiate(smokeParticles, transform.position, Quaternion.identity);





                PlayerGarden.instance.AddCredits(1);
                MusicManager.instance.AddVolume(1, 0.5f);
                Destroy(gameObject);

            }



        }

    }


    void Update()
    {
        // Both flags must be set: followPlayer from the first touch, and canGoToTarget after the
        // delay.
        if (!followPlayer)
            return;

        if (!canGoToTarget)
            return;



        // The full force is applied on every frame, with no deltaTime scaling.
        rb.AddForce((target.position - transform.position).normalized * speed);
    }
}
