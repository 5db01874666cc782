/*
 * Removes a creature once the day/night cycle reaches the chosen time of day. After a random delay
 * drawn in Start from delayToDestroy, it spawns despawn particles and destroys itself. oneTime
 * stops Update once despawning begins, so the delayed call is scheduled only once.
 */
using UnityEngine;

public class Creature_DeSpawnAtTime : MonoBehaviour
{
    public DayNightCycle.TimeOfDay timeToDespawn;
    public GameObject particlesWhenDespawn;
    [MinMaxSlider(0f, 180f)]
    public Vector2 delayToDestroy;

    float _delayToDestroy;

    bool oneTime;

    private void Start()
    {
        _delayToDestroy = Random.Range(delayToDestroy.x, delayToDestroy.y);
    }

    void Update()
    {
        if (oneTime) return;

        // Only Night and Day are matched; any other TimeOfDay value leaves the creature in place.
        switch (timeToDespawn)
        {
            case DayNightCycle.TimeOfDay.Night:
                
                if (DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Night)
                {
                    DeSpawn();
                }

                break;

            case DayNightCycle.TimeOfDay.Day:

                if (DayNightCycle.instance.timeOfDay == DayNightCycle.TimeOfDay.Day)
                {
                    DeSpawn();
                }

                break;
        }
        
    }

    /// <summary>
    /// Can also be called from outside. It schedules DestroyCreature by name, so renaming that
    /// method would silently break the delayed call.
    /// </summary>
    public void DeSpawn()
    {
        oneTime = true;
        Invoke("DestroyCreature", _delayToDestroy);
    }

    public void DestroyCreature()
    {
        Instantiate(particlesWhenDespawn, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
