/*
 * Plays the assigned explosion clip once on this object's AudioSource, which Awake caches before
 * Start plays it.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    [HideInInspector]
    public AudioClip explosionSound;

    private AudioSource source;

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    void Start()
    {
        source.PlayOneShot(explosionSound);
    }
}
