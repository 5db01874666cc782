/*
 * Plays the ray particles only while no collider on playerMask is within range, and stops them as
 * soon as one comes close.
 */
using UnityEngine;

public class NearGoalRay : MonoBehaviour
{
    public LayerMask playerMask;
    public float range = 8;
    public ParticleSystem rayParticles;

    void Start()
    {
        
    }

    void Update()
    {
        Collider[] collidersHubGoals = Physics.OverlapSphere(transform.position, range, playerMask);
        
        // Checked every frame, but Play and Stop are only called when the particle state has to
        // change.
        if(collidersHubGoals.Length >= 1)
        {
            if (rayParticles.isPlaying)
            {
                rayParticles.Stop();
            }
        }
        else
        {
            if (!rayParticles.isPlaying)
            {
                rayParticles.Play();
            }
        }
    }
}
