/*
 * Component front end for MusicManager. On Awake it sets the shared mixer group and can start its
 * clip on a named layer with a fade. Its public methods stop, replay or roll back that layer.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Music : MonoBehaviour
{
    [SerializeField]
    private string musicLayer = "background";

    [SerializeField]
    private float playDurationTransition = 1f;

    [SerializeField]
    private float stopDurationTransition = 1f;

    [SerializeField]
    private AudioClip clip;

    [SerializeField]
    private bool playOnAwake = true;

    [SerializeField]
    private bool stopOnDestroy = true;

    [SerializeField]
    private AudioMixerGroup mixerGroup;

    public void Play()
    {
        MusicManager.PlayMusic(clip, musicLayer, playDurationTransition);
    }

    public void Stop()
    {
        MusicManager.StopMusic(musicLayer, stopDurationTransition);
    }

    public void Rollback()
    {
        MusicManager.RollbackMusic(musicLayer, playDurationTransition);
    }

    void Awake()
    {
        MusicManager.SetMixerGroup(mixerGroup);

        if (playOnAwake)
        {
            Play();
        }
    }

    void OnDestroy()
    {
        AudioSource music = MusicManager.GetMusic(musicLayer);

        // Stops the layer only if it still plays this component's clip, so a later Music component
        // that took over the layer is not cut off.
        if (stopOnDestroy && music && music.clip == clip)
        {
            Stop();
        }
    }
}
