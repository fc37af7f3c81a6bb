/*
 * Forwards Unity's per-frame Update call to the FSM held in the fsm field, alongside fields for
 * left and right move states and actions.
 */
using UnityEngine;

public class AITestTwo : MonoBehaviour
{
    private FSM fsm;
    private FSMState MoveLeftState;
    private FSMState MoveRightState;

    private TextAction MoveLeftTextAction;
    private TextAction MoveRightTextAction;

    private MovementAction MoveLeftAction;
    private MovementAction MoveRightAction;


    void Start()
    {

    }

    void Update()
    {
        fsm.Update();
    }
}
