// Stand-in for UnityEngine.Video's VideoPlayer and VideoClip: nothing is shown; the video "ends" after `length` seconds of frames.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    /// <summary>A host makes one with new VideoClip { length = 12 } (public constructor is stand-in only).</summary>
    public sealed class VideoClip : Object
    {
        public double length { get; set; }
    }

    /// <summary>
    /// Play starts the video (from a clip or a url); each frame (StandIn.onFrame) time advances by
    /// Time.unscaledDeltaTime, and when it reaches length the video stops (isPlaying false) and
    /// loopPointReached is raised. length is the clip's length when a clip is set, otherwise the
    /// stand-in value a host sets (default 3 seconds; in Unity it is read-only). Disabling or
    /// deactivating the player stops it without raising the event.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        static readonly List<VideoPlayer> playing = new List<VideoPlayer>();

        static VideoPlayer()
        {
            StandIn.onFrame += Tick;
            StandIn.onReset += playing.Clear;
        }

        double urlLength = 3.0;
        [NonSerialized] bool isPlayingNow;
        [NonSerialized] double playedTime;

        public VideoClip clip { get; set; }
        public string url { get; set; }
        [field: NonSerialized] public event EventHandler loopPointReached;

        public double length
        {
            get => clip != null ? clip.length : urlLength;
            set { if (clip != null) clip.length = value; else urlLength = value; }
        }

        /// <summary>Seconds played since Play.</summary>
        public double time { get => playedTime; set => playedTime = value; }
        public bool isPlaying => isPlayingNow;

        public void Play()
        {
            if (!isActiveAndEnabled) return;
            if (!isPlayingNow) time = 0;
            isPlayingNow = true;
            if (!playing.Contains(this)) playing.Add(this);
        }

        public void Stop()
        {
            isPlayingNow = false;
            time = 0;
            playing.Remove(this);
        }

        static void Tick()
        {
            foreach (var v in playing.ToArray())
            {
                if (v == null) { playing.Remove(v); continue; }
                if (!v.isActiveAndEnabled) { v.Stop(); continue; }
                v.time += Time.unscaledDeltaTime;
                if (v.time < v.length) continue;
                v.time = v.length;
                v.isPlayingNow = false;
                playing.Remove(v);
                try { v.loopPointReached?.Invoke(v); }
                catch (Exception e) { StandIn.Report(e); }
            }
        }
    }
}
