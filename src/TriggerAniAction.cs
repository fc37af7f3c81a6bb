/*
 * Implements an FSM action driven by its owner state. Init stores the parameters once, and OnEnter
 * resets the timer and either sets the animator bool or begins turning. OnUpdate counts down,
 * turns toward the target yaw and sets the bool on arrival. When the timer runs out it clears the
 * bool, and Finish either resets the timer or sends the finish event to the owner state.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// FSM action that turns to rotY when lookAt is set, then holds an animator bool until duration
/// runs out, then finishes or loops.
/// </summary>
public class TriggerAniAction : FSMAction
{
    [SerializeField] private Animator anim;
    private string finishEvent;
    private bool isInfinityLoop;

    private string nameAni;
    private float duration, cachedDuration;

    private float rotY;
    private bool lookAt, turning = true;

    public TriggerAniAction(FSMState owner, FSMBehaviour fsmBeha) : base(owner, fsmBeha)
    {
    }

    public void Init(string nameAni, float duration, bool isInfinityLoop,string finishEvent, bool lookAt, float rotY)
    {
        // The Animator is taken from the FSMBehaviour's object, replacing any inspector value, so
        // Init must run before OnEnter.
        this.anim = fsmBeha.GetComponent<Animator>();
        this.nameAni = nameAni;
        this.duration =  duration;
        // cachedDuration keeps the original length, so OnEnter and looping can reset the
        // countdown.
        this.cachedDuration = duration;
        this.isInfinityLoop = isInfinityLoop;
        this.finishEvent = finishEvent;
        this.rotY = rotY;
        this.lookAt = lookAt;
    }

    public override void OnEnter()
    {
        turning = lookAt;
        // Without lookAt there is no turn, so the animation starts at once.
        if (!turning) anim.SetBool(nameAni, true);
        duration = cachedDuration;
    }

    public override void OnUpdate()
    {
        duration -= Time.deltaTime;

        // The timer also runs during the turn, so a turn that takes longer than duration ends the
        // action before the animation starts.
        if (duration <= 0)
        {
            anim.SetBool(nameAni, false);
            Finish();
            return;
        }

        if (turning)
        {
            // Turns at 200 degrees per second about the Y axis only; a 90 degree turn takes 0.45
            // s.
            fsmBeha.transform.rotation = Quaternion.RotateTowards(fsmBeha.transform.rotation, Quaternion.Euler(new Vector3(0, rotY, 0)), 200 * Time.deltaTime);
            // RotateTowards lands exactly on the target once it is within one step, so this check
            // ends the turn.
            if (fsmBeha.transform.rotation == Quaternion.Euler(new Vector3(0, rotY, 0)))
            {
                turning = false;
                anim.SetBool(nameAni, true);
            }
        }
    }

    public override void OnExit()
    {
    }
    
    public void Finish()
    {
        if (isInfinityLoop)
        {
            duration = cachedDuration;
            return;
        }

        // With no loop and no finish event, duration stays at or below zero, so each later
        // OnUpdate clears the bool and calls Finish again.
        if (!string.IsNullOrEmpty(finishEvent))
        {
            // The flag is set before SendEvent, so it is already true if the event changes state
            // immediately.
            isFinishAction = true;
            GetOwner().SendEvent(finishEvent);
        }
    }
}
