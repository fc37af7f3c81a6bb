/*
 * Sends its assigned dialogue to DialogueManager when TriggerDialogue runs. Start creates a
 * private event and registers that method on it.
 */
using UnityEngine;
using UnityEngine.Events;

public class DialogueTrigger : MonoBehaviour
{
    public Dialogue dialogueFull;
    private UnityEvent triggerDialogEvent;

    private void Start()
    {
        if (triggerDialogEvent == null)
        {
            triggerDialogEvent = new UnityEvent();
        }

        triggerDialogEvent.AddListener(TriggerDialogue);
    }

    public void TriggerDialogue()
    {
        DialogueManager.instance.SetDialogue(dialogueFull);
    }
}
