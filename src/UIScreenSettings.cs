/*
 * Settings screen that ties two toggles to SoundSettings.current. Prepare copies the music and
 * effect flags into the toggles, and the listeners added in Awake and removed in OnDestroy write
 * toggle changes back.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenSettings : UIScreen
{
    [SerializeField] private Toggle musicToggle;
    [SerializeField] private Toggle effectToggle;

    public void ShowCredits()
    {
        InvokeScreen<UIScreenCredits>();
    }

    protected override void Prepare()
    {
        base.Prepare();
        // Without current sound settings the toggles keep whatever state they had, and the
        // handlers below ignore changes.
        if (!SoundSettings.current)
            return;

        // Changing isOn here fires the listeners, which write the same value back.
        musicToggle.isOn = SoundSettings.current.music;
        effectToggle.isOn = SoundSettings.current.effect;
    }

    protected override void Awake()
    {
        base.Awake();

        musicToggle.onValueChanged.AddListener(OnMusicChange);
        effectToggle.onValueChanged.AddListener(OnEffectChange);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        musicToggle.onValueChanged.RemoveListener(OnMusicChange);
        effectToggle.onValueChanged.RemoveListener(OnEffectChange);
    }

    private void OnEffectChange(bool value)
    {
        if (!SoundSettings.current)
            return;

        SoundSettings.current.effect = value;
    }

    private void OnMusicChange(bool value)
    {
        if (!SoundSettings.current)
            return;

        SoundSettings.current.music = value;
    }
}
