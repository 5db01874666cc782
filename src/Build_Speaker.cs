/*
 * Forwards the add and remove events of a speaker build to the shared music manager's speaker
 * count.
 */
using UnityEngine;

public class Build_Speaker : MonoBehaviour
{
    public void AddSpeakerQuantity()
    {
        MusicManager.instance.AddSpeaker();
    }

    public void RemoveSpeakerQuantity()
    {
        MusicManager.instance.RemoveSpeaker();
    }
}
