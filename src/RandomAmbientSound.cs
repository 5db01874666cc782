/*
 * Fires onDoSoundEvent at random. Each time a countdown drawn from the timerToDoSound range runs
 * out, a new interval is drawn and a roll decides whether the event fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class RandomAmbientSound : MonoBehaviour
{
    [Range(0f, 1f)]
    public float probToSpawn = 0.5f;
    public UnityEvent onDoSoundEvent;

    [MinMaxSlider(0.5f, 600f)]
    public Vector2 timerToDoSound;
    public float timeToDoSound;
    public float addProb;
    public float removeProb;

    private float _timerToDoSound;

    void Start()
    {
        SetTime();
    }

    void SetTime()
    {
        timeToDoSound = Random.Range(timerToDoSound.x, timerToDoSound.y);
        _timerToDoSound = timeToDoSound;
    }

    void Update()
    {
        _timerToDoSound -= Time.deltaTime;

        if(_timerToDoSound <= 0f)
        {
            SetTime();
            _timerToDoSound = timeToDoSound;

            // The event fires when the roll exceeds probToSpawn, so a lower value fires more
            // often. Firing lowers it by removeProb (0.5 becomes 0.4 with removeProb 0.1); a miss
            // sets it to addProb.
            if (Random.value > probToSpawn)
            {
                probToSpawn -= removeProb;
                probToSpawn = Mathf.Clamp01(probToSpawn);
                onDoSoundEvent.Invoke();
                
            }
            else
            {
                probToSpawn = addProb;
                probToSpawn = Mathf.Clamp01(probToSpawn);
            }
        }
    }
}
