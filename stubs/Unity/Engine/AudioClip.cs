// Stand-in for UnityEngine.AudioClip: a named sound of a given length in seconds, with no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>Unity's factory: the length is lengthSamples / frequency seconds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => Create(name, frequency > 0 ? (float)lengthSamples / frequency : 0f);

        /// <summary>Stand-in only (not Unity's): a host makes a clip of the given length in seconds.</summary>
        public static AudioClip Create(string name, float lengthSeconds)
            => new AudioClip { name = name, length = lengthSeconds };
    }
}
