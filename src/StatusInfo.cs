/*
 * Asset describing one status effect: its on/off events, type, index and optional effect object,
 * which StatusTimer reads when the effect starts and ends.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "New Status Info", menuName = "Status Info")]
public class StatusInfo : ScriptableObject
{
    public UnityEvent onStatusOnEvent, onStatusOffEvent;

    public enum StatusType {Duration, Clicks};
    public StatusType statusType;
    public int statusIndex;

    public string effectName;
    [TextArea(3,3)] public string effectDesc;

    public bool spawnGameObjectEffect;
    public GameObject gameobjectEffect;

    [Space]
    public int statusClicks;

    /// <summary>
    /// Lets a UnityEvent set currEffectsList[statusIndex] in StatusManager.
    /// </summary>
    public void ToggleCurrEffect(bool _state)
    {
        StatusManager.instance.ToggleCurrEffect(statusIndex, _state);
    }
}
