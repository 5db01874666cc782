/*
 * Reports a sound of the set intensity (1 to 100) at this object's position to PlayerMental.
 */
using UnityEngine;

public class PlayAudioVolume : MonoBehaviour
{
    [Range(1, 100)]
    public float intensity;

    public void PlaySound()
    {
        PlayerMental.instance.AddSoundIntensity(transform.position, intensity);
    }
}
