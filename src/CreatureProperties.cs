/*
 * Holds a creature index and passes save requests on: SaveData stores the given ES3File, so
 * onSaveGameEvent listeners can write to it, then raises that event.
 */
using UnityEngine;
using UnityEngine.Events;

public class CreatureProperties : MonoBehaviour
{
    public int creatureIndex;
    public ES3File es3File;
    public UnityEvent onSaveGameEvent;
    public UnityEvent onLoadGameEvent;

    public void SaveData(ES3File _es3File)
    {
        es3File = _es3File;
        onSaveGameEvent.Invoke();
    }

}
