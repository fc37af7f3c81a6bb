// Stand-in for UnityEngine.UI.InputField: text raises onValueChanged when it changes; selecting or clicking focuses it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [NonSerialized] bool m_Focused;

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public bool isFocused => m_Focused;

        /// <summary>A left click focuses an active, interactable field (places the caret in Unity).</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Activate();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            Activate();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            m_Focused = false;
            base.OnDeselect(eventData);
        }

        void Activate()
        {
            // Focus is set at once here. Unity's InputField activates in its next LateUpdate, so
            // isFocused turns true a frame later.
            if (IsActive() && IsInteractable()) m_Focused = true;
        }
    }
}
