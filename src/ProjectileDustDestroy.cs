/*
 * Stops every listed particle system so emission ends, then destroys the object after duration
 * seconds so live particles can fade out.
 */
using UnityEngine;

public class ProjectileDustDestroy : MonoBehaviour
{
    public ParticleSystem[] particleSystems;
    public float duration = 2f;

    public void DestroyParticles()
    {
        foreach (ParticleSystem particle in particleSystems)
        {
            particle.Stop();
        }

        Destroy(gameObject, duration);
    }
}
