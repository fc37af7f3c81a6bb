/*
 * Base for actions run by an FSMState: it keeps the owning state and the FSMBehaviour, offers
 * empty enter, update and exit hooks, and reports completion through isFinishAction.
 */
using UnityEngine;

public abstract class FSMAction
{
    private readonly FSMState owner;

    protected bool isFinishAction;

    protected FSMBehaviour fsmBeha;
    public FSMAction(FSMState owner, FSMBehaviour fsmBeha)
    {
        this.owner = owner;
        this.fsmBeha = fsmBeha;
    }

    public FSMState GetOwner()
    {
        return owner;
    }

    public virtual void OnEnter()
    {

    }

    public  virtual void OnUpdate()
    {

    }

    public virtual void OnExit()
    {

    }

    public bool IsFinish()
    {
        return isFinishAction;
    }
}
