// Stand-in for UnityEngine.AI.NavMeshAgent: walks its transform in a straight line to the destination as frames run; no NavMesh.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    /// <summary>
    /// The path is computed at once (pathPending is always false) and is the straight line to the
    /// destination. Each frame (StandIn.onFrame, with Time.deltaTime so timeScale applies) an enabled,
    /// not stopped agent moves speed * deltaTime toward the destination, never closer than
    /// stoppingDistance, and faces its way of travel (updateRotation). On reaching stoppingDistance
    /// velocity is zero; with a zero stoppingDistance the path is then done (hasPath false).
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> walking = new List<NavMeshAgent>();

        static NavMeshAgent()
        {
            StandIn.onFrame += Tick;
            StandIn.onReset += walking.Clear;
        }

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }

        [NonSerialized] Vector3 target;
        [NonSerialized] bool pathActive;
        [NonSerialized] Vector3 currentVelocity;
        [NonSerialized] bool arrived;

        public bool hasPath => pathActive;
        public bool pathPending => false;
        public Vector3 velocity => currentVelocity;
        public Vector3 pathEndPosition => pathActive ? target : transform.position;
        /// <summary>Distance left to the destination; once stopped within stoppingDistance, never more than stoppingDistance; 0 without a path.</summary>
        public float remainingDistance
        {
            get
            {
                if (!pathActive) return 0f;
                float left = Vector3.Distance(transform.position, target);
                return arrived ? Math.Min(left, stoppingDistance) : left;
            }
        }

        public Vector3 destination
        {
            get => target;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            pathActive = true;
            arrived = false;
            if (!walking.Contains(this)) walking.Add(this);
            return true;
        }

        public void ResetPath()
        {
            pathActive = arrived = false;
            currentVelocity = Vector3.zero;
            walking.Remove(this);
        }

        /// <summary>Moves the agent there at once and drops its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            ResetPath();
            transform.position = newPosition;
            return true;
        }

        static void Tick()
        {
            foreach (var a in walking.ToArray())
            {
                if (a == null) { walking.Remove(a); continue; }
                if (!a.isActiveAndEnabled || a.isStopped) { a.currentVelocity = Vector3.zero; continue; }
                a.Step(Time.deltaTime);
            }
        }

        void Step(float dt)
        {
            Vector3 position = transform.position;
            Vector3 toTarget = target - position;
            float distance = toTarget.magnitude;
            float room = distance - stoppingDistance;
            if (dt <= 0f) { currentVelocity = Vector3.zero; return; }
            if (room > 1e-4f)
            {
                Vector3 direction = toTarget / distance;
                float step = Math.Min(speed * dt, room);
                transform.position = step >= room ? target - direction * stoppingDistance : position + direction * step;
                currentVelocity = direction * (step / dt);
                Vector3 flat = new Vector3(direction.x, 0f, direction.z);
                if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
                room -= step;
            }
            arrived = room <= 1e-4f;
            if (!arrived) return;
            currentVelocity = Vector3.zero;
            if (stoppingDistance <= 0f) ResetPath();
        }
    }
}
