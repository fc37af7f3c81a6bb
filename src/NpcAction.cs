using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// FSM action that walks the NPC's NavMeshAgent through the points in order. At each point it
/// turns to the point's w (a Y rotation) and stands by, and after the last one it sends
/// finishEvent.
/// </summary>
public class NpcAction : FSMAction
{
    private NavMeshAgent agent;
    private List<Vector4> points;
    private bool revert;
    private string finishEvent;
    private float standByTime;

    private int index;
    private float standBy;
    private bool standing;

    public NpcAction(FSMState owner, FSMBehaviour fsmBeha) : base(owner, fsmBeha)
    {
    }

    public void Init(List<Vector4> points, bool revert, string finishEvent, float standByTime)
    {
        this.agent = fsmBeha.GetComponent<NavMeshAgent>();
        // A copy, so reverting does not reorder the behaviour's own list.
        this.points = new List<Vector4>(points);
        this.revert = revert;
        this.finishEvent = finishEvent;
        this.standByTime = standByTime;
    }

    public override void OnEnter()
    {
        isFinishAction = false;
        index = 0;
        GoToPoint();
    }

    public override void OnUpdate()
    {
        if (isFinishAction)
        {
            return;
        }

        if (standing)
        {
            standBy -= Time.deltaTime;
            Quaternion rotation = Quaternion.Euler(0, points[index].w, 0);
            fsmBeha.transform.rotation = Quaternion.RotateTowards(fsmBeha.transform.rotation, rotation, 200 * Time.deltaTime);

            if (standBy <= 0)
            {
                NextPoint();
            }
            return;
        }

        if (!agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
        {
            standing = true;
            standBy = standByTime;
        }
    }

    public void StopMovimento()
    {
        agent.isStopped = true;
    }

    public void ResumeMov()
    {
        agent.isStopped = false;
    }

    private void GoToPoint()
    {
        standing = false;
        agent.SetDestination(points[index]);
    }

    /// <summary>
    /// With revert the list is turned around at the end, so the next patrol walks back the same
    /// way; otherwise it starts again from the first point.
    /// </summary>
    private void NextPoint()
    {
        index++;

        if (index < points.Count)
        {
            GoToPoint();
            return;
        }

        standing = false;

        if (revert)
        {
            points.Reverse();
        }

        isFinishAction = true;
        GetOwner().SendEvent(finishEvent);
    }
}
