using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using DG.Tweening;

public static class MusicManager
{
    private static Dictionary<string, AudioSource> musics = new Dictionary<string, AudioSource>();

    private static List<AudioSource> sources = new List<AudioSource>();

    private static GameObject holderSource;

    private static AudioMixerGroup mixerGroup;

    private static Dictionary<string, AudioClip> history = new Dictionary<string, AudioClip>();

    public static void SetMixerGroup(AudioMixerGroup _mixerGroup)
    {
        mixerGroup = _mixerGroup;
    }

    public static void PlayMusic(AudioClip clip, string layer = "default", float durationTransition = 1f)
    {
#if UNITY_EDITOR
        if (mixerGroup == null)
        {
            Debug.LogWarning("Call MusicManager.SetMixerGroup first");
        }
#endif

        if (string.IsNullOrEmpty(layer))
        {
            layer = "default";
        }

        AudioSource source;

        if (GetLayerByClip(clip) == layer && musics[layer])
        {
            source = musics[layer];
        }
        else
        {
            StopMusic(layer, durationTransition);

            source = GetAudioSource();
            source.clip = clip;
            source.loop = true;
            source.volume = 0f;
            source.Play();

            musics.Add(layer, source);
        }

        source.DOFade(1f, durationTransition).SetUpdate(true);
    }

    public static void StopMusic(string layer, float durationTransition = 1f)
    {
        AudioSource source;

        if (musics.TryGetValue(layer, out source))
        {
            if (source)
            {
                if (source.clip)
                {
                    if (history.ContainsKey(layer))
                    {
                        history[layer] = source.clip;
                    }
                    else
                    {
                        history.Add(layer, source.clip);
                    }
                }

                source.DOFade(0f, durationTransition).SetUpdate(true).OnComplete(source.Stop);
            }

            musics.Remove(layer);
        }
    }

    public static void RollbackMusic(string layer, float durationTransition = 1f)
    {
        AudioClip clip;

        if (history.TryGetValue(layer, out clip))
        {
            PlayMusic(clip, layer, durationTransition);
        }
    }

    public static bool HasMusic(AudioClip clip)
    {
        return GetLayerByClip(clip) != string.Empty;
    }

    public static bool HasMusic(string layer)
    {
        return musics.ContainsKey(layer);
    }

    public static void FadeMusic(string layer, float fadeValue, float duration = 1f)
    {
        AudioSource music;

        musics.TryGetValue(layer, out music);

        if (music)
        {
            music.DOFade(fadeValue, duration).SetUpdate(true);
        }
    }

    public static AudioSource GetMusic(string layer)
    {
        AudioSource music;

        musics.TryGetValue(layer, out music);

        return music;
    }

    static AudioSource GetAudioSource()
    {
        AudioSource source;

        foreach (AudioSource s in sources)
        {
            if (!s.isPlaying)
            {
                string layer = GetLayerByAudioSource(s);

                if (layer != string.Empty)
                {
                    StopMusic(layer);

                    if (history.ContainsKey(layer))
                    {
                        history.Remove(layer);
                    }
                }

                s.outputAudioMixerGroup = mixerGroup;

                return s;
            }
        }

        if (!holderSource)
        {
            holderSource = new GameObject("SoundBackground");
            GameObject.DontDestroyOnLoad(holderSource);
        }

        source = holderSource.AddComponent<AudioSource>();
        source.outputAudioMixerGroup = mixerGroup;

        sources.Add(source);

        return source;
    }

    static string GetLayerByClip(AudioClip clip)
    {
        foreach (KeyValuePair<string, AudioSource> pair in musics)
        {
            if (pair.Value.clip == clip)
            {
                return pair.Key;
            }
        }

        return string.Empty;
    }

    static string GetLayerByAudioSource(AudioSource source)
    {
        foreach (KeyValuePair<string, AudioSource> pair in musics)
        {
            if (pair.Value == source)
            {
                return pair.Key;
            }
        }

        return string.Empty;
    }
}
