/*
 * Drives the in-game HUD. It mirrors the player's score, phase and collected stars into widgets,
 * runs a stepped tutorial overlay and opens other screens on request. OnEnable subscribes to scene
 * changes and to SaveManager's load event. OnLoad then attaches listeners to PlayerGameData and to
 * every alert and star pickable, and OnDisable removes that same set. Start separately hooks the
 * alert and phase screens so they fade in one-off hint panels. Two phase rules recur: objects in
 * hideObjectInPhase1 are hidden only in phase 1, and the right grade widens after phase 2.
 */
using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class UIScreenHUD : UIScreen
{
    [SerializeField] private RectTransform leftGrade;
    [SerializeField] private RectTransform rightGrade;
    [SerializeField] private PlayerGameData playerGameData;
    [SerializeField] private AlertDB alerts;
    [SerializeField] private StarDB stars;

    [SerializeField] private UIProgressLevel progressView;
    [SerializeField] private UIScore scoreView;
    [SerializeField] private TextMeshProUGUI sceneLabel;
    [SerializeField] private SceneMap map;

    [SerializeField] private TextMeshProUGUI docStarLabel;
    [SerializeField] private Button accountabilityButton;

    [Header("Version Limited")]
    [SerializeField] private GameObject[] hideObjectInPhase1;

    [Header("Star")]
    [SerializeField] private Button starTipButton;
    [SerializeField] private Button helpTipButton;
    [SerializeField] private RectTransform starbarBackground;
    [SerializeField] private RectTransform starbarSlide;

    [Header("Tutorial")]
    [SerializeField] private Image tutorialBackground;
    [SerializeField] private Button tutorialClose;
    [SerializeField] private CanvasGroup[] tutorialSteps;
    /// <summary>
    /// Index of the visible tutorial step, where -1 means none is shown; SetTutorialStep hides
    /// every step for any value that matches no index.
    /// </summary>
    [SerializeField] private int tutorialStep = -1;
    /// <summary>
    /// Guards ShowTutorial and HideTutorial so each runs only on a real state change.
    /// </summary>
    private bool isShowTutorial;
    /// <summary>
    /// The accountability button's active state captured when the tutorial opens; HideTutorial
    /// restores it.
    /// </summary>
    private bool isShowAccountability;

    [SerializeField] private CanvasGroup alertInventory;
    [SerializeField] private CanvasGroup alertInventoryExecution;
    [SerializeField] private CanvasGroup alertAccountability;

    public UIProgressLevel GetProgress()
    {
        return this.progressView;
    }

    public Button GetTutorialCloseButton()
    {
        return tutorialClose;
    }

    public void ShowTutorial()
    {
        // Repeated calls are ignored so the saved button state is not overwritten by the
        // tutorial's own forced state.
        if (isShowTutorial) return;

        // Recorded before the button is forced active below.
        isShowAccountability = accountabilityButton.gameObject.activeInHierarchy;
        isShowTutorial = true;

        // For the tutorial, every phase-gated object and the accountability button are shown
        // regardless of phase.
        foreach (var item in hideObjectInPhase1)
        {
            item.SetActive(true);
        }
        accountabilityButton.gameObject.SetActive(true);

        if (isShowAccountability)
        {
            accountabilityButton.interactable = true;
        }
        else
        {
            // A button that was hidden becomes visible but disabled, dimmed to 30% alpha instantly
            // (duration 0).
            accountabilityButton.interactable = false;
            accountabilityButton.targetGraphic.DOFade(0.3f, 0f);
        }

        tutorialBackground.gameObject.SetActive(true);
        // SetUpdate(true) makes the DOTween fade use unscaled time, so it still runs when
        // Time.timeScale is 0.
        tutorialBackground.DOFade(0.8f, 0.2f).SetUpdate(true);

        SetTutorialStep(0);
    }

    public void HideTutorial()
    {
        if (!isShowTutorial) return;

        // Reapplies the phase rule rather than restoring earlier states: hidden in phase 1, shown
        // in any other phase.
        bool value = playerGameData.GetPhase() != 1;
        foreach (var item in hideObjectInPhase1)
        {
            item.SetActive(value);
        }

        isShowTutorial = false;
        accountabilityButton.interactable = true;
        accountabilityButton.targetGraphic.DOFade(1f, 0f);
        accountabilityButton.gameObject.SetActive(isShowAccountability);
        // The background is deactivated only after its 0.2 s fade completes, so it stays visible
        // while fading.
        tutorialBackground.DOFade(0f, 0.2f).OnComplete(() =>
        {
            tutorialBackground.gameObject.SetActive(false);
        }).SetUpdate(true);

        // -1 matches no step, so every active step fades out.
        SetTutorialStep(-1);
    }

    public void NextTutorial()
    {
        // Wraps around; with 4 steps, step 3 goes to step 0.
        SetTutorialStep((tutorialStep + 1) % tutorialSteps.Length);
    }

    public void PrevTutorial()
    {
        // From step 0 it wraps to the last step, otherwise it moves back one.
        SetTutorialStep(tutorialStep > 0 ? --tutorialStep : tutorialSteps.Length - 1);
    }

    public void SetTutorialStep(int step)
    {
        tutorialStep = step;
        for (int i = 0; i < tutorialSteps.Length; i++)
        {
            // Per-iteration copy so each OnComplete closure deactivates its own step instead of
            // reading the shared loop variable after the loop has ended.
            int temp = i;
            if(i == tutorialStep)
            {
                tutorialSteps[i].gameObject.SetActive(true);
                tutorialSteps[i].DOFade(1f, 0.3f).SetUpdate(true);
            }
            else if(tutorialSteps[i].gameObject.activeInHierarchy)
            {
                // Only steps that are still active are faded out, and each is deactivated once its
                // 0.3 s fade completes.
                tutorialSteps[i].DOFade(0f, 0.3f).OnComplete(() =>
                {
                    tutorialSteps[temp].gameObject.SetActive(false);
                }).SetUpdate(true);
            }
        }
    }

    public void ShowAccountability()
    {
        // In phase 3 the player advances to phase 4 and Next is called on the accountability
        // screen; in any other phase that screen is simply invoked.
        if (playerGameData.GetPhase() == 3)
        {
            playerGameData.SetPhase(4);
            GetScreen<UIScreenAccountability>().Next();
        }
        else
        {
            InvokeScreen<UIScreenAccountability>();
        }
    }

    public void ShowInventory()
    {
        InvokeScreen<UIScreenInventory>();
    }

    public void ShowMap()
    {
        InvokeScreen<UIScreenMap>();
    }

    public void ShowStarList()
    {
        InvokeScreen<UIScreenLetters>();
    }

    public void ShowTips()
    {
        InvokeScreen<UIScreenTips>();
    }

    public void ShowPause()
    {
        InvokeScreen<UIScreenPause>();
    }

    public void ShowSceneDescription()
    {
        InvokeScreen<UIScreenNewScene>();
    }

    private void Start()
    {
        UIScreenAlert alertScreen = GetScreen<UIScreenAlert>();

        if (alertScreen)
        {
            // Picked-alert count captured when the alert screen shows, shared by both lambdas
            // through the closure.
            int previousAlertCount = 0;
            alertScreen.onShow.AddListener(() => {
                previousAlertCount = alerts.GetNumberOfPicked();
            });

            alertScreen.onHideComplete.AddListener(() => {
                // True only on the change from zero to one picked alert, so the inventory hint
                // follows the first alert and not later ones.
                if (alerts.GetNumberOfPicked() == 1 && previousAlertCount == 0)
                {
                    alertInventory.DOFade(1f, 0.7f).SetUpdate(true);
                    alertInventory.gameObject.SetActive(true);
                }
            });
        }

        // Declared as null first so each lambda can refer to the other through the captured
        // variables once both are assigned.
        UnityAction onPhaseHide = null;
        UnityAction onPhaseChange = null;

        UIScreenPhase phaseScreen = GetScreen<UIScreenPhase>();

        if (phaseScreen)
        {
            // Fades in the execution hint, then unsubscribes both handlers from the phase screen.
            onPhaseHide = () =>
            {
                alertInventoryExecution.DOFade(1f, 0.7f).SetUpdate(true);
                alertInventoryExecution.gameObject.SetActive(true);
                phaseScreen.onPhaseChange.RemoveListener(onPhaseChange);
                phaseScreen.onHideComplete.RemoveListener(onPhaseHide);
            };
            
            onPhaseChange = () =>
            {
                // The hide handler is attached only when the new phase is 3, so the hint appears
                // when that phase screen finishes hiding.
                if (playerGameData.GetPhase() == 3)
                {
                    phaseScreen.onHideComplete.AddListener(onPhaseHide);
                }
            };

            phaseScreen.onPhaseChange.AddListener(onPhaseChange);
        }
    }

    private void OnEnable()
    {
        // Shows the raw scene name; OnSceneChange later replaces it with the map title.
        sceneLabel.text = SceneManager.GetActiveScene().name;

        SceneManager.activeSceneChanged += OnSceneChange;

        // Removing before adding keeps a single subscription.
        SaveManager.onLoad -= OnLoad;
        SaveManager.onLoad += OnLoad;

        // If the save is already loaded, OnLoad runs now instead of waiting for the event.
        if (SaveManager.IsLoaded())
        {
            OnLoad();
        }
    }

    private void OnDisable()
    {
        // Undoes exactly the subscriptions that OnLoad makes.
        playerGameData.onPhaseChange.RemoveListener(OnPhaseChanged);
        playerGameData.onPointChange.RemoveListener(OnPointChange);

        SceneManager.activeSceneChanged -= OnSceneChange;

        SaveManager.onLoad -= OnLoad;

        for (int i = 0; i < alerts.pickables.Length; i++)
        {
            alerts.pickables[i].onPicked.RemoveListener(OnAlertChange);
        }

        for (int i = 0; i < stars.pickables.Length; i++)
        {
            stars.pickables[i].onUsed.RemoveListener(OnStarChange);
            stars.pickables[i].onPicked.RemoveListener(OnStarChange);
        }
    }

    private void OnLoad()
    {
        playerGameData.onPhaseChange.AddListener(OnPhaseChanged);
        playerGameData.onPointChange.AddListener(OnPointChange);

        scoreView.SetValue(playerGameData.GetPoints(), false);

        for (int i = 0; i < alerts.pickables.Length; i++)
        {
            alerts.pickables[i].onPicked.AddListener(OnAlertChange);
        }

        for (int i = 0; i < stars.pickables.Length; i++)
        {
            stars.pickables[i].onUsed.AddListener(OnStarChange);
            stars.pickables[i].onPicked.AddListener(OnStarChange);
        }

        CalculatePhaseProgress(false);
        // OnStarChange ignores its argument, so null is enough to initialise the star bar and tip
        // buttons from current data.
        OnStarChange(null);

        // The right grade is 360 wide from phase 3 onward and 253 before; OnPhaseChanged applies
        // the same rule.
        rightGrade.sizeDelta = new Vector2(playerGameData.GetPhase() > 2 ? 360 : 253, rightGrade.sizeDelta.y);

        // Repeats the phase refresh 0.1 s later through Unity's name-based Invoke; nameof keeps
        // the string matching the method name.
        Invoke(nameof(OnPhaseChanged), 0.1f);
    }

    private void OnPhaseChanged()
    {
        CalculatePhaseProgress();

        bool value = playerGameData.GetPhase() != 1;
        foreach (var item in hideObjectInPhase1)
        {
            item.SetActive(value);
        }

        rightGrade.sizeDelta = new Vector2(playerGameData.GetPhase() > 2 ? 360 : 253, rightGrade.sizeDelta.y);
    }

    private void OnAlertChange(PickableData data)
    {
        CalculatePhaseProgress();
    }

    /// <summary>
    /// The bar fills by the share of picked-but-unused stars among stars not yet used. Example:
    /// with 10 stars, of which 4 are picked and 2 of those used, the fill is (4-2)/(10-2) = 0.25, a
    /// quarter of the way from 13 to the background height.
    /// </summary>
    private void OnStarChange(PickableData data)
    {
        int count = stars.GetNumberOfPicked();
        int countUsed = 0;

        for (int i = 0; i < stars.pickables.Length; i++)
        {
            // Counts only stars that are both picked and used.
            if(stars.pickables[i].picked && stars.pickables[i].used)
            {
                countUsed++;
            }
        }

        docStarLabel.text = count.ToString();
        starbarBackground.gameObject.SetActive(count > 0);
        Vector2 size = starbarSlide.sizeDelta;

        // When every star counts as used, the denominator would be zero, so the fill is forced to
        // 0.
        float value = stars.Length == countUsed ? 0f : (float)(count - countUsed) / (stars.Length - countUsed);
        size.y = Mathf.Lerp(13f, starbarBackground.rect.height, value);

        // A fill at or below 1% collapses the slide to zero height instead of the 13-unit minimum.
        if(value <= 0.01f)
        {
            size.y = 0f;
        }

        starbarSlide.sizeDelta = size;

        // Both tip buttons work only once at least one star is picked.
        starTipButton.interactable = count > 0;
        helpTipButton.interactable = count > 0;
    }

    private void CalculatePhaseProgress(bool animated = true)
    {
    }

    private void OnSceneChange(Scene current, Scene next)
    {
        // The label takes its title from the map entry of the scene being activated.
        sceneLabel.text = map.GetSceneDataByScene(next.name).title;
    }

    private void OnPointChange(int points)
    {
        scoreView.SetValue(points);
    }
}
