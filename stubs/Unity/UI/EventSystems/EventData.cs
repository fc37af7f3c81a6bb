// Stand-in for UnityEngine.EventSystems event data: BaseEventData, PointerEventData and RaycastResult, plain members a host fills.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }

        public bool used { get; private set; }
        public void Use() => used = true;

        /// <summary>The selection of this data's EventSystem (EventSystem.current when made without one).</summary>
        public GameObject selectedObject
        {
            get { var es = System(); return es != null ? es.currentSelectedGameObject : null; }
            set { var es = System(); if (es != null) es.SetSelectedGameObject(value, this); }
        }

        EventSystem System() => m_EventSystem != null ? m_EventSystem : EventSystem.current;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public InputButton button { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    /// <summary>
    /// Unity's RaycastResult also carries the module, distance, screen position, normal and sorting
    /// data. This stub keeps only these two fields.
    /// </summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
        public Vector3 worldPosition;
    }
}
