/*
 * Chooses which dialogue an NPC starts and signals when it ends. In phase 1 the default dialogue
 * is used. Otherwise the first entry whose alert flags match its condition wins, falling back to
 * the default. StartDialogue hands the choice to DialogueManager and listens for its completion or
 * cancel. Either one invokes onComplete once and removes both listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class NPCDialogue : MonoBehaviour {
    [System.Serializable] public struct DialogueByCondition {
        public Alert alert;
        public AlertCondition condition;
        public Dialogue dialogue;

        public bool IsValid() {
            // Requires both references to be set and all three flags to match exactly.
            return alert && dialogue && alert.activated == condition.activated && alert.picked == condition.picked && alert.solved == condition.solved;
        }
    }

    [System.Serializable] public struct AlertCondition {
        public bool activated;
        public bool picked;
        public bool solved;
    }

    [SerializeField] private DialogueByCondition[] dialogues;
    [SerializeField] private Dialogue defaultDialogue;
    [SerializeField] private PlayerGameData playerGameData;
    [SerializeField] private UnityEvent onComplete;
    
    public void StartDialogue() {
        Dialogue dialogue = FindDialogue();
        
        // With no dialogue found, nothing is sent, but the listeners below are still attached.
        if (dialogue) {
            DialogueManager.instance.SetDialogue(dialogue);
        }
        
        // Removing before adding keeps repeated calls from subscribing twice; removing a handler
        // that is not attached has no effect.
        DialogueManager.instance.onComplete -= DialogueOnComplete;
        DialogueManager.instance.onCancel -= DialogueOnComplete;
        DialogueManager.instance.onComplete += DialogueOnComplete;
        DialogueManager.instance.onCancel += DialogueOnComplete;
    }

    private Dialogue FindDialogue() {
        // The phase check only applies when player data is assigned.
        if (playerGameData && playerGameData.GetPhase() == 1) {
            return defaultDialogue;
        }
        
        for (int i = 0; i < dialogues.Length; i++) {
            if (dialogues[i].IsValid()) {
                return dialogues[i].dialogue;                
            }
        }

        return defaultDialogue;
    }

    private void DialogueOnComplete() {
        onComplete.Invoke();
        
        // Unsubscribing here stops dialogues started elsewhere from firing this NPC's onComplete.
        DialogueManager.instance.onComplete -= DialogueOnComplete;
        DialogueManager.instance.onCancel -= DialogueOnComplete;
    }
}
