/*
 * Trigger-based alarm. When an object with Enemy_Modifiers or the player enters, it plays a detect
 * sound and starts a 30-second recharge with a ticking sound. It ignores further entries until
 * that recharge ends. An enemy entry fires the enemy's onTouchDetectorEvent. A player entry, when
 * the dungeon has a herEnemyAI, starts a coroutine that makes that AI scream and then walk to the
 * detector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Consumable_Detector : MonoBehaviour
{
    public AudioSource sfx_detect;
    public AudioSource sfx_RechargeClock;

    float timeToRecharge;
    bool isRecharging;

    private void Start()
    {
    }

    private void Update()
    {
        if (!isRecharging) return;

        timeToRecharge -= Time.deltaTime;
        if (timeToRecharge <= 0)
        {
            isRecharging = false;
            sfx_RechargeClock.Stop();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isRecharging) return;

        Enemy_Modifiers enemy_Modifiers = other.GetComponent<Enemy_Modifiers>();
        if (enemy_Modifiers != null)
        {
            sfx_detect.Play();
            isRecharging = true;
            sfx_RechargeClock.Play();
            timeToRecharge = 30;
            enemy_Modifiers.onTouchDetectorEvent.Invoke();
        }

        // A collider carrying both components runs both branches; each one sets the recharge to 30
        // seconds.
        if (other.GetComponent<PlayerHealth>() != null)
        {
            sfx_detect.Play();

            if (DungeonGenerator.instance.herEnemyAI != null)
            {
                StartCoroutine("AlertHer");
            }

            isRecharging = true;
            sfx_RechargeClock.Play();
            timeToRecharge = 30;
        }
    }

    /// <summary>
    /// Waits 2.5 s before the scream and 2 s more before sending the AI to a point 1 unit above the
    /// detector.
    /// </summary>
    IEnumerator AlertHer()
    {
        yield return new WaitForSeconds(2.5f);
        DungeonGenerator.instance.herEnemyAI.ScreamFromDetector();
        yield return new WaitForSeconds(2);
        DungeonGenerator.instance.herEnemyAI.GoToDoorPos(transform.position + new Vector3(0, 1, 0));
    }
}
