/*
 * Asset describing a player status effect, holding an icon plus use and finish events. The two
 * WightDust methods switch the dungeon monster manager's wight dust vision on and off, so they can
 * be hooked to those events.
 */
using ArcaneInventoryAssets.Scripts.DragConsumablesAndTools;
using EPOOutline;
using UnityEngine;
using UnityEngine.Events;


[CreateAssetMenu(fileName = "New State Info", menuName = "State Info")]
public class PlayerStateInfo : ScriptableObject
{
    public UnityEvent onUseEvent;
    public UnityEvent onFinishEvent;

    public Sprite stateIcon;

    //Specific
    public void ConsumableUse_WightDust()
    {
        DungeonMonsterManager.instance.ToggleWightDustVision(true);
    }
    public void ConsumableFinish_WightDust()
    {
        DungeonMonsterManager.instance.ToggleWightDustVision(false);
    }
}
