/*
 * Forwards Unity's per-frame Update call to the FSM held in the fsm field.
 */
using UnityEngine;

public class AITest : MonoBehaviour
{
    private FSM fsm;
    private FSMState PatrolState;
    private FSMState IdleState;


    private TextAction PatrolAction;
    private TextAction IdleAction;
    private TextAction TestAction;
    void Start()
    {

    }

    void Update()
    {
        fsm.Update();
    }
}
