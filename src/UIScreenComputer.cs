/*
 * Runs a multi-screen computer walkthrough: NextScreen hides the active entry of screens and shows
 * the next one, and past the last entry it calls Submit. Submit hides this screen and chains a
 * UIDialogPhase and then a UIDialogCredits dialog, and the final confirm calls SetPhase(2) on
 * playerGameData. onChange fires on first open and on every step so listeners can re-read
 * GetProgress. On one screen a toggle animates a window panel in and out. On another, the submit
 * button is enabled only while every checkbox is ticked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIScreenComputer : UIScreen
{
    [SerializeField]
    private PlayerGameData playerGameData;
    /// <summary>
    /// Starts true, so the first OpenWindow call opens the panel and each later call flips between
    /// open and closed.
    /// </summary>
    private bool windowsClosed = true;

    [Header("Screens")]
    [SerializeField]
    private GameObject[] screens;

    [Header("Screen 1")]
    [SerializeField]
    private RectTransform windowsBackground;
    [SerializeField]
    private CanvasGroup cpWindows;

    [Header("Screen 3")]
    [SerializeField]
    private UICheckboxUEX[] checkboxes;
    [SerializeField]
    private Selectable submitButton;

    [Header("Events")]
    public UnityEvent onChange;

    private bool alreadyOpened;

    public float GetProgress()
    {
        int currentScreenIndex = GetCurrentScreenIndex();
        // Having been opened counts for 0.25 and screen position for up to 0.5: opened with 4
        // screens and screen 2 active gives 0.25 + 2/4 * 0.5 = 0.5, and the last screen gives
        // 0.625.
        return (alreadyOpened ? 0.25f : 0.0f) + (currentScreenIndex / (float)screens.Length) * 0.5f;
    }

    protected override void Prepare()
    {
        base.Prepare();
        // Set before onChange fires so listeners already see the 0.25 opened share.
        alreadyOpened = true;
        onChange.Invoke();
    }

    public void Submit()
    {
        Hide();
        // The credits dialog is requested only after the phase dialog is confirmed, and the phase
        // change only after the credits dialog is confirmed.
        UIDialogPhase dialogPhase = InvokeScreen<UIDialogPhase>();
        if (dialogPhase)
            dialogPhase.onConfirm.AddListener(delegate
            {
                UIDialogCredits dialogCredits = InvokeScreen<UIDialogCredits>();
                if (dialogCredits)
                    dialogCredits.onConfirm.AddListener(delegate
                    {
                        playerGameData.SetPhase(2);
                    });
            });
    }

    public void NextScreen()
    {
        int currentScreenIndex = GetCurrentScreenIndex();

        // With 3 screens and index 2 active, 2 + 1 >= 3, so no screen is swapped and Submit runs.
        if (currentScreenIndex + 1 >= screens.Length)
        {
            Submit();
        }
        else
        {
            screens[currentScreenIndex].SetActive(false);
            screens[currentScreenIndex + 1].SetActive(true);
        }
        onChange.Invoke();
    }

    public int GetCurrentScreenIndex()
    {
        for (int i = 0; i < screens.Length; i++)
        {
            // Uses activeInHierarchy, so a screen whose parent is inactive never counts as
            // current.
            if (screens[i].activeInHierarchy)
            {
                return i;
            }
        }
        // Falls back to 0 when no screen is active, which also makes GetProgress count the first
        // screen.
        return 0;
    }

    public void OpenWindow()
    {
        if (windowsClosed)
        {
            // Kills a close fade still running, so its OnComplete cannot deactivate the panel
            // after it reopens.
            cpWindows.DOKill();
            cpWindows.gameObject.SetActive(true);
            // SetUpdate(true) runs the tween on unscaled time, so it also plays while
            // Time.timeScale is 0.
            cpWindows.DOFade(1f, 0.3f).SetUpdate(true);
            windowsBackground.DOSizeDelta(new Vector2(0.0f, 264), 0.3f).SetUpdate(true);
            windowsClosed = false;
        }
        else
        {
            // The panel is deactivated only once the fade-out completes, so the fade stays
            // visible.
            cpWindows.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() => cpWindows.gameObject.SetActive(false));
            windowsBackground.DOSizeDelta(new Vector2(0.0f, 0), 0.3f).SetUpdate(true);
            windowsClosed = true;
        }
    }

    private void Start()
    {
        for (int i = 0; i < checkboxes.Length; i++)
        {
            // Every checkbox change re-checks the whole set, not just the box that changed.
            checkboxes[i].onChange.AddListener(ValidateCheckboxes);
        }
    }

    private void ValidateCheckboxes()
    {
        submitButton.interactable = IsCompleteCheckboxes();
    }

    private bool IsCompleteCheckboxes()
    {
        // Returns true for an empty checkbox array, which leaves submit enabled.
        for (int i = 0; i < checkboxes.Length; i++)
        {
            if (!checkboxes[i].value)
            {
                return false;
            }
        }
        return true;
    }

}
