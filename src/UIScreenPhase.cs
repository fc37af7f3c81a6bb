/*
 * Shows a phase card with the phase name, description and objectives, using staged open and close
 * animations that run on unscaled time. Once the save system has loaded, it moves phase 0 to 1, or
 * phase 2 to 3 when any alert is approved. Each later phase change from playerGameData fills the
 * card from descriptions entry GetPhase() - 1, shows it and raises onPhaseChange.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.UI;

public class UIScreenPhase : UIScreen
{
    [Header("Inner Components Reference")]
    [SerializeField] RectTransform bodyRect;
    [SerializeField] RectTransform textRect;
    [SerializeField] CanvasGroup HeaderCG, BodyCG, FooterCG, TextCG;


    [Header("Filled by Data")]
    [SerializeField] private TextMeshProUGUI header, content, objective;

    [Header("Data")]
    [SerializeField] PhasesDescriptions phasesDescriptions;
    [SerializeField] PlayerGameData playerGameData;
    [SerializeField] AlertDB alertDB;

    [Header("Event")]
    [SerializeField] public UnityEvent onPhaseChange;

    public bool SetValue(int phase)
    {
        // An out-of-range index returns false, so OnPhaseChanged skips Show. Valid indices run
        // from 0 to phases.Length - 1.
        if(phase < 0 || phase > phasesDescriptions.phases.Length - 1)
            return false;

        // The completed label appears only when GetPhase() - 1 is past this index. With GetPhase()
        // 3, phase 1 gets it and phase 2 does not. OnPhaseChanged passes exactly GetPhase() - 1,
        // so it gets the starting label.
        string txt = playerGameData.GetPhase() - 1 > phase ? "Fase Concluída" : "Iniciando...";
        PhasesDescriptions.PhaseInfo data = phasesDescriptions.phases[phase];
        TextCG.GetComponent<TextMeshProUGUI>().text = txt;
        header.text = $"FASE {phase + 1} - <color=white>{data.name}";
        content.text = data.description;
        // Phase 0 gets the singular objective heading and later phases the plural one. The open
        // color tag tints the rest of the text.
        if(phase == 0)
            objective.text = $"<size=16><b><i>OBJETIVO:</i></b></size>\n<color=white>{data.objective}";
        else
            objective.text = $"<size=16><b><i>OBJETIVOS:</i></b></size>\n<color=white>{data.objective}";
        return true;
    }

    /// <summary>
    /// Both coroutines are started by name, so renaming AnimationInitial or AnimationFinal breaks
    /// these calls without a compile error.
    /// </summary>
    protected override void AnimateShow(TweenCallback done) { StartCoroutine("AnimationInitial", done); }
    protected override void AnimateHide(TweenCallback done) { StartCoroutine("AnimationFinal", done); }

    /// <summary>
    /// Waits one frame and subscribes once. An already finished load is handled at once.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;

        SaveManager.onLoad -= OnLoad;
        SaveManager.onLoad += OnLoad;

        if (SaveManager.IsLoaded()) OnLoad();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        SaveManager.onLoad -= OnLoad;
        playerGameData.onPhaseChange.RemoveListener(OnPhaseChanged);
    }

    private void OnLoad()
    {
        playerGameData.onPhaseChange.AddListener(OnPhaseChanged);
        if (playerGameData.GetPhase() == 0)
            playerGameData.SetPhase(1);
        else if (playerGameData.GetPhase() == 2 && HasApprovedAlert())
            playerGameData.SetPhase(3);
    }

    private bool HasApprovedAlert()
    {
        for (int i = 0; i < alertDB.Length; i++)
            if (alertDB.pickables[i].isApproved)
                return true;

        return false;
    }

    /// <summary>
    /// Collapses the modal and status text to zero, then grows them over 0.4 seconds into a
    /// 75.9-high strip that fades in the header. After 1.5 seconds it expands to bodyRect's height,
    /// swaps the status text for body and footer, and calls done about 3.3 seconds after the first
    /// frame. Tweens use SetUpdate(true) and waits read Time.unscaledTime, so the animation plays
    /// while timeScale is zero.
    /// </summary>
    private IEnumerator AnimationInitial(TweenCallback done)
    {
        RectTransform modalRect = modal.transform as RectTransform;
        background.gameObject.SetActive(true);
        modal.gameObject.SetActive(true);
        modal.DOFade(1, 0.2f).SetUpdate(true);
        background.DOFade(backgroundOpacity, 0.2f).SetUpdate(true);
        HeaderCG.alpha = 0;
        BodyCG.alpha = 0;
        FooterCG.alpha = 0;
        modalRect.sizeDelta = Vector2.zero;
        textRect.sizeDelta = Vector2.zero;
        TextCG.DOFade(1, 0.3f).SetUpdate(true);
        yield return null;
        textRect.DOAnchorPos3DY(43, 0.4f).SetUpdate(true);
        modalRect.DOSizeDelta(new Vector2(0, 75.9f), 0.4f).SetUpdate(true);

        float time = Time.unscaledTime;
        while (Time.unscaledTime - time < 0.4f)
            yield return null;
        HeaderCG.DOFade(1, 0.3f).SetUpdate(true);

        time = Time.unscaledTime;
        while (Time.unscaledTime - time < 1.5f)
            yield return null;

        // The text moves just above the middle of the grown modal: a body 200 high sends it to y
        // 108.
        textRect.DOAnchorPos3DY(bodyRect.sizeDelta.y / 2 + 8, 0.7f).SetUpdate(true);
        modalRect.DOSizeDelta(new Vector2(0f, bodyRect.sizeDelta.y), 0.7f).SetUpdate(true);
        time = Time.unscaledTime;
        while (Time.unscaledTime - time < 0.7f)
            yield return null;

        TextCG.DOFade(0, 0.3f).SetUpdate(true);
        BodyCG.DOFade(1, 0.5f).SetUpdate(true);
        FooterCG.DOFade(1, 0.5f).SetUpdate(true);

        time = Time.unscaledTime;
        while (Time.unscaledTime - time < 0.7f)
            yield return null;

        done();
    }
    private IEnumerator AnimationFinal(TweenCallback done)
    {
        RectTransform modalRect = modal.transform as RectTransform;
        yield return null;

        // Header, body and footer fade while the modal shrinks to zero over 0.6 seconds. Both
        // objects are deactivated after that wait, just before done.
        HeaderCG.DOFade(0, 0.3f).SetUpdate(UpdateType.Normal, true);
        BodyCG.DOFade(0, 0.3f).SetUpdate(UpdateType.Normal, true);
        FooterCG.DOFade(0, 0.3f).SetUpdate(UpdateType.Normal, true);
        modalRect.DOSizeDelta(new Vector2(0, 0), 0.6f).SetUpdate(UpdateType.Normal, true);

        background.DOFade(0, 0.3f).SetDelay(0.4f).SetUpdate(UpdateType.Normal, true);

        float time = Time.unscaledTime;
        while (Time.unscaledTime - time < 0.6f)
            yield return null;

        background.gameObject.SetActive(false);
        modal.gameObject.SetActive(false);

        done();
    }

    private void OnPhaseChanged()
    {
        if (SetValue(playerGameData.GetPhase() - 1))
        {
            Show();
            onPhaseChange.Invoke();
        }
    }
}
