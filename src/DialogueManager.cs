using System;

/// <summary>
/// Walks the current Dialogue one sentence at a time and reports each step through its events. The
/// single instance is created on first use and outlives scenes.
/// </summary>
public class DialogueManager
{
    public static readonly DialogueManager instance = new DialogueManager();

    public Action onBegin = () => { };
    public Action onChange = () => { };
    public Action onComplete = () => { };
    public Action onCancel = () => { };
    public Action onItemPickup = () => { };

    private Dialogue dialogue;
    private DialogueSentence currentSentence;
    private int currentStep;

    public void SetDialogue(Dialogue dialogue)
    {
        this.dialogue = dialogue;
        currentSentence = dialogue.GetRoot();
        currentStep = 1;
        onBegin();
    }

    public Dialogue GetDialogue()
    {
        return dialogue;
    }

    public DialogueSentenceData GetCurrentSentence()
    {
        return currentSentence.data;
    }

    public string[] GetAnswers()
    {
        return currentSentence.answers;
    }

    public int GetCurrentStep()
    {
        return currentStep;
    }

    /// <summary>
    /// Counts every node of the graph, so a dialogue with branches can end before the last step.
    /// </summary>
    public int GetNumberOfSteps()
    {
        return dialogue.nodes.Count;
    }

    /// <summary>
    /// A sentence that carries an item offers it with the speaker as the suggestion and raises
    /// onItemPickup in place of onChange. The dialogue stays set after onComplete, so listeners can
    /// still read it.
    /// </summary>
    public void Next(int option)
    {
        DialogueSentence next = currentSentence.GetNextSentence(option);

        if (next == null)
        {
            onComplete();
            return;
        }

        currentSentence = next;
        currentStep++;

        if (currentSentence.data.item)
        {
            currentSentence.data.item.TryPickup(currentSentence.data.name);
            onItemPickup();
            return;
        }

        onChange();
    }

    public void CancelDialogue()
    {
        onCancel();
    }
}
