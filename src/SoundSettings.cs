/*
 * Keeps music and effect on/off flags and loads them from PlayerPrefs on Awake. It applies each
 * flag to an exposed AudioMixer parameter, and the setters do the same, then writes both flags
 * back on destroy.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundSettings : MonoBehaviour
{
	public static SoundSettings current { get; private set; }

	[SerializeField]
    private AudioMixer mixer;

    const string musicKey = "MusicVolume";

    const string fxKey = "SFXVolume";

    const string KEY_SETTINGS_MUSIC = "sound_settings_music";

    const string KEY_SETTINGS_EFFECT = "sound_settings_effect";
	
	bool _effect;

    bool _music;

    public bool effect 
    { 
		get 
		{
			return _effect;
		} 
		set 
		{
			_effect = value;
            // 0 dB is full level and -80 dB is effectively silent, so false mutes the group.
            mixer.SetFloat(fxKey, _effect ? 0 : -80);
		}
	}

    public bool music 
    { 
		get 
		{
            return _music;
		} 
		set 
		{
			_music = value;
			mixer.SetFloat(musicKey, _music ? 0 : -80);
		}
	}

	void Awake()
    {
        // Missing keys default to 1, so both are on at the first run.
        _music = PlayerPrefs.GetInt(KEY_SETTINGS_MUSIC, 1) == 1;
        _effect = PlayerPrefs.GetInt(KEY_SETTINGS_EFFECT, 1) == 1;

        mixer.SetFloat(musicKey, _music ? 0 : -80);
        mixer.SetFloat(fxKey, _effect ? 0 : -80);

		// current is set on every Awake, so the latest instance replaces any earlier one.
		current = this;
    }

    void OnDestroy()
    {
        PlayerPrefs.SetInt(KEY_SETTINGS_MUSIC, _music ? 1 : 0);
        PlayerPrefs.SetInt(KEY_SETTINGS_EFFECT, _effect ? 1 : 0);
    }
}
