/*
 * Holds a summon index and raises onSaveGameEvent whenever SaveData is called.
 */
using UnityEngine;
using UnityEngine.Events;

public class SummonInfo : MonoBehaviour
{
    public int summonNumberIndex;
    public UnityEvent onSaveGameEvent, onLoadGameEvent;

    public void SaveData()
    {
        onSaveGameEvent.Invoke();
    }
}
