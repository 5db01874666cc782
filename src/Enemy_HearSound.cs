/*
 * Stores where a sound was heard, at ground height, and then fires an event for listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class Enemy_HearSound : MonoBehaviour
{
    public Vector3 soundPos;
    public UnityEvent onHearSoundEvent;

    public void HearSound(Vector3 _soundPos)
    {
        soundPos = _soundPos;
        // Zeroing y keeps only the sound's horizontal position.
        soundPos.y = 0;

        onHearSoundEvent.Invoke();
    }
}
