/*
 * Builds an FSM for an NPC in Start according to initState, then steps it every frame. The idle
 * setup creates one state and starts there; the walk setup links an idle and a patrol state in
 * both directions, attaches an IdleAction and an NpcAction, and starts idle. StopMov and ResumeMov
 * forward to the patrol action and do nothing when none was built.
 */
using UnityEngine;
using System.Collections.Generic;
public class FSMBehaviour : MonoBehaviour
{


    public enum InitState { idle, walk}

    private FSM fsm;

    private FSMState IdleState;
    private  FSMState PatrolState;
    private  FSMState SitState;

    private IdleAction IdleAction;
    private NpcAction PatrolAction;
    private TriggerAniAction SitAction;

    public InitState initState;
    public bool revertMove;

    public float tempStandByMin;
    public float tempStandByMax;
    public List<Vector4> pos = new List<Vector4>();
    void Start()
    {
        fsm = new FSM();
        fsm.Init(this, "npc");

        if (initState == InitState.idle)
        {
          IdleState = fsm.AddState("IdleState");


            IdleAction = new IdleAction(IdleState, this);

            fsm.Inicar("IdleState");
        }

        else if (initState == InitState.walk)
        {

            IdleState = fsm.AddState("IdleState");
            PatrolState = fsm.AddState("PatrolState");

            IdleState.AddTransition("ToPatrol", PatrolState);
            PatrolState.AddTransition("ToIdle", IdleState);

            IdleAction = new IdleAction(IdleState,this);

            PatrolAction = new NpcAction(PatrolState,this);

            IdleState.AddAction(IdleAction);
            PatrolState.AddAction(PatrolAction);

            IdleAction.Init(1, "ToPatrol", false);

            // The standby time is drawn once at setup from the float range tempStandByMin to
            // tempStandByMax; e.g. 2 and 5 yield a value between 2 and 5.
            PatrolAction.Init(pos, revertMove, "ToIdle", Random.Range(tempStandByMin, tempStandByMax));

            fsm.Inicar("IdleState");
        }
    }
    public void StopMov()
    {
        if(PatrolAction != null)
        {
            PatrolAction.StopMovimento();
        }
    }
    public void ResumeMov()
    {
        if (PatrolAction != null)
        {
            PatrolAction.ResumeMov();
        }
    }
    void Update()
    {
        fsm.Update();
    }

    public FSM GetOwner()
    {
        return fsm;
    }
}
