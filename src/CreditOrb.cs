/*
 * Pooled credit pickup that pops out with a random upward impulse and, after delayToGo seconds, is
 * pushed toward target every frame. Once within 0.5 units it pays quantity credits to the player
 * garden, plays a pitched sound and returns itself to the pool. SetupOrb must set target before
 * the delay ends, because Update reads target.position.
 */
using MyPooler;
using UnityEngine;

public class CreditOrb : MonoBehaviour, IPooledObject
{
    public Transform target;
    public float speed = 800f;
    public float initialForce = 300f;
    public float delayToGo = 0.5f;
    public int quantity;

    bool canGoToTarget = false;
    public Rigidbody rb;
    bool oneTime;
    public string poolTag = "creditOrbPrefab";

    public void OnRequestedFromPool()
    {
        // A pooled instance keeps its values from its last trip, so the flags are cleared here
        // before it launches again.
        canGoToTarget = false;
        oneTime = false;
        rb.Sleep();
        gameObject.SetActive(true);
        Invoke("EnableCanGoToTarget", delayToGo);
        // Random.Range picks x and z in -1..1 and y in 0.25..1, so the launch always has an upward
        // part, which initialForce then scales.
        rb.AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(0.25f, 1f), Random.Range(-1f, 1f)) * initialForce, ForceMode.Impulse);
    }

    public void DiscardToPool()
    {
        ObjectPooler.Instance.ReturnToPool(poolTag, this.gameObject);
        this.gameObject.SetActive(false);
    }



    public void SetupOrb(Transform _target, int _quantity)
    {
      
        target = _target;
        quantity = _quantity;


    }


    void EnableCanGoToTarget()
    {
        canGoToTarget = true;
    }


    private void Update()
    {
        if (!canGoToTarget)
            return;



        // The force is scaled by deltaTime. With speed 800 at 60 fps, each frame adds about 13.3
        // along the unit direction.
        rb.AddForce((target.position - transform.position).normalized * speed*Time.deltaTime);

        if (Vector3.Distance(transform.position, target.position) < 0.5f && !oneTime)
        {
            // oneTime limits the payout to one per trip. OnRequestedFromPool clears it again.
            oneTime = true;
            PlayerGarden.instance.AddCredits(quantity);
            AudioManager2.instance.PlaySound_Pitch("AddPoint", 0.15f);
            DiscardToPool();
        }
    }
}
