/*
 * Tutorial step that presets its progress display with fixed values in Awake.
 */
using UnityEngine;

public class UIScreenTutorial6 : UIScreenTutorial {

    [SerializeField]
    private UIProgressLevel progress;

    void Awake()
    {
        progress.SetValue(new float[] { 1, 0.5f, 0, 0 }, true);
    }
}
