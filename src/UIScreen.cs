/*
 * Drives animated UI screens through three static lists shared by every instance. The first list
 * holds all live screens, for lookup by listening name or by type. The second is a queue of shown
 * screens in show order, and the third holds screens waiting for a hide to finish. Show starts the
 * fade-in, calls the Prepare hook for subclass setup, moves the screen to the end of the queue and
 * raises onShow. When a hide animation ends, HideComplete shows the first waiting screen, so Next
 * chains screens one after another. Tweens use SetUpdate(true), so they keep running while a
 * pausing screen holds timeScale at 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class UIScreen : MonoBehaviour
{

    /// <summary>
    /// Key compared by the string overloads of InvokeScreen and GetScreen; when several screens
    /// share it, the earliest registered one is returned.
    /// </summary>
    [SerializeField]
    public string listening;

    [SerializeField]
    public UnityEvent onShow;

    [SerializeField]
    public UnityEvent onHide;

    [SerializeField]
    public UnityEvent onHideComplete;

    [SerializeField]
    protected bool pause;

    [SerializeField]
    protected Image background;

    [SerializeField]
    protected CanvasGroup modal;

    [SerializeField]
    protected bool showOnAwake;

    /// <summary>
    /// Slide distance: showing places the modal 160 units below its rest position and moves it up,
    /// and hiding moves it down by the same amount.
    /// </summary>
    protected float offset = -160;
    protected float backgroundOpacity = 0.8f;

    /// <summary>
    /// Rest position of the modal, captured in Awake or on the first show; hiding falls back to
    /// zero while it is unset.
    /// </summary>
    protected Vector2? startPosition;

    private static List<UIScreen> screens = new List<UIScreen>();
    /// <summary>
    /// Screens currently shown, most recent last; Next shows immediately only when this list is
    /// empty.
    /// </summary>
    protected static List<UIScreen> queue = new List<UIScreen>();
    /// <summary>
    /// Screens waiting for a hide to complete; destroyed entries are pruned by CleanUpNext before
    /// use.
    /// </summary>
    protected static List<UIScreen> nextScreens = new List<UIScreen>();

    #region STATIC

    public static UIScreen InvokeScreen(string listeningName)
    {
        for (int i = 0; i < screens.Count; i++)
        {
            if (screens[i].listening == listeningName)

            {
                screens[i].Show();
                return screens[i];
            }
        }

        return null;
    }

    public static T InvokeScreen<T>(string listeningName) where T : UIScreen
    {
        T screen = GetScreen<T>(listeningName);

        if (screen)
        {
            screen.Show();
        }

        return screen;
    }

    public static T InvokeScreen<T>() where T : UIScreen
    {
        T screen = GetScreen<T>();

        if (screen)
        {
            screen.Show();
        }

        return screen;
    }

    public static T GetScreen<T>(string listeningName) where T : UIScreen
    {
        for (int i = 0; i < screens.Count; i++)
        {
            if (screens[i].listening == listeningName && screens[i] is T)

            {
                return screens[i] as T;
            }
        }

        return null;
    }

    /// <summary>
    /// The is test also matches subclasses of T, so the first registered screen of T or any derived
    /// type is returned.
    /// </summary>
    public static T GetScreen<T>() where T : UIScreen
    {
        for (int i = 0; i < screens.Count; i++)
        {
            if (screens[i] is T)
            {
                return screens[i] as T;
            }
        }

        return null;
    }

    #endregion

    /// <summary>
    /// Calling Show on a screen that is already shown restarts its animation and moves it to the
    /// end of the queue, without adding a second entry.
    /// </summary>
    public void Show()
    {
        if (pause)
        {
            // Time resumes only in HideComplete, so a pausing screen keeps the game frozen until
            // its hide animation ends.
            Time.timeScale = 0;
        }

        AnimateShow(ShowComplete);
        Prepare();

        if (queue.Contains(this))
        {
            queue.Remove(this);
        }

        queue.Add(this);

        onShow.Invoke();
    }

    /// <summary>
    /// The queue entry is dropped at once, but the objects are deactivated only when the 0.3 second
    /// fade ends.
    /// </summary>
    public void Hide()
    {
        AnimateHide(HideComplete);
        queue.Remove(this);
        onHide.Invoke();
    }

    /// <summary>
    /// Example: while a dialog is shown (queue count 1), Next on another screen stores it, and it
    /// appears when a hide completes; with nothing shown, it appears at once.
    /// </summary>
    public void Next()
    {
        CleanUpNext();

        if (queue.Count == 0)
        {
            Show();
        }
        else
        {
            nextScreens.Add(this);
        }
    }

    protected virtual void Awake()
    {
        if (modal)
        {
            RectTransform modalTransform = modal.transform as RectTransform;
            // Taking the rest position here, before any show, keeps it from being read while the
            // modal is partway through a slide.
            startPosition = modalTransform.anchoredPosition;
        }

        // Registering before the showOnAwake check lets onShow listeners already find this screen.
        screens.Add(this);

        if (showOnAwake)
        {
            Show();
        }
    }

    protected virtual void OnDestroy()
    {
        screens.Remove(this);
        if (queue.Contains(this))
        {
            queue.Remove(this);
        }
    }

    protected virtual void Prepare()
    {
    }

    protected virtual void AnimateShow(TweenCallback done)
    {
        RectTransform modalTransform = modal.transform as RectTransform;

        // Covers a modal that was not set when Awake ran.
        if (!startPosition.HasValue)
        {
            startPosition = modalTransform.anchoredPosition;
        }

        Vector2 modalStartPosition = startPosition ?? Vector2.zero;

        // A running hide is stopped, so its completion does not close the screen shown again.
        background.DOKill();
        modalTransform.DOKill();
        modal.DOKill();

        background.gameObject.SetActive(true);
        modal.gameObject.SetActive(true);

        modal.alpha = 0;

        // Example: with a rest y of 0, the modal starts at y -160 with alpha 0 and rises to 0 over
        // 0.4 seconds, while the background fades to 0.8 in 0.2 seconds.
        modalTransform.anchoredPosition = modalStartPosition + new Vector2(0f, offset);

        background.DOFade(backgroundOpacity, 0.2f).SetUpdate(true);
        modalTransform.DOAnchorPosY(modalStartPosition.y, 0.4f).SetUpdate(true);
        // Only the modal fade carries the callback, so ShowComplete runs when the 0.4 second fade
        // ends.
        modal.DOFade(1, 0.4f).SetUpdate(true).OnComplete(done);
    }

    protected virtual void AnimateHide(TweenCallback done)
    {
        RectTransform modalTransform = modal.transform as RectTransform;

        Vector2 modalStartPosition = startPosition ?? Vector2.zero;

        float duration = 0.3f;

        background.DOFade(0, duration).SetUpdate(true);
        modalTransform.DOAnchorPosY(modalStartPosition.y + offset, duration).SetUpdate(true);
        modal.DOFade(0, duration).SetUpdate(true).OnComplete(done);
    }

    protected virtual void ShowComplete()
    {
    }

    protected virtual void HideComplete()
    {
        if (pause)
        {
            Time.timeScale = 1;
        }

        background.gameObject.SetActive(false);
        modal.gameObject.SetActive(false);
        onHideComplete.Invoke();

        // Pruning first keeps a destroyed waiting screen from being shown; each completed hide
        // releases only one waiting screen.
        CleanUpNext();

        if (nextScreens.Count > 0)
        {
            nextScreens[0].Show();
            nextScreens.RemoveAt(0);
        }
    }

    void CleanUpNext()
    {
        // Walks backwards so RemoveAt does not shift unchecked entries; destroyed Unity objects
        // convert to false.
        for (int i = nextScreens.Count - 1; i >= 0; i--)
        {
            if (!nextScreens[i])
            {
                nextScreens.RemoveAt(i);
            }
        }
    }

}
