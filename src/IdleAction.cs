using UnityEngine;

/// <summary>
/// FSM action that waits for duration seconds, then sends finishEvent, or starts the wait again
/// when looping.
/// </summary>
public class IdleAction : FSMAction
{
    private string finishEvent;
    private bool isInfinityLoop;
    private float duration, cachedDuration;

    public IdleAction(FSMState owner, FSMBehaviour fsmBeha) : base(owner, fsmBeha)
    {
    }

    public void Init(float duration, string finishEvent, bool isInfinityLoop)
    {
        this.duration = duration;
        this.cachedDuration = duration;
        this.finishEvent = finishEvent;
        this.isInfinityLoop = isInfinityLoop;
    }

    public override void OnEnter()
    {
        isFinishAction = false;
        duration = cachedDuration;
    }

    public override void OnUpdate()
    {
        duration -= Time.deltaTime;

        if (duration <= 0)
        {
            Finish();
        }
    }

    public void Finish()
    {
        if (isInfinityLoop)
        {
            duration = cachedDuration;
            return;
        }

        isFinishAction = true;
        GetOwner().SendEvent(finishEvent);
    }
}
