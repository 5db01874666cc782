/*
 * Takes a fixed amount of health from any PlayerGarden entering the trigger, once per entry.
 */
using UnityEngine;

public class HitDamagePlayer : MonoBehaviour
{
    public float damage = 10f;

    private void OnTriggerEnter(Collider other)
    {
        PlayerGarden _player = other.GetComponent<PlayerGarden>();

        if (_player != null)
        {
            _player.AddStat_Health(-damage);
        }
    }
}
