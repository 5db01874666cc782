/*
 * Trigger that reacts to contact. An entering enemy gets an instance of its own oilEffectPrefab
 * attached to it. An entering player creates noise of intensity 25 at the pot through
 * PlayerMental. Both cases play the interact sound at a random pitch between 1.3 and 1.8.
 */
using UnityEngine;

public class Consumable_OilPot : MonoBehaviour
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
            sfx_interact.pitch = Random.Range(1.3f, 1.8f);
            sfx_interact.Play();
            GameObject effect = Instantiate(enemy_Modifiers.oilEffectPrefab, transform.position + enemy_Modifiers.oilSpawnOffset, Quaternion.identity);
            effect.transform.SetParent(enemy_Modifiers.transform);
            // After reparenting, the local position is zeroed, so the effect sits at the enemy's
            // origin and not at the spawn point plus oilSpawnOffset.
            effect.transform.localPosition = Vector3.zero;
        }

        PlayerStates playerStates = other.GetComponent<PlayerStates>();
        if (playerStates != null)
        {
            sfx_interact.pitch = Random.Range(1.3f, 1.8f);
            sfx_interact.Play();
            PlayerMental.instance.AddSoundIntensity(transform.position, 25);
        }
    }
}
