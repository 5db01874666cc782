/*
 * Plays a random clip from audioClips on sfx; the array must hold at least one clip.
 */
using UnityEngine;

public class PlaySoundFromArray : MonoBehaviour
{
    public AudioSource sfx;
    public AudioClip[] audioClips;

    public void DoSound()
    {
        sfx.clip = audioClips[Random.Range(0, audioClips.Length)];
        sfx.Play();
    }
}
