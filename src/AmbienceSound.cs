/*
 * Fades one AudioSource's volume with a coroutine held in fade, so a new fade or StopSound cancels
 * the one in progress. Fading to a positive volume starts playback first.
 */
using System.Collections;
using UnityEngine;

public class AmbienceSound : MonoBehaviour
{
    public AudioSource audioSource;

    Coroutine fade;

    void Awake()
    {
        if (audioSource == null) audioSource = GetComponent<AudioSource>();
    }

    // Fades to the volume over the duration; a silent sound keeps playing until StopSound.
    public void ChangeAudioVolume(float _volume, float _duration)
    {
        if (fade != null) StopCoroutine(fade);
        if (_volume > 0f && !audioSource.isPlaying) audioSource.Play();
        fade = StartCoroutine(FadeVolume(_volume, _duration));
    }

    public void StopSound()
    {
        if (fade != null) StopCoroutine(fade);
        fade = null;
        audioSource.Stop();
    }

    IEnumerator FadeVolume(float _volume, float _duration)
    {
        float _start = audioSource.volume;
        float _time = 0f;
        // A duration of 0 or less skips the loop and sets the target volume at once. Example:
        // start 0.2, target 1, duration 2; after 1 s the volume is 0.6.
        while (_time < _duration)
        {
            _time += Time.deltaTime;
            audioSource.volume = Mathf.Lerp(_start, _volume, _time / _duration);
            yield return null;
        }
        audioSource.volume = _volume;
        // A null fade means no fade is running.
        fade = null;
    }
}
