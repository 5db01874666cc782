/*
 * Holds one sound's settings and, once SetSource is called, applies them to an AudioSource. Play
 * and Stop need that source, which is null until then.
 */
using UnityEngine;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    [Range(0f, 1f)] public float volume = 1f;
    [Range(0.1f, 3f)] public float pitch = 1f;
    public bool loop;
    public bool spatialSound;

    [HideInInspector] public float originalPitch;
    [HideInInspector] public AudioSource source;

    public void SetSource(AudioSource _source)
    {
        source = _source;
        source.clip = clip;
        source.volume = volume;
        source.pitch = pitch;
        source.loop = loop;
        source.playOnAwake = false;
        originalPitch = pitch;
    }

    public void Play()
    {
        // Volume and pitch are reapplied on every play, so edits to those fields after SetSource
        // take effect the next time.
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
    }

    public void Stop()
    {
        source.Stop();
    }
}
