using System.Collections.Generic;
using UnityEngine;

// Mutes the 2D sounds playing when the game pauses (music, ambience) and gives them back on resume.
public static class AudioLibrary
{
    static readonly List<AudioSource> muted2D = new List<AudioSource>();

    public static void MuteAll2D()
    {
        foreach (AudioSource _source in Object.FindObjectsOfType<AudioSource>())
        {
            if (_source.spatialBlend < 0.5f && _source.isPlaying && !_source.mute)
            {
                _source.mute = true;
                muted2D.Add(_source);
            }
        }
    }

    public static void UnmuteAll2D()
    {
        foreach (AudioSource _source in muted2D)
        {
            if (_source != null) _source.mute = false;
        }
        muted2D.Clear();
    }
}
