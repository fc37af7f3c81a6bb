// Stand-in for UnityEngine.Audio's AudioMixer and AudioMixerGroup: a mixer keeps the exposed values set on it; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    /// <summary>A host makes one with new AudioMixer() (Unity's are assets; the public constructor is stand-in only).</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        /// <summary>Every name counts as exposed here, so this always keeps the value and returns true.</summary>
        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        /// <summary>False (and 0) for a name never set.</summary>
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }

    /// <summary>A host makes one with new AudioMixerGroup() (public constructor is stand-in only); only its identity matters.</summary>
    public class AudioMixerGroup : Object
    {
    }
}
