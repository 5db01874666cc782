/*
 * Crystal that fills as shards are delivered. Each AddCapacityPoint call counts one point, nudges
 * the body away from the shard and scales groupScale by the fill fraction. The first time the fill
 * reaches maxCapacityPoints, it plays the completion sound and particles and swaps
 * groupMaxCapacity for groupEnable. One second after Start it records its position, and from then
 * on it pushes itself back whenever it is 0.5 units or more away.
 */
using UnityEngine;

public class Crystal : MonoBehaviour
{


    public AudioSource sfx_crystalShard, sfx_Completed;

    public GameObject pickupParticles, completedParticles;
    public Transform groupScale;
    public GameObject groupMaxCapacity, groupEnable;

    public float currCapacityPoints, maxCapacityPoints;

    bool oneTime;

    public Vector3 orignalPos;

    Rigidbody rb;



    bool canMove;
    private void Start()
    {
        // The home position is wherever the crystal sits one second after Start. Until then,
        // Update does nothing.
        Invoke("GetPos", 1);
        rb = GetComponent<Rigidbody>();
    }

    void GetPos()
    {
        orignalPos = transform.position;
        canMove = true;
    }
    void Update()
    {

        if (!canMove)
            return;



        if (Vector3.Distance(transform.position, orignalPos) >= 0.5f)
        {
            // The pull back home is scaled by deltaTime, so at 60 fps each frame adds about 16.7
            // along the direction.
            rb.AddForce((orignalPos - transform.position).normalized * (1000) * Time.deltaTime);
        }
    }

    public void AddCapacityPoint(Vector3 posShard)
    {
        currCapacityPoints += 1;


        rb.AddForce((transform.position - posShard).normalized * 50 * Time.deltaTime, ForceMode.Impulse);


        // Example: 3 of 10 points gives a scale of 0.3. Clamp01 holds the scale at 1 once points
        // go past the maximum.
        float progress = currCapacityPoints / maxCapacityPoints;
        progress = Mathf.Clamp01(progress);

        groupScale.localScale = new Vector3(progress, progress, progress);




        if (currCapacityPoints >= maxCapacityPoints && !oneTime)
        {
            // Points keep counting past the maximum, so oneTime makes the completion effects fire
            // only once.
            oneTime = true;
            sfx_Completed.Play();
            Instantiate(completedParticles, transform.position, Quaternion.identity);
            groupMaxCapacity.SetActive(false);
            groupEnable.SetActive(true);


        }

    }


    private void OnTriggerEnter(Collider other)
    {
        
    }


    public void DoSpotSound()
    {

    }
}
