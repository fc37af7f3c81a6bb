// Stand-in for Cinemachine's CinemachineVirtualCamera: the follow target and lens kept as plain fields; no camera is driven.
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public Transform m_Follow;
        /// <summary>A field, as in Cinemachine, so `m_Lens.OrthographicSize -= x` changes it in place.</summary>
        public LensSettings m_Lens = LensSettings.Default;
    }

    public struct LensSettings
    {
        /// <summary>Cinemachine's default lens: orthographic size 10.</summary>
        public static LensSettings Default => new LensSettings { OrthographicSize = 10f };

        public float OrthographicSize;
    }
}
