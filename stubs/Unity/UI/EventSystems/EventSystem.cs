// Stand-in for UnityEngine.EventSystems.EventSystem: the current event system, its selection (with select/deselect events) and input module.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        // Enabled event systems; the first is current. Cleared lazily when StandIn.Reset runs.
        static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        static int s_Generation;

        static List<EventSystem> Systems
        {
            get
            {
                if (s_Generation != StandIn.generation) { s_Systems.Clear(); s_Generation = StandIn.generation; }
                return s_Systems;
            }
        }

        public static EventSystem current
        {
            get => Systems.Count > 0 ? Systems[0] : null;
            set
            {
                Systems.Remove(value);
                if (value != null) Systems.Insert(0, value);
            }
        }

        [NonSerialized] GameObject m_CurrentSelected;
        [NonSerialized] bool m_SelectionGuard;

        public GameObject currentSelectedGameObject => m_CurrentSelected;

        /// <summary>The first enabled input module on this object.</summary>
        public BaseInputModule currentInputModule
        {
            get
            {
                // Unity assigns the module from EventSystem.Update, so it is null there until the
                // first update. This stub searches the components on every read.
                foreach (var m in GetComponents<BaseInputModule>())
                    if (m.isActiveAndEnabled) return m;
                return null;
            }
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        /// <summary>Sends OnDeselect to the old selection's handlers and OnSelect to the new one's.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                Send<IDeselectHandler>(m_CurrentSelected, h => h.OnDeselect(pointer));
                m_CurrentSelected = selected;
                Send<ISelectHandler>(m_CurrentSelected, h => h.OnSelect(pointer));
            }
            finally { m_SelectionGuard = false; }
        }

        public bool IsPointerOverGameObject() => IsPointerOverGameObject(PointerInputModule.kMouseLeftId);

        /// <summary>Asks the input module; false when there is none.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            var module = currentInputModule;
            return module != null && module.IsPointerOverGameObject(pointerId);
        }

        static void Send<T>(GameObject go, Action<T> call)
        {
            if (go == null || !go.activeInHierarchy) return;
            foreach (var handler in go.GetComponents<T>())
                if (!(handler is Behaviour b) || b.isActiveAndEnabled) call(handler);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!Systems.Contains(this)) Systems.Add(this);
        }

        protected override void OnDisable()
        {
            Systems.Remove(this);
            base.OnDisable();
        }
    }
}
