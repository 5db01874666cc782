/*
 * An asset holding one consumable's tuning values. Its public methods can be hooked to onUseEvent,
 * and each applies one effect through PlayerStates (a state index with a duration) or
 * PlayerHealth.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "New Consumable Info", menuName = "Consumable Info")]
public class ConsumableInfo : ScriptableObject
{
    public UnityEvent onUseEvent;

    /// <summary>
    /// timeToUseItem is the number of seconds the button must be held. When prefabSpawn is set, the
    /// item is placed in the world instead of taking effect directly.
    /// </summary>
    public float timeToUseItem = 1;
    public int totalUses = 1;
    public string sfx_onUse;
    public GameObject useParticles;
    public Vector3 prefabOffset;
    public GameObject prefabSpawn;

    public void ConsumableUse_SoftCotton()
    {
        PlayerStates.instance.AddState(0, 60);
    }

    public void ConsumableUse_WightDust()
    {
        PlayerStates.instance.AddState(2, 30);
    }

    public void ConsumableUse_Bandage()
    {
        PlayerHealth.instance.HealPlayer(1); // Heal
    }
    public void ConsumableUse_StimulatingRaisin()    {
        PlayerStates.instance.AddState(3, 60);
    }
}
