/*
 * Caches its ParticleSystem and registers with PauseUI in Start; PlayParticles and StopParticles
 * need that cached reference, so they only work after Start.
 */
using UnityEngine;

public class ParticleAmbient : MonoBehaviour
{
    ParticleSystem particles;

    void Start()
    {
        particles = GetComponent<ParticleSystem>();
        PauseUI.instance.AddParticleAmbient(this);
    }

    public void PlayParticles()
    {
        particles.Play();
    }

    public void StopParticles()
    {
        particles.Stop();
    }
}
