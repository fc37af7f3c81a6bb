// Stand-in for UnityEngine.EventSystems input modules: no input is read; the mouse pointer's data is kept for a host to fill.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
        public virtual bool IsPointerOverGameObject(int pointerId) => false;
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;

        /// <summary>Pointer data by pointer id. The left mouse button's entry exists from the start.</summary>
        [System.NonSerialized]
        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>
        {
            [kMouseLeftId] = new PointerEventData(null),
        };

        /// <summary>True when the pointer's data has a pointerEnter object.</summary>
        public override bool IsPointerOverGameObject(int pointerId)
        {
            return m_PointerData.TryGetValue(pointerId, out var data) && data != null && data.pointerEnter != null;
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
    }
}
