// Stand-in for UnityEngine.Physics, Ray, RaycastHit, LayerMask and the colliders: no physics world; a ray hits only what a host sets.
//
// Host calls (stand-in only): Physics.SetHit(new RaycastHit { point = p, collider = c }) and Physics.ClearHit().
// While a hit is set, every Physics.Raycast hits it unless its point is beyond maxDistance from the
// ray's origin or its collider's layer is not in layerMask (a hit with no collider ignores the mask);
// Collider.Raycast hits it only when hit.collider is that collider. The returned distance is measured.
namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static RaycastHit? hostHit;

        static Physics()
        {
            StandIn.onReset += ClearHit;
        }

        /// <summary>Stand-in only: what rays hit from now on.</summary>
        public static void SetHit(RaycastHit hit) => hostHit = hit;

        /// <summary>Stand-in only: rays hit nothing again (the default).</summary>
        public static void ClearHit() => hostHit = null;

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            if (hostHit == null) return false;
            var hit = hostHit.Value;
            if (hit.collider != null && (layerMask & (1 << hit.collider.gameObject.layer)) == 0) return false;
            return Within(origin, maxDistance, hit, out hitInfo);
        }

        internal static bool Within(Vector3 origin, float maxDistance, RaycastHit hit, out RaycastHit hitInfo)
        {
            hitInfo = default;
            hit.distance = Vector3.Distance(origin, hit.point);
            if (hit.distance > maxDistance) return false;
            hitInfo = hit;
            return true;
        }

        internal static RaycastHit? HostHit => hostHit;
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        /// <summary>Settable here so that a host can say what was hit (read-only in Unity).</summary>
        public Collider collider { get; set; }
    }

    public struct LayerMask
    {
        static readonly string[] builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int bits) => new LayerMask { value = bits };

        /// <summary>Unity's built-in layer names (0 Default ... 5 UI); "" for any other layer.</summary>
        public static string LayerToName(int layer) => layer >= 0 && layer < builtIn.Length ? builtIn[layer] : "";
    }

    /// <summary>A 3D collider; nothing collides. Unity's message OnTriggerEnter(Collider) is never sent by the stand-in.</summary>
    public class Collider : Component
    {
        /// <summary>Hits the host's hit (Physics.SetHit) only when that hit's collider is this one.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            var hit = Physics.HostHit;
            if (hit == null || hit.Value.collider != this) return false;
            return Physics.Within(ray.origin, maxDistance, hit.Value, out hitInfo);
        }
    }

    /// <summary>A 2D collider; nothing collides (OnTriggerStay2D/Exit2D are never sent).</summary>
    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }
}
