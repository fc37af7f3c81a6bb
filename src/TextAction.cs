/// <summary>
/// FSM action with no behaviour of its own.
/// </summary>
public class TextAction : FSMAction
{
    public TextAction(FSMState owner, FSMBehaviour fsmBeha) : base(owner, fsmBeha)
    {
    }
}
