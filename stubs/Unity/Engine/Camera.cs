// Stand-in for UnityEngine.Camera: Camera.main and plain identity-like screen mappings; nothing is rendered.
//
// Mapping: world (x, y) is screen pixel (x, y), whatever the camera's transform; viewport = screen / Screen size.
// Camera.main is the camera a host set with Camera.SetMain (stand-in only) while it is alive, else the
// first active, enabled camera on a GameObject tagged "MainCamera" (as in Unity), else null.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static Camera registered;

        static Camera()
        {
            StandIn.onReset += () => registered = null;
        }

        public static Camera main
        {
            get
            {
                if (registered != null) return registered;
                foreach (var camera in FindObjectsOfType<Camera>())
                    if (camera.CompareTag("MainCamera")) return camera;
                return null;
            }
        }

        /// <summary>Stand-in only: makes this camera Camera.main (null to go back to the tag rule).</summary>
        public static void SetMain(Camera camera) => registered = camera;

        /// <summary>x / Screen.width, y / Screen.height, z kept.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
            => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);

        /// <summary>A ray straight ahead (+z) from the screen point, at the camera's depth.</summary>
        public Ray ScreenPointToRay(Vector3 position)
            => new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
    }
}
