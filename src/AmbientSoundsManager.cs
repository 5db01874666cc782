/*
 * Singleton that drives the ambience sounds by their index in ambienceSounds. PlayAudio sets the
 * volume and plays at once, while ChangeAudio hands off to that sound's fade.
 */
using UnityEngine;

public class AmbientSoundsManager : MonoBehaviour
{
    public static AmbientSoundsManager instance;

    public AmbienceSound[] ambienceSounds;

    void Awake()
    {
        instance = this;
    }

    public void PlayAudio(int _index, float _volume)
    {
        AudioSource _source = ambienceSounds[_index].audioSource;
        _source.volume = _volume;
        _source.Play();
    }

    public void ChangeAudio(int _index, float _volume, float _duration)
    {
        ambienceSounds[_index].ChangeAudioVolume(_volume, _duration);
    }
}
