using System.Collections.Generic;

/// <summary>
/// Owns the states built through AddState and runs the actions of the current one.
/// </summary>
public class FSM
{
    private FSMBehaviour fsmBeha;
    private string name;
    private FSMState currentState;
    private readonly Dictionary<string, FSMState> states = new Dictionary<string, FSMState>();

    public void Init(FSMBehaviour fsmBeha, string name)
    {
        this.fsmBeha = fsmBeha;
        this.name = name;
    }

    public FSMState AddState(string name)
    {
        FSMState state = new FSMState(name, this);
        states[name] = state;
        return state;
    }

    public void Inicar(string stateName)
    {
        ChangeState(states[stateName]);
    }

    public void Update()
    {
        foreach (FSMAction action in currentState.GetActions())
        {
            action.OnUpdate();
        }
    }

    /// <summary>
    /// An event without a transition from the current state, or one mapped to null, is ignored.
    /// </summary>
    public void SendEvent(string eventId)
    {
        FSMState destination = currentState.GetTransition(eventId);

        if (destination == null)
        {
            return;
        }

        ChangeState(destination);
    }

    private void ChangeState(FSMState state)
    {
        if (currentState != null)
        {
            foreach (FSMAction action in currentState.GetActions())
            {
                action.OnExit();
            }
        }

        currentState = state;

        foreach (FSMAction action in currentState.GetActions())
        {
            action.OnEnter();
        }
    }
}
