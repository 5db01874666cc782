// Stand-in for the engine's audio mixer (UnityEngine.Audio): exposed parameters are kept by name, no audio is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);

        public bool ClearFloat(string name) => parameters.Remove(name);
    }

    public class AudioMixerGroup : Object
    {
        AudioMixer mixer;
        public AudioMixer audioMixer { get => mixer ??= new AudioMixer { name = name }; set => mixer = value; }
    }
}
