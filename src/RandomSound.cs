using UnityEngine;

public class RandomSound : MonoBehaviour
{
    AudioSource audioSource;

    public AudioClip[] soundsArray;

    // Start is called before the first frame update
    void Start()
    {
        audioSource      = GetComponent<AudioSource>();
        // Only sets the clip; playing it is left to the AudioSource or other code.
        audioSource.clip = soundsArray[Random.Range(0, soundsArray.Length)];
    }
}
