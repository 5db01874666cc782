/*
 * Trigger that reacts to an entering enemy: it halts the enemy's Rigidbody motion with Sleep,
 * fires the enemy's onTouchSaltEvent, and sets salt_Speed. Both enter and exit set salt_Speed to
 * 1.
 */
using UnityEngine;

public class Consumable_Salt : MonoBehaviour
{
    public AudioSource sfx_interact;
    private void Start()
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        Enemy_Modifiers enemy_Modifiers = other.GetComponent<Enemy_Modifiers>();
        if (enemy_Modifiers != null)
        {
            sfx_interact.Play();
            enemy_Modifiers.rb.Sleep();
            enemy_Modifiers.onTouchSaltEvent.Invoke();
            enemy_Modifiers.salt_Speed = 1;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        Enemy_Modifiers enemy_Modifiers = other.GetComponent<Enemy_Modifiers>();
        if (enemy_Modifiers != null)
        {
            enemy_Modifiers.salt_Speed = 1;
        }
    }
}
