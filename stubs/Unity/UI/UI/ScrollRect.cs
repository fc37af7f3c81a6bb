// Stand-in for UnityEngine.UI.ScrollRect: the vertical normalized scroll position as a plain value (no content layout).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] float m_VerticalNormalizedPosition = 1f;

        /// <summary>1 is the top (where content starts), 0 the bottom.</summary>
        public float verticalNormalizedPosition { get => m_VerticalNormalizedPosition; set => m_VerticalNormalizedPosition = value; }
    }
}
