/*
 * Shows the active DialogueManager conversation as a modal of speech balloons plus answer buttons.
 * Manager events drive it: begin shows and fills it at once, change runs hide, refill, relayout
 * and show in order, and cancel or complete hides it. Balloons and buttons are cloned from
 * templates when first needed and reused afterwards, and any extras are deactivated. During a
 * balloon animation the body's LayoutGroup is disabled so the tweens can move balloons freely. All
 * tweens run on unscaled time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIScreenDialogue : UIScreen
{
    [SerializeField]
    private SceneMap maps;

    [SerializeField]
    private UnityEngine.UI.Image gradient;

    [SerializeField]
    private GameObject modalView;
    [SerializeField]
    private TextMeshProUGUI ambientLabel;
    [SerializeField]
    private TextMeshProUGUI headerLabel;
    [SerializeField]
    private TextMeshProUGUI amountLabel;
    [SerializeField]
    private TextMeshProUGUI optionsDescriptionLabel;
    [SerializeField]
    private CanvasGroup bodyGroup;

    [SerializeField]
    private RectTransform balloonTemplate;
    [SerializeField]
    private Button buttonTemplate;

    /// <summary>
    /// Slot 0 is always buttonTemplate itself, and the array grows but never shrinks.
    /// </summary>
    private Button[] buttons;

    /// <summary>
    /// Balloon index equals paragraph index, and this holds only clones, never the template.
    /// </summary>
    private List<RectTransform> balloons = new List<RectTransform>();

    public void SelectAnswer(int index)
    {
        // Wired to each button with that button's index, so button i sends answer i to the
        // manager.
        DialogueManager.instance.Next(index);
    }

    public void Cancel()
    {
        DialogueManager.instance.CancelDialogue();
    }

    protected override void AnimateHide(DG.Tweening.TweenCallback done)
    {
        gradient.DOFade(0, 0.3f).SetUpdate(true);

        base.AnimateHide(done);
    }
    protected override void AnimateShow(DG.Tweening.TweenCallback done)
    {
        // Assigned before the base call, which then runs with the 0.4 value.
        backgroundOpacity = 0.4f;

        gradient.DOFade(1, 1f).SetUpdate(true);

        base.AnimateShow(done);
    }

    private void Start()
    {
        // The template stays hidden and is used only as a source for clones.
        balloonTemplate.gameObject.SetActive(false);

        // Every handler added here is removed again in OnDestroy.
        DialogueManager.instance.onBegin += OnDialogueBegin;
        DialogueManager.instance.onChange += OnDialogueChange;
        DialogueManager.instance.onCancel += OnDialogueCancel;
        DialogueManager.instance.onItemPickup += OnDialogueItemPickup;
        DialogueManager.instance.onComplete += OnDialogueComplete;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        DialogueManager.instance.onBegin -= OnDialogueBegin;
        DialogueManager.instance.onChange -= OnDialogueChange;
        DialogueManager.instance.onCancel -= OnDialogueCancel;
        DialogueManager.instance.onItemPickup -= OnDialogueItemPickup;
        DialogueManager.instance.onComplete -= OnDialogueComplete;
    }

    private void OnDialogueBegin()
    {

        Show();
        Fill(DialogueManager.instance.GetCurrentSentence(), DialogueManager.instance.GetAnswers(),
            DialogueManager.instance.GetCurrentStep(), DialogueManager.instance.GetNumberOfSteps());

        // The first sentence gets no hide or show animation, only the layout pass.
        StartCoroutine("UpdateLayout");
    }

    private void OnDialogueChange()
    {
        StartCoroutine(HideFillAndShow(DialogueManager.instance.GetCurrentSentence(), DialogueManager.instance.GetAnswers(),
        DialogueManager.instance.GetCurrentStep(), DialogueManager.instance.GetNumberOfSteps()));
    }

    private void OnDialogueItemPickup()
    {
        // An item pickup advances the dialogue at once as if answer 0 had been picked.
        DialogueManager.instance.Next(0);
    }

    private void OnDialogueCancel()
    {
        Hide();
    }

    private void OnDialogueComplete()
    {
        Hide();
    }

    private void Fill(DialogueSentenceData sentence, string[] answers, int step, int steps)
    {
        amountLabel.text = "FALA " + step + " DE " + steps;

        headerLabel.text = sentence.name;

        string currentSceneName = SceneManager.GetActiveScene().name;
        ambientLabel.text = maps.GetSceneDataByScene(currentSceneName).title.Replace('\n', ' ').Trim();

        FillBalloons(sentence);
        // Makes at least one button so a sentence with no answers still has a way to continue.
        CreateButtonsByAmount(Mathf.Max(1, answers.Length));

        for (int i = 0; i < answers.Length; i++)
            buttons[i].GetComponentInChildren<TextMeshProUGUI>().text = string.IsNullOrEmpty(answers[i]) ? "Ler mais" : answers[i];

        // The options description shows only when there are two or more answers.
        optionsDescriptionLabel.gameObject.SetActive(answers != null && answers.Length > 1);

        if (answers == null || answers.Length == 0)
            buttons[0].GetComponentInChildren<TextMeshProUGUI>().text = "Concluir";
    }

    private void FillBalloons(DialogueSentenceData sentence)
    {
        Player player = PlayerManager.GetCurrentPlayer();
        // With no current player, or any value other than "Feminino", the masculine forms are
        // used.
        bool isFemale = player != null && player.genre == "Feminino";
        string[] labels = sentence.Text.Trim().
            Replace("{{USER}}", isFemale ? "gestora" : "gestor")
            .Replace("{{SENHOR}}", isFemale ? "senhora" : "senhor")
            .Replace("{{DIRETOR}}", isFemale ? "diretora" : "diretor")
            .Replace("{{UPGESTOR}}", isFemale ? "Gestora" : "Gestor")
            .Replace("{{O_UPSENHOR}}", isFemale ? "A senhora" : "O senhor")
            .Replace("{{O_SENHOR}}", isFemale ? "a senhora" : "o senhor")
            .Split(new char[] { '\n'});
        // A blank line starts a new balloon. For "A\nB\n\nC" the balloons are "A\nB" and "C",
        // because the blank line moves paragraph to 1 and "C" follows an empty line, so it
        // replaces the text instead of being appended.
        int paragraph = 0;

        for (int i = 0; i < labels.Length; i++)
        {
            if (string.IsNullOrEmpty(labels[i]))
                paragraph++;

            if (balloons.Count <= paragraph)
            {
                RectTransform copy = Instantiate(balloonTemplate, balloonTemplate.parent);

                // The sibling index is set to the paragraph index so the balloons keep the text
                // order in the layout.
                copy.SetSiblingIndex(paragraph);
                copy.gameObject.SetActive(true);

                balloons.Add(copy);
            }

            balloons[paragraph].gameObject.SetActive(true);
            TextMeshProUGUI balloonLabel = balloons[paragraph].GetComponentInChildren<TextMeshProUGUI>();
            // A paragraph's later lines are joined to its balloon with line breaks.
            balloonLabel.text = i > 0 && labels[i].Length > 0 && labels[i - 1].Length > 0 ? balloonLabel.text + "\n" + labels[i] : labels[i];
        }

        // Balloons past the last paragraph stay in the list but are hidden so they can be reused
        // later.
        for (int i = paragraph + 1; i < balloons.Count; i++)
            balloons[i].gameObject.SetActive(false);
    }

    private void CreateButtonsByAmount(int amount)
    {
        if (buttons == null)
        {
            buttons = new Button[] { buttonTemplate };
            buttons[0].onClick.AddListener(() => SelectAnswer(0));
        }

        int currentAmount = buttons.Length;

        if (currentAmount < amount)
        {
            Array.Resize(ref buttons, amount);

            for (int i = currentAmount; i < amount; i++)
            {
                // Copies the loop index so each listener keeps its own value and not the final
                // one.
                int temp = i;

                buttons[i] = Instantiate(buttonTemplate, buttonTemplate.transform.parent);
                buttons[i].onClick.AddListener(() => SelectAnswer(temp));
            }
        }

        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons beyond the requested amount are hidden, not destroyed.
            buttons[i].gameObject.SetActive(i < amount);
        }
    }

    private IEnumerator HideFillAndShow(DialogueSentenceData sentence, string[] answers, int step, int steps)
    {
        // The order matters: old content fades out, then the text is replaced, then the modal is
        // resized, and only then does the new content fade in.
        yield return StartCoroutine(BalloonHideCoroutine());

        Fill(sentence, answers, step, steps);
        yield return StartCoroutine("UpdateLayout");

        yield return StartCoroutine(BalloonShowCoroutine());
    }


    private IEnumerator UpdateLayout()
    {
        var modalTrans = modal.transform as RectTransform;
        // Toggling the view forces a layout rebuild. The two frames that follow let the body's
        // height settle before it is read.
        modalView.SetActive(false);
        modalView.SetActive(true);

        yield return null;
        yield return null;

        // The modal is moved to the body height plus a 90-unit margin: a 300-high body gives a
        // target of 390.
        var targetY = bodyGroup.GetComponent<RectTransform>().rect.height + 90;

        modalTrans.DOKill();
        modalTrans.DOAnchorPosY(targetY, 0.3f).SetUpdate(true);

        float time = Time.unscaledTime;
        // Waits out the 0.3 s tween so a caller that yields on this coroutine resumes only after
        // the move has finished.
        while (Time.unscaledTime - time < 0.3f)
            yield return null;
    }

    private IEnumerator BalloonHideCoroutine()
    {
        const float duration = 0.2f;

        // Disabled while tweening, because the layout would otherwise reset the anchored positions
        // being animated.
        bodyGroup.GetComponent<LayoutGroup>().enabled = false;

        for (int i = 0; i < balloons.Count; i++)
        {
            RectTransform trans = balloons[i].transform as RectTransform;
            trans.DOAnchorPosY(trans.anchoredPosition.y + 20, duration).SetUpdate(true);

            CanvasGroup group = balloons[i].gameObject.GetComponent<CanvasGroup>();
            if (!group)
                group = balloons[i].gameObject.AddComponent<CanvasGroup>();

            group.DOFade(0, duration).SetUpdate(true);
        }

        var btrans = buttonTemplate.transform.parent;
        var bgroup = btrans.GetComponent<CanvasGroup>();
        if (!bgroup)
            bgroup = btrans.gameObject.AddComponent<CanvasGroup>();

        bgroup.DOFade(0, duration).SetUpdate(true);

        float time = Time.unscaledTime;
        while (Time.unscaledTime - time < duration)
            yield return null;

        bodyGroup.GetComponent<LayoutGroup>().enabled = true;
    }

    private IEnumerator BalloonShowCoroutine()
    {
        const float duration = 0.2f;

        bodyGroup.GetComponent<LayoutGroup>().enabled = false;

        for (int i = 0; i < balloons.Count; i++)
        {
            RectTransform trans = balloons[i].transform as RectTransform;

            float pos = trans.anchoredPosition.y;
            // Each balloon starts 50 units below its laid-out position and slides back up to it.
            trans.anchoredPosition += Vector2.up * (-50);
            trans.DOAnchorPosY(pos, duration).SetUpdate(true);

            CanvasGroup group = balloons[i].gameObject.GetComponent<CanvasGroup>();
            
            group.DOFade(1, duration).SetUpdate(true);
        }

        float time = Time.unscaledTime;
        while (Time.unscaledTime - time < duration)
            yield return null;

        // The buttons fade in only after the balloons have finished appearing.
        var btrans = buttonTemplate.transform.parent;
        var bgroup = btrans.GetComponent<CanvasGroup>();
        if (!bgroup)
            bgroup = btrans.gameObject.AddComponent<CanvasGroup>();

        bgroup.DOFade(1, duration).SetUpdate(true);

        bodyGroup.GetComponent<LayoutGroup>().enabled = true;
    }
}
