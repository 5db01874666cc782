/*
 * An asset that pairs a music clip with its name. It can be created from the Create menu as Music
 * Track Info.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Music Track Info", menuName = "Music Track Info")]
public class MusicTrackInfo : ScriptableObject
{
    public string musicTrackName;
    public AudioClip musicTrack; 
}
