using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

/// <summary>
/// The player's avatar. It walks with its NavMeshAgent and, once there, turns to face the look-at
/// point.
/// </summary>
public class MovePlayer : MonoBehaviour
{
    public static MovePlayer current { get; private set; }

    public UnityEvent onChange = new UnityEvent();
    public UnityEvent onComplete = new UnityEvent();

    private NavMeshAgent agent;
    private Vector3 target;
    private Vector3 lookAt;
    private bool walking;
    private bool turning;

    void Awake()
    {
        // Set in Awake so PlayerSpawn can call MoveTo right after Instantiate.
        current = this;
        agent = GetComponent<NavMeshAgent>();
    }

    public void MoveTo(Vector3 target)
    {
        MoveTo(target, target);
    }

    /// <summary>
    /// A lookAt equal to target means there is nothing to face on arrival.
    /// </summary>
    public void MoveTo(Vector3 target, Vector3 lookAt)
    {
        this.target = target;
        this.lookAt = lookAt;
        walking = true;
        turning = false;
        agent.SetDestination(target);
        onChange.Invoke();
    }

    public bool IsMinDistance(Vector3 target)
    {
        return Vector3.Distance(transform.position, target) <= agent.stoppingDistance;
    }

    void Update()
    {
        if (walking && !agent.pathPending && agent.remainingDistance <= agent.stoppingDistance)
        {
            walking = false;
            turning = lookAt != target;
            onComplete.Invoke();
        }

        if (turning)
        {
            Vector3 direction = lookAt - transform.position;
            direction.y = 0;
            Quaternion rotation = Quaternion.LookRotation(direction);
            // Turns at 200 degrees per second, as the NPC actions do.
            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, 200 * Time.deltaTime);
            turning = transform.rotation != rotation;
        }
    }
}
