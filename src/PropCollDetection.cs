using UnityEngine;

/// <summary>
/// Removes overlapping props after spawning. The lower tier yields, and on equal tiers the one
/// that starts checking first yields.
/// </summary>
public class PropCollDetection : MonoBehaviour
{
    public int propTier;
    bool enableColl;
    public int oneTime;

    void Start()
    {
        // Checks stay off for a random 0.65 to 0.8 s.
        Invoke("EnableColl", Random.Range(0.65f, 0.8f));
    }

    void EnableColl()
    {
        enableColl = true;

    }

    void OnTriggerStay(Collider other)
    {
        if (enableColl == false)
            return;

        // Stops checking after about 400 trigger-stay callbacks.
        if (oneTime > 400)
            return;



        PropCollDetection propCollDetection = other.GetComponent<PropCollDetection>();
        if (propCollDetection != null)
        {
            if (propCollDetection.propTier >= propTier)
            {

                Destroy(gameObject);
            }
        }
        oneTime++;
    }
}
