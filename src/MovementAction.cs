/*
 * FSM action that stores a duration, a finish event id and a loop flag; Finish sends the finish
 * event through the owning state to the FSM and, in loop mode, restores duration to its Init
 * value.
 */
using UnityEngine;
using UnityEngine.Events;

public class MovementAction : FSMAction
{
    public UnityEvent EndActionEvent = new UnityEvent();
    private float duration;
    private float cachedDuration;
    private string finishEvent;
    private bool isInfinityLoop;

    public MovementAction(FSMState owner, FSMBehaviour fsmBeha) : base(owner, fsmBeha)
    {
    }

    void Start()
    {
        EndActionEvent.AddListener(ExitAction);
    }

    public override void OnEnter()
    {
    }


    public void Init(string textToShow, float duration, string finishEvent, bool isInfinityLoop)
    {
        this.duration = duration;
        this.cachedDuration = duration;
        this.finishEvent = finishEvent;
        this.isInfinityLoop = isInfinityLoop;
    }

    private void ExitAction()
    {
        Debug.Log("Exit Action");
        Finish();
    }

    public override void OnExit()
    {
    }

    public void Finish()
    {
        // A null or empty finishEvent sends nothing, so the FSM stays in its current state.
        if (!string.IsNullOrEmpty(finishEvent))
        {
            GetOwner().SendEvent(finishEvent);
        }

        if (isInfinityLoop)
        {
            duration = cachedDuration;
        }
    }
}
