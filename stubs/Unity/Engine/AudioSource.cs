// Stand-in for UnityEngine.AudioSource: play state kept; a non-looping clip stops after clip.length seconds of frames.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is heard. Play starts the clip (not on a disabled source, as in Unity); each frame
    /// (StandIn.onFrame) the playback position advances by Time.unscaledDeltaTime * |pitch| (audio
    /// ignores timeScale), and a non-looping clip stops at its length. Disabling or deactivating the
    /// source stops it. PlayOneShot does not change isPlaying; the clips are listed in oneShots.
    /// </summary>
    public class AudioSource : Behaviour
    {
        static readonly List<AudioSource> playing = new List<AudioSource>();

        static AudioSource()
        {
            StandIn.onFrame += Tick;
            StandIn.onReset += playing.Clear;
        }

        float _volume = 1f;
        [NonSerialized] bool isPlayingNow, paused;
        [NonSerialized] float position;

        public AudioClip clip { get; set; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying => isPlayingNow;

        /// <summary>Stand-in only: every clip given to PlayOneShot, oldest first.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            position = 0f;
            paused = false;
            isPlayingNow = clip != null;
            if (isPlayingNow && !playing.Contains(this)) playing.Add(this);
        }

        public void Stop()
        {
            isPlayingNow = paused = false;
            position = 0f;
            playing.Remove(this);
        }

        /// <summary>Keeps the position; Play starts over.</summary>
        public void Pause()
        {
            if (!isPlayingNow) return;
            isPlayingNow = false;
            paused = true;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null && isActiveAndEnabled) oneShots.Add(clip);
        }

        static void Tick()
        {
            foreach (var s in playing.ToArray())
            {
                if (s == null) { playing.Remove(s); continue; }
                if (!s.isActiveAndEnabled) { s.Stop(); continue; }
                if (!s.isPlayingNow) continue;
                float length = s.clip != null ? s.clip.length : 0f;
                s.position += Time.unscaledDeltaTime * Math.Abs(s.pitch);
                if (s.position < length) continue;
                if (s.loop && length > 0f) s.position %= length;
                else s.Stop();
            }
        }
    }
}
